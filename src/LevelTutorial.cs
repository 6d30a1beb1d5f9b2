/*
 * Starts a tutorial level. Awake builds the gameplay objects with the final flag true and calls
 * InitTutorial(0), and Start hides loading progress, enables the event system and plays musicFile.
 * LoadLevelAfterTutorial stops that music before GlobalManager loads a level.
 */
using Common;
using UnityEngine;

public class LevelTutorial : SingletonMonoBehaviour<LevelTutorial>
{
    public string musicFile;
    public string tutorialNameLangKey;
    public bool guiEnabled;
    public bool debugEnabled;

    protected void Awake()
    {
        SingletonMonoBehaviour<InstancesLevelPlay>.instance.CreateGamePlayObjects(true, true, true, debugEnabled, true);
        SingletonMonoBehaviour<LevelPlayScript>.instance.InitTutorial(0);
    }

    protected void Start()
    {
        GlobalManager.LoadingProgressHide();
        GlobalManager.EventSystemEnable();
        
        SingletonMonoBehaviour<AudioManager>.instance.PlayLevelMusic(musicFile);
    }

    public void LoadLevelAfterTutorial()
    {
        SingletonMonoBehaviour<AudioManager>.instance.StopLevelMusic();
        GlobalManager.LoadLevel();
    }
}
