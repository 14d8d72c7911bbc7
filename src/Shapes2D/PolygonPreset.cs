/*
 * Polygon presets; Custom is 0, followed by regular polygons, star and arrow.
 */
namespace Shapes2D;
public enum PolygonPreset
{
	Custom,
	Triangle,
	Diamond,
	Pentagon,
	Hexagon,
	Heptagon,
	Octagon,
	Nonagon,
	Decagon,
	Hendecagon,
	Dodecagon,
	Star,
	Arrow
}
