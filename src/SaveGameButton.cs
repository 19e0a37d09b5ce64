/*
 * Button that saves the current game through DataManager, passing true.
 */
using UnityEngine;

public class SaveGameButton : MonoBehaviour
{
    public tk2dUIItem savegameButton;

    void Start()
    {
        savegameButton.OnClick += OnSaveGame;
    }

    void OnSaveGame()
    {
        DataManager.Instance.SaveCurrentGame(true);
    }
}
