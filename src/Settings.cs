using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api; // Подключаем библиотеки для работы с рекламой

// Отвечает за настройки игры
public class Settings : MonoBehaviour
{
    // Наши идентификаторы Google AdMob (айдишники берутся с кабинета Google AdMob)
	const string gameOverADS = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";		// Реклама после проигрыша
	const string gameOverBanner = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";	// Баннер после проигрыша
	const string bonusTimerADS = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";	// Реклама после истекания бонус таймера
	const string bonusTimer = "ca-app-pub-XXXXXXXXXXXXXXXX/WWWWWWWWWW";		// Бонус таймер

    // Объекты реламы, для работы с Google AdMob
    BannerView banner;
    BannerView startBanner;
    InterstitialAd ad;
	InterstitialAd bonusAd;

    // Проверки
    bool _bannerLoaded;
    public bool _startBannerLoaded;
    bool _adLoaded;
    public bool _bonusAdLoaded;
	public string id;

    public string language = "Russian";

    /// <summary>
    /// Without a saved "Language", or with any other value, language keeps its "Russian" default.
    /// </summary>
    void Awake()
    {
        // Не даем нашему скрипту уничтожиться при переходе через сцены
        DontDestroyOnLoad(this.transform.gameObject);

        // Получаем PlayerPrefs данные. (в качестве параметра это ключ (строка), по которому получаем данные, и дефолтное значение в случае невозможности получить такие данные)
        if (PlayerPrefs.GetString("Language") == "Russian")
        {
            language = "Russian";
        }
        else if (PlayerPrefs.GetString("Language") == "English")
        {
            language = "English";
        }
    }

    void Start()
    {
        // Runs after Awake has resolved language, so the language engine sees the saved choice.
        transform.GetComponent<LanguageEngine>().setGameLanguage();

		id = SystemInfo.deviceUniqueIdentifier;
    }

    public void LoadStartBanner()
    {
        // The start banner reuses the game-over banner unit id.
        startBanner = new BannerView(gameOverBanner, AdSize.Banner, AdPosition.Bottom);

        // Запрос на соединение для получения данных для показа рекламы
        AdRequest request = new AdRequest.Builder().Build();
        // Загружаем баннер по запросу (подключаемся)
        startBanner.LoadAd(request);
        // Эвент срабатываемый, если баннер загружен
        startBanner.OnAdLoaded += OnStartBannerLoaded;
    }

    public void OnStartBannerLoaded(object sender, System.EventArgs args)
    {
        // Прячем баннер
        startBanner.Hide();
        // The banner is hidden as soon as it loads. StartBannerShow reveals it later.
        _startBannerLoaded = true;
    }

    public void StartBannerShow()
    {
        // LoadStartBanner must have run first; before that startBanner is null.
        startBanner.Show();
    }

    public void StartBannerHide()
    {
        startBanner.Hide();
        // After Destroy, the banner cannot be shown again until LoadStartBanner runs again.
        startBanner.Destroy();
        _startBannerLoaded = false;
    }

	public void LoadBonusAd () {
		if (bonusAd != null) {
			bonusAd.Destroy ();
		}
		bonusAd = new InterstitialAd (bonusTimerADS);

		// Запрос на соединение для получения данных для показа рекламы
		AdRequest request = new AdRequest.Builder().Build();
		// Загружаем рекламу по запросу (подключаемся)
		bonusAd.LoadAd(request);

		// Polls every frame until the ad reports loaded. If loading never succeeds, _bonusAdLoaded
		// stays false and polling goes on.
		StartCoroutine (ShowVideoWhenReady());
	}

	private IEnumerator ShowVideoWhenReady()
	{
		while (!bonusAd.IsLoaded()) {
			yield return null;
		}

		_bonusAdLoaded = true;

	}

    // Функция показа реклама
	public void ShowAd()
    {
		// If the ad is not yet loaded, the call does nothing. bonusAd is null until LoadBonusAd
		// runs.
		if (bonusAd.IsLoaded()) {
			bonusAd.Show ();
		}
    }

	void Update () {
	}
}
