/*
 * Gradient shape choices: linear, cylindrical or radial; the default is Linear.
 */
namespace Shapes2D;
public enum GradientType
{
	Linear,
	Cylindrical,
	Radial
}
