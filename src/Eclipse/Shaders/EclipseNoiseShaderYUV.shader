Shader "Hidden/EclipseNoiseShaderYUV" {}
