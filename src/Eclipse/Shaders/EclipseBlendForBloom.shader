Shader "Hidden/EclipseBlendForBloom" {}
