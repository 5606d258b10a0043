Shader "Hidden/EclipseDepthOfField" {}
