Shader "Hidden/EclipseFisheyeShader" {}
