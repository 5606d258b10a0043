Shader "Hidden/EclipseBrightPassFilter" {}
