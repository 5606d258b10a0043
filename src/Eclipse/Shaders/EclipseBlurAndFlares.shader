Shader "Hidden/EclipseBlurAndFlares" {}
