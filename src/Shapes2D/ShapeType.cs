/*
 * Kinds of shape that can be drawn; the default value is Ellipse.
 */
namespace Shapes2D;
public enum ShapeType
{
	Ellipse,
	Polygon,
	Rectangle,
	Triangle,
	Path
}
