/*
 * Sets up game state while the main menu exists and undoes it when the menu is destroyed. Start
 * calls PauseGame(false), initializes options if that has not been done, restarts the save,
 * disables player input, stops voiceovers, makes the player fly, and listens for video requests
 * from the pause screen. RestorePlayerInput and OnDestroy share _playerInputRestored, so input is
 * re-enabled only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public List<GameObject> _availableVideos = new List<GameObject>();

    private PauseScreen _pauseScreen;
    private bool _playerInputRestored;

    void Start()
    {
        PauseScreen.GetInstance().PauseGame(false);

        if (!SaveManager.GetInstance().optionsInitiated)
        {
            SaveManager.GetInstance().InitiateOptions();
        }
        SaveManager.GetInstance().RestartSaveGame();
        
        _pauseScreen = PauseScreen.GetInstance();
        _pauseScreen.VideoRequest += PlayVideo;
        GameUtil.Input.SetEnabled(false);
        _playerInputRestored = false;

        if(GameUtil.VoiceoverManager)
        {
            GameUtil.VoiceoverManager.StopAllVoiceovers();
        }

        GameUtil.PlayerObject.GetComponent<PhysicsManager>()._isFlying = true;
    }

    /// <summary>
    /// Activates every listed video whose object name equals the requested name. A name that
    /// matches nothing does nothing.
    /// </summary>
    void PlayVideo(string videoName)
    {
        foreach(GameObject video in _availableVideos)
        {
            if(videoName == video.name)
            {
                video.SetActive(true);
            }
        }
    }

    void OnDestroy()
    {
        if(GameUtil.isQuitting)
        {
            // on quitting the script gets destroyed after the player object
            // and messes up the state during exit animation
            return;
        }

		// Resets the player pawn and refills its health before resuming the game.
		GameUtil.PlayerPawn.ResetPawn();
		GameUtil.PlayerPawn.health = GameUtil.PlayerPawn.maxHealth;
		PauseScreen.GetInstance().ResumeGame();

        _pauseScreen.VideoRequest -= PlayVideo;

        if (!_playerInputRestored)
        {
            GameUtil.Input.SetEnabled(true);
            _playerInputRestored = true;
        }

        GameUtil.PlayerObject.GetComponent<PhysicsManager>()._isFlying = false;
    }

    public void RestorePlayerInput()
    {
        if (!_playerInputRestored)
        {
            PauseScreen.GetInstance().ResumeGame();
            GameUtil.Input.SetEnabled(true);
            _playerInputRestored = true;
        }
    }
}
