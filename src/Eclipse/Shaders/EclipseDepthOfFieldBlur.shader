Shader "Hidden/EclipseDepthOfFieldBlur" {}
