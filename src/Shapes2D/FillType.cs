/*
 * Shape fill choices; None is 0, so an unset fill draws nothing.
 */
namespace Shapes2D;
public enum FillType
{
	None,
	MatchOutlineColor,
	SolidColor,
	Gradient,
	Grid,
	CheckerBoard,
	Stripes,
	Texture
}
