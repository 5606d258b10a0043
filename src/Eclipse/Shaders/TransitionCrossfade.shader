Shader "Lorrorio/Eclipse/Transition/Crossfade" {}
