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
		int num = DataManager.Instance.settings.resolutionMaxX;
		int num2 = DataManager.Instance.settings.resolutionMaxY;
		if (Screen.dpi >= (float)androidHalfResDpiThreshold && num > androidWidthThreshold && num2 > androidHeightThreshold)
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
		float num = (float)((int)resolution) * 0.01f;
		Screen.SetResolution((int)((float)resolutionMaxX * num), (int)((float)resolutionMaxY * num), true);
		Debug.Log("Resolution scaled to: " + Screen.width + "x" + Screen.height);
	}

	private static DeviceSpecs.DevicePerformance GetAndroidPerformance()
	{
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
			if (SystemInfo.systemMemorySize >= 2700 && SystemInfo.processorCount >= 4)
			{
				return DeviceSpecs.DevicePerformance.high;
			}
			return DeviceSpecs.DevicePerformance.medium;
		}
	}
}
