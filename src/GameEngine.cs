using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

/// <summary>
/// Runs one round. It drives the timer and its freeze bonus, places pooled apples, adds bricks and
/// weights as the apple count grows, and handles ads and the round's buttons.
/// </summary>
public class GameEngine : MonoBehaviour {

    [Space(10)]
    public GameObject apple;        //Яблоко
    [Space(5)]
    public int maxApple = 5;        //макс. яблок
    public bool spawnApple = true;  //спавнить ли яблоко при запуске игры

    public GameObject girya;        //Гиря

    public string environment = "summer";   //Окружение в данный момент, необходимо для создания случайного кирпича

    [Header("Summer")]
    public GameObject sbrick;       //Летний кирпич (тип 1)
    public GameObject sbrick2;      //Летний кирпич (тип 2)
    public GameObject sbrick3;      //Летний кирпич (тип 3)
    public Texture summerTex;       //Текстура для летней пола
    [Header("Winter")]
    public GameObject wbrick;       //Зимний кирпич (тип 1)
    public GameObject wbrick2;      //Зимний кирпич (тип 2)
    public GameObject wbrick3;      //Зимний кирпич (тип 3)
    public Texture winterTex;       //Текстура для зимнего пола
    [Header("Desert")]
    public GameObject dbrick;       //Пустынный кирпич (тип 1)
    public GameObject dbrick2;      //Пустынный кирпич (тип 2)
    public GameObject dbrick3;      //Пустынный кирпич (тип 3)
    public Texture deserTex;        //Текстура для пустынного пола

    public GameObject floor;            //Пол
    public GameObject player;           //Игрок
    public bool mainGame;               //Это является главной игрой или игрой по настройкам
    public GameObject buttonBonus;      //Кнопка, активирующая бонус
    [Header("UI")]
    public GameObject recordUI;         //Рекорд игрока
    public GameObject menuUI;           //Меню
    public Text gameTimeUI;             //Таймер игры
    [Header("Controller")]
    public GameObject controller1;      //Кнопки управления 
    public GameObject controller2;      //Геймпад
    public GameObject controller3;      //Наклон
    public GameObject controller4;      //Меню и свайп

    [Header("Time")]
    public float gameTime;              //Время игры
    public float bonusTime;             //Время бонуса
    public float freezeTime;            //Время до восстановления игры

    [Header("State")]
    public bool _start;                 //Разрешение на запуск уровня
    public bool _pause;                 //Разрешение на запуск паузы
    public bool GameOver;               //разрешение на проигрыш

    private List<GameObject> apples;    //Яблоки на уровне
    private int _appleSpawn;            //Кол-во спавнеемых яблок
    private float _speed;               //Скорость игрока

    private GameObject settings;        //Настройки, необходимы для получения информации об рекламе и языке


    private const string gameOverADS = "YOUR_GAMEOVER_INTERSTITIAL_AD_UNIT_ID";   //BLOCK ID for AD GameOver
    private const string gameOverBanner = "YOUR_GAMEOVER_BANNER_AD_UNIT_ID"; //Banner for gm

    private const string bonusTimerADS = "YOUR_BONUS_INTERSTITIAL_AD_UNIT_ID"; //BLOCK ID for AD
    private const string bonusTimer = "YOUR_BONUS_AD_UNIT_ID"; //BLOCK ID in APP

    private RewardBasedVideoAd bonusVideo;              //bonusAD

    private BannerView banner;                          //banner

    private BannerView startBanner;
    private bool _bannerLoaded;                         //loadedbanner

    private bool _startBannerLoaded;
    private InterstitialAd ad;                          //AD

    private bool _adLoaded;                             //loadedAD

    private bool _bonusAdLoaded;                        //loadedbonusAD

    private InterstitialAd bonusAd;                     //bonusAD

    private AudioSource btnSound;                       //button sound

    private AudioSource btn2Sound;                      //button sound

    private AudioSource gameMusic;                      //music for game

    void Awake() {
        settings = GameObject.Find("Settings");     //получаем остальные составляющие 

        if (!settings) {                            //работа настроек
            
            Debug.LogWarning("Settings object not found, find reserv object...");
            settings = transform.GetChild(0).gameObject;

        }

        btnSound = settings.transform.FindChild("snd_btn").GetComponent<AudioSource>();
        btn2Sound = settings.transform.FindChild("snd_btn2").GetComponent<AudioSource>();
        gameMusic = settings.transform.FindChild("msc_game").GetComponent<AudioSource>();

        // Only the stored values 0..3 enable a control scheme, and a missing key reads as 0, which
        // selects the buttons. Any other value leaves all four schemes inactive.
        if (PlayerPrefs.GetInt("Controller") == 0) {        //включить кнопки управления
            controller1.SetActive(true);
        } else if (PlayerPrefs.GetInt("Controller") == 1) { //соответственно заблокировать другие управления
            controller2.SetActive(true);
        } else if (PlayerPrefs.GetInt("Controller") == 2) {
            controller3.SetActive(true);
        } else if (PlayerPrefs.GetInt("Controller") == 3) {
            controller4.SetActive(true);
        }
        if (mainGame) {                             //если это  главная игра - выбрать место для игры из настроек
            // A missing or empty preference means summer. An unrecognised value keeps whatever
            // environment was set in the inspector.
            if (PlayerPrefs.GetString("Environment") == "Summer" || PlayerPrefs.GetString("Environment") == string.Empty) {
                environment = "summer";
            } else if (PlayerPrefs.GetString("Environment") == "Winter") {
                environment = "winter";
            } else if (PlayerPrefs.GetString("Environment") == "Desert") {
                environment = "desert";
            }
            // The floor texture follows the environment that was just chosen, so it always matches
            // the brick set used in SpawnApple.
            if (environment == "summer") {
                floor.GetComponent<Renderer>().material.mainTexture = summerTex;
            } else if (environment == "winter") {
                floor.GetComponent<Renderer>().material.mainTexture = winterTex;
            } else if (environment == "desert") {
                floor.GetComponent<Renderer>().material.mainTexture = deserTex;
            }

        } else {                                    //если это игра, выбраная в настройках - необходимо инициализировать рекламу

            // "Help" counts the rounds still frozen after a bonus. With 0 the button depends on
            // the bonus ad being ready; with 1 or more, each round adds 3 s of freeze and
            // decreases the count. The last frozen round also requests a new bonus ad.
            if (PlayerPrefs.GetInt("Help", 0) == 0) {
                if (settings.GetComponent<Settings>()._bonusAdLoaded) {
                    buttonBonus.GetComponent<Button>().interactable = true;
                } else {
                    buttonBonus.GetComponent<Button>().interactable = false;
                }
            } else if (PlayerPrefs.GetInt("Help", 0) > 1) {
                buttonBonus.GetComponent<Button>().interactable = false;
                buttonBonus.transform.FindChild("Text").GetComponent<SetLanguage>().russian = "У вас еще "+PlayerPrefs.GetInt("Help")+" раунда";
                buttonBonus.transform.FindChild("Text").GetComponent<SetLanguage>().english = "You have freeze "+ PlayerPrefs.GetInt("Help") + " rounds";
                freezeTime += 3f;
                PlayerPrefs.SetInt("Help", PlayerPrefs.GetInt("Help") - 1);
            } else if (PlayerPrefs.GetInt("Help", 0) == 1) {
                buttonBonus.GetComponent<Button>().interactable = false;
                buttonBonus.transform.FindChild("Text").GetComponent<SetLanguage>().russian = "У вас еще " + PlayerPrefs.GetInt("Help") + " раунд";
                buttonBonus.transform.FindChild("Text").GetComponent<SetLanguage>().english = "You have freeze " + PlayerPrefs.GetInt("Help") + " round";
                freezeTime += 3f;
                PlayerPrefs.SetInt("Help", PlayerPrefs.GetInt("Help") - 1);
                settings.GetComponent<Settings>().LoadBonusAd();
            }
            if (settings.GetComponent<Settings>()._startBannerLoaded) {
                settings.GetComponent<Settings>().StartBannerShow();
            }
        }

        gameTimeUI.text = "0:00:00";    //установить дефолтное время

    }


    void Start() {
        if (PlayerPrefs.GetInt("Music", 1) == 1) {      //включить музыку, если она разрешена
            gameMusic.Play();
        }
        if (!player) {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        // A stored record of 0, including a missing key, hides the record label. Otherwise the
        // text is set only for Russian or English, and any other language keeps the label's
        // existing text.
        if (PlayerPrefs.GetInt("Record") == 0) {        
            recordUI.SetActive(false);
        } else {
            if (settings.GetComponent<Settings>().language == "Russian") {
                recordUI.GetComponent<Text>().text = "Ваш рекорд: " + PlayerPrefs.GetInt("Record");
            } else if (settings.GetComponent<Settings>().language == "English") {
                recordUI.GetComponent<Text>().text = "Your record: " + PlayerPrefs.GetInt("Record");
            }
            recordUI.SetActive(true);
        }
        // All maxApple apples are created up front and kept inactive, so SpawnApple only moves and
        // activates them. The first call then places one apple.
        if (spawnApple) {                               //если разрешено спавнить яблоки - создать случайные яблоки, за некоторое кол-во времени до их появления
            apples = new List<GameObject>();
            for (int i = 0; i < maxApple; i++) {
                Vector3 pos = new Vector3(Random.Range(-14, 14), 0, Random.Range(-11, 11));
                GameObject temp = Instantiate(apple, pos, Quaternion.identity);
                temp.SetActive(false);
                apples.Add(temp);
            }
            SpawnApple();
        }
        
        banner = new BannerView(gameOverBanner, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        banner.LoadAd(request);
        banner.OnAdLoaded += OnBannerLoaded;

        if (mainGame) {                                                                 //загружаем межстраничные реклаамы для проигрыша и старта, если есть 
            ad = new InterstitialAd(gameOverADS);
            AdRequest requestAD = new AdRequest.Builder().Build();
            ad.LoadAd(requestAD);
            ad.OnAdLoaded += OnAdLoaded;
        } else {
            if (PlayerPrefs.GetInt("ads", 0) == 0) {
                ad = new InterstitialAd(gameOverADS);
                AdRequest requestAD = new AdRequest.Builder().Build();
                ad.LoadAd(requestAD);
                ad.OnAdLoaded += OnAdLoaded;
            }
        }
        

    }

    public void TestVideo() {                                                       //загружаем видео реклму для бонуса
        this.bonusAd = new InterstitialAd(bonusTimerADS);
        AdRequest requestBonus = new AdRequest.Builder().Build();
        this.bonusAd.LoadAd(requestBonus);
        Debug.LogWarning("Load ads");
        StartCoroutine(ShowVideoWhenReady());
    }

    IEnumerator ShowVideoWhenReady() {                                              //инициализация бонусной рекламы
        Debug.LogWarning("no load");
        // The loaded state is polled once per frame. The coroutine enables the bonus button only
        // after the interstitial reports that it has loaded.
        while (!this.bonusAd.IsLoaded()) {
            yield return null;
        }
        Debug.LogWarning("Load1");
        this.bonusAd.OnAdLoaded += OnBonusAdLoaded;
        _bonusAdLoaded = true;
        buttonBonus.GetComponent<Button>().interactable = true;
        if (settings.GetComponent<Settings>().language== "Russian") {
            buttonBonus.transform.FindChild("Text").GetComponent<Text>().text = "Задержать время на 3 секунды";
        } else if (settings.GetComponent<Settings>().language == "English") {
            buttonBonus.transform.FindChild("Text").GetComponent<Text>().text = "Delay time for 3 seconds";
        }
        
    }

    public void OnAdLoaded(object sender, System.EventArgs args) {                  //если реклама загружена - разрешаем ее открыть
        _adLoaded = true;
    }

    public void OnBonusAdLoaded(object sender, System.EventArgs args) {             //если бонусная реклама загружена - разрешаем её открыть
        _bonusAdLoaded = true;
        Debug.LogWarning("Load");
        buttonBonus.GetComponent<Button>().interactable = true;
        Debug.LogWarning("Load4");
    }

    public void OnBonusAdOpen(object sender, System.EventArgs args) {       //бонус, если реклама открыта обнаружен - заморозка времеи        
        freezeTime += 3f;
    }

    public void OnStartBannerLoaded(object sender, System.EventArgs args) {     //если стартовый баннер загружен - разрешаем его открыть
        _startBannerLoaded = true;
    }

    public void OnBannerLoaded(object sender, System.EventArgs args) {          //если баннер загружен - разрешаем его открыть
        // The banner is hidden right after loading so that it stays off the screen during play
        // until ShowADS reveals it.
        banner.Hide();
        _bannerLoaded = true;
    }


    public void ShowADS() {
        // The "ads" counter cycles 0, 1, 2, 3 and then back to 0. Any stored value outside 0..3 is
        // left unchanged. In a non-main game, Start loads the game-over interstitial only when the
        // counter is 0.
        if (PlayerPrefs.GetInt("ads", 0) >= 0 && PlayerPrefs.GetInt("ads", 0) < 3) {
            PlayerPrefs.SetInt("ads", PlayerPrefs.GetInt("ads", 0) + 1);
        } else if (PlayerPrefs.GetInt("ads", 0) == 3) {
            PlayerPrefs.SetInt("ads", 0);
        }
        if (_adLoaded) {
            ad.Show();
        }
        // The banner is hidden as soon as it loads, so a game-over banner becomes visible only
        // through this call.
        if (_bannerLoaded) {
            banner.Show();
        }
    }

    void Update() {
        // The timer advances only after StartLevel has set _start, and it stops while Pause holds
        // _pause; Continue lets it run again.
        if (_start && !_pause) {                                                //если игра начата - начинаем рассчитывать время, без паузы!
            // While freeze time remains it is spent first, and the game time stays still until it
            // reaches zero. Each 3 s bonus therefore delays the timer by 3 s of play, and the grey
            // colour marks the frozen state.
            if (freezeTime > 0) {
                freezeTime -= 1f * Time.deltaTime;
                gameTimeUI.color = Color.gray;
            } else {
                gameTime += 1f * Time.deltaTime;
                gameTimeUI.color = Color.white;
            }

            // Integer division and remainder of the whole seconds give minutes and seconds; 75.37
            // s becomes 1 minute and 15 seconds, and minutes are not capped at 59 or wrapped into
            // hours.
            int minutes = ((int)gameTime) / 60;
            int secs = ((int)gameTime) % 60;
            // Scaling by 100 and taking the remainder gives the fraction of a second as
            // hundredths; for gameTime 75.37 this is 37, so the text reads "1:15:37". Only whole
            // hundredths are kept, so the field never reaches 100.
            float gTime = gameTime * 100;
            int newGameTime = (int)gTime % 100;
            gameTimeUI.text = string.Format("{0:0}:{1:00}:{2:00}", minutes, secs, newGameTime);
        }
    }


    public void SpawnApple() {                                          //спавн яблок
        // The counts are matched exactly, not as ranges: only the calls made at 11, 21 and 31
        // apples spawn 2, 2 and 3 apples, and every other call spawns 1.
        if (player.GetComponent<PlayerController>().apples == 11) {     //если игрок набрал определенное кол-во яблок - спавним их по два
            _appleSpawn = 2;
        }else if(player.GetComponent<PlayerController>().apples == 21) {
            _appleSpawn = 2;
        } else if (player.GetComponent<PlayerController>().apples == 31) {
            _appleSpawn = 3;
        } else {
            _appleSpawn = 1;
        }
        // Apples are reused from the pool built in Start and never newly created here. If every
        // pooled apple is already active, nothing spawns, so at most maxApple apples are on the
        // field at once.
        List<GameObject> _apples = apples.Where(a => !a.activeInHierarchy).Take(_appleSpawn).ToList();  // ищем не активированные объекты и берем их не больше чем кол-во спавнемых объектов
        for (int i = 0; i < _apples.Count; i++) {                                                       // спавним яблоки
            // The int overload of Random.Range excludes its upper bound, so x falls in -14..13 and
            // z in -11..10. Bricks and weights use the same bounds.
            Vector3 pos = new Vector3(Random.Range(-14, 14), 0, Random.Range(-11, 11));
            _apples[i].transform.position = pos;
            _apples[i].SetActive(true);
        }

        // When the apple count is zero, no brick is added; otherwise every call adds one brick, so
        // obstacles pile up as apples are collected.
        if(player.GetComponent<PlayerController>().apples != 0) {
            // The upper bound is exclusive, so r is 1, 2 or 3, one value for each brick type of
            // the current environment.
            int r = Random.Range(1, 4);

            if (environment == "summer") {                                                              //спавн случайного кирпича




                if (r == 1) {
                    Instantiate(sbrick, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 2) {
                    Instantiate(sbrick2, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 3) {
                    // Only the third brick type gets a random rotation about the vertical axis;
                    // the other two keep the prefab's orientation.
                    Instantiate(sbrick3, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.Euler(0f, Random.Range(0, 360), 0));
                }
            } else if (environment == "winter") {
                if (r == 1) {
                    Instantiate(wbrick, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 2) {
                    Instantiate(wbrick2, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 3) {
                    Instantiate(wbrick3, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.Euler(0f, Random.Range(0, 360), 0));
                }
            } else if (environment == "desert") {
                if (r == 1) {
                    Instantiate(dbrick, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 2) {
                    Instantiate(dbrick2, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.identity);
                } else if (r == 3) {
                    Instantiate(dbrick3, new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11)), Quaternion.Euler(0f, Random.Range(0, 360), 0));
                }
            }
            
        }
        // Weights are added only when the count is exactly 25, 50, 75 or 100, which gives at most
        // four weights per round.
        if (player.GetComponent<PlayerController>().apples == 25) {                             //спавн гирь если игрок набрал определенное кол-во яблок
            CreateGirya();
        }
        if (player.GetComponent<PlayerController>().apples == 50) {
            CreateGirya();
        }
        if (player.GetComponent<PlayerController>().apples == 75) {
            CreateGirya();
        }
        if (player.GetComponent<PlayerController>().apples == 100) {
            CreateGirya();
        }
    }


    private void CreateGirya() {
        Instantiate(girya, new Vector3(Random.Range(-14, 14), 0, Random.Range(-11, 11)), Quaternion.identity);
    }

    public void TEST() {                        //для тестов
        Vector3 pos= new Vector3(-7, 0, 0);
        Instantiate(apple, pos, Quaternion.identity);
    }

    /// <summary>
    /// The timer checks _pause, so opening the menu here also stops the game time.
    /// </summary>
    public void Pause() {                       //запуск паузы
        _pause = true;
        menuUI.SetActive(true);
        if (PlayerPrefs.GetInt("Sounds", 1) == 1) {
            btnSound.Play();
        }
    }

    public void Continue() {                    //закрытие паузы
        _pause = false;
        menuUI.SetActive(false);
        if (PlayerPrefs.GetInt("Sounds", 1) == 1) {
            btn2Sound.Play();
        }
    }

    public void Restart() {                     //перезапуск уровня

        if (PlayerPrefs.GetInt("Sounds", 1) == 1) {
            btn2Sound.Play();
        }
        // The banner is destroyed before the scene reloads, because Start creates a new one on
        // every load.
        banner.Hide();
        banner.Destroy();
        Application.LoadLevel(Application.loadedLevel);
    }

    public void GoInMenu() {                    //выйти в главное меню

        // Both the game-over banner and any start banner are released before leaving, so no banner
        // carries over into the menu scene.
        banner.Hide();
        banner.Destroy();
        if (settings.GetComponent<Settings>()._startBannerLoaded) {
            settings.GetComponent<Settings>().StartBannerHide();
        }
        if (_startBannerLoaded) {
            startBanner.Hide();
            startBanner.Destroy();
        }
        if (PlayerPrefs.GetInt("Sounds", 1) == 1) {
            btn2Sound.Play();
        }
        GameObject.Find("Settings").transform.FindChild("msc_game").GetComponent<AudioSource>().Stop();
        SceneManager.LoadScene(1);
        
    }

    void OnDestroy() {                          //interstitials of this load are released with the scene
        if (ad != null) {
            ad.Destroy();
        }
        if (bonusAd != null) {
            bonusAd.Destroy();
        }
    }

    public void StartingBonus(string name) {                    //запуск бонуса

        if (settings.GetComponent<Settings>()._bonusAdLoaded) {
            settings.GetComponent<Settings>().ShowAd();                                                             //включает видео рекламу
            // Setting "Help" to 2 gives two more frozen rounds after this one, so the label shows
            // Help + 1 = 3 rounds. Each following round's Awake adds its own 3 s.
            PlayerPrefs.SetInt("Help", 2);
            freezeTime += 3f;                                                                                       //вкл. бонус
            buttonBonus.GetComponent<Button>().interactable = false;                                                //отключение кнопки
            // The shared flag is cleared so that the same loaded ad cannot grant the bonus twice;
            // the button stays disabled until a later round reloads it.
            settings.GetComponent<Settings>()._bonusAdLoaded = false;                                               //запрет на реклму
            if (settings.GetComponent<Settings>().language== "Russian") {
                buttonBonus.transform.FindChild("Text").GetComponent<Text>().text = "Заморожено время на  " + (PlayerPrefs.GetInt("Help")+1) + " раунда";
            } else if (settings.GetComponent<Settings>().language == "English") {
                buttonBonus.transform.FindChild("Text").GetComponent<Text>().text = "Frozen time for " + (PlayerPrefs.GetInt("Help") + 1) + " rounds";
            }
        }

    }

    public void StartLevel() {                  //начало игры
        _start = true;
        if (PlayerPrefs.GetInt("Sounds", 1) == 1) {
            btn2Sound.Play();
        }
        // The current start banner is hidden and a new one is requested for the next round.
        settings.GetComponent<Settings>().StartBannerHide();
        settings.GetComponent<Settings>().LoadStartBanner();
    }

    /// <summary>
    /// The text set here is always the Russian one, whatever language is selected.
    /// </summary>
    public void HandleOnAdLoaded(object sender, System.EventArgs args) {           //если бонусная реклама загружена - разрешаем ее открытие
        buttonBonus.GetComponent<Button>().interactable = true;
        buttonBonus.transform.FindChild("Text").GetComponent<Text>().text = "Задержать время на 3 секунды";
    }

    public void HandleOnAdOpening(object sender, System.EventArgs args) {          //если бонусная реалама открыта - вкл. бонус - задержку времени на 3 сек
        freezeTime += 3f;
    }

    /// <summary>
    /// Every rewarded video adds another 3 s on top of any freeze the opening handlers have already
    /// added.
    /// </summary>
    public void HandleOnAdRewarded(object sender, Reward args) {                   //для бонусного видео   ---    на случай недоработки предыдущего
        freezeTime += 3f;
        MonoBehaviour.print(
            "YOU just got " + args.Amount + " " + args.Type + "!");
    }
}
