Shader "Hidden/EclipseSeparableBlur" {}
