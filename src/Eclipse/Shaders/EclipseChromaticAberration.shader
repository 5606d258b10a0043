Shader "Hidden/EclipseChromaticAberration" {}
