/*
 * One shake layer for the camera: a frequency range as a Vector2 (0.001 to 10) and amplitudes from
 * 0 to 100 per axis.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	[System.Serializable]
	public struct ConstantShakeLayer
	{
		[MinMaxSlider(0.001f, 10f)]
		public Vector2 Frequency;

		[Range(0f, 100f)]
		public float AmplitudeHorizontal;

		[Range(0f, 100f)]
		public float AmplitudeVertical;

		[Range(0f, 100f)]
		public float AmplitudeDepth;
	}
}
