Shader "Hidden/EclipseCrossfade" {}
