/*
 * Two shared static animation curves and an unclamped lerp for floats and vectors: f = 1.5 from 0
 * to 10 gives 15.
 */
using UnityEngine;

public static class SC_Maths
{
	public static AnimationCurve _AC_bounce;
	public static AnimationCurve _AC_bounce2;

	public static Vector3 Custom_lerp(Vector3 from, Vector3 to, float f)
	{
		return (1f - f) * from + f * to;
	}

	public static float Custom_lerp(float from, float to, float f)
	{
		return (1f - f) * from + f * to;
	}
}
