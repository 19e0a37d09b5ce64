/*
 * Time source that keeps running while Time.timeScale is 0, for menus and effects shown over a
 * paused game. deltaTime is the real time between the last two frames. SetTimeScale sets
 * Time.timeScale at once or moves it to the target at a given rate per real second.
 * Created on first use and kept across level loads; Destroy drops it.
 */
using UnityEngine;
using System.Collections;

public class CustomTime : MonoBehaviour
{
	private static CustomTime instance = null;

	public static CustomTime Instance
	{
		get
		{
			if (instance == null)
			{
				var obj = new GameObject("CustomTime");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<CustomTime>();
			}
			return instance;
		}
	}

	public static void Destroy()
	{
		if (instance != null)
			UnityEngine.Object.Destroy(instance.gameObject);
		instance = null;
	}

	/// <summary>
	/// Real seconds between the last two frames, whatever Time.timeScale is.
	/// </summary>
	public float deltaTime { get; private set; }

	private float lastRealTime;
	private bool scaleChanging = false;
	private float targetScale = 1f;
	private float scaleSpeed;

	void Awake()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		deltaTime = now - lastRealTime;
		lastRealTime = now;

		if (scaleChanging)
		{
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, targetScale, scaleSpeed * deltaTime);
			scaleChanging = Time.timeScale != targetScale;
		}
	}

	/// <summary>
	/// Sets Time.timeScale at once and stops any change still under way.
	/// </summary>
	public void SetTimeScale(float scale)
	{
		scaleChanging = false;
		Time.timeScale = scale;
	}

	/// <summary>
	/// Moves Time.timeScale to scale by speed per real second, e.g. (0, 1) stops the game within a
	/// second. With fromZero the change starts from a standing game (time scale 0).
	/// </summary>
	public void SetTimeScale(float scale, float speed, bool fromZero)
	{
		if (fromZero)
			Time.timeScale = 0f;

		targetScale = scale;
		scaleSpeed = speed;
		scaleChanging = true;
	}

	/// <summary>
	/// Coroutine that ends after the given real seconds, also while the game is paused.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
