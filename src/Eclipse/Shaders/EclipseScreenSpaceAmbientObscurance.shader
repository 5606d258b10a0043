Shader "Hidden/EclipseScreenSpaceAmbientObscurance" {}
