/*
 * Button that resets all achievements through the score manager of the OSServicesManager
 * singleton.
 */
using UnityEngine;

public class ResetAllAchievements : MonoBehaviour
{
    public tk2dUIItem btn;

    void Start()
    {
        btn.OnClick += OnMagic;
    }

    void OnMagic()
    {
        OSServicesManager.Inst.ScoreManager.ResetAchievements();
    }
}
