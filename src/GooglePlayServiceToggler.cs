/*
 * Toggles the Google Play connection on a button click: it disconnects when connected and connects
 * when disconnected. Any other state is left alone. Builds that are not for distribution show the
 * state in an Android message.
 */
using UnityEngine;

public class GooglePlayServiceToggler : MonoBehaviour
{
    public tk2dUIItem btn;

    void Start()
    {
        btn.OnClick += OnMagic;
    }

    void OnMagic()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayConnection.instance.disconnect();
        }
        else if (GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED)
        {
            GooglePlayConnection.instance.connect();
        }
        if (!DebugHelper.IsDistributionBuild)
        {
            AndroidMessage.Create("Connection state", GooglePlayConnection.state.ToString());
        }
    }
}
