// Stands in for the LeanTween tween library: the ease names that the game's code picks.
public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
	easeInCirc,
	easeOutCirc
}
