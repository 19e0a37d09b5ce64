/*
 * Clicking myButton hides every active object tagged content, waits LODManagerFreezeTime seconds
 * with the level-of-detail manager disabled, then reactivates those same objects and re-enables
 * the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeactivateContainingString : MonoBehaviour {


    public tk2dUIItem myButton;
    public float LODManagerFreezeTime = 5f;
    public string content = "Manipulatable";

    void Start()
    {
        // Subscribes in Start, so myButton must be assigned before then.
        myButton.OnClick += OnClick;
    }


    void OnClick()
    {
        StartCoroutine ("COnClick");
    }

    IEnumerator COnClick()
    {
        LevelOfDetailManager.Instance.enabled = false;
        LevelOfDetailManager.Instance.SetAllTrue();

        // Only active objects are found, so tagged objects that were already hidden stay hidden
        // afterwards.
        GameObject[] myAllObjects = GameObject.FindGameObjectsWithTag(content);


        for (int myCounter = 0; myCounter < myAllObjects.Length; myCounter++)
        {
            if (myAllObjects[myCounter] == null) continue;
            myAllObjects[myCounter].SetActive(false);
        }

        yield return new WaitForSeconds(LODManagerFreezeTime);

        for (int myCounter = 0; myCounter < myAllObjects.Length; myCounter++)
        {
            // Skips objects destroyed during the wait.
            if (myAllObjects[myCounter] == null) continue;
            myAllObjects[myCounter].SetActive(true);
        }

        LevelOfDetailManager.Instance.enabled = true;

    }


}
