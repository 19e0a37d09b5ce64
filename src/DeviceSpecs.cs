/*
 * Sorts the device into four performance tiers from RAM in MB and CPU core count, as reported by
 * SystemInfo. It also applies screen resolutions as a percentage of the maximum resolution stored
 * in DataManager settings. GetSystemSpec always uses the Android thresholds. AdaptResolution
 * records the chosen preset back into settings so later code knows which one is in effect.
 */
using UnityEngine;

public class DeviceSpecs
{
	public enum DevicePerformance
	{
		insufficient,
		low,
		medium,
		high
	}

	/// <summary>
	/// GetAndroidPerformance compares against literal values equal to these constants rather than
	/// the constants themselves, so both must be changed together.
	/// </summary>
	public const int LOW_QUALITY_RAM = 750;

	public const int INSUFFICIENT_RAM = 400;

	public const int LOW_QUALITY_CORES = 1;

	public const int HIGH_QUALITY_CORES = 4;

	public const int HIGH_QUALITY_RAM = 2700;

	public static DeviceSpecs.DevicePerformance GetSystemSpec()
	{
		return DeviceSpecs.GetAndroidPerformance();
	}

	public static void AdaptResolution(int androidHalfResDpiThreshold, int androidWidthThreshold, int androidHeightThreshold)
	{
		Debug.Log("Native Resolution: " + Screen.width + "x" + Screen.height);
		int resolutionMaxX = DataManager.Instance.settings.resolutionMaxX;
		int resolutionMaxY = DataManager.Instance.settings.resolutionMaxY;
		// Only a screen at or above the dpi threshold whose stored maximum exceeds both size
		// thresholds drops to the Medium preset. Otherwise the settings record High and the screen
		// resolution is left untouched.
		if (Screen.dpi >= androidHalfResDpiThreshold && resolutionMaxX > androidWidthThreshold && resolutionMaxY > androidHeightThreshold)
		{
			DeviceSpecs.SetResolutionFromPreset(SettingData.Resolution.Medium);
			DataManager.Instance.settings.resolution = SettingData.Resolution.Medium;
		}
		else
		{
			DataManager.Instance.settings.resolution = SettingData.Resolution.High;
		}
	}

	public static void SetResolutionFromPreset(SettingData.Resolution resolution)
	{
		Debug.Log("Resolution before: " + Screen.width + "x" + Screen.height);
		DataManager instance = DataManager.Instance;
		int resolutionMaxX = instance.settings.resolutionMaxX;
		int resolutionMaxY = instance.settings.resolutionMaxY;
		// The preset's integer value is read as a percentage. For example, a value of 50 on a
		// 1920x1080 maximum gives scale 0.5 and 960x540, and the int cast truncates. Fullscreen is
		// always requested.
		float scale = (int)resolution * 0.01f;
		Screen.SetResolution((int)(resolutionMaxX * scale), (int)(resolutionMaxY * scale), true);
		Debug.Log("Resolution scaled to: " + Screen.width + "x" + Screen.height);
	}

	private static DeviceSpecs.DevicePerformance GetAndroidPerformance()
	{
		// The low branch covers 750 MB or less, or a single core. Within it, 400 MB or less is
		// insufficient whatever the core count. For example, 512 MB with 4 cores gives low, and
		// 2000 MB with 1 core also gives low.
		if (SystemInfo.systemMemorySize <= 750 || SystemInfo.processorCount <= 1)
		{
			if (SystemInfo.systemMemorySize <= 400)
			{
				return DeviceSpecs.DevicePerformance.insufficient;
			}
			return DeviceSpecs.DevicePerformance.low;
		}
		else
		{
			// High needs both 2700 MB or more and at least 4 cores. For example, 3000 MB with 2
			// cores stays medium.
			if (SystemInfo.systemMemorySize >= 2700 && SystemInfo.processorCount >= 4)
			{
				return DeviceSpecs.DevicePerformance.high;
			}
			return DeviceSpecs.DevicePerformance.medium;
		}
	}
}
