/*
 * Drives the cover menu panel that UIManager pushes and pops through the BasePanel hooks, which
 * switch the CanvasGroup's alpha and raycast blocking. On entry, ShowPanel resets every sub-panel,
 * fades in, then either expands the four-button menu or, in state 3, jumps straight to the Roler
 * selector. Button handlers read and change GameDataManager.gameParam: curSuger, the '0'/'1'
 * unlock strings RolerConfig and SceneConfig, and the sound, music, quality and joystick settings,
 * saving with writeData. Purchases and restores go through BillingServerManager, which answers
 * through removeAdsR and restoreR. Update refreshes the gift countdown once a second, and most
 * input is re-enabled only in DOTween OnComplete callbacks, so the order of tweens decides when
 * the panel accepts clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoverPanel : BasePanel
{
    #region 全局参数
    /// <summary>
    /// Cached CanvasGroup of this panel, filled in Start. The lifecycle hooks return early while it
    /// is null, but onEnter runs ShowPanel before that check, and ShowPanel calls
    /// GetComponent&lt;CanvasGroup&gt;() directly, so the entry setup does not depend on this
    /// field.
    /// </summary>
    private CanvasGroup canvasG;
    /// <summary>
    /// The menu toggle button. Its localScale Y sign records the menu state on screen: +0.5 when
    /// collapsed and -0.5 (flipped) when expanded. In the select view it is also rotated, and each
    /// path that leaves the select view resets the rotation to identity.
    /// </summary>
    public GameObject ItemButton;//武器
    public GameObject RolerButton;//角色
    public GameObject RankButton;//排行
    public GameObject SafeButton;//服务
    public GameObject SetupButton;//设置

    public GameObject SafePanel;
    public GameObject StaffPanel;
    public GameObject SelectPanel;

    /// <summary>
    /// Holds the Roler items as children named "0", "1", ... Each child name is the index into
    /// RolerConfig, AllUnlockParam and curRoler, so these children must stay named and ordered to
    /// match those tables.
    /// </summary>
    public GameObject Select_RolerContent;
    public GameObject Select_SugerInfoPanel;

    /// <summary>
    /// The Suger shop page. It slides between anchored x = 800 (off screen) and x = 0, always
    /// opposite Select_RolerContent, which moves between 0 and -800. Its CanvasGroup raycasts are
    /// switched off while a purchase is pending and switched back on in removeAdsR.
    /// </summary>
    public GameObject Select_BuySugerContent;
    public GameObject MusicButton;
    public GameObject SoundButton;
    public GameObject StaffButton;
    public GameObject RebuyButton;
    public GameObject RemoveAdsButton;

    /// <summary>
    /// The button that toggles the shop page. It shows Suger_Y while the Roler list is on screen
    /// and Suger_N while the shop page is on screen. The swap happens only when BuySuger's slide
    /// completes.
    /// </summary>
    public GameObject SugerBugButton;

    public Sprite Sound_Y;
    public Sprite Sound_N;

    public Sprite Music_Y;
    public Sprite Music_N;

    public Sprite Suger_Y;
    public Sprite Suger_N;

    public GameObject V2Panel;
    public GameObject SetupPanel;
    public GameObject JoySelectPanel;
    public GameObject MapSelectPanel;
    public GameObject GiftPanel;
    public GameObject GiftButton;
    public GameObject JoystickButton;
    public Toggle JoySelect_A;
    public Toggle JoySelect_B;
    public Toggle JoySelect_C;
    public Toggle JoySelect_D;

    /// <summary>
    /// True while the four menu buttons are expanded. Click_ShowItem flips it in state 0. ShowPanel
    /// and the state-3 close path reset it to false.
    /// </summary>
    bool _isShowItem;//是否展示radiu按钮
    /// <summary>
    /// Toggled by every Click_SetupButton call, so it must stay in step with whether SetupPanel is
    /// showing. ShowPanel resets it to false and deactivates SetupPanel.
    /// </summary>
    bool _isShowSetup;//是否在设置面板中
    /// <summary>
    /// Set only in BuySuger's slide OnComplete. During the 0.5 s slide it still holds the old
    /// value. While it is true, Click_RolerByView ignores clicks on Roler items.
    /// </summary>
    bool _isShowBuy;//是否在购买只果糖面板

    public GameObject RolerTipPanel;//角色切换Tip
    /// <summary>
    /// Sums Time.deltaTime in Update and is reset to 0 each time it passes 1 s, so RefGiftTime runs
    /// about once a second.
    /// </summary>
    float _refGiftTimer = 0;
    /// <summary>
    /// True from Click_Gift until the dimming fade in Click_CloseGift completes. Update does not
    /// refresh the gift countdown while it is set.
    /// </summary>
    bool _isOpened = false;

    /// <summary>
    /// Set when ShowPanel grants the one-time slot-24 gift. Click_CloseGift then selects Roler 24
    /// and clears the flag, so the ordinary gift button click does not change the Roler.
    /// </summary>
    bool _isInRolerGift = false;
    #endregion

    #region 内购UD
    /// <summary>
    /// Product ids that removeAdsR switches on. removeAdsR matches exactly these strings, plus
    /// "Rstore". Any other id reaches only the trailing isR block.
    /// </summary>
    private const string removeAdsProduct = "removeads_01";
    /// <summary>
    /// p1, p2 and p3 add 300, 900 and 3000 to curSuger in removeAdsR.
    /// </summary>
    private const string p1 = "candy_300";
    private const string p2 = "candy_900";
    private const string p3 = "candy_3000";
    #endregion

    #region 基础逻辑
    // Use this for initialization
    void Start()
    {
        // Caches the CanvasGroup once. GetComponent returns null when the component is absent, and
        // the hooks below then return early.
        if (canvasG == null)
        {
            canvasG = GetComponent<CanvasGroup>();
        }
    }
    #endregion

    #region 关闭按钮响应
    /// <summary>
    /// 响应界面关闭
    /// </summary>
    public void OnClosePanel()
    {
        // Pops the top panel off the UIManager stack. It is also passed as the OnComplete of
        // fade-outs, so the pop happens only after the cover is invisible.
        UIManager.Instance.popPanel();
    }
    #endregion

    #region 响应打开新界面
    public void OnPushPanel(string type)
    {
        // Parses the button's string argument into a UIPanelType. Enum.Parse is case-sensitive and
        // throws ArgumentException when the string names no member, so the strings set on buttons
        // must match the enum exactly.
        UIPanelType panelType = (UIPanelType)System.Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(panelType);
    }
    #endregion

    #region 替换页面响应
    /// <summary>
    /// Runs when another panel is pushed above this one. It keeps the cover visible but stops it
    /// taking clicks, which onResume restores.
    /// </summary>
    public override void onPause()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = false;
    }

    /// <summary>
    /// Hides the panel fully and deactivates its GameObject. When the panel is entered again,
    /// ShowPanel calls SetActive(true), so the exit is reversed there.
    /// </summary>
    public override void onExit()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = false;
        canvasG.alpha = 0;
        gameObject.SetActive(false);
    }
    #endregion

    #region 恢复页面
    public override void onResume()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }
    #endregion

    #region 进入界面响应
    /// <summary>
    /// ShowPanel runs first and starts the entry animations. The alpha and raycast settings below
    /// apply only when canvasG was cached.
    /// </summary>
    public override void onEnter()
    {
        ShowPanel();
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }
    #endregion

    /// <summary>
    /// Counts only while the panel is active and no gift is open. Reaching more than 1 s resets the
    /// sum to 0 rather than subtracting 1, so the remainder is dropped. For example, frames of 0.6
    /// s and 0.5 s give 1.1, RefGiftTime runs, and the sum restarts at 0.
    /// </summary>
    void Update()
    {
        if (gameObject.activeSelf && !_isOpened)
        {
            _refGiftTimer += Time.deltaTime;
            if (_refGiftTimer > 1)
            {
                _refGiftTimer = 0;
                RefGiftTime();
            }
        }
    }

    #region private函数集
    /// <summary>
    /// Puts the cover into its starting layout: every sub-panel closed, the menu collapsed and
    /// transparent, the gift button parked and disabled, and the whole panel at alpha 0 with input
    /// off. It then picks the entry path from GameManager.get.CurState.
    /// </summary>
    void ShowPanel()
    {
        _isShowItem = false;
        _isShowSetup = false;

        gameObject.SetActive(true);
        SelectPanel.SetActive(false);
        StaffPanel.SetActive(false);
        SafePanel.SetActive(false);
        SetupPanel.SetActive(false);
        JoySelectPanel.SetActive(false);
        MapSelectPanel.SetActive(false);

        // Starts fully transparent and blocks clicks, so nothing can be pressed until a fade or
        // select path re-enables raycasts.
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        // A positive Y scale is the collapsed look. Click_ShowItem flips it to -0.5 on expand.
        ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        ItemButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        // Parks the gift button at y = 100. The entry and close paths slide it to y = -65 with an
        // OutBack ease, and Click_RolerButton sends it back to 100.
        GiftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(90, 100);
        GiftButton.GetComponent<Button>().interactable = false;

        RolerButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RankButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SafeButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SetupButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        RolerButton.SetActive(false);
        RankButton.SetActive(false);
        SafeButton.SetActive(false);
        SetupButton.SetActive(false);

        // Button sprites reflect the saved flags, with no sound or music call, so they match the
        // settings as stored.
        MusicButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isMusic ? Music_Y : Music_N;
        SoundButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isSound ? Sound_Y : Sound_N;
        RolerButton.transform.Find("Mark").gameObject.SetActive(false);
        RankButton.transform.Find("Mark").gameObject.SetActive(false);
        SetupButton.transform.Find("Mark").gameObject.SetActive(false);
        // Until the privacy text is accepted, the panel opens SafePanel at once and mutes sound.
        // Click_SafeButton checks isAccept and skips its click sound, so the automatic opening is
        // silent. Click_Accept turns sound back on the first time.
        if (!GameDataManager.gameParam.isAccept)
        {
            Click_SafeButton();
            GameDataManager.gameParam.isSound = false;
        }

        // State 3 is the character-select state, entered from gameplay. In that case
        // the cover skips its fade-in and goes straight to the character selector via
        // Click_RolerButton.
        if (GameManager.get.CurState != 3)
        {
            // The cover fades in over 0.25 s. Only on completion does it expand the menu and
            // decide between the one-time Roler gift and the normal gift button.
            GetComponent<CanvasGroup>().DOFade(1, 0.25f).OnComplete(delegate
            {
                Click_ShowItem();
                // RolerConfig holds one '0'/'1' character per Roler index, and slot 24 still at
                // '0' means this grant has not happened. The slot is set to '1' and saved before
                // the gift shows, so the grant happens once even if the panel is left early.
                // Remove then Insert replaces exactly one character and needs the string to be at
                // least 25 characters long, or Remove throws.
                if (GameDataManager.gameParam.RolerConfig[24] == '0')
                {
                    GameDataManager.gameParam.hasNew = true;
                    _isInRolerGift = true;
                    string _s = GameDataManager.gameParam.RolerConfig;
                    _s = _s.Remove(24, 1);
                    _s = _s.Insert(24, "1");
                    GameDataManager.gameParam.RolerConfig = _s;
                    GameDataManager.Instance.writeData();
                    // Big5 languages get a smaller title font (40 instead of 50) with wider line
                    // spacing (1.25).
                    if (MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language))
                    {
                        GiftPanel.transform.Find("Text_Title").GetComponent<Text>().fontSize = 40;
                        GiftPanel.transform.Find("Text_Title").GetComponent<Text>().lineSpacing = 1.25f;
                    }
                    else
                    {
                        GiftPanel.transform.Find("Text_Title").GetComponent<Text>().fontSize = 50;
                        GiftPanel.transform.Find("Text_Title").GetComponent<Text>().lineSpacing = 1f;
                    }
                    GiftPanel.transform.Find("Text_Title").GetComponent<Text>().text = TextDataManager.Instance.TextDict["RolerGift_Title"];
                    GiftPanel.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["RolerGift_Tap"];
                    GameManager.get.GetGift(1);
                    GiftPanel.transform.Find("SugerImage").gameObject.SetActive(false);
                    GiftPanel.transform.Find("RolerImage").gameObject.SetActive(true);
                    GiftPanel.transform.Find("ItemSparkleYellow").transform.localScale = Vector3.one;
                    // After a 3 s wait through DoBeforeTime, the V2Panel dimmer fades to 0.6,
                    // GiftPanel shows, and input is enabled again. Until then, blocksRaycasts
                    // stays false from the start of ShowPanel, so the cover cannot be clicked
                    // during the wait.
                    MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 3, (t, f) =>
                    {
                        V2Panel.GetComponent<Image>().DOFade(0.6f, 0.4f);
                        GiftPanel.GetComponent<Image>().raycastTarget = true;
                        GiftPanel.SetActive(true);
                        GetComponent<CanvasGroup>().blocksRaycasts = true;
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay("VFX_GiftBoxOpen", 0.6f);
                        }
                    }, false);
                }
                else
                {
                    // No pending Roler gift: the gift button slides down to y = -65 after 1 s over
                    // 0.5 s, and input is enabled at once rather than after the slide.
                    GiftButton.GetComponent<RectTransform>().DOAnchorPosY(-65, 0.5f).SetEase(Ease.OutBack).SetDelay(1);
                    GetComponent<CanvasGroup>().blocksRaycasts = true;
                }
            });
        }
        else
        {
            // State 3 skips the fade-in. The menu button is faded out over 0.05 s and flipped,
            // then Click_RolerButton opens the selector, which itself skips the click sound and
            // ShowSelect in state 3.
            ItemButton.GetComponent<Image>().DOFade(0, 0.05f).OnComplete(delegate
             {
                 ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, -0.5f, 0.5f);
                 GetComponent<CanvasGroup>().blocksRaycasts = true;
                 Click_RolerButton();
             });
        }
        // RefGiftTime runs once here so the countdown text is right before Update's first
        // one-second tick.
        GameManager.get.CheckAchievements();
        RefGiftTime();
    }

    /// <summary>
    /// Callback for GameServerManager.OpenServer from the Google branch of
    /// Click_AchievementsButton. isR true means the connection worked: the best distance and best
    /// Suger are each submitted only when above 0, then achievements are checked and shown.
    /// RankButton is re-enabled in both outcomes.
    /// </summary>
    void initGCR(bool isR)
    {
        RankButton.transform.GetComponent<Button>().interactable = true;
        if (isR)
        {
            if (GameDataManager.gameParam.maxDis > 0)
            {
                GameServerManager.Instance.SubmitScore("LEADERBOARD_DISTANCE_ID", GameDataManager.gameParam.maxDis);
            }

            if (GameDataManager.gameParam.maxSuger > 0)
            {
                GameServerManager.Instance.SubmitScore("LEADERBOARD_SUGER_ID", GameDataManager.gameParam.maxSuger);
            }

            GameManager.get.CheckAchievements();
            GameServerManager.Instance.ShowAchievements();

        }
        else
        {
            MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
        }
    }
    /// <summary>
    /// Result callback for Buy, and for restoreR with the id "Rstore". A Suger pack success adds
    /// its amount, saves, animates the select view's counter when in state 3, and raises maxSuger
    /// when the new total beats it. For example, curSuger 250 and maxSuger 400 plus p1 gives 550,
    /// so maxSuger becomes 550 and is submitted if the game service is working. Success or cancel,
    /// each pack case re-enables Select_BuySugerContent input, which the Click_Buy_ methods
    /// switched off.
    /// </summary>
    void removeAdsR(string id, bool isR)
    {
        print("最后反馈:" + id + isR);
        switch (id)
        {
            case p1:
                if (isR)
                {
                    GameDataManager.gameParam.curSuger += 300;
                    GameDataManager.Instance.writeData();
                    // The counter tween runs only in state 3, where the selector is showing. Its
                    // length grows with the pack: 0.7 s, 1 s and 1.5 s for the three packs.
                    if (GameManager.get.CurState == 3)
                    {
                        updateSugerInSugerInfo(0.7f);
                    }
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Success"]);
                    // maxSuger is saved a second time only when it changes. The leaderboard submit
                    // is skipped, without a retry, while the game service is not working.
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger)
                    {
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking)
                        {
                            GameServerManager.Instance.SubmitScore("LEADERBOARD_SUGER_ID", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Cancel"]);
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
                break;
            case p2:
                if (isR)
                {
                    GameDataManager.gameParam.curSuger += 900;
                    GameDataManager.Instance.writeData();
                    if (GameManager.get.CurState == 3)
                    {
                        updateSugerInSugerInfo(1f);
                    }
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Success"]);
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger)
                    {
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking)
                        {
                            GameServerManager.Instance.SubmitScore("LEADERBOARD_SUGER_ID", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Cancel"]);
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
                break;
            case p3:
                if (isR)
                {
                    GameDataManager.gameParam.curSuger += 3000;
                    GameDataManager.Instance.writeData();
                    if (GameManager.get.CurState == 3)
                    {
                        updateSugerInSugerInfo(1.5f);
                    }
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Success"]);
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger)
                    {
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking)
                        {
                            GameServerManager.Instance.SubmitScore("LEADERBOARD_SUGER_ID", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Cancel"]);
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
                break;
            // Reached only through restoreR. It has the same effect as a remove-ads purchase but
            // shows the restored message. Both buttons take interactable = isShowAds, so they stay
            // disabled after success (isShowAds false) and return to their old state after cancel.
            case "Rstore":
                if (isR)
                {
                    GameDataManager.gameParam.isShowAds = false;
                    // adsTime grows by 5 on each success. It is the count that type "D" Roler
                    // unlocks compare against, so a restore or purchase can, for example, move
                    // adsTime from 3 to 8 toward a threshold of 10.
                    GameDataManager.gameParam.adsTime += 5;
                    GameDataManager.Instance.writeData();
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Restored_Success"]);
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Cancel"]);
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
            case removeAdsProduct:
                if (isR)
                {
                    GameDataManager.gameParam.isShowAds = false;
                    GameDataManager.gameParam.adsTime += 5;
                    GameDataManager.Instance.writeData();
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_RemoveAds_Success"]);
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                else
                {
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Cancel"]);
                }
                break;
        }
        // After any success, the sound plays and achievements are rechecked 1 s later through
        // DoBeforeTime, after the saved values above have changed.
        if (isR)
        {
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("Notfication_Success", 0.6f);
            }
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1, (g, f) =>
            {
                GameManager.get.CheckAchievements();
            });
        }
    }

    /// <summary>
    /// Restore result callback. Only a successful restore of removeAdsProduct counts. It is passed
    /// to removeAdsR as "Rstore" so the restored message is shown. Any other id, or a failure,
    /// shows the restore-failed message and sets both buttons back from isShowAds.
    /// </summary>
    void restoreR(string id, bool isR)
    {
        if (isR)
        {
            if (id == removeAdsProduct)
            {
                removeAdsR("Rstore", true);
            }
            else
            {
                MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Restored_Failed"]);
                RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            }
        }
        else
        {
            MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Restored_Failed"]);
            RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }
    }

    /// <summary>
    /// Plays the shared click sound only while sound is enabled. Handlers that must decide sound
    /// themselves call SoundPlay directly instead.
    /// </summary>
    void playClickSound()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("Button", 0.6f);
        }
    }
    #endregion
    #region 按钮响应事件
    /// <summary>
    /// State 0 toggles the four menu buttons open or closed. State 3 closes the Roler selector back
    /// to the cover. In any other state, only the sound plays and _isShowBuy is cleared.
    /// </summary>
    public void Click_ShowItem()//展开和隐藏item
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("itemButton", 0.6f);
        }
        _isShowBuy = false;
        if (GameManager.get.CurState == 0)
        {
            _isShowItem = !_isShowItem;
            if (_isShowItem)
            {
                _isShowSetup = false;
                RolerButton.SetActive(true);
                RankButton.SetActive(true);
                SafeButton.SetActive(true);
                SetupButton.SetActive(true);

                // DOKill cancels earlier fades on the toggle image together with their OnComplete
                // callbacks. A quick second click therefore cannot have an old callback flip the
                // scale or hide buttons after the new state is set.
                ItemButton.GetComponent<Image>().DOKill();
                ItemButton.GetComponent<Image>().DOFade(0, 0.25f).OnComplete(delegate
                {
                    ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, -0.5f, 0.5f);
                    ItemButton.GetComponent<Image>().DOFade(0.5f, 0.3f).SetDelay(0.15f);
                    // The new-item marks appear only after the flip completes, using the three
                    // hasNew flags saved in gameParam.
                    RolerButton.transform.Find("Mark").gameObject.SetActive(GameDataManager.gameParam.hasNew);
                    RankButton.transform.Find("Mark").gameObject.SetActive(GameDataManager.gameParam.hasNewAchievement);
                    SetupButton.transform.Find("Mark").gameObject.SetActive(GameDataManager.gameParam.hasNewConfig);
                });

                // The buttons fade in one after another, 0.05 s apart, in the order Roler, Rank,
                // Safe, Setup.
                RolerButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.05f);
                RankButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.1f);
                SafeButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.15f);
                SetupButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.2f);
            }
            else
            {


                RolerButton.transform.Find("Mark").gameObject.SetActive(false);
                RankButton.transform.Find("Mark").gameObject.SetActive(false);
                SetupButton.transform.Find("Mark").gameObject.SetActive(false);
                ItemButton.GetComponent<Image>().DOKill();
                // Collapse timing: the toggle fades out from 0.1 s to 0.4 s, and the four buttons
                // fade out in reverse order, ending at 0.4, 0.35, 0.3 and 0.25 s. Deactivating
                // them in this OnComplete at 0.4 s waits for every fade to finish.
                ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(delegate
                {
                    ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
                    RolerButton.SetActive(false);
                    RankButton.SetActive(false);
                    SafeButton.SetActive(false);
                    SetupButton.SetActive(false);
                });

                RolerButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.2f);
                RankButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.15f);
                SafeButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.1f);
                SetupButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.05f);
            }

        }
        else if (GameManager.get.CurState == 3)
        {
            // Input on both the selector and the cover is cut for the whole close sequence. It
            // returns only when the gift button's slide completes: about 0.4 s for the toggle
            // fade, then 1 s delay and 0.5 s slide, so about 1.9 s in all.
            SelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;

            ItemButton.GetComponent<Image>().DOKill();
            ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(delegate
            {
                ItemButton.GetComponent<RectTransform>().rotation = Quaternion.identity;
                ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
                ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
                _isShowItem = false;
                // CloseSelect runs after the toggle fade-out completes, then SelectPanel fades out
                // and is deactivated only when its own fade ends.
                GameManager.get.CloseSelect();
                SelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(delegate
                {
                    SelectPanel.SetActive(false);
                });
                RefGiftTime();
                GiftButton.GetComponent<RectTransform>().DOAnchorPosY(-65, 0.5f).SetEase(Ease.OutBack).SetDelay(1).OnComplete(delegate
                {
                    GetComponent<CanvasGroup>().blocksRaycasts = true;
                });
            });
        }
    }
    /// <summary>
    /// Saves first, then branches. State 0 opens the map selector. State 3 leaves the Roler
    /// selector and starts play through GameManager.SelectPlay.
    /// </summary>
    public void Click_Play()//点击了PLAY按钮
    {
        GameDataManager.Instance.writeData();
        if (GameManager.get.CurState == 0)
        {
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("beginButton", 0.6f);
            }
            // updateScene refreshes the lock state and pulse of each map button before the panel
            // is made visible.
            updateScene();
            MapSelectPanel.transform.Find("SugerPanel").Find("Text").transform.GetComponent<Text>().text = GameDataManager.gameParam.curSuger.ToString();
            // The three map titles follow the same Big5 rule as elsewhere: font size 40 instead of
            // 60.
            MapSelectPanel.transform.Find("ButtonView").Find("0").Find("Title").transform.GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 60;
            MapSelectPanel.transform.Find("ButtonView").Find("1").Find("Title").transform.GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 60;
            MapSelectPanel.transform.Find("ButtonView").Find("2").Find("Title").transform.GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 60;
            MapSelectPanel.transform.Find("ButtonView").Find("0").Find("Title").transform.GetComponent<Text>().text = TextDataManager.Instance.TextDict["Scene_Name_1"];
            MapSelectPanel.transform.Find("ButtonView").Find("1").Find("Title").transform.GetComponent<Text>().text = TextDataManager.Instance.TextDict["Scene_Name_2"];
            MapSelectPanel.transform.Find("ButtonView").Find("2").Find("Title").transform.GetComponent<Text>().text = TextDataManager.Instance.TextDict["Scene_Name_3"];

            MapSelectPanel.transform.Find("SugerPanel").Find("Tip").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 27 : 40;
            MapSelectPanel.transform.Find("SugerPanel").Find("Tip").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Scene_A"];
            MapSelectPanel.transform.Find("SugerPanel").Find("Tip").GetComponent<Text>().color = Color.white;
            // The tip resets to opaque white, then fades out over 1 s after staying 2 s.
            MapSelectPanel.transform.Find("SugerPanel").Find("Tip").GetComponent<Text>().DOFade(0, 1f).SetDelay(2);
            MapSelectPanel.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["MapPanel_Tap"];
            // Kills any running fade and forces alpha 0 before activating. Click_Level and
            // Click_CloseLevel ignore clicks while alpha is below 0.5, so buttons on the map do
            // not respond until this 0.8 s fade is well under way.
            MapSelectPanel.transform.GetComponent<CanvasGroup>().DOKill();
            MapSelectPanel.transform.GetComponent<CanvasGroup>().alpha = 0;
            MapSelectPanel.SetActive(true);
            MapSelectPanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.8f);
        }
        else if (GameManager.get.CurState == 3)
        {
            // Leaving the selector for play: the toggle is reset behind a 0.15 s delay and a 0.3 s
            // fade. The cover fades out over 1 s and then pops itself, while SelectPlay is called
            // at once without waiting for the fade.
            ItemButton.GetComponent<Image>().DOKill();
            SelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.15f).OnComplete(delegate
            {
                ItemButton.GetComponent<RectTransform>().rotation = Quaternion.identity;
                ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
            });
            _isShowItem = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;

            GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(OnClosePanel);
            GameManager.get.SelectPlay();

        }
    }
    /// <summary>
    /// Refreshes each map button from ALLSceneUnlockParam[i], whose [0] is the unlock type and [1]
    /// the Suger cost. Children are looked up by the name i.ToString(), so ButtonView's children
    /// must be named "0" to childCount - 1. Type "A" is left as laid out. Type "B" is shown open
    /// when SceneConfig[i] is '1', and otherwise shows its tip and a price colour.
    /// </summary>
    private void updateScene()
    {
        for (int i = 0; i < MapSelectPanel.transform.Find("ButtonView").transform.childCount; i++)
        {
            var _obj = MapSelectPanel.transform.Find("ButtonView").transform.Find(i.ToString()).gameObject;
            // DOKill and the scale reset stop a pulse left running from an earlier call. Without
            // them, the Yoyo loops below would stack each time the panel opens.
            _obj.transform.DOKill();
            _obj.transform.localScale = Vector3.one;
            _obj.transform.Find("VFX_Ring").gameObject.SetActive(false);
            switch (GameManager.get.ALLSceneUnlockParam[i][0])
            {
                case "A":
                    break;
                case "B":
                    if (GameDataManager.gameParam.SceneConfig[i] == '1')
                    {
                        _obj.transform.GetComponent<Image>().color = Color.white;
                        _obj.transform.Find("Text").gameObject.SetActive(false);
                        _obj.transform.Find("Tip").gameObject.SetActive(false);
                        _obj.transform.Find("Image").gameObject.SetActive(false);
                    }
                    else
                    {
                        _obj.transform.Find("Tip").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 25 : 40;
                        _obj.transform.Find("Tip").GetComponent<Text>().lineSpacing = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 1.35f : 1f;
                        _obj.transform.Find("Tip").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Scene_B"];
                        // An affordable locked map gets a green label and an endless 1.05 scale
                        // pulse. For example, cost 500 with curSuger 600 pulses, while curSuger
                        // 400 shows the orange label and no pulse.
                        if (GameDataManager.gameParam.curSuger >= int.Parse(GameManager.get.ALLSceneUnlockParam[i][1]))
                        {
                            _obj.transform.Find("Text").GetComponent<Text>().color = Color.green;
                            _obj.transform.DOScale(1.05f, 0.4f).SetLoops(-1, LoopType.Yoyo);
                        }
                        else
                        {
                            _obj.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.569f, 0.07f);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the Roler selector. It resets the shop page off screen at x = 800 with the Roler list
    /// at x = 0, hides the gift button upward, refreshes the Suger counter, the Roler items and the
    /// tip sequence, then fades the menu away and fades SelectPanel in. The sound and
    /// GameManager.ShowSelect are skipped in state 3, where GameManager is already in that state.
    /// </summary>
    public void Click_RolerButton()//显示或者隐藏选择界面
    {
        RolerButton.transform.Find("Mark").gameObject.SetActive(false);
        RankButton.transform.Find("Mark").gameObject.SetActive(false);
        SetupButton.transform.Find("Mark").gameObject.SetActive(false);
        if (GameManager.get.CurState != 3)
        {
            playClickSound();
        }

        SugerBugButton.GetComponent<Image>().sprite = Suger_Y;
        Select_BuySugerContent.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(800, 0);
        Select_RolerContent.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        GiftButton.GetComponent<RectTransform>().DOAnchorPosY(100, 0.4f).SetDelay(0.5f);

        // No tween time is passed, so the counter text is set directly. Later animated updates
        // parse this text as their start value.
        updateSugerInSugerInfo();
        updateRoler();
        showRankTip();

        ItemButton.GetComponent<Image>().DOKill();
        ItemButton.GetComponent<Image>().DOFade(0, 0.4f).SetDelay(0.1f).OnComplete(delegate
        {
            // The toggle is rotated 150° while the selector is open. Both exit paths in
            // Click_ShowItem and Click_Play set it back to Quaternion.identity.
            ItemButton.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 150));
            ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
            RolerButton.SetActive(false);
            RankButton.SetActive(false);
            SafeButton.SetActive(false);
            SetupButton.SetActive(false);

            // SelectPanel is activated at alpha 0 with raycasts off, and raycasts turn on only
            // when its 0.3 s fade-in completes, so items cannot be clicked half-visible.
            SelectPanel.GetComponent<CanvasGroup>().alpha = 0;
            SelectPanel.SetActive(true);
            SelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            SelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.1f).OnComplete(delegate
            {
                SelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            });
        });
        RolerButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.2f);
        RankButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.15f);
        SafeButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.1f);
        SetupButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.05f);
        if (GameManager.get.CurState != 3)
        {
            GameManager.get.ShowSelect();
        }
    }

    /// <summary>
    /// Redraws each Roler item from AllUnlockParam[i], whose [0] is the unlock type and [1] its
    /// threshold, and from RolerConfig[i]. An image alpha of 0.9 or more marks an item already
    /// drawn as open. Such items skip the unlock logic and only get the selection label. Unlocked
    /// items are turned white, which is why a second call does not redo them.
    /// </summary>
    private void updateRoler()
    {
        for (int i = 0; i < Select_RolerContent.transform.childCount; i++)
        {
            var _item = Select_RolerContent.transform.Find(i.ToString()).gameObject;
            if (_item.transform.GetComponent<Image>().color.a < 0.9f)
            {
                switch (GameManager.get.AllUnlockParam[i][0])
                {
                    case "A"://默认解锁
                        _item.transform.GetComponent<Image>().color = Color.white;
                        if (GameDataManager.gameParam.curRoler == i)
                        {
                            _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                            _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                            _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                            _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                        }
                        else
                        {
                            _item.transform.Find("Text").GetComponent<Text>().text = "";
                        }
                        break;
                    // Type "B" is bought with curSuger. While locked, the label turns green when
                    // curSuger reaches the threshold and orange-red otherwise.
                    case "B"://兔糖解锁
                        if (GameDataManager.gameParam.RolerConfig[i] == '1')
                        {
                            _item.transform.GetComponent<Image>().color = Color.white;
                            _item.transform.Find("Image").gameObject.SetActive(false);
                            if (GameDataManager.gameParam.curRoler == i)
                            {
                                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().text = "";
                            }

                        }
                        else
                        {
                            if (GameDataManager.gameParam.curSuger >= int.Parse(GameManager.get.AllUnlockParam[i][1]))
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = Color.green;
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.325f, 0);
                            }
                        }
                        break;
                    // Type "C" opens by maxDis. While locked, the label shows maxDis/threshold,
                    // for example "jumped\n350/500" in orange-red until maxDis reaches 500.
                    case "C"://太空人解锁
                        if (GameDataManager.gameParam.RolerConfig[i] == '1')
                        {
                            _item.transform.GetComponent<Image>().color = Color.white;
                            if (GameDataManager.gameParam.curRoler == i)
                            {
                                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().text = "";
                            }

                        }
                        else
                        {
                            _item.transform.Find("Text").GetComponent<Text>().text = "jumped" + "\n" + GameDataManager.gameParam.maxDis + "/" + GameManager.get.AllUnlockParam[i][1];
                            if (GameDataManager.gameParam.maxDis >= int.Parse(GameManager.get.AllUnlockParam[i][1]))
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = Color.green;
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.325f, 0);
                            }
                        }
                        break;
                    // Type "D" counts adsTime against the threshold. The label starts with a space
                    // and shows adsTime/threshold, for example " 8/10".
                    case "D"://兔妹妹解锁
                        if (GameDataManager.gameParam.RolerConfig[i] == '1')
                        {
                            _item.transform.GetComponent<Image>().color = Color.white;
                            _item.transform.Find("Image").gameObject.SetActive(false);
                            if (GameDataManager.gameParam.curRoler == i)
                            {
                                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().text = "";
                            }

                        }
                        else
                        {
                            _item.transform.Find("Text").GetComponent<Text>().text = " " + GameDataManager.gameParam.adsTime + "/" + GameManager.get.AllUnlockParam[i][1];
                            if (GameDataManager.gameParam.adsTime >= int.Parse(GameManager.get.AllUnlockParam[i][1]))
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = Color.green;
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.325f, 0);
                            }
                        }
                        break;
                    // Type "E" counts the '1' characters in the whole RolerConfig, including
                    // default and gift slots. For example, "1101000…" gives 3, so a threshold of 5
                    // shows "Unlocked\n3/5" in orange-red.
                    case "E":
                        if (GameDataManager.gameParam.RolerConfig[i] == '1')
                        {
                            _item.transform.GetComponent<Image>().color = Color.white;
                            if (GameDataManager.gameParam.curRoler == i)
                            {
                                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().text = "";
                            }
                        }
                        else
                        {
                            int _c = MUtilsox.Instance.GetCountFromString(GameDataManager.gameParam.RolerConfig, "1");
                            _item.transform.Find("Text").GetComponent<Text>().text = "Unlocked" + "\n" + _c + "/" + GameManager.get.AllUnlockParam[i][1];
                            if (_c >= int.Parse(GameManager.get.AllUnlockParam[i][1]))
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = Color.green;
                            }
                            else
                            {
                                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.325f, 0);
                            }
                        }
                        break;
                    // Type "S" items are left untouched while locked, because continue skips
                    // straight to the next item. Once unlocked, they turn white and get the usual
                    // label on later calls.
                    case "S":
                        if (GameDataManager.gameParam.RolerConfig[i] != '1')
                        {
                            continue;
                        }
                        else
                        {
                            _item.transform.GetComponent<Image>().color = Color.white;
                        }
                        break;
                }
            }
            else if (GameDataManager.gameParam.curRoler == i)
            {
                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
            }
            else
            {
                _item.transform.Find("Text").GetComponent<Text>().text = "";
            }
        }
    }

    /// <summary>
    /// Shows the unlock-rules tip, then chains to the skill tip. It fades in after 1 s over 0.5 s,
    /// stays 2 s, fades out over 0.5 s, and at about 4 s showRolerSkill runs. The DOKill and alpha
    /// 0 at the start restart the chain when the selector is reopened.
    /// </summary>
    private void showRankTip()
    {
        RolerTipPanel.transform.GetComponent<CanvasGroup>().DOKill();
        RolerTipPanel.transform.GetComponent<CanvasGroup>().alpha = 0;
        RolerTipPanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(1).OnComplete(delegate
        {
            RolerTipPanel.transform.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(2).OnComplete(delegate
            {
                showRolerSkill();
            });
        });


        RolerTipPanel.transform.Find("RankTip").Find("Text_Title").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Unlock_A"];
        RolerTipPanel.transform.Find("RankTip").Find("Text_A").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Unlock_B"];
        RolerTipPanel.transform.Find("RankTip").Find("Text_B").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Unlock_C"];
        RolerTipPanel.transform.Find("RankTip").Find("Text_C").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Unlock_D"];
        RolerTipPanel.transform.Find("RankTip").Find("Text_D").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Unlock_E"];
        RolerTipPanel.transform.Find("RankTip").gameObject.SetActive(true);
        RolerTipPanel.transform.Find("SkillTip").gameObject.SetActive(false);
    }
    /// <summary>
    /// Swaps the tip panel to the current Roler's skill text. DOKill first cuts any running
    /// showRankTip chain, so a Roler change mid-sequence goes straight to the skill tip. The swap
    /// of child panels happens while the panel is faded out.
    /// </summary>
    private void showRolerSkill()
    {
        RolerTipPanel.transform.GetComponent<CanvasGroup>().DOKill();
        RolerTipPanel.transform.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(delegate
        {
            RolerTipPanel.transform.Find("SkillTip").Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 25 : 24;
            RolerTipPanel.transform.Find("SkillTip").Find("Text").GetComponent<Text>().text = GameManager.get.GetCurRolerSkillStrInfo();
            RolerTipPanel.transform.Find("RankTip").gameObject.SetActive(false);
            RolerTipPanel.transform.Find("SkillTip").gameObject.SetActive(true);
            RolerTipPanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.25f).SetDelay(0.1f);
        });
    }

    /// <summary>
    /// Handles a click on a Roler item. The index is parsed from the clicked GameObject's name, so
    /// item names must be integers or int.Parse throws. Clicking the current Roler starts play.
    /// Clicking another unlocked Roler selects it. Clicking a locked one tries its unlock rule, and
    /// a successful unlock only opens the item without selecting it.
    /// </summary>
    public void Click_RolerByView()//点击了角色面板中的item
    {

        if (_isShowBuy)//如果已经被触发了购买Suger面板 则禁止选择按钮
        {
            return;
        }
        var index = int.Parse(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        if (index == GameDataManager.gameParam.curRoler)
        {
            Click_Play();
        }
        else
        {
            if (GameDataManager.gameParam.RolerConfig[index] == '1')//如果已解锁
            {
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("Button", 0.6f);
                }
                // The old selection label is cleared before the new one is drawn, so only one item
                // shows the selected text.
                Select_RolerContent.transform.Find(GameDataManager.gameParam.curRoler.ToString()).gameObject.transform.Find("Text").GetComponent<Text>().text = "";
                var _item = Select_RolerContent.transform.Find(index.ToString()).gameObject;
                _item.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
                // The new label starts with alpha 0 and fades to 1 over 0.2 s, so it appears
                // rather than jumping in.
                _item.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.64f, 0f, 0);
                _item.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SelectPanel_Select"];
                _item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0.7411765f, 0f, 0.9058824f);
                _item.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.2f);
                // curRoler must be set before ChangeRoler, which works from the new index.
                GameDataManager.gameParam.curRoler = index;
                GameManager.get.ChangeRoler(false);
                showRolerSkill();
            }
            else
            {
                switch (GameManager.get.AllUnlockParam[index][0])
                {
                    case "B"://通过payment解锁
                        // The price is taken from curSuger and the counter counts down over 0.3 s.
                        // For example, cost 200 with 350 shows 350 falling to 150. updateRoler at
                        // the end recolours the other type "B" labels, which may now be
                        // unaffordable. Too little Suger opens the shop through NeedSuger.
                        if (GameDataManager.gameParam.curSuger >= int.Parse(GameManager.get.AllUnlockParam[index][1]))
                        {
                            GameDataManager.gameParam.curSuger -= int.Parse(GameManager.get.AllUnlockParam[index][1]);
                            updateSugerInSugerInfo(0.3f);
                            var _iTEM = Select_RolerContent.transform.Find(index.ToString()).gameObject;
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Image").gameObject.SetActive(false);
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "";
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("Choose", 0.6f);
                            }
                            _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate
                            {
                                _iTEM.transform.DOScale(1f, 0.2f);
                            });
                            var _s = GameDataManager.gameParam.RolerConfig;
                            _s = _s.Remove(index, 1);
                            _s = _s.Insert(index, "1");
                            GameDataManager.gameParam.RolerConfig = _s;
                            GameDataManager.Instance.writeData();
                            GameManager.get.CheckAchievements();
                            updateRoler();
                        }
                        else
                        {
                            NeedSuger();
                        }
                        break;
                    case "C"://通过达到距离解锁
                        // Too short a best distance does nothing: break leaves with no message or
                        // sound.
                        if (GameDataManager.gameParam.maxDis < int.Parse(GameManager.get.AllUnlockParam[index][1]))
                        {
                            break;
                        }
                        else
                        {
                            var _iTEM = Select_RolerContent.transform.Find(index.ToString()).gameObject;
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "";
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("Choose", 0.6f);
                            }
                            _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate
                            {
                                _iTEM.transform.DOScale(1f, 0.2f);
                            });
                            var _s = GameDataManager.gameParam.RolerConfig;
                            _s = _s.Remove(index, 1);
                            _s = _s.Insert(index, "1");
                            GameDataManager.gameParam.RolerConfig = _s;
                            GameDataManager.Instance.writeData();
                            GameManager.get.CheckAchievements();
                        }
                        break;
                    case "D":
                        // Opens when adsTime reaches the threshold, or at any adsTime once
                        // isShowAds is false. For example, threshold 10 with adsTime 8 opens only
                        // after ads were removed.
                        if (GameDataManager.gameParam.adsTime < int.Parse(GameManager.get.AllUnlockParam[index][1]) && GameDataManager.gameParam.isShowAds)
                        {
                            break;
                        }
                        else
                        {
                            var _iTEM = Select_RolerContent.transform.Find(index.ToString()).gameObject;
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Image").gameObject.SetActive(false);
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "";
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("Choose", 0.6f);
                            }
                            _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate
                            {
                                _iTEM.transform.DOScale(1f, 0.2f);
                            });
                            var _s = GameDataManager.gameParam.RolerConfig;
                            _s = _s.Remove(index, 1);
                            _s = _s.Insert(index, "1");
                            GameDataManager.gameParam.RolerConfig = _s;
                            GameDataManager.Instance.writeData();
                            GameManager.get.CheckAchievements();
                        }
                        break;
                    case "E":
                        // Opens when the number of '1' slots in RolerConfig reaches the threshold.
                        // Below it, the click does nothing.
                        if (MUtilsox.Instance.GetCountFromString(GameDataManager.gameParam.RolerConfig, "1") >= int.Parse(GameManager.get.AllUnlockParam[index][1]))
                        {
                            var _iTEM = Select_RolerContent.transform.Find(index.ToString()).gameObject;
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "";
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("Choose", 0.6f);
                            }
                            _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate
                            {
                                _iTEM.transform.DOScale(1f, 0.2f);
                            });
                            var _s = GameDataManager.gameParam.RolerConfig;
                            _s = _s.Remove(index, 1);
                            _s = _s.Insert(index, "1");
                            GameDataManager.gameParam.RolerConfig = _s;
                            GameDataManager.Instance.writeData();
                            GameManager.get.CheckAchievements();
                        }
                        break;
                }
            }
        }
    }

    public void Click_SelectTapPlay()//对选择提示文字的触发play事件
    {
        Click_Play();
    }

    /// <summary>
    /// Sets the select view's Suger text to curSuger. A TweenTime of 0 or less writes it at once.
    /// Otherwise, the number now shown is parsed and tweened to curSuger, so the text must already
    /// hold an integer. SetUpdate(true) keeps the count moving when Time.timeScale is 0. For
    /// example, "550" to 250 over 0.3 s counts down through the values in between.
    /// </summary>
    private void updateSugerInSugerInfo(float TweenTime = 0)
    {
        if (TweenTime <= 0)
        {
            Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text = GameDataManager.gameParam.curSuger.ToString();
        }
        else
        {
            int _nSuger = int.Parse(Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text);
            DOTween.To(() => _nSuger, x => _nSuger = x, GameDataManager.gameParam.curSuger, TweenTime).SetUpdate(true).OnUpdate(delegate
            {
                Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text = _nSuger.ToString();
            });
        }

    }

    /// <summary>
    /// Same as updateSugerInSugerInfo, but for the map selector's Suger text, which Click_Play
    /// fills before the panel opens.
    /// </summary>
    private void updateSugerInSceneInfo(float TweenTime = 0)
    {
        if (TweenTime <= 0)
        {
            MapSelectPanel.transform.Find("SugerPanel").Find("Text").transform.GetComponent<Text>().text = GameDataManager.gameParam.curSuger.ToString();
        }
        else
        {
            int _nSuger = int.Parse(MapSelectPanel.transform.Find("SugerPanel").Find("Text").transform.GetComponent<Text>().text);
            DOTween.To(() => _nSuger, x => _nSuger = x, GameDataManager.gameParam.curSuger, TweenTime).SetUpdate(true).OnUpdate(delegate
            {
                MapSelectPanel.transform.Find("SugerPanel").Find("Text").transform.GetComponent<Text>().text = _nSuger.ToString();
            });
        }
    }

    /// <summary>
    /// Plays the fail sound, then on the Google and Ios version types runs BuySuger. BuySuger
    /// toggles the shop page, so the result depends on whether the page is already showing. Other
    /// version types only get the sound.
    /// </summary>
    private void NeedSuger()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("Notfication_Fail", 0.6f);
        }
        switch (GameManager.get.curVersionType)
        {
            case GameManager.VersionType.Google:
                BuySuger();
                break;
            case GameManager.VersionType.Ios:
                BuySuger();
                break;
        }
    }

    /// <summary>
    /// Google, Ios and PC toggle the shop page. Taptap, and any type not listed, do nothing beyond
    /// the click sound.
    /// </summary>
    public void Click_BuySuger()//打开或者显示糖果购买界面
    {
        playClickSound();
        switch (GameManager.get.curVersionType)
        {
            case GameManager.VersionType.Google:
                BuySuger();
                break;
            case GameManager.VersionType.Ios:
                BuySuger();
                break;
            case GameManager.VersionType.PC:
                BuySuger();
                break;
            case GameManager.VersionType.Taptap:
                break;
        }
    }
    /// <summary>
    /// Slides the shop page and the Roler list 800 px in opposite directions over 0.5 s. _isShowBuy
    /// and the button sprite change only on completion, so the flag matches what the player sees
    /// once the slide ends.
    /// </summary>
    private void BuySuger()
    {
        if (!_isShowBuy)
        {
            Select_BuySugerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
            Select_RolerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(-800, 0.5f).OnComplete(delegate
            {
                _isShowBuy = true;
                SugerBugButton.GetComponent<Image>().sprite = Suger_N;
            });
        }
        else
        {
            Select_BuySugerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(800, 0.5f);
            Select_RolerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f).OnComplete(delegate
            {
                _isShowBuy = false;
                SugerBugButton.GetComponent<Image>().sprite = Suger_Y;
            });
        }
    }

    /// <summary>
    /// Buys pack p1. With billing working, shop input is switched off before the purchase, and
    /// removeAdsR is registered as the result callback and switches it back on. If the product is
    /// not active, input is restored at once with a busy message. With billing not working, only a
    /// message is shown and input is never switched off.
    /// </summary>
    public void Click_Buy_A()//点击了amazon内购A档
    {
        playClickSound();
        string _pId = p1;
        if (BillingServerManager.Instance.IsWorking)//连上amazon
        {
            Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            if (BillingServerManager.Instance.IsProductActive(_pId))//如果商品可购买
            {
                BillingServerManager.Instance.AddPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_pId);
            }
            else
            {
                MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Busy"]);
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
        else
        {
            MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
        }
    }
    /// <summary>
    /// Same flow as Click_Buy_A for pack p2.
    /// </summary>
    public void Click_Buy_B()//点击了amazon内购B档
    {
        playClickSound();
        string _pId = p2;
        if (BillingServerManager.Instance.IsWorking)//连上amazon
        {
            Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            if (BillingServerManager.Instance.IsProductActive(_pId))//如果商品可购买
            {
                BillingServerManager.Instance.AddPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_pId);
            }
            else
            {
                MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Busy"]);
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

        }
        else
        {
            MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
        }
    }
    /// <summary>
    /// Same flow as Click_Buy_A for pack p3.
    /// </summary>
    public void Click_Buy_C()//点击了amazon内购C档
    {
        playClickSound();
        string _pId = p3;
        if (BillingServerManager.Instance.IsWorking)//连上amazon
        {
            Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            if (BillingServerManager.Instance.IsProductActive(_pId))//如果商品可购买
            {
                BillingServerManager.Instance.AddPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_pId);
            }
            else
            {
                MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_Inapp_Busy"]);
                Select_BuySugerContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

        }
        else
        {
            MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
        }
    }
    public void Click_AchievementsButton()//开启排行榜
    {
        // Opening achievements clears the new-achievement flag and its mark straight away.
        GameDataManager.gameParam.hasNewAchievement = false;
        RankButton.transform.Find("Mark").gameObject.SetActive(GameDataManager.gameParam.hasNewAchievement);
        // The button is disabled while achievements open, and re-enabled 2 seconds later, or at
        // once when iOS is offline. On builds without achievements it stays disabled.
        RankButton.transform.GetComponent<Button>().interactable = false;
        playClickSound();
        switch (GameManager.get.curVersionType)
        {
            case GameManager.VersionType.Ios://也能打开成就榜，ios登陆才行
                if (GameServerManager.Instance.IsWorking)
                {
                    GameServerManager.Instance.ShowAchievements();
                    MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2, (_i, _j) =>
                    {
                        RankButton.transform.GetComponent<Button>().interactable = true;
                    });
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
                    RankButton.transform.GetComponent<Button>().interactable = true;
                }
                break;
            case GameManager.VersionType.Google:
                if (GameServerManager.Instance.IsWorking)
                {
                    GameServerManager.Instance.ShowAchievements();
                    MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2, (_i, _j) =>
                    {
                        RankButton.transform.GetComponent<Button>().interactable = true;
                    });
                }
                else
                {
                    // Google while offline tries to connect. initGCR then re-enables RankButton
                    // and, on success, submits scores and shows achievements.
                    GameServerManager.Instance.OpenServer(initGCR);
                }
                break;
            case GameManager.VersionType.PC:
                break;
            case GameManager.VersionType.Taptap:
                break;
            case GameManager.VersionType.Amazon:
                break;
        }
    }

    //SAFE
    public void Click_SafeButton()//点击了safe视角，打开paypurse游戏设定政策
    {
        if (GameDataManager.gameParam.isAccept)
        {
            playClickSound();
        }
        SafePanel.transform.Find("Title").GetComponent<Text>().text = TextDataManager.Instance.TextDict["PrivacyPanel_Title"];
        SafePanel.transform.Find("Content").GetComponent<Text>().text = TextDataManager.Instance.TextDict["PrivacyPanel_Content"];
        if (GameDataManager.gameParam.language == "EN")
        {
            SafePanel.transform.Find("Content").GetComponent<Text>().lineSpacing = 1f;
            SafePanel.transform.Find("Content").GetComponent<Text>().fontSize = 80;
        }
        else
        {
            SafePanel.transform.Find("Content").GetComponent<Text>().lineSpacing = 1.5f;
            SafePanel.transform.Find("Content").GetComponent<Text>().fontSize = 60;
        }

        SafePanel.transform.Find("Button").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["PrivacyPanel_Button"];
        SafePanel.gameObject.SetActive(true);
    }
    public void Click_SafeUrl()//点击安全政策urlpay
    {
        // Hands the privacy policy address to Application.OpenURL, which opens it outside the
        // game.
        Application.OpenURL("https://privacy.example/ROAD-PRIVACY-POLICY.html");
    }
    /// <summary>
    /// On the first acceptance, sound is turned on before playClickSound, which reverses the mute
    /// from ShowPanel and lets this click be heard. The flag is then saved, so the panel no longer
    /// opens by itself.
    /// </summary>
    public void Click_Accept()//点击了accept
    {
        if (!GameDataManager.gameParam.isAccept)
        {
            GameDataManager.gameParam.isSound = true;
        }
        playClickSound();
        GameDataManager.gameParam.isAccept = true;
        GameDataManager.Instance.writeData();
        SafePanel.gameObject.SetActive(false);
    }

    //SetUP
    public void Click_SetupButton()//点击了设置界面：音量/音乐
    {
        GameDataManager.gameParam.hasNewConfig = false;
        SetupButton.transform.Find("Mark").gameObject.SetActive(false);
        SetupPanel.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SetupPanel_Tap"];
        SetupPanel.transform.Find("Panel").Find("Quality").Find("Slider").GetComponent<Slider>().value = GameDataManager.gameParam.GraphicQuality;
        UpdateQuality();
        playClickSound();
        _isShowSetup = !_isShowSetup;
        if (_isShowSetup)
        {
            // RemoveAdsButton is activated only while ads are shown. This method never deactivates
            // it.
            if (GameDataManager.gameParam.isShowAds)
            {
                RemoveAdsButton.SetActive(true);
            }
            // Opens from alpha 0 with raycasts on. The close path kills the fade, snaps to alpha
            // 1, turns raycasts off and deactivates the panel once its 0.2 s fade ends.
            SetupPanel.GetComponent<CanvasGroup>().alpha = 0;
            SetupPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            SetupPanel.SetActive(true);
            SetupPanel.GetComponent<CanvasGroup>().DOFade(1, 0.4f);

        }
        else
        {
            SetupPanel.GetComponent<CanvasGroup>().DOKill();
            SetupPanel.GetComponent<CanvasGroup>().alpha = 1;
            SetupPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            SetupPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(delegate
            {
                SetupPanel.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Shows the four joystick toggles with the saved type switched on, then opens the panel.
    /// isJoyOpen is set only after the toggles are updated, and Click_Joystick_A to D return early
    /// while it is false.
    /// </summary>
    public void Click_Joystick()//点击了游戏中摇杆设置
    {
        playClickSound();
        print("Show Joystick Setup." + GameDataManager.gameParam.joystickType);
        JoySelect_A.isOn = GameDataManager.gameParam.joystickType == 0;
        JoySelect_B.isOn = GameDataManager.gameParam.joystickType == 1;
        JoySelect_C.isOn = GameDataManager.gameParam.joystickType == 2;
        JoySelect_D.isOn = GameDataManager.gameParam.joystickType == 3;
        isJoyOpen = true;
        JoySelectPanel.GetComponent<CanvasGroup>().alpha = 0;
        JoySelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        JoySelectPanel.SetActive(true);
        JoySelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.4f);
    }
    /// <summary>
    /// Open flag for the joystick panel. It is set in Click_Joystick and cleared in
    /// CloseAndSave_Joystick, so the toggle handlers act only between those two calls.
    /// </summary>
    bool isJoyOpen = false;//摇杆介面开启
    /// <summary>
    /// Saves joystick type 0 when its toggle turns on. The false call for the toggle that turns off
    /// is ignored, and after the first save isJoyOpen is false, so later calls do nothing until the
    /// panel reopens.
    /// </summary>
    public void Click_Joystick_A(bool isSelect)//类型1
    {
        if (!isJoyOpen)
        {
            return;
        }
        if (isSelect)
        {
            GameDataManager.gameParam.joystickType = 0;
            CloseAndSave_Joystick();
        }
    }
    public void Click_Joystick_B(bool isSelect)//类型2
    {
        if (!isJoyOpen)
        {
            return;
        }
        if (isSelect)
        {
            GameDataManager.gameParam.joystickType = 1;
            CloseAndSave_Joystick();
        }
    }
    public void Click_Joystick_C(bool isSelect)//类型3
    {
        if (!isJoyOpen)
        {
            return;
        }
        if (isSelect)
        {
            GameDataManager.gameParam.joystickType = 2;
            CloseAndSave_Joystick();
        }
    }
    public void Click_Joystick_D(bool isSelect)//类型4
    {
        if (!isJoyOpen)
        {
            return;
        }
        if (isSelect)
        {
            GameDataManager.gameParam.joystickType = 3;
            CloseAndSave_Joystick();
        }
    }

    /// <summary>
    /// Marks the joystick type as changed, saves, and closes the panel after a 0.2 s wait, which
    /// leaves the new toggle visible before the 0.2 s fade-out. isJoyOpen is cleared first so no
    /// further toggle event saves again.
    /// </summary>
    void CloseAndSave_Joystick()
    {
        playClickSound();
        isJoyOpen = false;
        GameDataManager.gameParam.isChangedJoystickType = true;
        GameDataManager.Instance.writeData();
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.2f, (_i, _u) =>
        {
            JoySelectPanel.GetComponent<CanvasGroup>().DOKill();
            JoySelectPanel.GetComponent<CanvasGroup>().alpha = 1;
            JoySelectPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            JoySelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(delegate
            {
                JoySelectPanel.SetActive(false);
            });
        });
    }

    /// <summary>
    /// The click sound plays before the flag flips. Music volume is set to 0.5 or 0 with the new
    /// flag, and the sprite and saved value follow.
    /// </summary>
    public void Click_MusicButton()//点击music:关闭音乐
    {
        playClickSound();
        GameDataManager.gameParam.isMusic = !GameDataManager.gameParam.isMusic;
        if (GameDataManager.gameParam.isMusic)//开启音乐
        {
            AudioController.Instance.BGMSetVolume(0.5f, 0.5f);
        }
        else
        {
            AudioController.Instance.BGMSetVolume(0, 0);
        }
        MusicButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isMusic ? Music_Y : Music_N;
        GameDataManager.Instance.writeData();
    }

    /// <summary>
    /// The flag flips before playClickSound, so turning sound on makes this click heard and turning
    /// it off keeps it silent.
    /// </summary>
    public void Click_SoundButton()//点击sound:关闭声音
    {
        GameDataManager.gameParam.isSound = !GameDataManager.gameParam.isSound;
        playClickSound();
        SoundButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isSound ? Sound_Y : Sound_N;
        GameDataManager.Instance.writeData();
    }

    public void Click_StaffButton()//打开staff设定：感谢
    {
        playClickSound();
        StaffPanel.gameObject.SetActive(true);
    }
    public void Click_StaffPanel()//关闭staff界面
    {
        playClickSound();
        StaffPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// PC, Taptap and Amazon do nothing. Other version types disable both ad buttons while billing
    /// runs. An active product is bought, and an inactive one is restored instead. The callbacks,
    /// or the offline branch, set both buttons back to isShowAds.
    /// </summary>
    public void Click_RemoveAds()//移除ads
    {
        playClickSound();
        switch (GameManager.get.curVersionType)
        {
            case GameManager.VersionType.PC:
                break;
            case GameManager.VersionType.Taptap:
                break;
            case GameManager.VersionType.Amazon:
                break;
            default:
                RebuyButton.gameObject.GetComponent<Button>().interactable = false;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = false;
                if (BillingServerManager.Instance.IsWorking)
                {
                    if (BillingServerManager.Instance.IsProductActive(removeAdsProduct))
                    {
                        BillingServerManager.Instance.AddPurchaseResulCalFun(removeAdsR);
                        BillingServerManager.Instance.Buy(removeAdsProduct);
                    }
                    else
                    {
                        BillingServerManager.Instance.AddRestoreResulCalFun(restoreR);
                        BillingServerManager.Instance.RestorePurchases(removeAdsProduct);
                    }
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
        }

    }
    /// <summary>
    /// Same flow as Click_RemoveAds but always restores removeAdsProduct, with restoreR handling
    /// the answer.
    /// </summary>
    public void Click_Restore()//回复移除ads
    {
        playClickSound();
        switch (GameManager.get.curVersionType)
        {
            case GameManager.VersionType.PC:
                break;
            case GameManager.VersionType.Taptap:
                break;
            case GameManager.VersionType.Amazon:
                break;
            default:
                RebuyButton.gameObject.GetComponent<Button>().interactable = false;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = false;
                if (BillingServerManager.Instance.IsWorking)
                {
                    BillingServerManager.Instance.AddRestoreResulCalFun(restoreR);
                    BillingServerManager.Instance.RestorePurchases(removeAdsProduct);
                }
                else
                {
                    MessageServerManager.Instance.ShowNotification("", TextDataManager.Instance.TextDict["Message_connect_Failed"]);
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
        }

    }

    /// <summary>
    /// Applies the quality slider only while SetupPanel is active. Only whole values 1, 2 and 3
    /// match, each compared with Equals against the saved level. A changed level rebuilds the sea
    /// and saves. For example, 2.0 with saved 3 sets 2, while 1.5 or the same level writes nothing.
    /// </summary>
    public void ChangeQuality(float _s)//调整质量
    {
        if (!SetupPanel.activeSelf)
        {
            return;
        }

        bool isRefSea = false;
        if (_s.Equals(1) && GameDataManager.gameParam.GraphicQuality != 1)
        {
            GameDataManager.gameParam.GraphicQuality = 1;
            isRefSea = true;
        }
        if (_s.Equals(2) && GameDataManager.gameParam.GraphicQuality != 2)
        {
            GameDataManager.gameParam.GraphicQuality = 2;
            isRefSea = true;
        }
        if (_s.Equals(3) && GameDataManager.gameParam.GraphicQuality != 3)
        {
            GameDataManager.gameParam.GraphicQuality = 3;
            isRefSea = true;
        }
        if (isRefSea)
        {
            UpdateQuality(true);
            GameDataManager.Instance.writeData();
        }
    }

    /// <summary>
    /// Builds the quality label as the "Quality" text followed by LOW, MEDIUM or HIGH for levels 1
    /// to 3. Any other level gets no suffix. The sea is rebuilt only when isRefSea is set, which
    /// only ChangeQuality passes.
    /// </summary>
    private void UpdateQuality(bool isRefSea = false)
    {
        string _s = "";
        if (GameDataManager.gameParam.GraphicQuality == 1)
        {
            _s = TextDataManager.Instance.TextDict["SetupPanel_LOW"];
        }
        if (GameDataManager.gameParam.GraphicQuality == 2)
        {
            _s = TextDataManager.Instance.TextDict["SetupPanel_MEDIUM"];
        }
        if (GameDataManager.gameParam.GraphicQuality == 3)
        {
            _s = TextDataManager.Instance.TextDict["SetupPanel_HIGH"];

        }
        SetupPanel.transform.Find("Panel").Find("Quality").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SetupPanel_Quality"] + _s;
        if (isRefSea)
        {
            BGManager.get.InitSea(true);
        }
    }

    /// <summary>
    /// Opens the gift. _isOpened pauses the countdown, and the reward is added to curSuger at once
    /// while the panel shows after 3 s. Random.Range(0, 100) returns 0 to 99: 96 to 99 gives 200,
    /// 76 to 95 gives 100, and the rest give 80. The claim time is stored in the invariant culture
    /// and giftTime is set to 0, which RefGiftTime reads to restart the countdown.
    /// </summary>
    public void Click_Gift()
    {
        _isOpened = true;
        GiftPanel.transform.Find("Text_Title").GetComponent<Text>().text = "";
        GiftPanel.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["SugarPanel_Tap"];
        playClickSound();
        GiftButton.transform.DOKill();
        GiftButton.transform.rotation = Quaternion.identity;
        GiftButton.GetComponent<Button>().interactable = false;
        V2Panel.GetComponent<Image>().raycastTarget = true;
        GameManager.get.GetGift();
        int _probability = Random.Range(0, 100);
        int _v = 80;
        if (_probability > 95)
        {
            _v = 200;
        }
        else if (_probability > 75)
        {
            _v = 100;
        }
        GiftPanel.transform.Find("SugerImage").gameObject.SetActive(true);
        GiftPanel.transform.Find("RolerImage").gameObject.SetActive(false);
        GiftPanel.transform.Find("ItemSparkleYellow").transform.localScale = Vector3.one * 0.7f;
        GiftPanel.transform.Find("SugerImage").Find("Text").GetComponent<Text>().text = "+" + _v;
        GameDataManager.gameParam.curSuger += _v;
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 3, (t, f) =>
        {
            V2Panel.GetComponent<Image>().DOFade(0.6f, 0.4f);
            GiftPanel.GetComponent<Image>().raycastTarget = true;
            GiftPanel.SetActive(true);
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("VFX_GiftBoxOpen", 0.6f);
            }
        }, false);
        GameDataManager.gameParam.giftTime = 0;
        GameDataManager.gameParam.curGiftTime = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
        GameDataManager.Instance.writeData();
    }

    /// <summary>
    /// Closes the gift panel and clears every raycast target it switched on. After the one-time
    /// Roler gift, the gift button slides back in and Roler 24, the slot granted in ShowPanel,
    /// becomes current. Only after the dimmer fades out does the countdown refresh and _isOpened
    /// clear.
    /// </summary>
    public void Click_CloseGift()
    {
        GiftButton.GetComponent<Button>().interactable = false;
        V2Panel.GetComponent<Image>().raycastTarget = false;
        GiftPanel.GetComponent<Image>().raycastTarget = false;

        GiftPanel.SetActive(false);

        if (_isInRolerGift)
        {
            _isInRolerGift = false;
            GiftButton.GetComponent<RectTransform>().DOAnchorPosY(-65, 0.5f).SetEase(Ease.OutBack).SetDelay(0.4f);
            GameDataManager.gameParam.curRoler = 24;
            GameManager.get.ChangeRoler(true);
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("Choose", 0.7f);
            }
        }
        V2Panel.GetComponent<Image>().DOKill();
        V2Panel.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(delegate
          {
              RefGiftTime();
              _isOpened = false;
          });
    }

    /// <summary>
    /// Recomputes the gift countdown while giftTime is below DefGiftTime. A stored time of "null"
    /// makes the gift available at once, and a negative difference is clamped to 0. The rest is
    /// shown as mm:ss, for example DefGiftTime 600 and giftTime 125 give 475, which shows "07:55".
    /// Progress is saved when giftTime is a multiple of 30.
    /// </summary>
    private void RefGiftTime()
    {
        if (GameDataManager.gameParam.giftTime < GameManager.get.DefGiftTime)
        {
            GiftButton.transform.rotation = Quaternion.identity;
            if (GameDataManager.gameParam.curGiftTime == "null")
            {
                GameDataManager.gameParam.giftTime = GameManager.get.DefGiftTime;
            }
            else
            {
                // giftTime is the whole number of seconds since the stored claim time. The stored
                // time is written and read in the invariant culture, so a change of the device's
                // locale does not change how it reads. A string that cannot be parsed throws here.
                GameDataManager.gameParam.giftTime = System.Convert.ToInt32(System.DateTime.Now.Subtract(System.DateTime.Parse(GameDataManager.gameParam.curGiftTime, System.Globalization.CultureInfo.InvariantCulture)).TotalSeconds);
            }
            if (GameDataManager.gameParam.giftTime < 0)
            {
                GameDataManager.gameParam.giftTime = 0;
            }
            if (GameDataManager.gameParam.giftTime < GameManager.get.DefGiftTime)
            {
                GiftButton.GetComponent<Button>().interactable = false;
                int _time = Mathf.FloorToInt(GameManager.get.DefGiftTime - GameDataManager.gameParam.giftTime);
                // Minutes are not capped, so a remainder of an hour or more shows three or more
                // minute digits, for example 3600 s gives "60:00".
                string mm = (_time / 60).ToString();
                if (mm.Length < 2)
                {
                    mm = "0" + mm;
                }
                string ss = (_time % 60).ToString();
                if (ss.Length < 2)
                {
                    ss = "0" + ss;
                }
                GiftButton.transform.Find("Text").GetComponent<Text>().text = mm + ":" + ss;
            }
            if (GameDataManager.gameParam.giftTime % 30 == 0)
            {
                GameDataManager.Instance.writeData();
            }
        }
        // Runs once per countdown: the not-interactable check stops it repeating until Click_Gift
        // or Click_CloseGift disables the button again. It clears the text, enables the button and
        // starts an endless wobble, which Click_Gift stops with DOKill.
        if (GameDataManager.gameParam.giftTime >= GameManager.get.DefGiftTime && !GiftButton.GetComponent<Button>().interactable)
        {
            GameDataManager.Instance.writeData();
            GiftButton.transform.rotation = Quaternion.identity;
            GiftButton.transform.Find("Text").GetComponent<Text>().text = "";
            GiftButton.GetComponent<Button>().interactable = true;
            GiftButton.GetComponent<RectTransform>().DOPunchRotation(new Vector3(0, 0, 4), 0.5f, 10).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void Click_Level(int index)
    {
        // Map buttons and scene slots are not in the same order. Button 0 maps to scene slot 1,
        // button 1 to slot 0, and button 2 to slot 2. ButtonView's children are named by slot,
        // as in updateScene and Click_Play, so button 0 is the child "1" titled "Scene_Name_2".
        // Any index outside 0..2 falls through to slot 0.
        int _realIndex = 0;
        if (index == 0)
        {
            _realIndex = 1;
        }
        if (index == 1)
        {
            _realIndex = 0;
        }
        if (index == 2)
        {
            _realIndex = 2;
        }
        // An open slot starts play only once the map panel's alpha is 0.5 or more. It shows the
        // ring, fades the map out over 0.4 s, then stores the slot, starts play and fades the
        // cover out before popping it.
        if (GameDataManager.gameParam.SceneConfig[_realIndex] == '1')
        {
            if (MapSelectPanel.transform.GetComponent<CanvasGroup>().alpha < 0.5f)
            {
                return;
            }
            else
            {
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("Button", 0.6f);
                }
                MapSelectPanel.transform.Find("ButtonView").Find(_realIndex.ToString()).transform.Find("VFX_Ring").gameObject.SetActive(true);
                MapSelectPanel.transform.GetComponent<CanvasGroup>().DOKill();
                MapSelectPanel.transform.GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(delegate
                {
                    // curSenceIndex holds the scene slot, not the button index.
                    GameDataManager.gameParam.curSenceIndex = _realIndex;
                    GameManager.get.Click_COVER_PLAY();
                    GetComponent<CanvasGroup>().blocksRaycasts = false;
                    GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(OnClosePanel);
                });
            }
        }
        else
        {
            // A locked slot is bought when curSuger covers its cost. For example, cost 300 with
            // 500 leaves 200 and animates the map counter over 0.5 s. SceneConfig is updated and
            // saved, then updateScene redraws all buttons. updateScene turns every ring off, so
            // this slot's ring is switched on after it.
            if (GameDataManager.gameParam.curSuger >= int.Parse(GameManager.get.ALLSceneUnlockParam[_realIndex][1]))
            {

                GameDataManager.gameParam.curSuger -= int.Parse(GameManager.get.ALLSceneUnlockParam[_realIndex][1]);
                updateSugerInSceneInfo(0.5f);
                var _iTEM = MapSelectPanel.transform.Find("ButtonView").Find(_realIndex.ToString()).gameObject;
                _iTEM.transform.GetComponent<Image>().color = Color.white;
                _iTEM.transform.Find("Text").gameObject.SetActive(false);
                _iTEM.transform.Find("Tip").gameObject.SetActive(false);
                _iTEM.transform.Find("Image").gameObject.SetActive(false);
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("Choose", 0.6f);
                }
                _iTEM.transform.DOKill();
                _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate
                {
                    _iTEM.transform.DOScale(1f, 0.2f);
                });
                var _s = GameDataManager.gameParam.SceneConfig;
                _s = _s.Remove(_realIndex, 1);
                _s = _s.Insert(_realIndex, "1");
                GameDataManager.gameParam.SceneConfig = _s;
                GameDataManager.Instance.writeData();
                GameManager.get.CheckAchievements();
                updateScene();
                _iTEM.transform.Find("VFX_Ring").gameObject.SetActive(true);

            }
            else
            {

                NeedSuger();
            }
        }
    }

    /// <summary>
    /// Closes the map selector with the same half-faded guard as Click_Level, so it waits until the
    /// panel is at least half visible. The panel is deactivated only after its 0.4 s fade
    /// completes.
    /// </summary>
    public void Click_CloseLevel()
    {
        if (MapSelectPanel.transform.GetComponent<CanvasGroup>().alpha < 0.5f)
        {
            return;
        }
        else
        {
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("Button", 0.6f);
            }
            MapSelectPanel.transform.GetComponent<CanvasGroup>().DOKill();
            MapSelectPanel.transform.GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(delegate
            {
                MapSelectPanel.SetActive(false);
            });
        }
    }
    #endregion
}
