/*
 * Runs the start menu. On Start it places the window anchor, rescales the background and shows
 * either the guest set of buttons (auth and play-as-guest) or the signed-in set (play and logout),
 * depending on what SocialWorker reports about earlier logins. OnEnable subscribes every click
 * handler and OnDisable removes them. Login goes through SocialWorker.Login; its callback swaps
 * the button sets, sets the logout icon for the network and sends analytics. The static
 * firstLaunch and startActionsShowed flags keep their values across visits to the menu within one
 * process. The play buttons open the comics window on the first application launch, which then
 * starts the first battle; otherwise they load the map scene.
 */
using System;
using UnityEngine;

/// <summary>
/// Контроллер стартового окна
/// </summary>
public class MenuGUIController : PreloaderController
{
    /// <summary>
    /// Name of the Animator bool parameter that LangAnimator and SettingsAnimator use to open and
    /// close their panels.
    /// </summary>
    private const string ACTIVE = "active";


    /// <summary>
    /// Кнопка "Играть от гостя" (Играть как гость)
    /// </summary>
    public tk2dUIItem PlayAsGuestButton;

    /// <summary>
    /// Кнопка "Играть"
    /// </summary>
    public tk2dUIItem PlayButton;

    /// <summary>
    /// Кнопка выхода
    /// </summary>
    public tk2dUIItem ExitButton;

    /// <summary>
    /// Кнопка авторизации
    /// </summary>
    public tk2dUIItem AuthButton;

    /// <summary>
    /// Optional button that logs in with Facebook directly, without the network-choice window;
    /// every use of it is null-checked.
    /// </summary>
    public tk2dUIItem FBAuthButton;
    /// <summary>
    /// Кнопка с интернетом и неактивная
    /// </summary>
    public GameObject AuthDisabled;

    /// <summary>
    /// Opens and closes the language panel by toggling the ACTIVE bool on LangAnimator.
    /// </summary>
    public tk2dUIItem LanguageButton;
    /// <summary>
    /// Switches the language between RU and EN in OnAnoterButtonPressed.
    /// </summary>
    public tk2dUIItem UnactiveLanguageButton;
    public tk2dUIItem HelpButton;

    public tk2dCamera Camera;

    /// <summary>
    /// Положение плашек
    /// </summary>
    public Transform WindowPoint;
    /// <summary>
    /// Cached in Start, so the handlers that read this field depend on Start having run. OnEnable
    /// runs before Start, which is why it reads SocialWorker from AppController directly.
    /// </summary>
    private SocialWorker _socialWorker;
    private WindowsController _windowsController;

    public Animator SettingsAnimator;

    public Animator LangAnimator;
    public tk2dSprite LangActiveIcon;
    public tk2dSprite LangAnotherIcon;

    public float CheckInternetDelay = 3.0f;

    /// <summary>
    /// Refreshed by hand after a language switch. LocalizedTexts is also refreshed after logout.
    /// </summary>
    public GUILocalizedText[] LocalizedTexts;
    public GUILocalizedTransform[] LocalizedTransforms;

    public tk2dUIItem LogoutButton;
    /// <summary>
    /// Its sprite is one of iconLogoutFB, iconLogoutVK or iconLogoutOK, matching the network of the
    /// current login.
    /// </summary>
    public tk2dSprite LogoutIcon;
    public tk2dSprite SocialIcon;
    /// <summary>
    /// Visible only while SocialWorker.NeverLoginedBefore() is true. It is re-evaluated after every
    /// login attempt, after the settings window closes, and in Start.
    /// </summary>
    public tk2dSprite FirstAuthIcon;

    public SettingsPanelController SettingPanel;
    /// <summary>
    /// Busy indicator shown together with the window shadow while a login or logout request is
    /// pending.
    /// </summary>
    public GameObject Indicator;



    /// <summary>
    /// кнопка перехода в оптионс
    /// </summary>
    public tk2dUIItem SettingsButton;

    /// <summary>
    /// кнопка перехода в читы, для периода тестирования
    /// </summary>
    public tk2dUIItem CheatButton;

    protected override void Start()
    {
        // Must run before any ShowWindow call, because ShowActionMessages can open the invite
        // window later in this same Start.
        AppController.GetInstance().WindowsController.SetWindowPoint(WindowPoint.position);

        RescaleBackground();

        ChangeLogoSprite();

        MapGUIController.FromStart = true;

        _socialWorker = AppController.GetInstance().SocialWorker;
        _windowsController = AppController.GetInstance().WindowsController;

        // True only on the first menu visit in the process. Payment init and the invite offer are
        // tied to it; the offer is made only to users without an earlier login.
        if (firstLaunch)
        {
            AppController.GetInstance().PaymentController.Init();
            // A user with an earlier login gets the signed-in button set straight away, without
            // waiting for a fresh login.
            if (_socialWorker.WasLoginedBefore())
            {
                if (AuthButton != null)
                {
                    AuthButton.gameObject.SetActive(false);
                }

                if (FBAuthButton != null)
                {
                    FBAuthButton.gameObject.SetActive(false);
                }
                AuthDisabled.SetActive(false);
                PlayButton.gameObject.SetActive(true);
                PlayAsGuestButton.gameObject.SetActive(false);

                RefreshLogoutButton();
            }
            else
            {
                ShowActionMessages();
            }
        }
        else
        {
            if (_socialWorker.WasLoginedBefore())
            {
                if (AuthButton != null)
                {
                    AuthButton.gameObject.SetActive(false);
                }
                if (FBAuthButton != null)
                {
                    FBAuthButton.gameObject.SetActive(false);
                }
                AuthDisabled.SetActive(false);
                PlayButton.gameObject.SetActive(true);
                PlayAsGuestButton.gameObject.SetActive(false);
                // Shown here explicitly, but RefreshLogoutButton below hides it again when the
                // current network is not FB, VK or OK.
                LogoutButton.gameObject.SetActive(true);


                RefreshLogoutButton();
            }
        }

        // Cleared only after the branch above, so later visits to the menu skip payment init.
        firstLaunch = false;
        FirstAuthIcon.gameObject.SetActive(_socialWorker.NeverLoginedBefore());

        RefreshLangIcons();
    }

    /// <summary>
    /// Prepares the Invite action and shows whatever ActionsController releases. Only Invite has a
    /// case; any other result shows nothing but still sets the guard at the end.
    /// </summary>
    private void ShowActionMessages()
    {
        if (startActionsShowed)
        {
            return;
        }

        ActionsController actionsController = AppController.GetInstance().ActionsController;
        actionsController.PrepareAction(ZenviFen.ActionType.Invite);
        ZenviFen.ActionType actionType = actionsController.ReleaseAction();

        switch (actionType)
        {
            case ZenviFen.ActionType.Invite:
                {
                    // The invite window appears only when UserDataHolder allows it;
                    // OnInviteFriendsFinished records the time, which presumably feeds this check.
                    if (UserDataHolder.IsShowInActionWindow())
                    {
                        GoodiesInviteWindow win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.InviteFriends) as GoodiesInviteWindow;
                        win.OnInviteFriendsFinished += OnInviteFriendsFinished;
                    }
                    break;
                }

        }

        // Set even when no window was shown. Later calls from the login callbacks or from closing
        // the settings window therefore do nothing.
        startActionsShowed = true;
    }

    /// <summary>
    /// Records the time only when at least one user was invited. A cancel, or an empty UserIds
    /// list, leaves nothing recorded.
    /// </summary>
    private void OnInviteFriendsFinished(bool success, InviteData data)
    {
        if (success && data.UserIds.Length > 0)
        {
            UserDataHolder.WriteInActionTime();
        }
    }

    public void ShowLoginWindow()
    {
    }

    /// <summary>
    /// Application.internetReachability only reports whether a network interface is available, not
    /// whether a server answers.
    /// </summary>
    public bool IsInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// lastCheckInterent starts at 0 and is stamped with the real time on the first call, for
    /// example 12.5 seconds. Every later call sees a value above zero and skips, so the auth
    /// buttons are refreshed once per instance.
    /// </summary>
    public void RefreshInternetState()
    {
        if (lastCheckInterent <= 0.0f)
        {
            lastCheckInterent = Time.realtimeSinceStartup;

            RefreshAuthButton();
        }
    }

    /// <summary>
    /// Logs in again with the previously used network type and shows shadow and indicator until
    /// OnLoginRefreshFinished runs. _isNeverLoginedBefore is not updated on this path, so the
    /// finish analytics use its last value, false by default.
    /// </summary>
    private void RefreshLogin()
    {
        _windowsController.EnableShadow(true);
        Indicator.SetActive(true);
        Debug.Log("refresh login started");
        _socialWorker.Login(_socialWorker.GetPrevNetworkType(), OnLoginRefreshFinished, false);
    }

    /// <summary>
    /// Applies the same button sets as OnLoginFinished, but shows no AuthSuccess window on success
    /// and no error window on failure. It ends with ShowActionMessages.
    /// </summary>
    private void OnLoginRefreshFinished(LoginResponse response)
    {
        if (response.Code == Integration.CODE_SUCCESS)
        {
            Debug.Log("success refresh login");
            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(false);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(false);
            }
            AuthDisabled.SetActive(false);
            PlayButton.gameObject.SetActive(true);
            PlayAsGuestButton.gameObject.SetActive(false);
            LogoutButton.gameObject.SetActive(true);

            if (response.Type == SocialNetworkType.Facebook)
            {
                LogoutIcon.SetSprite("iconLogoutFB");
            }
            else if (response.Type == SocialNetworkType.VK)
            {
                LogoutIcon.SetSprite("iconLogoutVK");
            }
            else if (response.Type == SocialNetworkType.OK)
            {
                LogoutIcon.SetSprite("iconLogoutOK");
            }
            else
            {
                // A signed-in network other than FB, VK or OK has no logout sprite, so the logout
                // button is hidden.
                LogoutButton.gameObject.SetActive(false);
            }

            SendLoginFinishedAnalytics();

        }
        else
        {
            Debug.Log("refresh failed");
            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(true);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(true);
            }
            AuthDisabled.SetActive(false);
            PlayButton.gameObject.SetActive(false);
            PlayAsGuestButton.gameObject.SetActive(true);
            LogoutButton.gameObject.SetActive(false);
        }

        FirstAuthIcon.gameObject.SetActive(_socialWorker.NeverLoginedBefore());

        _windowsController.EnableShadow(false);
        Indicator.SetActive(false);

        ShowActionMessages();
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Without that, the static
    /// LangManager event and the SocialWorker event would keep this menu referenced after it is
    /// disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        LangManager.OnLanguageChanged += LangManager_OnLanguageChanged;
        AppController.GetInstance().SocialWorker.OnLogoutFinished += OnLogoutFinished;
        // PlayButton and PlayAsGuestButton are subscribed without a null check, so both must be
        // assigned.
        PlayButton.OnClickUIItem += OnPlayButtonPressed;
        PlayAsGuestButton.OnClickUIItem += OnPlayAsGuestButtonPressed;
        if (ExitButton != null) ExitButton.OnClickUIItem += OnExitButtonPressed;
        if (AuthButton != null) AuthButton.OnClickUIItem += OnLoginButtonFacebook;
        if (FBAuthButton != null) FBAuthButton.OnClickUIItem += OnLoginOnlyFacebook;
        if (LanguageButton != null) LanguageButton.OnClickUIItem += OnLanguageButtonPressed;
        if (SettingPanel != null) SettingPanel.OnClickSettingsButton += OnSettingPanelClick;
        if (UnactiveLanguageButton != null) UnactiveLanguageButton.OnClickUIItem += OnAnoterButtonPressed;
        if (LogoutButton != null) LogoutButton.OnClickUIItem += OnLogoutButtonPressed;
        if (CheatButton != null) CheatButton.OnClickUIItem += CheatButton_OnClickUIItem;
        if (HelpButton != null) HelpButton.OnClickUIItem += HelpButton_OnClickUIItem;
        if (SettingsButton != null) SettingsButton.OnClickUIItem += SettingsButton_OnClickUIItem;
    }

    private void OnDisable()
    {
        LangManager.OnLanguageChanged -= LangManager_OnLanguageChanged;
        AppController.GetInstance().SocialWorker.OnLogoutFinished -= OnLogoutFinished;
        PlayButton.OnClickUIItem -= OnPlayButtonPressed;
        PlayAsGuestButton.OnClickUIItem -= OnPlayAsGuestButtonPressed;
        if (ExitButton != null) ExitButton.OnClickUIItem -= OnExitButtonPressed;
        if (AuthButton != null) AuthButton.OnClickUIItem -= OnLoginButtonFacebook;
        if (FBAuthButton != null) FBAuthButton.OnClickUIItem -= OnLoginOnlyFacebook;
        if (LanguageButton != null) LanguageButton.OnClickUIItem -= OnLanguageButtonPressed;
        if (SettingPanel != null) SettingPanel.OnClickSettingsButton -= OnSettingPanelClick;
        if (UnactiveLanguageButton != null) UnactiveLanguageButton.OnClickUIItem -= OnAnoterButtonPressed;
        if (LogoutButton != null) LogoutButton.OnClickUIItem -= OnLogoutButtonPressed;
        if (CheatButton != null) CheatButton.OnClickUIItem -= CheatButton_OnClickUIItem;
        if (HelpButton != null) HelpButton.OnClickUIItem -= HelpButton_OnClickUIItem;
        if (SettingsButton != null) SettingsButton.OnClickUIItem -= SettingsButton_OnClickUIItem;
    }

    private void LangManager_OnLanguageChanged()
    {
        ChangeLogoSprite();
    }

    /// <summary>
    /// Each click subscribes a new close handler on the window that was just shown. On close, the
    /// buttons are rebuilt from SocialWorker.IsLogined(), so they match the login state at that
    /// moment.
    /// </summary>
    private void SettingsButton_OnClickUIItem(tk2dUIItem obj)
    {
        GoodiesSettingsWindow win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Settings) as GoodiesSettingsWindow;
        win.OnWindowClosed += delegate ()
        {
            if (_socialWorker.IsLogined())
            {
                if (AuthButton != null)
                {
                    AuthButton.gameObject.SetActive(false);
                }

                if (FBAuthButton != null)
                {
                    FBAuthButton.gameObject.SetActive(false);
                }
                AuthDisabled.SetActive(false);
                PlayButton.gameObject.SetActive(true);
                PlayAsGuestButton.gameObject.SetActive(false);
                LogoutButton.gameObject.SetActive(true);
                // The sprite follows the signed-in network, as in OnLoginFinished.
                RefreshLogoutButton();
            }
            else
            {
                Debug.Log("refresh failed");
                if (AuthButton != null)
                {
                    AuthButton.gameObject.SetActive(true);
                }

                if (FBAuthButton != null)
                {
                    FBAuthButton.gameObject.SetActive(true);
                }
                AuthDisabled.SetActive(false);
                PlayButton.gameObject.SetActive(false);
                PlayAsGuestButton.gameObject.SetActive(true);
                LogoutButton.gameObject.SetActive(false);
            }


            FirstAuthIcon.gameObject.SetActive(_socialWorker.NeverLoginedBefore());
            ShowActionMessages();
        };
    }

    private void CheatButton_OnClickUIItem(tk2dUIItem obj)
    {
        // Loads the scene named "cheat" synchronously.
        Application.LoadLevel("cheat");
    }

    /// <summary>
    /// Нажатие кнопки Играть
    /// </summary>
    /// <param name="obj"></param>
    private void OnPlayAsGuestButtonPressed(tk2dUIItem obj)
    {
        // Same logic as OnPlayButtonPressed: the comics window on the first application launch,
        // otherwise an async load of the map scene.
        if (UserDataHolder.IsApplicationFirstLaunch())
        {
            ShowComicsWindow();
        }
        else
        {
            AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME);
        }
    }

    private void OnPlayButtonPressed(tk2dUIItem obj)
    {
        if (UserDataHolder.IsApplicationFirstLaunch())
        {
            ShowComicsWindow();
        }
        else
        {
            AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME);
        }
    }

    /// <summary>
    /// Нажатие кнопки выход
    /// </summary>
    /// <param name="obj"></param>
    private void OnExitButtonPressed(tk2dUIItem obj)
    {
        // Prevents a second exit window from stacking when Escape is pressed repeatedly. The
        // window's callback clears the flag when it closes.
        if (!_isExitWindowActive)
        {
            _isExitWindowActive = true;
            GoodiesExitWindow win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.ExitGame) as GoodiesExitWindow;
            win.SetCallback(delegate () { _isExitWindowActive = false; });
        }
    }

    private void OnLanguageButtonPressed(tk2dUIItem obj)
    {
        // Flips the ACTIVE bool, so each press opens or closes the language panel.
        if (LangAnimator.GetBool(ACTIVE))
        {
            LangAnimator.SetBool(ACTIVE, false);
        }
        else
        {
            LangAnimator.SetBool(ACTIVE, true);
        }

    }

    private void OnAnoterButtonPressed(tk2dUIItem obj)
    {
        // Closes the language panel first. Then RU switches to EN, and any other language switches
        // to RU.
        LangAnimator.SetBool(ACTIVE, false);

        if (LangManager.CurrentLanguage == LangType.RU)
        {
            LangManager.ChangeLanguage(LangType.EN);
        }
        else
        {
            LangManager.ChangeLanguage(LangType.RU);
        }

        // Each localized text and transform in the two arrays is refreshed by hand right after the
        // switch.
        for (int i = 0; i < LocalizedTexts.Length; i++)
        {
            LocalizedTexts[i].UpdateText(null);
        }

        for (int i = 0; i < LocalizedTransforms.Length; i++)
        {
            LocalizedTransforms[i].UpdateTransform();
        }

        ChangeLogoSprite();

        // Saves the new language into the options so it persists.
        UserDataHolder.Options.Language = LangManager.CurrentLanguage;
        UserDataHolder.SaveOptions();

        RefreshLangIcons();
    }

    /// <summary>
    /// Despite its name, opens the generic Auth window. The user picks the network there, and
    /// OnLoginWindowClosed receives the choice.
    /// </summary>
    private void OnLoginButtonFacebook(tk2dUIItem obj)
    {
        AuthWindow win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Auth) as AuthWindow;
        win.Init(OnLoginWindowClosed);
    }

    private void OnLoginWindowClosed(SocialNetworkType type)
    {
        // None means the window was closed without a choice, and nothing happens.
        if (type != SocialNetworkType.None)
        {
            // Runs before Login because SendStartLoginEvent captures _isNeverLoginedBefore while
            // it still describes the state before this login. SendLoginFinishedAnalytics reads
            // that value once the login finishes.
            SendStartLoginEvent(type);

            _windowsController.EnableShadow(true);
            Indicator.SetActive(true);

            AppController.GetInstance().SocialWorker.Login(type, OnLoginFinished, false);
        }
    }

    /// <summary>
    /// Отсылает событие о запуске окна авторизации
    /// </summary>
    private void SendStartLoginEvent(SocialNetworkType type)
    {
        AppController controller = AppController.GetInstance();

        AnalyticsEvent anEvent = new AnalyticsEvent();
        anEvent.event_id = "10.6";
        anEvent.event_name = "auth-window";
        anEvent.event_category = "screen view";
        // The network suffix completes the label, for example "ssc via fb".
        anEvent.event_label = "ssc via ";

        switch (type)
        {
            case SocialNetworkType.Facebook:
                anEvent.event_label += "fb";
                break;
            case SocialNetworkType.OK:
                anEvent.event_label += "ok";
                break;
            case SocialNetworkType.VK:
                anEvent.event_label += "vk";
                break;
            // An unknown network type returns without sending, and _isNeverLoginedBefore is then
            // not updated either.
            default:
                return;
        }

        anEvent.screen = "authorization";

        _isNeverLoginedBefore = AppController.GetInstance().SocialWorker.NeverLoginedBefore();

        // Marks a user's first-ever login with 500; any later login sends 0.
        anEvent.value3 = _isNeverLoginedBefore ? 500 : 0;

        controller.AnalyticsSender.SendEvent(anEvent);
    }

    private void OnLoginOnlyFacebook(tk2dUIItem obj)
    {
        // Checks reachability before starting the Facebook login. Without a network it shows the
        // no-internet window with no callback.
        if (IsInternet())
        {
            OnLoginWindowClosed(SocialNetworkType.Facebook);
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(null);
        }
    }

    /// <summary>
    /// Hides the shadow and the indicator before anything else, so they are cleared on both success
    /// and failure.
    /// </summary>
    private void OnLoginFinished(LoginResponse response)
    {
        _windowsController.EnableShadow(false);

        if (Indicator != null)
        {
            Indicator.SetActive(false);
        }

        if (response.Code == Integration.CODE_SUCCESS)
        {
            // Only this path shows the AuthSuccess window; the refresh and settings paths do not.
            _windowsController.ShowWindow(WindowType.AuthSuccess);

            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(false);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(false);
            }
            AuthDisabled.SetActive(false);
            PlayButton.gameObject.SetActive(true);
            PlayAsGuestButton.gameObject.SetActive(false);
            LogoutButton.gameObject.SetActive(true);

            if (response.Type == SocialNetworkType.Facebook)
            {
                LogoutIcon.SetSprite("iconLogoutFB");
            }
            else if (response.Type == SocialNetworkType.VK)
            {
                LogoutIcon.SetSprite("iconLogoutVK");
            }
            else if (response.Type == SocialNetworkType.OK)
            {
                LogoutIcon.SetSprite("iconLogoutOK");
            }
            else
            {
                LogoutButton.gameObject.SetActive(false);
            }

            SendLoginFinishedAnalytics();

        }
        else
        {
            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(true);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(true);
            }
            AuthDisabled.SetActive(false);
            PlayButton.gameObject.SetActive(false);
            PlayAsGuestButton.gameObject.SetActive(true);
            LogoutButton.gameObject.SetActive(false);

            // A cancel shows no message. Any other failure code shows the no-internet info window.
            if (response.Code != Integration.CODE_SUCCESS && response.Code != Integration.CODE_CANCEL)
            {
                GoodiesInfoWindow win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as GoodiesInfoWindow;
                win.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage, null);
            }
        }

        FirstAuthIcon.gameObject.SetActive(_socialWorker.NeverLoginedBefore());
    }

    private void HelpButton_OnClickUIItem(tk2dUIItem obj)
    {
        AppController.GetInstance().WindowsController.ShowWindow(WindowType.Help);
    }

    /// <summary>
    /// Takes the label from SocialWorker.GetCurrentType(), not from the requested type. If the
    /// current type is not FB, VK or OK, no event is sent.
    /// </summary>
    private void SendLoginFinishedAnalytics()
    {
        AppController controller = AppController.GetInstance();

        AnalyticsEvent anEvent = new AnalyticsEvent();

        anEvent.event_id = "10.7";
        anEvent.event_name = "auth-pass";
        anEvent.event_category = "system";
        anEvent.event_label = "ssc via ";

        switch (AppController.GetInstance().SocialWorker.GetCurrentType())
        {
            case SocialNetworkType.Facebook:
                anEvent.event_label += "fb";
                break;
            case SocialNetworkType.OK:
                anEvent.event_label += "ok";
                break;
            case SocialNetworkType.VK:
                anEvent.event_label += "vk";
                break;
            default:
                return;
        }

        anEvent.screen = "authorization";
        // Reuses the value captured in SendStartLoginEvent, so the start and finish events carry
        // the same 500 or 0.
        anEvent.value3 = _isNeverLoginedBefore ? 500 : 0;

        controller.AnalyticsSender.SendEvent(anEvent);
    }

    void Update()
    {
        // Unity also reports the Android back button as KeyCode.Escape, so back opens the exit
        // window. obj is null here, and OnExitButtonPressed ignores it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnExitButtonPressed(null);
        }
    }

    /// <summary>
    /// Only swaps the auth buttons and the AuthDisabled placeholder according to reachability; the
    /// play and logout buttons are not touched.
    /// </summary>
    private void RefreshAuthButton()
    {
        if (IsInternet())
        {
            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(true);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(true);
            }

            if (AuthDisabled != null)
            {
                AuthDisabled.SetActive(false);
            }

            
        }
        else
        {
            if (AuthButton != null)
            {
                AuthButton.gameObject.SetActive(false);
            }

            if (FBAuthButton != null)
            {
                FBAuthButton.gameObject.SetActive(false);
            }

            if (AuthDisabled != null)
            {
                AuthDisabled.SetActive(true);
            }
        }
    }

    private void RefreshLangIcons()
    {
        // LangActiveIcon shows the current language and LangAnotherIcon the one a switch would
        // select.
        if (LangManager.CurrentLanguage == LangType.RU)
        {
            LangActiveIcon.SetSprite("iconRu");
            LangAnotherIcon.SetSprite("iconEn");
        }
        else
        {
            LangActiveIcon.SetSprite("iconEn");
            LangAnotherIcon.SetSprite("iconRu");
        }
    }

    private void RefreshLogoutButton()
    {
        // The button is shown only for a remembered login whose current network is FB, VK or OK.
        // Every other case hides it.
        if (_socialWorker.WasLoginedBefore())
        {
            LogoutButton.gameObject.SetActive(true);
            SocialNetworkType type = _socialWorker.GetCurrentType();

            if (type == SocialNetworkType.Facebook)
            {
                LogoutIcon.SetSprite("iconLogoutFB");
            }
            else if (type == SocialNetworkType.VK)
            {
                LogoutIcon.SetSprite("iconLogoutVK");
            }
            else if (type == SocialNetworkType.OK)
            {
                LogoutIcon.SetSprite("iconLogoutOK");
            }
            else
            {
                LogoutButton.gameObject.SetActive(false);
            }
        }
        else
        {
            LogoutButton.gameObject.SetActive(false);
        }
    }

    private void OnLogoutButtonPressed(tk2dUIItem obj)
    {
        // Closes the settings panel, then shows shadow and indicator. Logout gets a null callback;
        // the result arrives through the OnLogoutFinished event subscribed in OnEnable.
        if (SettingsAnimator != null)
        {
            SettingsAnimator.SetBool(ACTIVE, false);
        }

        _windowsController.EnableShadow(true);
        Indicator.SetActive(true);
        AppController.GetInstance().SocialWorker.Logout(null);
    }

    private void OnLogoutFinished()
    {
        // The shadow is removed only when no window is open, so a window that is still showing
        // keeps its shadow.
        if (_windowsController.WindowsCount() <= 0)
        {
            _windowsController.EnableShadow(false);
        }

        // Returns to the guest set of buttons and refreshes the localized texts.
        Indicator.SetActive(false);

        if (AuthButton != null)
        {
            AuthButton.gameObject.SetActive(true);
        }

        if (FBAuthButton != null)
        {
            FBAuthButton.gameObject.SetActive(true);
        }
        AuthDisabled.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        PlayAsGuestButton.gameObject.SetActive(true);
        LogoutButton.gameObject.SetActive(false);

        for (int i = 0; i < LocalizedTexts.Length; i++)
        {
            LocalizedTexts[i].UpdateText(null);
        }
    }

    /// <summary>
    /// Checks login through Integration.IsLogined() rather than SocialWorker. For an unknown
    /// network the button is shown and keeps its previous sprite.
    /// </summary>
    private void OnSettingPanelClick(tk2dUIItem obj)
    {
        if (Integration.IsLogined())
        {
            LogoutButton.gameObject.SetActive(true);
            switch (_socialWorker.GetCurrentType())
            {
                case SocialNetworkType.Facebook:
                    LogoutIcon.SetSprite("iconLogoutFB");
                    break;
                case SocialNetworkType.OK:
                    LogoutIcon.SetSprite("iconLogoutOK");
                    break;
                case SocialNetworkType.VK:
                    LogoutIcon.SetSprite("iconLogoutVK");
                    break;
            }
        }
        else
        {
            LogoutButton.gameObject.SetActive(false);
        }

        // The settings click is sent only while the panel reports itself active.
        if (SettingPanel != null && SettingPanel.IsActiveNow())
        {
            SendSettingsClick();
        }
    }

    private void SendSettingsClick()
    {
    }

    private void SendExit()
    {
    }

    private void ShowComicsWindow()
    {
        // Init passes OnComicsWindowClose, which starts the first battle when the comics window
        // closes.
        GoodiesComicsWindow win = _windowsController.ShowWindow(WindowType.Comics) as GoodiesComicsWindow;
        win.Init(OnComicsWindowClose);
    }

    private void OnComicsWindowClose()
    {
        // The first-launch flag is cleared and saved before the battle starts, so later presses of
        // play skip the comics.
        UserDataHolder.SetApplicationFirstLaunch(false);
        UserDataHolder.WriteUserData();

        // Sets season 0, level 0 and the Normal level type, then starts the battle.
        AppController.GetInstance().currentSeason = 0;
        AppController.GetInstance().currentLevel = 0;
        AppController.GetInstance().currentLevelVersion = LevelType.Normal;
        AppController.GetInstance().StartBattle();
    }

    /// <summary>
    /// Static, so it stays false after the first Start for the rest of the process.
    /// </summary>
    private static bool firstLaunch = true;
    /// <summary>
    /// Static guard read by ShowActionMessages and set there, so the invite offer is weighed once
    /// per process.
    /// </summary>
    private static bool startActionsShowed = false;
    /// <summary>
    /// Per-instance timestamp; 0 means RefreshInternetState has not run yet for this instance.
    /// </summary>
    private float lastCheckInterent = 0;
    private bool _isExitWindowActive;
    /// <summary>
    /// Set in SendStartLoginEvent when a login starts; SendLoginFinishedAnalytics reads it when the
    /// login finishes.
    /// </summary>
    private bool _isNeverLoginedBefore;
}
