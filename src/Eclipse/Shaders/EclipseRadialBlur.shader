Shader "Hidden/EclipseRadialBlur" {}
