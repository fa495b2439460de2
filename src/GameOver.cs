/*
 * Runs the end-of-game screen. When enabled, it pauses the engine, stops the game music and fills
 * the result panel. In normal mode it shows apples collected and play time, updates the locally
 * stored best score, posts the score to a server and reads a ranking table back into the statistic
 * rows; Update keeps a two-second cooldown on the refresh button. In challenge mode it compares
 * the result with bronze, silver and gold thresholds, lights the matching stars and adds newly
 * earned stars to a saved total. Localized text follows the language held by the object named
 * Settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class GameOver : MonoBehaviour
{
    public GameObject player;
    [Header("UI")]
    public GameObject countText;
    public GameObject recordCount;
    public GameObject recordText;
    public Text gameTimeText;

    [Header("Statistic")]
    public GameObject loading;
    public GameObject statistic;
    public Button btnRefresh;


    [Space(5f)]
    public GameEngine engine;
    /// <summary>
    /// Selects the branch in OnEnable and Update. True means a challenge result judged against
    /// award thresholds; false means the normal scored game with the online ranking and refresh
    /// cooldown.
    /// </summary>
    public bool challenge;
    public string challengeName;
    public ArkanoidPlatform platform;
    /// <summary>
    /// PlayerPrefs key holding the best award level reached in this challenge, from 0 to 3.
    /// Comparing against it means each star is added to the Stars total only once.
    /// </summary>
    public string prefName;
    /// <summary>
    /// Award thresholds. For the challenge named arcanoid they are apple counts, where higher is
    /// better, so bronze &lt; silver &lt; gold. For other challenges they are times in seconds,
    /// where lower is better, so bronze &gt; silver &gt; gold.
    /// </summary>
    public float bronzeRecord;
    public float silverRecord;
    public float goldRecord;
    public float maxApple;
    /// <summary>
    /// Set from outside before this panel is enabled. When false, the challenge is treated as lost
    /// and no award is checked.
    /// </summary>
    public bool ChallengeWin;
    public GameObject starsUI;

    [Header("Show record stars")]
    public Text bronzeInEnd;
    public Text silverInEnd;
    public Text goldInEnd;

    /// <summary>
    /// Seconds left before the refresh button becomes usable again. OnEnable and Refresh set it to
    /// 2.
    /// </summary>
    private float timer;
    private GameObject settings;
    private AudioSource endSound;
    private AudioSource winSound;

    private const string disableVideo = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private const string gameOverADS = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private const string gameOverBanner = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private InterstitialAd ad;

    private string saveUrl = "http://scores.example/funny_snake/setRecord.php";
    private string readUrl = "http://scores.example/funny_snake/read.php";

    /// <summary>
    /// Caches the end and win sounds from children of the scene object named Settings. OnEnable
    /// plays them, so that object and its snd_end and snd_win children must exist by the time this
    /// component wakes.
    /// </summary>
    private void Awake()
    {
        settings = GameObject.Find("Settings");
        endSound = settings.transform.FindChild("snd_end").GetComponent<AudioSource>();
        winSound = settings.transform.FindChild("snd_win").GetComponent<AudioSource>();
    }

	/// <summary>
	/// Counts the cooldown down by frame time and keeps the refresh button disabled until it
	/// reaches zero. In challenge mode the button is not touched.
	/// </summary>
	void Update () 
    {
        if (challenge == false)
	    {
            if (timer > 0)
            {
                timer -= 1 * Time.deltaTime;
                btnRefresh.interactable = false;
            }
            else
                btnRefresh.interactable = true;
	    }
        
	}

    /// <summary>
    /// Handler attached in showADS. It shows the interstitial once the ad reports it has loaded.
    /// </summary>
    public void OnAdLoaded(object sender, System.EventArgs args)
    {
        ad.Show();
    }

    /// <summary>
    /// Runs each time the game-over panel is activated, so the whole result is rebuilt from the
    /// current engine and player state every time.
    /// </summary>
    private void OnEnable()
    {
        engine._pause = true;
        GameObject.Find("Settings").transform.FindChild("msc_game").GetComponent<AudioSource>().Stop();

        if (challenge == false)
        {
            // Sounds defaults to 1, so sound plays when the preference has never been saved.
            if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                endSound.Play();

            timer = 2f;

            // Starts the upload, and through it the ranking download; these finish in later frames
            // while the rest of this method fills the labels now.
            StartCoroutine(setRecord());

            // Only Russian and English set the text. Any other language value leaves the label as
            // it was in the scene.
            if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                countText.GetComponent<Text>().text = "Вы собрали яблок: " + player.GetComponent<PlayerController>().apples;
            else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                countText.GetComponent<Text>().text = "You collected apples: " + player.GetComponent<PlayerController>().apples;

            // Splits the time into minutes, seconds and hundredths. For t = 125.37: min = 2, sec =
            // 5, millis = 12537, ms = 37, shown as 2:05:37.
            float t = engine.gameTime;
            int min = ((int)t / 60);
            int sec = ((int)t % 60);
            float millis = t * 100;
            int ms = (int)millis % 100;

            if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                gameTimeText.text = "Время игры: " + string.Format("{0:0}:{1:00}:{2:00}", min, sec, ms);
            else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                gameTimeText.text = "Game time: " + string.Format("{0:0}:{1:00}:{2:00}", min, sec, ms);

            // The score is the player's s minus 373. When it beats the stored Record, the old
            // value is written into the label first and only then overwritten, so the panel shows
            // the previous record next to the new-record label.
            if (PlayerPrefs.GetInt("Record") < player.GetComponent<PlayerController>().s - 373)
            {
                if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                    recordCount.GetComponent<Text>().text = "Предыдущий рекорд: " + PlayerPrefs.GetInt("Record");
                else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                    recordCount.GetComponent<Text>().text = "The last record: " + PlayerPrefs.GetInt("Record");

                recordCount.SetActive(true);
                recordText.SetActive(true);
                PlayerPrefs.SetInt("Record", player.GetComponent<PlayerController>().s - 373);
            }
            else
            {
                // No new record: only the stored value is shown, and recordText keeps whatever
                // active state it already had.
                if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                    recordCount.GetComponent<Text>().text = "Рекорд: " + PlayerPrefs.GetInt("Record");
                else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                    recordCount.GetComponent<Text>().text = "Record: " + PlayerPrefs.GetInt("Record");

                recordCount.SetActive(true);
            }
        }
        else
        {
            // Same minutes, seconds and hundredths split as in normal mode, for the challenge
            // time.
            float t = engine.gameTime;
            int min = ((int)t / 60);
            int sec = ((int)t % 60);
            float millis = t * 100;
            int ms = (int)millis % 100;

            if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                gameTimeText.text = "Ваше время: " + string.Format("{0:0}:{1:00}:{2:00}", min, sec, ms);
            else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                gameTimeText.text = "Time: " + string.Format("{0:0}:{1:00}:{2:00}", min, sec, ms);

            // Threshold labels. Arcanoid shows the raw apple counts. Other challenges show seconds
            // as m:ss with a third field that is always 00, because the literal string "00" is
            // passed. For example, 95 becomes 1:35:00.
            if (challengeName == "arcanoid")
            {
                bronzeInEnd.text = bronzeRecord.ToString();
                silverInEnd.text = silverRecord.ToString();
                goldInEnd.text = goldRecord.ToString();
            }
            else
            {
                bronzeInEnd.text = string.Format("{0:0}:{1:00}:{2:00}", (int)bronzeRecord / 60, (int)bronzeRecord % 60, "00");
                silverInEnd.text = string.Format("{0:0}:{1:00}:{2:00}", (int)silverRecord / 60, (int)silverRecord % 60, "00");
                goldInEnd.text = string.Format("{0:0}:{1:00}:{2:00}", (int)goldRecord / 60, (int)goldRecord % 60, "00");
            }

            
            if (ChallengeWin)
            {
                if (challengeName == "arcanoid")
                {
                    // Bands by apples collected. With bronze 10, silver 20 and gold 30: 15 apples
                    // gives bronze, 25 gives silver, 30 or more gives gold, and fewer than 10
                    // gives no award.
                    int appleCount = platform.appleCount;

                    if (appleCount < bronzeRecord)
                    {
                        recordText.GetComponent<Text>().text = string.Empty;
                    }
                    else if (appleCount < silverRecord && appleCount >= bronzeRecord)
                    {
                        // Stars are only added when the stored level for this challenge rises, so
                        // repeating a bronze adds nothing.
                        if (PlayerPrefs.GetInt(prefName) == 0)
                        {
                            PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);
                            PlayerPrefs.SetInt(prefName, 1);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили бронзовую награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a bronze award!";

                        // Star children are indexed 1 to 3; child 0 is never changed here.
                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else if (appleCount < goldRecord && appleCount >= silverRecord)
                    {
                        // Adds the gap between the new level and the stored one, so the Stars
                        // total always matches the best level. A stored 0 reaching silver adds 2,
                        // and a stored 1 adds 1.
                        if (PlayerPrefs.GetInt(prefName) < 2)
                        {
                            if (PlayerPrefs.GetInt(prefName) == 0)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 2);
                            else if (PlayerPrefs.GetInt(prefName) == 1)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);

                            PlayerPrefs.SetInt(prefName, 2);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили серебряную награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a silver award!";

                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                        starsUI.transform.GetChild(2).gameObject.SetActive(true);
                    }
                    else if (appleCount >= goldRecord)
                    {
                        // Same rule for gold: a stored 0 adds 3, 1 adds 2 and 2 adds 1. A stored 3
                        // adds nothing.
                        if (PlayerPrefs.GetInt(prefName) < 3)
                        {
                            if (PlayerPrefs.GetInt(prefName) == 0)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 3);
                            else if (PlayerPrefs.GetInt(prefName) == 1)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 2);
                            else if (PlayerPrefs.GetInt(prefName) == 2)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);

                            PlayerPrefs.SetInt(prefName, 3);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили золотую награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a gold award!";

                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                        starsUI.transform.GetChild(2).gameObject.SetActive(true);
                        starsUI.transform.GetChild(3).gameObject.SetActive(true);
                    }    
                }
                else
                {
                    // Time challenges, where lower is better. With bronze 120, silver 90 and gold
                    // 60: t = 130 gives no award and plays the end sound; t = 100 gives bronze, t
                    // = 75 gives silver, and t of 60 or less gives gold. Each award plays the win
                    // sound.
                    if (t > bronzeRecord)
                    {
                        recordText.GetComponent<Text>().text = string.Empty;
                        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                            endSound.Play();
                    }
                    else if (t > silverRecord && t < bronzeRecord)
                    {
                        if (PlayerPrefs.GetInt(prefName) == 0)
                        {
                            PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);
                            PlayerPrefs.SetInt(prefName, 1);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили бронзовую награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a bronze award!";

                        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                            winSound.Play();

                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else if (t > goldRecord && t < silverRecord)
                    {
                        // Adds only the stars not already counted for this challenge, then raises
                        // the stored level to 2.
                        if (PlayerPrefs.GetInt(prefName) < 2)
                        {
                            if (PlayerPrefs.GetInt(prefName) == 0)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 2);
                            else if (PlayerPrefs.GetInt(prefName) == 1)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);
                            
                            PlayerPrefs.SetInt(prefName, 2);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили серебряную награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a silver award!";

                        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                            winSound.Play();

                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                        starsUI.transform.GetChild(2).gameObject.SetActive(true);
                    }
                    else if (t <= goldRecord)
                    {
                        // Tops the stored level up to 3, adding 3, 2 or 1 stars depending on the
                        // level already saved.
                        if (PlayerPrefs.GetInt(prefName) < 3)
                        {
                            if (PlayerPrefs.GetInt(prefName) == 0)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 3);
                            else if (PlayerPrefs.GetInt(prefName) == 1)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 2);
                            else if (PlayerPrefs.GetInt(prefName) == 2)
                                PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 1);
                            
                            PlayerPrefs.SetInt(prefName, 3);
                        }

                        if (GameObject.Find("Settings").GetComponent<Settings>().language == "Russian")
                            recordText.GetComponent<Text>().text = "Поздравляем! Вы получили золотую награду!";
                        else if (GameObject.Find("Settings").GetComponent<Settings>().language == "English")
                            recordText.GetComponent<Text>().text = "Congratulations! You got a gold award!";

                        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                            winSound.Play();

                        starsUI.transform.GetChild(1).gameObject.SetActive(true);
                        starsUI.transform.GetChild(2).gameObject.SetActive(true);
                        starsUI.transform.GetChild(3).gameObject.SetActive(true);
                    } 
                }
            }
            else
            {
                // Lost challenge: clears the award text and plays the end sound.
                recordText.GetComponent<Text>().text = string.Empty;
                if (PlayerPrefs.GetInt("Sounds", 1) == 1)
                    endSound.Play();
            }    
        }
    }

    /// <summary>
    /// Builds an interstitial request with test devices added and subscribes OnAdLoaded, so the ad
    /// shows once it arrives. It also starts the score upload and then waits one second.
    /// </summary>
    IEnumerator showADS()
    {
        ad = new InterstitialAd(gameOverADS);
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("TEST_DEVICE_ID").Build();
        ad.LoadAd(request);
        ad.OnAdLoaded += OnAdLoaded;

        StartCoroutine(setRecord());
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Posts the name, the score (s minus 373), the whole seconds of game time and the Settings id
    /// as a form. It waits for the request to complete, then starts readStatistic whatever the post
    /// returned, so every upload is followed by a fresh read of the table.
    /// </summary>
    IEnumerator setRecord()
    {
        int ap = player.GetComponent<PlayerController>().s - 373;

        WWWForm mForm = new WWWForm();
        mForm.AddField("name", PlayerPrefs.GetString("Name"));
        mForm.AddField("record", ap);
        // The cast drops the fraction, so 125.37 seconds is sent as 125.
        mForm.AddField("time", (int)engine.gameTime);
        mForm.AddField("id", settings.GetComponent<Settings>().id);

        WWW www = new WWW(saveUrl, mForm);
        yield return www;
        StartCoroutine(readStatistic());
    }

    /// <summary>
    /// Downloads the ranking as one '|'-separated string, fills up to ten rows of the statistic
    /// panel and then hides the loading indicator.
    /// </summary>
    IEnumerator readStatistic()
    {
        WWW w = new WWW(readUrl);
        yield return w;

        string textPlayer = w.text;

        // Field 0, before the first separator, is not used. Row i takes fields 4i+1 to 4i+4.
        string[] rows = textPlayer.Split('|');

        // Entry i equals 4i+5, the number of fields needed for rows[4i+4] to exist. For example, 9
        // fields fill rows 0 and 1. Rows without enough data keep their previous content and
        // active state.
        int[] minLength = { 5, 9, 13, 17, 21, 25, 29, 33, 37, 41 };

        for (int i = 0; i < minLength.Length; i++)
        {
            if (rows.Length >= minLength[i])
            {
                Transform row = statistic.transform.GetChild(i);
                // The first field of each group goes to child 4, and the next three go to children
                // 1, 2 and 3 in order.
                row.GetChild(4).GetComponent<Text>().text = rows[4 * i + 1];
                row.GetChild(1).GetComponent<Text>().text = rows[4 * i + 2];
                row.GetChild(2).GetComponent<Text>().text = rows[4 * i + 3];
                row.GetChild(3).GetComponent<Text>().text = rows[4 * i + 4];
                row.gameObject.SetActive(true);
            }
        }

        Debug.Log(rows.Length);

        // Runs whether or not any row was filled, including for an empty response.
        loading.SetActive(false);
    }

    /// <summary>
    /// Button handler. It shows the loading indicator, uploads the score again (which also re-reads
    /// the table) and restarts the two-second cooldown that Update uses to lock the button.
    /// </summary>
    public void Refresh()
    {
        loading.SetActive(true);
        StartCoroutine(setRecord());
        timer = 2f;
    }
}
