Shader "Hidden/EclipseVignetting" {}
