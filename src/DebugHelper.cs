using System.Diagnostics;

public static class DebugHelper
{
	public const string cheatMessage = "Build 6728";

	#region configuration conditional compile flags
	public static bool IsDistributionBuild
	{
		get
		{
		#if BUILD_TYPE_DISTRIBUTION
			return true;
		#else
			return false;
		#endif
		}
	}

	public static bool IsCheatsEnabled
	{
		get
		{
		#if ENABLE_CHEATS
			return !IsDistributionBuild;
		#else
			return false;
		#endif
		}
	}

	public static bool IsPresentationBuild
	{
		get
		{
			#if BUILD_TYPE_PRESENTATION
			return true;
			#else
			return false;
			#endif
		}
	}
	#endregion

	// use this wrapper to get compile-time removal of code
	[Conditional("FALSE")]
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			throw new System.Exception();
		}
	}
	
	[Conditional("FALSE")]
	public static void Assert(bool condition, string text)
	{
		if (!condition)
		{
			if (text != null && text != string.Empty)
			{
				UnityEngine.Debug.LogError(text);
			}
			throw new System.Exception();
		}
	}
}
