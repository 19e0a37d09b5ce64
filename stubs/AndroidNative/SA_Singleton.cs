// Stand-in for the Android Native plugin's SA_Singleton: one object per manager type, created on first use
// and kept across level loads. Managers answer a request on a later frame, as the device's services would.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T single;

	public static T Instance {
		get {
			if (single == null) {
				single = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(single.gameObject);
			}
			return single;
		}
	}

	readonly List<Action> answers = new List<Action>();

	protected void AnswerLater(Action answer) {
		answers.Add(answer);
	}

	protected void Update() {
		Action[] due = answers.ToArray();
		answers.Clear();
		foreach (Action answer in due) {
			answer();
		}
	}
}
