Shader "Hidden/EclipseNoiseShaderRGB" {}
