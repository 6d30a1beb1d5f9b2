using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Flurry;
using GameAnalyticsSDK;
using Opencoding.Console;
using Services;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Analytics = UnityEngine.Analytics.Analytics;

// ReSharper disable once CheckNamespace

/// <summary>
/// Глобальный менеджер, существующий в течении всего игрового процесса.
/// Отвечает за глобальные вещи, которые должны быть во всех уровнях.
/// Например, загрузка внешних ресурсов, локализация, аналитика, DI...
/// </summary>
public class GlobalManager : SingletonMonoBehaviour<GlobalManager> {
    [Tooltip("Менеджер эффектов")] public EffectManager effectManager;

    [Tooltip("Глобальные скины")] public GlobalSkinData globalSkin;

    [Tooltip("Локализация")] public LocalizationData localizationData;

    [Tooltip("Отладочная консоль")]
    public DebugConsole debugConsolePrefab;

    // Google Analytics
    [Tooltip("Google Analytics")] public GoogleAnalyticsV3 gaPrefab;
    GoogleAnalyticsV3 _ga;

    [Tooltip("Game Analytics")] public GameObject gameAnalyticsPrefab;
    GameObject _gameAnalyticsObject;



    private IAnalytics _flurryService;


    private Camera _camera;

    // Окно со звезедочками и монеткой
    [Tooltip("Основной нижний интерфейс")] public GeneralInterfaceCanvas generalInterfaceCanvasPrefab;
    GeneralInterfaceCanvas _generalInterfaceCanvas;

    // Окошко загрузки Loading...
    [Tooltip("Окно загрузки уровня")] public LevelLoadingCanvas levelLoadingCanvasPrefab;
    static LevelLoadingCanvas _levelLoadingCanvas;

    // Локализация
    private LocalizationManager _localization;

    // Диалоги
    [Tooltip("Настройки диалогов")] public DialogTypesData dialogs;

    // Кэшируемые шрифты
    [Tooltip("Кэшируемые шрифты")] public CacheFont[] fontsToPregen;

    [Serializable]
    public class CacheFont {
        [Tooltip("Шрифт")] public Font font;
        [Tooltip("Размер шрифта")] public int size;
        [Tooltip("Стиль шрифта")] public FontStyle style;
    }

    // Символы, входящие в кэшируемый набор
    static readonly string kPrecacheFontGlyphsString = 
        "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;\"'<>,.?/" +
        " áčďéěíňóřšťúůýžÁČĎÉĚÍŇÓŘŠŤÚŮÝŽ";

    /// <summary>
    /// Инициализировать экземпляр глобального менеджера.
    /// Создать экземпляр, если он не создан ранее.
    /// </summary>
    public static void InstanceInit() {
        // Login is requested on every call, before the instance check, so repeated calls repeat
        // the login request.
        PlayFabManager.Login();

        // Если объект не был создан ранее,
        // то создать его и привязать указанный
        // текущим скриптом (this.gameObject)
        if (!instanceExists) {
            // Instantiating the prefab runs Awake synchronously, so analytics, the effect manager
            // and font warm-up are set up before Initialize below is reached.
            GameObject go = (GameObject)Instantiate(Resources.Load("GlobalPrefabs/GlobalManager"));
            go.name = "GlobalManager";
        }

        // В каждую сцену должна быть EventSystem, создадим его,
        // если не найден на сцене.
        // Кнопки, интерфейс и проч. не будут работать без EventSystem.
        EventSytemInitialize();

        // Relies on the instance created above or earlier; Initialize runs on every call, not just
        // the first.
        instance.Initialize();
    }

    /// <summary>
    /// Инициализация данных при создании экземпляра глобального менеджера.
    /// </summary>
    void Initialize() {
        ScriptLogger.Log("GlobalManager initialization");
        StoreHelper.Initialize();
    }

    /// <summary>
    /// Awake вызывается первым после создания объекта,
    /// находится в префабе GlobalManager.
    /// </summary>
    protected void Awake() {
        // Analytics services start only in player builds, so in the editor _ga,
        // _gameAnalyticsObject and _flurryService stay null and the logging methods skip the
        // services guarded by them.
        if (!Application.isEditor) {
            InitGoogleAnalytics();
            InitGameAnalytics();
            InitFlurryAnalytics();
            InitAppsFlyer();
        }

        // Init debug console
        if (Constants.isTesterBuild &&
            debugConsolePrefab != null &&
            FindObjectOfType<DebugConsole>() == null) {

            Instantiate(debugConsolePrefab.gameObject);
            DebugConsoleCommands.Init();
        }

        // Throwing here aborts Awake before DontDestroyOnLoad and font warm-up, so a prefab
        // without an EffectManager is destroyed on the next scene load.
        if (effectManager == null) {
            throw new Exception("EffectManager is not defined!");
        }

        effectManager.Init();

        // Объект не уничтожается при смене сцены
        DontDestroyOnLoad(gameObject);

        // Перегенерируем шрифты
        PregenerateFontCache();
    }

    /// <summary>
    /// Устанавливаем значение drag threshold на основании физического размера пикселя дисплея. Чтобы не приходилось делать несколько засранных сборок под разные разрешения.
    /// http://forum.unity3d.com/threads/scrollrect-expected-to-be-scrolled-while-performing-slower-swipe.350765/#post-2236293
    /// </summary>
    protected void Start() {
        // Only the EventSystem present when Start runs is adjusted; one created later by
        // EventSytemInitialize in another scene keeps its prefab threshold.
        var eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem != null) {
            // Drag threshold scales with physical pixel density: at 320 dpi it is (int)(0.2 * 320)
            // = 64 pixels, at 160 dpi 32. If Screen.dpi reports 0 the threshold becomes 0, so any
            // movement starts a drag.
            eventSystem.pixelDragThreshold = (int) (0.2f * Screen.dpi);
        }
    }

    /// <summary>
    /// Иниициализация Google Analytics.
    /// </summary>
    void InitGoogleAnalytics() {
        // Убедитесь, что Analytics установлена вкладка Debug выключен шаблон PlayerSettings из меню File
        // Если запись в Debug эффективна, Google Analytics не будет отправлять данные!
        if (!Application.isEditor || (Application.isEditor && Constants.googleAnalyticsEditorEnabled)) {
            // Reuses an existing tracker so a second GlobalManager does not create a duplicate hit
            // sender.
            _ga = FindObjectOfType<GoogleAnalyticsV3>();
            if (_ga == null) {
                _ga = ((GameObject)Instantiate(gaPrefab.gameObject, Vector3.zero, Quaternion.identity))
                    .GetComponent<GoogleAnalyticsV3>();
                DontDestroyOnLoad(_ga.gameObject);
            }
        }
    }

    /// <summary>
    /// Инициализация Game Analytics.
    /// </summary>
    void InitGameAnalytics() {
        // Lookup is by object name, so the created object must keep the name "GameAnalytics" or
        // every Awake creates another one.
        _gameAnalyticsObject = GameObject.Find("GameAnalytics");

        if (_gameAnalyticsObject == null) {
            // Build strings are set only when the object is first created, because the SDK reads
            // its settings when its object starts.
            GameAnalytics.SettingsGA.Build[0] = Application.version; // ios
            GameAnalytics.SettingsGA.Build[1] = Application.version; // android

            _gameAnalyticsObject =
                (GameObject)Instantiate(gameAnalyticsPrefab.gameObject, Vector3.zero, Quaternion.identity);
            _gameAnalyticsObject.transform.name = "GameAnalytics";
            DontDestroyOnLoad(_gameAnalyticsObject);
        }
    }

    /// <summary>
    /// Инициализация Flurry Analytics (http://support.flurry.com/index.php?title=Analytics/DeveloperGuidelines/Unity#Security).
    /// </summary>
    void InitFlurryAnalytics() {
        // Flurry session starts once per instance; later calls keep the existing service.
        if (_flurryService == null) {
            _flurryService = MonoSingleton<Flurry.Flurry>.Instance;
            _flurryService.SetLogLevel(LogLevel.All);
            _flurryService.StartSession("YOUR_FLURRY_IOS_API_KEY", "YOUR_FLURRY_ANDROID_API_KEY");
            _flurryService.LogAppVersion(Application.version);
        }
    }

    /// <summary>
    /// Инициализация AppsFlyer (http://support.appsflyer.com/entries/71333363#3).
    /// </summary>
    void InitAppsFlyer() {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY"); // Ключ можно найти на панели разработчика Apps Flyer
        AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier); // Анонимный пользовательский ID, любой, кого волнует
        AppsFlyer.setAppID(Application.bundleIdentifier);

        // Debug enabled
        AppsFlyer.setIsDebug(Constants.isTesterBuild);

        // Трекинг переходов по ссылкам из рекламы
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        // Обязательно: отслеживание запусков
        AppsFlyer.trackAppLaunch();
    }

    /// <summary>
    /// Добавить запись о покупке к аналитике.
    /// </summary>
    /// <param name="itemId">Идентификатор покупки</param>
    /// <param name="price">Цена</param>
    /// <param name="currencyCode">Код валюты</param>
    public static void AnalyticsBusinessMarketPurchase(string itemId, decimal price, string currencyCode) {
        // Game Analytics
        GameAnalytics.NewBusinessEvent(currencyCode, (int) (price * 100), itemId, itemId, "cart");

        // Unity Analytics
        UnityEngine.Analytics.Analytics.Transaction(itemId, price, currencyCode);

        // Flurry Analytics
        var values = FlurryAnalyticsCreateEventBasic();
        values["itemId"] = itemId;
        values["price"] = price.ToString("N");
        values["currency"] = currencyCode;
        // Throws if Flurry was never started, as in the editor, because this method, unlike the
        // others, does not check _flurryService.
        instance._flurryService.LogEvent("Market_Purchase", values);
    }

    /// <summary>
    /// Добавить запись о покупке использованной в игре.
    /// </summary>
    /// <param name="itemId">Идентификатор покупки</param>
    public static void AnalyticsBusinessItemPurchased(string itemId) {
        // Game Analytics
        GameAnalytics.NewDesignEvent("Purchased:" + itemId);
    }

    /// <summary>
    /// Добавить запись о прохождении уровня в аналитику.
    /// </summary>
    /// <param name="progressStatus">Статус прохождения</param>
    /// <param name="eventLabel">Метка события / Подкатегория / Id задания, например: "new", "startGame", "reload_level_32"</param>
    /// <param name="levelName">Имя уровня, например: "Level_21"</param>
    /// <param name="currentCell">Текущая ячейка, например: "1"</param>
    /// <param name="score">Набранные очки, например: 5430</param>
    /// <param name="starsCount">Кол-во набранных звезд, например: 3</param>
    /// <param name="yposition">Y позиция</param>
    /// <param name="tryCounter">Количество попыток прохождения</param>
    public static void AnalyticsLogEventProgress(LevelProgressStatus progressStatus, string eventLabel = "",
        string levelName = null, string levelId = null, string currentCell = null, int score = -1, int starsCount = -1, long yposition = 0,
        int tryCounter = 0) {

        // Slashes become dashes because Game Analytics uses progression names as hierarchy parts:
        // "World/Level_21" becomes "World-Level_21".
        var clearedLevelName = (levelName ?? string.Empty).Replace("/", "-");

        string eventCategory = "LevelPlay";
        string eventAction = progressStatus.ToString();

        // Google Analytics - конец уровня

        GoogleAnalyticsLogEvent(eventCategory, eventAction, eventLabel, levelName: levelName,
            levelId: levelId, currentCell: currentCell, score: score, starsCount: starsCount, yposition: yposition,
            tryCounter: tryCounter);


        // Game Analytics - событие прогресса

        if (instance._gameAnalyticsObject != null) {
            // Only Start, Fail and Complete are sent; any other status reaches Google Analytics
            // only.
            switch (progressStatus) {
                case LevelProgressStatus.Start:
                    GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, clearedLevelName);
                    break;
                case LevelProgressStatus.Fail:
                    GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, clearedLevelName, currentCell,
                        starsCount.ToString(), score);
                    break;
                case LevelProgressStatus.Complete:
                    GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, clearedLevelName, currentCell,
                        starsCount.ToString(), score);
                    break;
            }
        }


        // Unity Analytics - события уровней

        if (instance._gameAnalyticsObject != null) {
            switch (progressStatus) {
                case LevelProgressStatus.Start:
                    Dictionary<string, object> levelStartValues = UnityAnalyticsCreateEventBasic(clearedLevelName, levelId);
                    UnityEngine.Analytics.Analytics.CustomEvent("levelStart", levelStartValues);
                    break;
                case LevelProgressStatus.Fail:
                    Dictionary<string, object> levelFailValues = UnityAnalyticsCreateEventBasic(clearedLevelName, levelId);
                    UnityAnalyticsAddLevelEnd(levelFailValues, currentCell, score, starsCount, yposition, tryCounter);
                    Analytics.CustomEvent("levelFail", levelFailValues);
                    break;
                case LevelProgressStatus.Complete:
                    Dictionary<string, object> levelCompleteValues = UnityAnalyticsCreateEventBasic(clearedLevelName, levelId);
                    UnityAnalyticsAddLevelEnd(levelCompleteValues, currentCell, score, starsCount, yposition, tryCounter);
                    Analytics.CustomEvent("levelComplete", levelCompleteValues);
                    break;
            }
        }


        // Flurry Analytics

        if (instance._flurryService != null) {
            switch (progressStatus) {
                case LevelProgressStatus.Start:
                    Dictionary<string, string> flurryEventStarValues =
                        FlurryAnalyticsCreateEventBasic(clearedLevelName);
                    instance._flurryService.LogEvent("LevelPlay_Start", flurryEventStarValues);
                    break;
                case LevelProgressStatus.Fail:
                    Dictionary<string, string> flurryEventFailValues =
                        FlurryAnalyticsCreateEventBasic(clearedLevelName);
                    FlurryAnalyticsAddLevelEnd(flurryEventFailValues, currentCell, score, starsCount, yposition,
                        tryCounter);
                    instance._flurryService.LogEvent("LevelPlay_Fail", flurryEventFailValues);
                    break;
                case LevelProgressStatus.Complete:
                    Dictionary<string, string> flurryEventCompleteValues =
                        FlurryAnalyticsCreateEventBasic(clearedLevelName);
                    FlurryAnalyticsAddLevelEnd(flurryEventCompleteValues, currentCell, score, starsCount, yposition,
                        tryCounter);
                    instance._flurryService.LogEvent("LevelPlay_Success", flurryEventCompleteValues);
                    // A second, per-level event is added only on completion; a null levelId yields
                    // the name "LevelCompleted_".
                    instance._flurryService.LogEvent("LevelCompleted_" + levelId);
                    break;
            }
        }

        // App flyer - subsription !!!!!
        // http://support.appsflyer.com/entries/49084171

        if (!Application.isEditor && progressStatus == LevelProgressStatus.Complete) {
            // Values are cumulative totals from PlayerProgressData, not this level's score, and
            // use the invariant culture so separators do not vary by locale.
            var affValues = new Dictionary<string, string> {
                {"af_level", clearedLevelName},
                {"af_score", PlayerProgressData.scoreSum.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"stars_count", PlayerProgressData.starsCount.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"level_bonus_count", PlayerProgressData.levelBonusSuccessCount.ToString(System.Globalization.CultureInfo.InvariantCulture)}
            };
            AppsFlyer.trackRichEvent("LevelCompleted", affValues);
        }

        // Chart boost - Broadcast overall game scores, achievements, and/or new content unlocked.
        // https://answers.chartboost.com/hc/en-us/articles/200780309-Integrate-Levels-Achievements
        if (!Application.isEditor && progressStatus == LevelProgressStatus.Complete && ChartboostSDK.Chartboost.isInitialized()) {
            ChartboostSDK.Chartboost.trackLevelInfo("Calnerex Stars", ChartboostSDK.CBLevelType.HIGHEST_LEVEL_REACHED, PlayerProgressData.starsCount, clearedLevelName);
            ChartboostSDK.Chartboost.trackLevelInfo("Calnerex Score", ChartboostSDK.CBLevelType.HIGHEST_LEVEL_REACHED, PlayerProgressData.scoreSum, clearedLevelName);
        }
    }

    /// <summary>
    /// Добавить запись о просмотре страницы к аналитикам.
    /// </summary>
    /// <param name="title">Имя страницы, например: "LevelPlay_3"</param>
    /// <param name="levelName">Имя уровня, например: "Level_21"</param>
    public static void AnalyticsLogScreen(string title, string levelName = null) {
        // Google Analytics
        if (instance._ga != null) {
            ScriptLogger.Log(() => $"AnalyticsLogScreen Title: {title}");

            var hitBuilder = new AppViewHitBuilder()
                .SetScreenName(title);

            if (!string.IsNullOrEmpty(levelName)) {
                // Custom dimension 1 carries the level name both for screens here and for events
                // in GoogleAnalyticsLogEvent.
                hitBuilder.SetCustomDimension(1, levelName);
            }

            instance._ga.LogScreen(hitBuilder);
        }

        // Game Analytics
        if (instance._gameAnalyticsObject != null) {
            // Example: title "LevelPlay_3" with level "Level_21" gives
            // "Screen:LevelPlay_3:Level_21"; without a level, "Screen:LevelPlay_3".
            string screenEventName = "Screen:" + (!string.IsNullOrEmpty(levelName) ? (title + ":" + levelName) : title);
            GameAnalytics.NewDesignEvent(screenEventName);
        }

        // Flurry Analytics
        if (instance._flurryService != null) {
            Dictionary<string, string> values = FlurryAnalyticsCreateEventBasic(levelName);
            values["title"] = title;
            instance._flurryService.LogEvent("Screen", values);
        }
    }

    /// <summary>
    /// Добавить запись о пользовательской категории событий к аналитике.
    /// </summary>
    /// <param name="eventCategory">Категория события, например: "Player"</param>
    /// <param name="eventAction">Событие, например: "touch screen"</param>
    /// <param name="eventLabel">Метка события / Подкатегория / Id задания, например: "new", "startGame", "reload_level_32"</param>
    /// <param name="eventValue">Численное значение, например: 15</param>
    public static void AnalyticsDesignEvent(string eventCategory, string eventAction, string eventLabel = "",
        long eventValue = 0) {
        ScriptLogger.Log(
            () => $"AnalyticsDesignEvent Categtory: {eventCategory}, Action: {eventAction}, Label: {eventLabel}");

        // Google Analytics
        if (instance._ga != null) {
            var hitBuilder = new EventHitBuilder()
                .SetEventCategory(eventCategory)
                .SetEventAction(eventAction);

            if (!string.IsNullOrEmpty(eventLabel)) {
                hitBuilder.SetEventLabel(eventLabel);
            }

            // Zero means "no value", so a real zero is never sent to Google Analytics or Flurry.
            if (Math.Abs(eventValue) > float.Epsilon) {
                hitBuilder.SetEventValue(eventValue);
            }

            instance._ga.LogEvent(hitBuilder);
        }

        // Game Analytics
        if (instance._gameAnalyticsObject != null) {
            // Game Analytics receives the value even when it is zero.
            GameAnalytics.NewDesignEvent(eventCategory + ":" + eventAction, eventValue);
        }

        // Flurry Analytics
        if (instance._flurryService != null) {
            Dictionary<string, string> values = FlurryAnalyticsCreateEventBasic();
            values["category"] = eventCategory;
            values["action"] = eventAction;
            if (Math.Abs(eventValue) > float.Epsilon) {
                values["value"] = eventValue.ToString("N");
            }

            // The Flurry event name joins category and action, e.g. "Player_touch screen".
            instance._flurryService.LogEvent(eventCategory + "_" + eventAction, values);
        }
    }

    /// <summary>
    /// Отправить данные по транзакции монетами.
    /// </summary>
    /// <param name="amount">Количество монет</param>
    /// <param name="actionName">Имя действия, за которое получили монеты</param>
    /// <param name="levelId">Уровень, на котором получили монеты</param>
    public static void AnalyticsEconomyIncome(float amount, string actionName, string levelId = null) {
        // Without a level the item type is "main". Unlike Flurry, Game Analytics is called here
        // with no started-object check.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", amount, actionName, !string.IsNullOrEmpty(levelId) ? levelId : "main");

        if (instance._flurryService != null) {
            Dictionary<string, string> values = FlurryAnalyticsCreateEventBasic();
            values["action"] = "income";
            values["change"] = amount.ToString("N");
            values["actionName"] = actionName;
            // Flurry keeps an empty levelId because only null is skipped, while Game Analytics
            // maps empty to "main".
            if (levelId != null) {
                values["levelId"] = levelId;
            }

            instance._flurryService.LogEvent("CoinsAccount_Change", values);
        }
    }

    /// <summary>
    /// Отправить данные по транзакции монетами.
    /// </summary>
    /// <param name="amount">Количество монет</param>
    /// <param name="actionName">Имя действия, за которое получили монеты</param>
    /// <param name="levelId">Уровень, на котором получили монеты</param>
    public static void AnalyticsEconomyExpense(float amount, string actionName, string levelId) {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", amount, actionName, !string.IsNullOrEmpty(levelId) ? levelId : "main");

        if (instance._flurryService != null) {
            Dictionary<string, string> values = FlurryAnalyticsCreateEventBasic();
            values["action"] = "expense";
            values["change"] = amount.ToString("N");
            values["actionName"] = actionName;
            if (levelId != null) {
                values["levelId"] = levelId;
            }

            instance._flurryService.LogEvent("CoinsAccount_Change", values);
        }
    }

    /// <summary>
    /// Отправить состояние счета монет.
    /// </summary>
    /// <param name="accountName">Имя сервиса/игры</param>
    /// <param name="balance">Количество монет</param>
    public static void AnalyticsEconomyAccountBalance(string accountName, float balance) {
        // Example: accountName "Game" gives the event "Resources:GameBalance".
        GameAnalytics.NewDesignEvent("Resources:" + accountName + "Balance", balance);
    }

    /// <summary>
    /// Создает новый пустой Flurry event параметр, заполненный данными сессии.
    /// </summary>
    static Dictionary<string, string> FlurryAnalyticsCreateEventBasic(string levelName = null) {
        Dictionary<string, string> values = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(levelName)) {
            values["levelName"] = levelName;
        }

        // Every Flurry event carries the install campaign, empty when none is known, so the key is
        // always present.
        values["utmCampaign"] = InstallReferrerAccess.GetInstallReferrerCampaign() ?? string.Empty;

        return values;
    }

    /// <summary>
    /// Записывает значения в Flurry event параметр из заполненных данных о конце уровня.
    /// </summary>
    static void FlurryAnalyticsAddLevelEnd(IDictionary<string, string> values, string currentCell = null, int score = -1,
        int starsCount = -1, long yposition = 0, int tryCounter = 0) {
        if (!string.IsNullOrEmpty(currentCell)) { values["currentCell"] = currentCell; }
        // Y position is narrowed to int; values outside the int range wrap.
        if (yposition != 0) { values["yPosition"] = ((int)yposition).ToString(); }
        // -1 means "not given" for score and stars, and 0 for y position and tries, so a real 0 y
        // position or a real -1 score is dropped. The same rules apply in the Unity and Google
        // helpers below.
        if (score != -1) { values["score"] = score.ToString(); }
        if (starsCount != -1) { values["starsCount"] = starsCount.ToString(); }
        if (tryCounter != 0) { values["tryCount"] = tryCounter.ToString(); }
    }

    /// <summary>
    /// Создает новый пустой Unity event параметр, заполненный данными сессии.
    /// </summary>
    static Dictionary<string, object> UnityAnalyticsCreateEventBasic(string levelName = null, string levelId = null) {
        var values = new Dictionary<string, object>();

        if (!string.IsNullOrEmpty(levelName)) { values["levelName"] = levelName; }
        if (!string.IsNullOrEmpty(levelId)) { values["levelId"] = levelId; }

        return values;
    }

    /// <summary>
    /// Записывает значения в Unity event параметр из заполненных данных о конце уровня.
    /// </summary>
    static void UnityAnalyticsAddLevelEnd(IDictionary<string, object> values, string currentCell = null,
        int score = -1, int starsCount = -1, long yposition = 0, int tryCounter = 0) {
        if (!string.IsNullOrEmpty(currentCell)) { values["currentCell"] = currentCell; }
        if (yposition != 0) { values["yPosition"] = (int)yposition; }
        if (score != -1) { values["score"] = score; }
        if (starsCount != -1) { values["starsCount"] = starsCount; }
        if (tryCounter != 0) { values["tryCount"] = tryCounter; }
    }

    /// <summary>
    /// Отправить данные страницы к Google аналитику.
    /// </summary>
    /// <param name="eventCategory">Категория события, например: "LevelPlay"</param>
    /// <param name="eventAction">Событие, например: "Start"</param>
    /// <param name="eventLabel">Метка события / Подкатегория / Id задания, например: "new", "startGame", "reload_level_32"</param>
    /// <param name="value">Значение, например: 15</param>
    /// <param name="levelName">Имя уровня, например: "Level_21"</param>
    /// <param name="currentCell">Текущая ячейка, например: "1"</param>
    /// <param name="score">Набранные очки, например: 5430</param>
    /// <param name="starsCount">Кол-во набранных звезд, например: 3</param>
    /// <param name="yposition">Y позиция</param>
    /// <param name="tryCounter">Количество попыток прохождения</param>
    static void GoogleAnalyticsLogEvent(string eventCategory, string eventAction, string eventLabel = "",
        long value = 0, string levelName = null, string levelId = null, string currentCell = null, int score = -1, int starsCount = -1,
        long yposition = 0, int tryCounter = 0) {
        if (instance._ga != null) {
            ScriptLogger.Log(
                () =>
                    $"AnalyticsLogEvent Category: {eventCategory}, Action: {eventAction}, Label: {eventLabel}, Value: {value}");

            // Label and value are always set here, even when empty or zero, unlike
            // AnalyticsDesignEvent.
            var hitBuilder = new EventHitBuilder()
                .SetEventCategory(eventCategory)
                .SetEventAction(eventAction)
                .SetEventLabel(eventLabel)
                .SetEventValue(value);

            if (!string.IsNullOrEmpty(levelName)) {
                hitBuilder.SetCustomDimension(1, levelName);
            }

            if (!string.IsNullOrEmpty(currentCell)) {
                hitBuilder.SetCustomDimension(2, currentCell);
            }

            if (!string.IsNullOrEmpty(levelId)) {
                hitBuilder.SetCustomDimension(3, levelId);
            }

            if (yposition != 0) {
                // Metrics are sent as invariant-culture strings so the digits do not depend on
                // device locale.
                hitBuilder.SetCustomMetric(1, yposition.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (score != -1) {
                hitBuilder.SetCustomMetric(2, score.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (starsCount != -1) {
                hitBuilder.SetCustomMetric(3, starsCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (tryCounter != 0) {
                hitBuilder.SetCustomMetric(4, tryCounter.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            instance._ga.LogEvent(hitBuilder);
        }
    }

    /// <summary>
    /// Флаг, находится ли игра в состоянии прождения уровня
    /// </summary>
    public bool isLevelPlayState { get; private set; }

    /// <summary>
    /// Установить состояние, находится ли игра в состоянии прождения уровня
    /// </summary>
    /// <param name="isLevelPlay"></param>
    public void SetLevelPlayState(bool isLevelPlay) {
        isLevelPlayState = isLevelPlay;
    }

    /// <summary>
    /// Позиция камеры
    /// </summary>
    public Vector3 CameraPosition() {
        // Camera.main is cached; once the cached camera is destroyed on a scene change, Unity's
        // null check fails and it is looked up again.
        if (_camera == null) {
            _camera = Camera.main;
        }

        return _camera.transform.position;
    }

    /// <summary>
    /// Создать объект EventSystem, если его нет на сцене.
    /// Также вызывается явно из специализированных скриптов, чтобы
    /// снова включить объект EventSytem.
    /// </summary>
    static void EventSytemInitialize() {
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem == null) {
            GameObject go = (GameObject)Instantiate(Resources.Load("GlobalPrefabs/EventSystem"));
            go.name = "EventSystem";
        }
    }

    /// <summary>
    /// Включить объект EventSystem, если он есть на сцене
    /// </summary>
    public static void EventSystemEnable() {
        if (instanceExists) {
            EventSystem eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem != null) {
                eventSystem.enabled = true;
            }
        }
    }

    /// <summary>
    /// Выключить объект EventSystem, если он есть на сцене
    /// </summary>
    public static void EventSystemDisable() {
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        // The lookup runs even without an instance; disabling happens only when both exist.
        if (instanceExists && eventSystem != null) {
            eventSystem.enabled = false;
        }
    }

    /// <summary>
    /// Отдать красивую камеру
    /// </summary>
    public static Camera GetUiCamera() {
        var cams = FindObjectsOfType<Camera>();
        // Layer 5 is Unity's built-in UI layer; falls back to the main camera, which may be null.
        var uiCam = cams.FirstOrDefault(cam => cam.gameObject.layer == 5);
        return uiCam != null ? uiCam : Camera.main;
    }

    /// <summary>
    /// Отдать объект с корнем UI. Если он вдруг пропал - гарантированно создать разраба. Тебя всегда могут спасти.
    /// </summary>
    public static Transform ForceUiRoot() {
        // Found by name, so any object named "UI" in the scene becomes the root.
        var uiParent = GameObject.Find("UI");
        if (uiParent == null) {
            uiParent = new GameObject("UI");
            uiParent.transform.position = Vector3.zero;
        }
        return uiParent.transform;
    }

    /// <summary>
    /// Интерфейс с монетами и звездочками. Древество объектов на уровне (сцене), создается при первом обращении
    /// </summary>
    public GeneralInterfaceCanvas generalInterfaceCanvas {
        get {
            // Prefers a canvas already in the scene before creating one from the prefab.
            if (_generalInterfaceCanvas == null && GeneralInterfaceCanvas.instanceExists) {
                _generalInterfaceCanvas = GeneralInterfaceCanvas.instance;
            }

            if (_generalInterfaceCanvas == null) {
                Transform uiParent = ForceUiRoot();

                _generalInterfaceCanvas =
                    ((GameObject)Instantiate(generalInterfaceCanvasPrefab.gameObject)).GetComponent
                        <GeneralInterfaceCanvas>();
                _generalInterfaceCanvas.transform.position = Vector3.zero;
                // Parented after zeroing its position, keeping the world position, so the canvas
                // lands at the origin of the UI root.
                _generalInterfaceCanvas.transform.SetParent(uiParent, true);
            }

            return _generalInterfaceCanvas;
        }
    }

    /// <summary>
    /// Показать окно загрузки уровня, создав его при необхожимости.
    /// </summary>
    public static void LoadingProgressShow(LevelLoadingShowType? loadingShowType = null) {
        // The reference is static and outlives scenes; a destroyed canvas compares equal to null,
        // so a new one is created.
        if (_levelLoadingCanvas == null) {
            _levelLoadingCanvas =
                ((GameObject) Instantiate(SingletonMonoBehaviour<GlobalManager>.instance.levelLoadingCanvasPrefab.gameObject)).GetComponent<LevelLoadingCanvas>();
        }

        if (loadingShowType != null) {
            _levelLoadingCanvas.StartShow(loadingShowType.Value);
        }

        // Обязательно надо связать Canvas с камерой после перехода на новый уровень,
        // т.к. камера новая, а пересвязать старую у нас не получается по времени
        _levelLoadingCanvas.SetCamera();

        // Если есть менеджер звука, то остановить фоновую музыку,
        // которая была в другой сцене
        if (AudioManager.instanceExists) {
            AudioManager.instance.StopMusic();
        }
    }

    /// <summary>
    /// Установить прогресс. Обычно начинается с 0.1f.
    /// </summary>
    public static void LoadingProgressSet(float progress) {
        // Progress is dropped when no loading screen exists.
        if (_levelLoadingCanvas != null) {
            _levelLoadingCanvas.SetProgress(progress);
        }
    }

    /// <summary>
    /// Спрятать и уничтожить экран загрузки.
    /// </summary>
    public static void LoadingProgressHide() {
        if (_levelLoadingCanvas != null) {
            _levelLoadingCanvas.EndLoading();
        }
    }

    /// <summary>
    /// Глобальная ссылка на локализацию
    /// </summary>
    public static LocalizationManager Localization {
        get {
            // Created on first access and kept for the life of the instance.
            if (instance._localization == null) {
                instance._localization = new LocalizationManager(instance.localizationData);
            }

            return instance._localization;
        }
    }

    /// <summary>
    /// Загружает уровень со спрашиванием о проигрывании туториала
    /// </summary>
    /// <param name="level"></param>
    public static void LoadLevelWithTutorialFork(ProgressPathLevel level) {
        // В любом случае передаем уровень, потому что его содержимое точно пригодится
        LevelLoadingStaticData.loadLevel = level;

        // Если есть привязанный туториал, то открываем окно
        if (!string.IsNullOrEmpty(level.tutorialBefore)) {
            // close current window
            instance.generalInterfaceCanvas.CloseDialog(null, PopupDialogResult.None, 0.1f);

            // Диалоговове окно, что делать с туториалом
            instance.ShowDialog<LevelTutorialAskDialog>(d => { d.InitDialog(level); });
        } else {
            // Загружаем уровень
            LoadLevel();
        }
    }

    /// <summary>
    /// Загружает туториал, предполагая что глобалы заполнены
    /// </summary>
    public static void LoadTutorial() {
        LoadingProgressShow(LevelLoadingShowType.InitPlainNoProgress);

        // Requires LevelLoadingStaticData.loadLevel to be set, e.g. by LoadLevelWithTutorialFork,
        // or this throws; the scene name is "Tutorial_" plus the tutorial id.
        instance.LoadTutorialInternal("Tutorial_" + LevelLoadingStaticData.loadLevel.tutorialBefore);

        // The tutorial is recorded as shown as soon as loading starts, not when it finishes.
        PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", LevelLoadingStaticData.loadLevel.tutorialBefore);
    }

    /// <summary>
    /// Загружает сцену туториала
    /// </summary>
    void LoadTutorialInternal(string tutorialScene) {
        StartCoroutine(LoadTutorialCoroutine(tutorialScene));
    }

    /// <summary>
    /// Загрузка туториала как корутина с задержкой загрузки и задержкой вызова загрузки менеджером ресурсов
    /// </summary>
    IEnumerator LoadTutorialCoroutine(string tutorialScene) {
        // Дадим отобразиться полоске загрузки (слишком быстро исчезает с загрузкой)
        yield return new WaitForSeconds(0.3f);
        // Re-showing after the delay and after LoadScene rebinds the loading canvas to the camera
        // of the current scene.
        LoadingProgressShow();
        yield return null;

        // Грузим уровень
        SceneManager.LoadScene(tutorialScene);
        LoadingProgressShow();
        yield return null;
    }

    /// <summary>
    /// Загрузка следующего уровня из списка e.g. LevelsSelectorCanvas при старте новой игры, перед туториалом.
    /// </summary>
    /// <param name="level"></param>
    public static void LoadLevel(ProgressPathLevel level) {
        LevelLoadingStaticData.loadLevel = level;

        instance.LoadLevelInternal();
    }

    /// <summary>
    /// Перезагрузка текущего уровня
    /// </summary>
    public static void LoadLevel() {
        // Reloads whatever LevelLoadingStaticData.loadLevel already holds.
        instance.LoadLevelInternal();
    }

    /// <summary>
    /// Загружает уровень
    /// </summary>
    void LoadLevelInternal() {
        LoadingProgressShow(LevelLoadingShowType.InitRandomLoadingTip);
        StartCoroutine(LoadLevelCoroutine());
    }

    /// <summary>
    /// Загрузка уровня
    /// </summary>
    IEnumerator LoadLevelCoroutine() {
        // Дадим отобразиться полоске загрузки (слишком быстро исчезает с загрузкой)
        yield return new WaitForSeconds(0.3f);
        LoadingProgressShow();
        yield return null;

        // Грузим уровень
        SceneManager.LoadScene("LevelPlay");
        LoadingProgressShow();
        yield return null;

        // Устанавливаем прогресс для заполнения полоски
        LoadingProgressSet(0.1f);
        yield return null;
    }

    /// <summary>
    /// Создать окно
    /// </summary>
    public T InstantiateDialog<T>() where T : PopupDialogBase {
        // Надо взять RectTransform, не Transform, иначе все будет не так
        var uiRectTransform = generalInterfaceCanvas.gameObject.GetComponent<RectTransform>();
        T dialog = dialogs.InstantiateDialog<T>(uiRectTransform);
        dialog.SetDialogCanvas(generalInterfaceCanvas);

        return dialog;
    }

    /// <summary>
    /// Создать и показать окно
    /// </summary>
    public T ShowDialog<T>(Action<T> initLambda = null) where T : PopupDialogBase {
        T dialog = InstantiateDialog<T>();
        if (initLambda != null) {
            // Init runs before ShowDialog so the dialog is filled in before it becomes visible.
            initLambda(dialog);
        }

        dialog.ShowDialog();

        return dialog;
    }

    #region Тестовые запросы к серверу

    public void ServerGetTest() {
        StartCoroutine(GetTest());
    }

    IEnumerator GetTest() {
        var www = new WWW("http://stats-server.example/api/game-stats/info");
        yield return www;

        var error = www.error;
        if (string.IsNullOrEmpty(error)) {
            var result = LitJson.JsonMapper.ToObject<LitJson.JsonData>(www.text);
            Debug.Log($"Res: {www.text}");
            Debug.Log($"Data: {result}");
        } else {
            Debug.Log("Error: " + error);
        }
    }

    #endregion

    #region Предзагрузка шрифтов (кэшированной текстуры)

    void PregenerateFontCache() {
        if (fontsToPregen != null) {
            for (int i = 0; i < fontsToPregen.Length; ++i) {
                // One coroutine per entry; an entry with a null font would throw inside its
                // coroutine on the first request and stop only that entry.
                StartCoroutine(PrecacheFontGlyphs(
                    fontsToPregen[i].font, fontsToPregen[i].size, fontsToPregen[i].style, kPrecacheFontGlyphsString
                    ));
            }
        }
    }

    IEnumerator PrecacheFontGlyphs(Font font, int fontSize, FontStyle style, string glyphs) {
        int i = 0;
        // Requests one glyph per frame so warming the glyph atlas never stalls a single frame; the
        // full string of about 125 characters takes about 125 frames per font entry, and all
        // entries run in parallel because each gets its own coroutine.
        while (i < glyphs.Length) {
            font.RequestCharactersInTexture(glyphs[i].ToString(), fontSize, style);
            yield return null;
            i++;
        }
    }
    #endregion
}
