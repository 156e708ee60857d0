/*
 * Runs one level's in-game state and UI. Start reads the saved level, volume and gearbox choice
 * from PlayerPrefs to pick which controls show, and subscribes to AndrToJava's reward event.
 * Update turns two pipe objects from ControlFreak2 keys and shows the manual gear. Game over,
 * pause and level complete freeze play with Time.timeScale 0 and request an interstitial; restart
 * and menu buttons set it back to 1 before loading a scene. A rewarded ad runs
 * ShowRewardedVideoAds, then AndrToJava, then OnAdRewarded, then HandleShowResult, then
 * GiveReward, which refills the Timer and resumes play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using ControlFreak2;

public class GameManagerScript : MonoBehaviour
{
    public GameObject jeckUp, jeckDown, CraneUp, CraneDown, notificationPanel, GameOver, LevelComplete, PausePanel, music;
    public static GameManagerScript Instance;
    public AudioSource Music_Source;
    int MusicCounter;
    public Sprite s1, s2;
    public Button Music_btn;
    private int gear = 0;
    public Button gearUp;
    public Button gearDown;
    public Image gearBox;
    public RCCCarCamera rccCamera;
    /// <summary>
    /// unlockedLevel is the furthest unlocked level from "jeepLevelCompleted", and playedLevel is
    /// the current one from "Level". Both default to 1.
    /// </summary>
    int unlockedLevel, playedLevel;
    bool soundMute;
    /// <summary>
    /// cameraCount picks which preset the next Camera call applies: true gives the far preset,
    /// 15/8.
    /// </summary>
    bool once = false, cameraCount = true;

    [Header("implicit")]
    public string rewardedAdID;
    public Text ResultText;
    bool AdhasShown;

    public KeyCode rotateLeft;
    public KeyCode rotateRight;

    public KeyCode rotateUp;
    public KeyCode rotateDown;

    public GameObject mainPipe;
    public GameObject innerPipe;

    public GameObject cf2Rig;

    int lvl;


    void Awake()
    {       
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        
    }


    void Start()
    {
        AdhasShown = false;
        ResultText.gameObject.SetActive(false);

        RequestRewardBasedVideo();

        // OnDestroy removes this handler, so a reloaded scene leaves no handler on the persistent
        // AndrToJava that points at a destroyed manager.
        AndrToJava.Instance.OnAdRewarded += HandleShowResult;

        lvl = PlayerPrefs.GetInt("Level", 1);

        // Levels 1, 2 and 4 show the crane buttons, and 3, 5 and 7 show the jack buttons. Level 6
        // only enables cf2Rig. Any other level leaves all of these as the scene set them.
        if(lvl == 1 || lvl == 2 || lvl == 4)
        {
            CraneUp.SetActive(true);
            CraneDown.SetActive(true);

            jeckUp.SetActive(false);
            jeckDown.SetActive(false);
        }
        else if(lvl == 3 || lvl == 5 || lvl == 7)
        {
            CraneUp.SetActive(false);
            CraneDown.SetActive(false);

            jeckUp.SetActive(true);
            jeckDown.SetActive(true);
        }
        else if(lvl == 6)
        {
            cf2Rig.SetActive(true);
        }

        Instance = this;

        unlockedLevel = PlayerPrefs.GetInt("jeepLevelCompleted", 1);
        playedLevel = PlayerPrefs.GetInt("Level", 1);

        // A saved volume at or below 0.01 counts as muted. For example, 0.005 gives a listener
        // volume of 0 and sprite s2. Otherwise the listener and the music source both take the
        // saved value, which defaults to 0.5.
        if (PlayerPrefs.GetFloat("Volume", 0.5f) <= 0.01f)
        {
            Music_btn.image.sprite = s2;
            AudioListener.volume = 0f;
            soundMute = true;
        }
        else
        {
            Music_btn.image.sprite = s1;
            AudioListener.volume = PlayerPrefs.GetFloat("Volume", 0.5f);
            music.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Volume", 0.5f);
            soundMute = false;
        }

        // Any other Gearbox value, including an unset key, changes neither the car's gear mode nor
        // the gear buttons.
        if (PlayerPrefs.GetString("Gearbox") == "Automatic")
        {
            RCCCarControllerV2.Instance.automaticGear = true;
            gearUp.gameObject.SetActive(false);
            gearDown.gameObject.SetActive(false);
            gearBox.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetString("Gearbox") == "Manual")
        {
            RCCCarControllerV2.Instance.automaticGear = false;
            gearUp.gameObject.SetActive(true);
            gearDown.gameObject.SetActive(true);
            gearBox.gameObject.SetActive(true);
        }

        once = false;
    }

    void OnDestroy()
    {
        if (AndrToJava.Instance != null)
        {
            AndrToJava.Instance.OnAdRewarded -= HandleShowResult;
        }
    }


    void Update()
    {
        // Turns at 10 degrees per second of scaled time in local space. Holding a key for 0.5 s
        // turns 5 degrees, and nothing turns while timeScale is 0.
        if(CF2Input.GetKey(rotateLeft))
        {
            mainPipe.transform.Rotate(Vector3.up * 10f * Time.deltaTime);
        }

        if (CF2Input.GetKey(rotateRight))
        {
            mainPipe.transform.Rotate(Vector3.down * 10f * Time.deltaTime);            
        }

        if (CF2Input.GetKey(rotateUp))
        {
            innerPipe.transform.Rotate(Vector3.right * 10f * Time.deltaTime);            
        }

        if (CF2Input.GetKey(rotateDown))
        {
            innerPipe.transform.Rotate(Vector3.left * 10f * Time.deltaTime);            
        }


        // Child index 1 of gearBox must carry a Text. The value is refreshed every frame from the
        // car's current gear.
        if (PlayerPrefs.GetString("Gearbox") == "Manual")
        {
            gearBox.transform.GetChild(1).GetComponent<Text>().text = "" + RCCCarControllerV2.Instance.currentGear;
        }

    }

    public void GameOverFunc()
    {
        // Level 6 hides cf2Rig behind the game-over panel. GiveReward or Restart turns it back on.
        if(lvl == 6)
        {
            cf2Rig.SetActive(false);
        }

        Time.timeScale = 0f;
        GameOver.gameObject.SetActive(true);
        AndrToJava.Instance.showInsertAD();
    }


    public void LevelCompleteFunc()
    {
        // Unlike game over and pause, this hides cf2Rig on every level, not only level 6.
        cf2Rig.SetActive(false);
        Time.timeScale = 0f;
        // Unlocks the next level only when playing the furthest one, e.g. unlocked 3 and played 3
        // saves 4. playedLevel is incremented too, so once stops a second call from saving 5.
        if (unlockedLevel <= playedLevel && !once)
        {
            PlayerPrefs.SetInt("jeepLevelCompleted", playedLevel += 1);
            once = true;
        }
        LevelComplete.gameObject.SetActive(true);
        AndrToJava.Instance.showInsertAD();
    }

    public void Restart()
    {
        print("Inside Restart");
        if (lvl == 6)
        {
            cf2Rig.SetActive(true);
        }

        // timeScale outlasts the scene load, so the reloaded level would stay frozen without this
        // reset.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void MainMenu()
    {
        Time.timeScale = 1;
        // MainMenu and Next differ only in the LevelPanelOn value they set before loading
        // "MainMenu".
        MainMenuScript.LevelPanelOn = false;
        SceneManager.LoadScene("MainMenu");
    }

    public void Next()
    {
        Time.timeScale = 1;
        MainMenuScript.LevelPanelOn = true;
        SceneManager.LoadScene("MainMenu");
    }

    public void RateUs()
    {
    }

    public void AdShow()
    {

    }

    public void Pause()
    {
        if (lvl == 6)
        {
            cf2Rig.SetActive(false);
        }
        Time.timeScale = 0f;
        PausePanel.gameObject.SetActive(true);
        AndrToJava.Instance.showInsertAD();
    }

    public void Music()
    {
        // Muting only zeroes the listener and saves nothing, so the next Start uses the stored
        // volume again.
        soundMute = !soundMute;
        if (soundMute)
        {
            Music_btn.image.sprite = s2;
            AudioListener.volume = 0f;
        }
        else
        {
            Music_btn.image.sprite = s1;
            // Unmuting a stored volume at or below 0.01 resets it to 0.5 and saves it, so unmuting
            // is never silent.
            if (PlayerPrefs.GetFloat("Volume", 0.5f) <= 0.01f)
            {
                PlayerPrefs.SetFloat("Volume", 0.5f);
            }
            AudioListener.volume = PlayerPrefs.GetFloat("Volume", 0.5f);
            music.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Volume", 0.5f);
        }
    }

    public void Camera()
    {
        
        // Switches between the far preset (distance 15, height 8) and the near preset (distance 7,
        // height 4).
        if (cameraCount)
        {
            rccCamera.distance = 15;
            rccCamera.height = 8;
            cameraCount = false;
        }
        else
        {
            rccCamera.distance = 7;
            rccCamera.height = 4;
            cameraCount = true;
        }
    }

    public void Resume()
    {
        if (lvl == 6)
        {
            cf2Rig.SetActive(true);
        }
        Time.timeScale = 1f;

        PausePanel.gameObject.SetActive(false);
    }

    public void NotificationCloseButton()
    {
        notificationPanel.SetActive(false);
    }

    public void GearUp()
    {
        RCCCarControllerV2.Instance.GearUp();
        
    }

    public void GearDown()
    {
        RCCCarControllerV2.Instance.GearDown();
    }

    public void RequestRewardBasedVideo()
    {
        string adUnitId = rewardedAdID;
    }

    public void ShowRewardedVideoAds()
    {
        
        AndrToJava.Instance.showRewardAD();
    }

    public void giveReward(string str)
    {
        
            // Takes a string it ignores and then does the same as HandleShowResult.
            GiveReward();
            ResultText.gameObject.SetActive(true);
    }

    void HandleShowResult(object sender, EventArgs args)
    {
        Debug.Log("HandleShowResult");
        GiveReward();
        ResultText.gameObject.SetActive(true);
    }


    /// <summary>
    /// Shows the reward text and schedules Setoff, refills the first Timer found to 1 minute 2
    /// seconds, closes the game-over panel, and resumes play.
    /// </summary>
    void GiveReward()
    {
        ResultText.text = "Great, you have been rewarded with extra time";
        // Invoke counts scaled time. It can fire only because timeScale is set back to nonzero at
        // the end of this method.
        Invoke("Setoff", 2f);
        Timer.FindObjectOfType<Timer>().minutes = 1;
        Timer.FindObjectOfType<Timer>().seconds = 2;
        GameOver.SetActive(false);
        if (lvl == 6)
        {
            cf2Rig.SetActive(true);
        }
        // Undoes the timeScale of 0 set by GameOverFunc, resuming at just under normal speed.
        Time.timeScale = 0.9999f;
    }

    void Setoff()
    {
        // Hides the reward text two seconds after GiveReward and clears AdhasShown.
        ResultText.gameObject.SetActive(false);
        AdhasShown = false;
    }

}
