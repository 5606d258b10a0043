Shader "Hidden/EclipseToneMapping" {}
