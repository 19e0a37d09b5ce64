/*
 * Easing curves the splines apply to their parameter t (0..1). EaseIn starts slow, EaseOut ends
 * slow, EaseInOut does both; Linear leaves t as it is.
 */
public enum EasingType
{
	Linear
}

public static class Easing
{
	public static float EaseIn(float t, EasingType type)
	{
		return Curve(t, type);
	}

	public static float EaseOut(float t, EasingType type)
	{
		return 1f - Curve(1f - t, type);
	}

	public static float EaseInOut(float t, EasingType type)
	{
		// First half eases in, second half eases out, each over half the range.
		if (t < 0.5f)
			return EaseIn(t * 2f, type) * 0.5f;
		return 0.5f + EaseOut(t * 2f - 1f, type) * 0.5f;
	}

	private static float Curve(float t, EasingType type)
	{
		switch (type)
		{
			case EasingType.Linear:
			default:
				return t;
		}
	}
}
