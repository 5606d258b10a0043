Shader "Hidden/EclipseFXAA3Console" {}
