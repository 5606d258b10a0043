//how an obstacle is crossed
public enum TweenAnimationType
{
	Jump,
	PoleJump,
	Roll,
	SlideOverBack,
	SlideOverBelly
}
