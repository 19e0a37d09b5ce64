/*
 * Shows a flash overlay that fades out and then hides itself. Flash caches the renderer's
 * material, sets the alpha to 1, plays the camera-flash sound and activates the object. Update
 * runs only while the object is active and lowers the alpha each frame.
 */
using UnityEngine;

public class SpeedTrapFlash : MonoBehaviour
{
	/*************************************************
	 * Variables
	 */
	

	private Material mat; 

	private float val=0f;

	public float fadeTime = 1f;

	/*************************************************
	 * Unity Functions
	 */

	// Update is called once per frame
	void Update ()
	{
		//if visible
		if(val > 0)
		{
			//decrese val
			mat.SetFloat("_Alpha", val);
			// With fadeTime 0.5, val drops by 2 per second, so the flash lasts about half a
			// second.
			val -= CustomTime.Instance.deltaTime / fadeTime;
			if(val <= 0)
			{
				gameObject.SetActive(false);
				mat.SetFloat("_Alpha", 1);
			
			}
		
		}
	}

	/*************************************************
	 * Public Functions
	 */

	public void Flash()
	{

			if(mat == null)
			{
				
				mat = GetComponent<MeshRenderer>().material;
			}

			val =  1f;
			SoundManager.PlaySound(SoundManager.AddSound(Camera.main.gameObject, SoundManager.Sounds.Cam_Flash, "channel_sfx", Props.AUDIO_PRIORITIES.SFX_PRIORITY_GUI), 1f, false, 0f);
			gameObject.SetActive(true);
		
	}

	/*************************************************
	 * Private Functions
	 */
	void OnDisable()
	{
		gameObject.SetActive(false);
	}
}
