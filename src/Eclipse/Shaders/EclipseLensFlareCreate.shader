Shader "Hidden/EclipseLensFlareCreate" {}
