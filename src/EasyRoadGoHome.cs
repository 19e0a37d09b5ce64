/*
 * When this object is destroyed with roadInvoker set, every scene MeshCollider on layer 0 sharing
 * this object's name is renamed, moved to layer 10, parented under that road and stored as its
 * FinalRoad.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EasyRoadGoHome : MonoBehaviour {

	public NTRoad roadInvoker;

	void OnDestroy(){
		if (roadInvoker != null) {
			MeshCollider[] _colliders = GameObject.FindObjectsOfType<MeshCollider> ();
			foreach (MeshCollider _col in _colliders) {
				if (_col.name == gameObject.name && _col.gameObject.layer == 0) {
					_col.transform.name = "FinalizedRoad";
					_col.gameObject.layer = 10;
					_col.transform.parent = roadInvoker.transform;
					roadInvoker.FinalRoad = _col.gameObject;
				}
			}
		}
	}
}
