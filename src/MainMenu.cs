/*
 * Runs the main menu scene. On startup it reads saved choices from PlayerPrefs and turns on the
 * marker objects, texts and background colour that match them. The button handlers write new
 * choices back to PlayerPrefs and update the same markers. Awake must run first, because it fills
 * the three AudioSource fields from the scene object named Settings, and Start and every click
 * handler use them. Start also begins loading a rewarded video and a version check. The ad's
 * loaded and rewarded events come back to the handlers at the end, which enable the 15-coin button
 * and credit the coins.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class MainMenu : MonoBehaviour 
{
	public Text playerName,recordText,challengeRecordText;
	public GameObject setPlayerNameUI;
	public InputField nameField;
	public Button setNameButton;

	public GameObject ratingPanel;

	public GameObject LoadingScreen;
	
	[Space(10)]
	public GameObject controller1active;
	public GameObject controller2active,controller3active,controller4active;
	[Space(10)]
	public GameObject color1active;
	public GameObject color2active,color3active,color4active,color5active,color6active,color7active;
	public GameObject customColor;
	public GameObject editorLocked;
	[Space(10)]
	public GameObject russian;
	public GameObject english;
	[Space(10)]
	public GameObject sounds;
	public GameObject music;
	[Space(10)]
	public GameObject summerActive;
	public GameObject winterActive,desertActive;
	public GameObject background;
	public Button winterButton,desertButton;

	[Space(10)]
	public int gameVersion;
	public int maxStars;
	public GameObject updatePanel;
	public GameObject settings;
	
	[Header("Coins")]
	public int coins;
	public Text coinsText;

	public GameObject free15Coins;
	public GameObject free5Coins;
	public GameObject get15window;
	public GameObject rewardWindow;
	public Button get15button;

	public AudioSource btnSound;
	public AudioSource btn2Sound;
	public AudioSource menuMusic;

	public Text debugID;

	/// <summary>
	/// Ad unit identifiers for the rewarded video requests; coins15 is the one loadAd15coins sends.
	/// </summary>
	private const string coins15 = "YOUR_AD_UNIT_ID_15_COINS";
	private const string coins5 = "YOUR_AD_UNIT_ID_5_COINS";
	/// <summary>
	/// Shared rewarded video object. It stays null until loadAd15coins first runs, and that null
	/// check keeps the event handlers from being attached twice.
	/// </summary>
	private RewardBasedVideoAd coins15video;
	/// <summary>
	/// Address of a plain-text file whose whole content checkVersion parses as an integer version
	/// number.
	/// </summary>
	string vUrl = "http://snake-server.example/funny_snake/version.txt";
	
	/// <summary>
	/// Replaces any inspector values of settings and the three sounds with objects found by name
	/// under the Settings scene object. If that object or a child is missing, these lookups end in
	/// a NullReferenceException.
	/// </summary>
	private void Awake () 
	{
		settings = GameObject.Find("Settings");
		btnSound = settings.transform.FindChild("snd_btn").GetComponent<AudioSource>();
		btn2Sound = settings.transform.FindChild("snd_btn2").GetComponent<AudioSource>();
		menuMusic = settings.transform.FindChild("msc_menu").GetComponent<AudioSource>();
	}
	
	private void Start () 
	{
		// The default of 1 means music plays when the key has never been saved; SetMusic writes 0
		// or 1.
		if(PlayerPrefs.GetInt("Music",1) == 1)
		{
			menuMusic.Play();
		}

		PlayerPrefs.SetInt("Help",0);

		GameObject.Find("Settings").GetComponent<Settings>()._bonusAdLoaded = false;
		settings.GetComponent<Settings>().LoadBonusAd();
		settings.GetComponent<Settings>().LoadStartBanner();
		StartCoroutine(checkVersion());
		loadAd15coins();
		// GetInt returns 0 for a missing key, so a new player sees 0 coins.
		coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
    
		// An empty saved name opens the name prompt instead of a greeting. The greeting language
		// comes from Settings.language, not from the Language key, and any value other than
		// Russian or English leaves playerName unchanged.
		if(PlayerPrefs.GetString("Name") == string.Empty)
		{
			setPlayerNameUI.SetActive(true);
		}
		else if(settings.GetComponent<Settings>().language == "Russian")
		{
			playerName.text = "Добро пожаловать: <i>" + PlayerPrefs.GetString("Name") + "</i>";
		}
		else if(settings.GetComponent<Settings>().language == "English")
		{
			playerName.text = "Welcome to the game: <i>" + PlayerPrefs.GetString("Name") + "</i>";
		}

		// Language
		if(PlayerPrefs.GetString("Language") == "Russian" || PlayerPrefs.GetString("Language") == string.Empty )
		{
			russian.SetActive(true);
		}
		else if(PlayerPrefs.GetString("Language") == "English")
		{
			english.SetActive(true);
		}

		// Surface
		if(PlayerPrefs.GetString("Environment") == "Summer" || PlayerPrefs.GetString("Environment") == string.Empty)
		{
			summerActive.SetActive(true);
			background.GetComponent<Image>().color = new Color32( 180,214,60,255 ); // summer background color
		}
		else if(PlayerPrefs.GetString("Environment") == "Winter")
		{
			winterActive.SetActive(true);
			background.GetComponent<Image>().color = new Color(1f,1f,1f); // winter background color
		}
		else if(PlayerPrefs.GetString("Environment") == "Desert")
		{
			desertActive.SetActive(true);
			background.GetComponent<Image>().color = new Color32( 255,136,9,255 ); // desert background color
		}

		// Controller
		if(PlayerPrefs.GetInt("Controller") == 0)
		{
			controller1active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Controller") == 1)
		{
			controller2active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Controller") == 2)
		{
			controller3active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Controller") == 3)
		{
			controller4active.SetActive(true);
		}
		
		// Record score
		if(PlayerPrefs.GetInt("Record") == 0)
		{
			recordText.text = string.Empty;
		}
		else if(settings.GetComponent<Settings>().language == "Russian")
		{
			recordText.text = "Ваш рекорд: " + PlayerPrefs.GetInt("Record");
		}
		else if(settings.GetComponent<Settings>().language == "English")
		{
			recordText.text = "Your record: " + PlayerPrefs.GetInt("Record");
		}

		// Record star
		if(settings.GetComponent<Settings>().language == "Russian")
		{
			challengeRecordText.text = PlayerPrefs.GetInt("Stars") + "/" + maxStars;
		}
		else if(settings.GetComponent<Settings>().language == "English")
		{
			challengeRecordText.text = PlayerPrefs.GetInt("Stars") + "/" + maxStars;
		}

		// sounds
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			sounds.SetActive(true);
		}
		// music
		if(PlayerPrefs.GetInt("Music",1) == 1)
		{
			music.SetActive(true);
		}

		// Editor locked
		if(PlayerPrefs.GetInt("Stars") == 120 || PlayerPrefs.GetInt("Editor") == 1)
		{
			editorLocked.SetActive(false);
		}

		// User color
		if(PlayerPrefs.GetString("CustomColor") == string.Empty)
		{
			Debug.Log("not color");
		}
		else
		{
			Debug.Log(PlayerPrefs.GetString("CustomColor"));
			string n = PlayerPrefs.GetString("CustomColor");
			Color hexColor;
			ColorUtility.TryParseHtmlString(n, out hexColor);
			customColor.GetComponent<Image>().color = hexColor;
		}
		
		// Character color
		if(PlayerPrefs.GetInt("Color",2) == 0)
		{
			color1active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color",2) == 1)
		{
			color2active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color",2) == 2)
		{
			color3active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color") == 3)
		{
			color4active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color") == 4)
		{
			color5active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color") == 5)
		{
			color6active.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Color") == 6)
		{
			color7active.SetActive(true);
		}

		// Unlock new surfaces
		if(PlayerPrefs.GetInt("Stars") >= 45)
		{
			winterButton.interactable = true;
			winterButton.transform.GetChild(3).gameObject.SetActive(false);
		}
		if(PlayerPrefs.GetInt("Stars") >= 70)
		{
			desertButton.interactable = true;
			desertButton.transform.GetChild(3).gameObject.SetActive(false);
		}

	}
	
	/// <summary>
	/// The loaded and rewarded handlers are attached only on the first call; a new video request
	/// goes out on every call.
	/// </summary>
	public void loadAd15coins()
	{
		if (coins15video == null)
		{
			coins15video = RewardBasedVideoAd.Instance;
			coins15video.OnAdLoaded += HandleOnAdLoaded;
			coins15video.OnAdRewarded += HandleOnAdRewarded;
		}
		coins15video.LoadAd(new AdRequest.Builder().Build(), coins15);
	}

	/// <summary>
	/// Detaches from the shared RewardBasedVideoAd.Instance so its later events no longer call
	/// handlers on this destroyed menu.
	/// </summary>
	private void OnDestroy()
	{
		RewardBasedVideoAd.Instance.OnAdLoaded -= HandleOnAdLoaded;
		RewardBasedVideoAd.Instance.OnAdRewarded -= HandleOnAdRewarded;
	}


	/// <summary>
	/// Opens the 15-coin window first. When a video is ready it is shown and HandleOnAdRewarded
	/// closes the window; otherwise the window stays open and no video plays.
	/// </summary>
	public void Get15Coins()
	{
		get15window.SetActive(true);


		if (coins15video.IsLoaded())
		{
			Debug.Log("Load video ads");
			coins15video.Show();

		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// The click sound starts, the music stops and scene index 2 is requested. LoadingScreen is
	/// activated after the LoadScene call, in the same frame.
	/// </summary>
	public void PlayGame()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btnSound.Play();
		}
		menuMusic.Stop();
		SceneManager.LoadScene(2);
		LoadingScreen.SetActive(true);
	}
	
	public void ExitGame()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btnSound.Play();
		}
		Application.Quit();
	}
	
	/// <summary>
	/// An empty field does nothing. Otherwise the name is saved and scene index 1 is loaded.
	/// ChangeNameField also keeps the button disabled while the field is empty.
	/// </summary>
	public void setPlayerName()
	{
		if(nameField.text != string.Empty)
		{
			PlayerPrefs.SetString("Name",nameField.text);
			SceneManager.LoadScene(1);
		}
	}

	public void showRating()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btnSound.Play();
		}
		ratingPanel.SetActive(true);
	}
	
	/// <summary>
	/// The number is saved even when it lies outside 0 to 3, and then no marker changes. For 0 to
	/// 3, exactly one of the four markers is left active.
	/// </summary>
	public void SetController(int number)
	{
		PlayerPrefs.SetInt("Controller",number);
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}
		if(number == 0)
		{
			controller1active.SetActive(true);
			controller2active.SetActive(false);
			controller3active.SetActive(false);
			controller4active.SetActive(false);
		}
		else if(number == 1)
		{
			controller1active.SetActive(false);
			controller2active.SetActive(true);
			controller3active.SetActive(false);
			controller4active.SetActive(false);
		}
		else if(number == 2)
		{
			controller1active.SetActive(false);
			controller2active.SetActive(false);
			controller3active.SetActive(true);
			controller4active.SetActive(false);
		}
		else if(number == 3)
		{
			controller1active.SetActive(false);
			controller2active.SetActive(false);
			controller3active.SetActive(false);
			controller4active.SetActive(true);
		}
	}
	
	/// <summary>
	/// Follows the same pattern as SetController for seven markers: 0 to 6 each select one, and any
	/// other number is saved with the markers left as they were.
	/// </summary>
	public void SetColor(int number)
	{
		PlayerPrefs.SetInt("Color",number);
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}
		if(number == 0)
		{
			color1active.SetActive(true);
			color2active.SetActive(false); color3active.SetActive(false); color4active.SetActive(false); color5active.SetActive(false);
			color6active.SetActive(false); color7active.SetActive(false);
		}
		else if(number == 1)
		{
			color1active.SetActive(false);
			color2active.SetActive(true);
			color3active.SetActive(false); color4active.SetActive(false); color5active.SetActive(false); color6active.SetActive(false);
			color7active.SetActive(false);
		}
		else if(number == 2)
		{
			color1active.SetActive(false); color2active.SetActive(false);
			color3active.SetActive(true);
			color4active.SetActive(false); color5active.SetActive(false); color6active.SetActive(false); color7active.SetActive(false);
		}
		else if(number == 3)
		{
			color1active.SetActive(false); color2active.SetActive(false); color3active.SetActive(false);
			color4active.SetActive(true);
			color5active.SetActive(false); color6active.SetActive(false); color7active.SetActive(false);
		}
		else if(number == 4)
		{
			color1active.SetActive(false); color2active.SetActive(false); color3active.SetActive(false); color4active.SetActive(false);
			color5active.SetActive(true);
			color6active.SetActive(false); color7active.SetActive(false);
		}
		else if(number == 5)
		{
			color1active.SetActive(false); color2active.SetActive(false); color3active.SetActive(false); color4active.SetActive(false);
			color5active.SetActive(false);
			color6active.SetActive(true);
			color7active.SetActive(false);
		}
		else if(number == 6)
		{
			color1active.SetActive(false); color2active.SetActive(false); color3active.SetActive(false); color4active.SetActive(false);
			color5active.SetActive(false); color6active.SetActive(false);
			color7active.SetActive(true);
		}
	}
	
	/// <summary>
	/// The click plays only when sounds are currently off, that is, when this call turns them on.
	/// Turning sounds off is silent.
	/// </summary>
	public void SetSounds()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 0)
		{
			btn2Sound.Play();
		}
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			sounds.SetActive(false);
			PlayerPrefs.SetInt("Sounds",0);
		}
		else
		{
			sounds.SetActive(true);
			PlayerPrefs.SetInt("Sounds",1);
		}
	}
	
	/// <summary>
	/// The click follows the Sounds setting, not the music setting. The menu track is stopped or
	/// started together with the saved flag.
	/// </summary>
	public void SetMusic()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}
		if(PlayerPrefs.GetInt("Music",1) == 1)
		{
			music.SetActive(false);
			menuMusic.Stop();
			PlayerPrefs.SetInt("Music",0);
		}
		else
		{
			music.SetActive(true);
			menuMusic.Play();
			PlayerPrefs.SetInt("Music",1);
		}
	}

	/// <summary>
	/// The choice is saved first. For Russian or English it is also passed to Settings and
	/// LanguageEngine.setGameLanguage, and then scene index 1 is loaded. Any other string is saved
	/// but changes nothing on screen.
	/// </summary>
	public void SetLanguage(string lang)
	{
		PlayerPrefs.SetString("Language",lang);
		
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}

		if(lang == "Russian")
		{
			russian.SetActive(true);
			english.SetActive(false);
			settings.GetComponent<Settings>().language = lang;
			settings.GetComponent<LanguageEngine>().setGameLanguage();
			SceneManager.LoadScene(1);
		}
		else if(lang == "English")
		{
			russian.SetActive(false);
			english.SetActive(true);
			settings.GetComponent<Settings>().language = lang;
			settings.GetComponent<LanguageEngine>().setGameLanguage();
			SceneManager.LoadScene(1);
		}
	}

	/// <summary>
	/// The name is saved before it is checked, so an unknown name is stored as well. On the next
	/// Start, no surface marker or colour is applied for it.
	/// </summary>
	public void SetEnvironment(string env)
	{
		PlayerPrefs.SetString("Environment",env);
		
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}

		if(env == "Summer")
		{
			summerActive.SetActive(true);
			winterActive.SetActive(false);
			desertActive.SetActive(false);
			background.GetComponent<Image>().color = new Color32( 180,214,60,255 ); // summer background color
		}
		else if(env == "Winter")
		{
			summerActive.SetActive(false);
			winterActive.SetActive(true);
			desertActive.SetActive(false);
			background.GetComponent<Image>().color = new Color(1f,1f,1f); // winter background color
		}
		else if(env == "Desert")
		{
			summerActive.SetActive(false);
			winterActive.SetActive(false);
			desertActive.SetActive(true);
			background.GetComponent<Image>().color = new Color32( 255,136,9,255 ); // desert background color
		}
	}

	public void playSnd1()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btnSound.Play();
		}
	}

	public void playSnd2()
	{
		if(PlayerPrefs.GetInt("Sounds",1) == 1)
		{
			btn2Sound.Play();
		}
	}

	public void UpdateGame()
	{
		Application.OpenURL("https://snake-downloads.example/FunnySnake.apk");
	}

	/// <summary>
	/// Keeps setNameButton enabled only while the field has text.
	/// </summary>
	public void ChangeNameField()
	{
		if(nameField.text == string.Empty)
		{
			setNameButton.interactable = false;
		}
		else
		{
			setNameButton.interactable = true;
		}
	}

	/// <summary>
	/// Waits for the download, then compares its text as an integer with gameVersion. A reply of 5
	/// against a gameVersion of 4 shows updatePanel, and an empty reply is skipped. Non-numeric
	/// text makes int.Parse throw, and the coroutine stops there.
	/// </summary>
	IEnumerator checkVersion()
    {
        WWW www = new WWW(vUrl);
        yield return www;
        Debug.Log(www.text);
        if(www.text != string.Empty && gameVersion < int.Parse(www.text))
        {
			updatePanel.SetActive(true);
        }
	}

	// 15 coins
		public void HandleOnAdLoaded(object sender, EventArgs args)
		{
			// A video is ready, so the 15-coin button becomes usable.
			get15button.interactable = true;
		}

		public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			
		}

		public void HandleOnAdOpening(object sender, EventArgs args)
		{
			
		}

		public void HandleOnAdStarted(object sender, EventArgs args)
		{
			
		}

		public void HandleOnAdClosed(object sender, EventArgs args)
		{
			
		}

		public void HandleOnAdRewarded(object sender, Reward args)
		{
			// Adds a fixed 15 whatever args.Amount says, so a balance of 20 becomes 35. args is
			// used only in the log line.
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins") + 15);
			coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
			get15window.SetActive(false);
			MonoBehaviour.print(
				string.Format("YOU just got {0} {1}!",
					args.Amount, args.Type));
		}

		public void HandleOnAdLeavingApplication(object sender, EventArgs args)
		{
			
		}
}
