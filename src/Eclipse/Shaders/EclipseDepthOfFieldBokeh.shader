Shader "Hidden/EclipseDepthOfFieldBokeh" {}
