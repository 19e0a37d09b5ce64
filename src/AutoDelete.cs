/*
 * Destroys its GameObject secondsToWait seconds after Start, or at once when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;

public class AutoDelete : MonoBehaviour
{

    public float secondsToWait = 5.0f;

    void Start()
    {
        StartCoroutine(DelayedDestroy());
    }

    IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(secondsToWait);
        Destroy(gameObject);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
