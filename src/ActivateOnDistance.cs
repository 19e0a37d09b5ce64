/*
 * Fades a tk2d sprite in while the main camera is within 235 units of this object, and out beyond
 * that, stepping alpha on each physics tick.
 */
using UnityEngine;

public class ActivateOnDistance : MonoBehaviour 
{
	private bool fade = false;
	private float alpha = 0.5f;
	private Transform 	my;
	private Transform 	cam;
	private float 		dist = 0f;
	private float 		trigger = 235f;

	public tk2dSprite sprite = null;

	void Awake () 
	{
		cam = Camera.main.transform;
		my = transform;
	}

	void FixedUpdate () 
	{
		dist = Vector3.Distance (cam.position, my.position);
		
		if (dist < trigger)
		{
			HandleFade (true);
		}
		else 
		{
			HandleFade (false);
		}
	}

	/// <summary>
	/// Writes the current alpha before stepping it by Time.deltaTime, which is the fixed step
	/// inside FixedUpdate. Starting from 0.5, a full fade-in takes about 0.5 seconds of game time,
	/// and writes stop once alpha passes 1 or drops below 0.
	/// </summary>
	private void HandleFade (bool state) 
	{
		if (state == true)
		{
			if (alpha < 1f)
			{
				// set base
				sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);

				// set alpha
				alpha += Time.deltaTime;
			}
		}
		else if (state == false)
		{
			if (alpha > 0f) 
			{
				// set base
				sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);

				// set alpha
				alpha -= Time.deltaTime;
			}
		}
	}
}
