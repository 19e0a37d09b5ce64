using UnityEngine;

public class LoadSceneAdditive : MonoBehaviour {

	public string scene = "node11_8";

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.E)){
			Application.LoadLevelAdditiveAsync(scene);
		}
	}
}
