/*
 * Destroys its own GameObject at start when deleteMeOnAndroid is set; any exception from Destroy
 * is logged instead of thrown.
 */
using UnityEngine;

public class DeleteMeScript : MonoBehaviour
{
	public bool deleteMeOnAndroid = false;
	public bool deleteMeOniOS = false;

	public void Start ()
	{
		if(deleteMeOnAndroid)
		{
			DeleteMe ();
		}
	}

	private void DeleteMe ()
	{
		try
		{
				Destroy(gameObject);
		}
		catch(System.Exception ex)
		{
			Debug.Log("DeleteMeScript::DeleteMe() " + ex);
		}
	}
}
