/*
 * Runs the whole game loop for a lane-hopping character: the cover screen, the hand-off to the
 * select screen, and each run from drop-in to results. Taps and keys become jumps through JumpTo.
 * MapManager decides whether each jump lands, falls, is knocked back, eats a cube, or triggers
 * flight, a bell or growth. DOTween callbacks chain those outcomes into combo and fever scoring, a
 * magic-power bar that launches flights, and the Over path with its revive offers, OverSelect
 * teardown and ShowOver results. Update reads input only while _curState is 1. LateUpdate moves
 * the camera and sizes the ground shadow from the character's height. Shared state is the private
 * flags here plus GameDataManager.gameParam, which holds settings and progress that writeData
 * saves.
 */
using DG.Tweening;
using SA.CrossPlatform.Analytics;
using SA.CrossPlatform.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to this instance at the start of Start, so reading it from elsewhere before Start has
    /// run gives null. This class also reads its own skill fields through it.
    /// </summary>
    public static GameManager get;
    /// <summary>
    /// Picks which platform services Start brings up. PC and WP have no branch there, so on those
    /// values none of the ad, billing, message or exit services are initialised.
    /// </summary>
    public enum VersionType
    {
        Google,
        Taptap,
        Ios,
        PC,
        Amazon,
        WP
    }
    /// <summary>
    /// Default is PC; the value set on the scene object overrides it.
    /// </summary>
    public VersionType curVersionType = VersionType.PC;

    public Camera MCamera;
    public Camera BGCamera;
    public Camera SCamera;
    public GameObject RolerContent;
    public GameObject MapCountent;
    public GameObject Shadow;
    public GameObject VFX_Suger;
    public GameObject VFX_SP;
    public GameObject VFX_Santa;
    public GameObject VFX_Trap;
    public GameObject[] ROLE_SP;
    public GameObject[] RolerList;
    public GameObject CoverPref;
    public GameObject GamePanel;
    public GameObject RelivePanel;
    public GameObject TipPanel;
    public GameObject ShotPanel;
    public GameObject BlackCoverPanel;
    public GameObject SPItemPanel;
    public GUISkin mySkin;

    /// <summary>
    /// Base duration in seconds of an ordinary hop, and the unit for most delays in this class. For
    /// example, the landing squash at JumpSpeed * 1.75 starts 0.6125 s into a 0.63 s drop
    /// (JumpSpeed * 1.8), just before touchdown.
    /// </summary>
    public float JumpSpeed = 0.35f;
    /// <summary>
    /// Normal character scale. fly_End and JSQ_End compare localScale.z against it to decide
    /// whether a shrink is still needed.
    /// </summary>
    public float RoleSize_Def = 1f;
    /// <summary>
    /// Scale that super_Begin grows the character to.
    /// </summary>
    public float RoleSize_Super = 1.5f;
    /// <summary>
    /// Length of super mode in seconds. Update compares it, times 60, against a frame counter.
    /// GameStart overwrites it with 15 in scene 0 and 10 in other scenes.
    /// </summary>
    public float SuperTimeMax = 18f;

    //角色阴影大小参数
    //角色		阴影大小
    private float FlowXdis = 4f;//镜头移动
    /// <summary>
    /// Peak shadow opacity, 90/255 ≈ 0.353. LateUpdate scales it by the height-based shadow factor
    /// and subtracts 0.1, so a shadow far enough above the ground goes fully transparent.
    /// </summary>
    private float ShoadowAlpha = 1f / 255f * 90f;
    /// <summary>
    /// Camera position at the start of a run. GameStart puts the camera here and then tweens its Y
    /// down to 20.
    /// </summary>
    Vector3 CaramInitPos = new Vector3(64, 200, 0);

    /// <summary>
    /// Per-character base shadow scale, indexed by gameParam.curRoler and multiplied by the height
    /// factor from getShadowP. The jump-sound, unlock and skill tables below are indexed the same
    /// way and each has 31 rows, so a new character needs a row in every one of them and an entry
    /// in RolerList.
    /// </summary>
    private float[] ShadowSizeParam = new float[]
    {
        12.9f//默认解锁
        ,1//橡胶小鸭
        ,1//南瓜小偷
        ,11.9f//守护功能性
        ,10//啦啦熊
        ,10//翅翅鸟王
        ,10//萌酱战士
        ,10//泰菲小狼
        ,11//向往火影
        ,10//圣诞雪人
        ,10//蜡笔小新
        ,10//暴力伊藤
        ,10//唇彩鳄梨
        ,10//壳壳良子
        ,12//花枝儿魔
        ,14//向往魔女
        ,10//蹦迪羽王
        ,9.5f//蒸善请好
        ,10//比丘尼女w
        ,10//南瓜魔女
        ,10//万岁
        ,10//领罪鱼角
        ,11//向往学姐
        ,9.5f//萌酱勇士地
        ,10//小桃子
        ,10//泰菲小汪
        ,10//我不吃
        ,10//暴力正树
        ,8.5f//唇彩鲨鱼地
        ,11//马面裙人
        ,8.5f//蹦迪财神
    };
    //动作音效
    private string[] JumpSoundParam = new string[]
    {
        "Jump",//1
        "Jump_Man",//2
        "Jump_Franconia",//3
        "Jump",//4
        "Jump_Man",//5
        "Jump_Vampire",//6
        "Jump_Man",//7
        "Jump_Man",//8
        "Jump",//9
        "Jump",//10
        "Jump_Man",//11
        "Jump_Man",//12
        "Jump",//13
        "Jump_Man",//14
        "Jump_Ghost",//15
        "Jump_Franconia",//16
        "Jump",//17
        "Jump",//18
        "Jump_Man",//19
        "Jump",//20
        "Jump_Man",//21
        "Jump",//22
        "Jump_Ho",//23
        "Jump_Rabbit",//24
        "Jump",//25
        "Jump_Man",//26
        "Jump",//27
        "Jump_Man",//28
        "Jump_Rabbit",//29
        "Jump_Rabbit",//30
        "Jump"//31
    };
    //场景主题背景音乐
    private string[][] ThemeMusicParam = new string[][]
    {
        new string[]{"BGM_Hallow_Intro", "BGM_Hallow"},//Hallow
        new string[]{"V2_FM"},//福辛地铁
        new string[]{"V3_GameBGM"}//巴塔维亚海岸
    };
    //角色解锁参数
    private readonly string[][] RolerUnlockParam = new string[][]
    {
        new string[]{"A"},//默认解锁
        new string[]{"B","20" },//橡胶小鸭
        new string[]{"B","50" },//南瓜小偷
        new string[]{"C","50"},//守护功能性
        new string[]{"B","80" },//啦啦熊
        new string[]{"D","5"},//翅翅鸟王
        new string[]{"B","100" },//萌酱战士
        new string[]{"B","100" },//泰菲小狼
        new string[]{"B","150" },//向往火影
        new string[]{"B","150" },//圣诞雪人
        new string[]{"C","100"},//蜡笔小新
        new string[]{"B","200" },//暴力伊藤
        new string[]{"C","200"},//唇彩鳄梨
        new string[]{"B","200" },//壳壳良子
        new string[]{"B","300" },//花枝儿魔
        new string[]{"B","800" },//向往魔女
        new string[]{"B","150" },//蹦迪羽王
        new string[]{"B","300" },//蒸山请好
        new string[]{"B","250" },//比丘尼女w
        new string[]{"B","200" },//南瓜魔女
        new string[]{"B","300" },//万岁
        new string[]{"B","300" },//领罪鱼角

        new string[]{"E","18"},//向往学姐
        new string[]{"C","300"},//萌酱勇士
        new string[]{"B","300" },//小桃子
        new string[]{"B","150" },//泰菲小旺
        new string[]{"B","200" },//我不吃
        new string[]{"B","300" },//暴力正树
        new string[]{"C","800"},//唇彩鲨鱼
        new string[]{"C","500"},//马面裙人
        new string[]{"E","25"},//蹦迪财神
    };

    public float DefGiftTime = 3600f;

    /// <summary>
    /// Highest fever level. Combo raises fever by one per landing until it reaches this; feverUp
    /// and PowerUp have a case for each level 0 to 4.
    /// </summary>
    private int feverMax = 4;
    /// <summary>
    /// Full value of the magic-power bar. PowerUp shows magicPower / magicPowerMax as the fill and
    /// starts a flight once it is reached.
    /// </summary>
    private float magicPowerMax = 100f;
    /// <summary>
    /// Combo-badge colours for fever 0 through 4, chosen in feverUp. Their alpha is overridden
    /// there for the power banner background.
    /// </summary>
    private Color fever_0 = new Color(0.6f, 0.55f, 0.55f);
    private Color fever_1 = new Color(0.95f, 0.6f, 0.2f);
    private Color fever_2 = new Color(0.95f, 0.95f, 0.8f);
    private Color fever_3 = new Color(1f, 0.8f, 0f);
    private Color fever_4 = new Color(1f, 1f, 0f);
    /// <summary>
    /// Colour of the current fever level. feverUp drops its alpha to 100/255 only while writing the
    /// banner and then restores it to 1, so PowerUp reads an opaque colour and supplies its own
    /// alpha.
    /// </summary>
    private Color _curFeverColor = Color.white;
    /// <summary>
    /// True while the character accepts input. It is cleared while the cover zooms in, during
    /// drop-in, and on a fall; JumpTo returns at once while it is false.
    /// </summary>
    private bool _isStart;
    /// <summary>
    /// False until the first jump of a run is accepted. Until then JumpTo routes every input
    /// through the tutorial filter.
    /// </summary>
    private bool _isRun;
    /// <summary>
    /// Remembers that the mouse button is already held, so one press gives one jump instead of a
    /// jump every frame.
    /// </summary>
    private bool _isDown;
    /// <summary>
    /// Set for the length of a knock-back. Ordinary input is dropped then, but the internal bounce
    /// jumps pass because they call JumpTo with isSp.
    /// </summary>
    private bool _isBack;
    /// <summary>
    /// Set from the moment a flight, revive flight or revive drop is decided until it ends. Input,
    /// the super timer, combo and power gain are all suspended while it is set.
    /// </summary>
    private bool _isFly;
    private bool _isSuper;
    private bool _isBell;
    /// <summary>
    /// True only during the window of the Santa animation started by bell_Begin, and during a
    /// revive drop in JSQ_Begin. It is exposed through IsSantaCome.
    /// </summary>
    private bool _isSantaCome;
    public bool IsStart
    {
        get
        {
            return _isStart;
        }
    }
    public bool IsFly
    {
        get
        {
            return _isFly;
        }
    }
    /// <summary>
    /// Public setter, so other code can switch super mode on or off without the scale tween or
    /// timer changes that super_Begin and super_End make.
    /// </summary>
    public bool IsSuper
    {
        get
        {
            return _isSuper;
        }
        set
        {
            _isSuper = value;
        }
    }
    public bool IsBell
    {
        get
        {
            return _isBell;
        }
    }
    public bool IsSantaCome
    {
        get
        {
            return _isSantaCome;
        }
    }
    public int CurState
    {
        get
        {
            return _curState;
        }
    }
    /// <summary>
    /// Game states: 0 for the cover, 1 while playing, 3 in the select screen and -1 while
    /// the cover scrolls away into a run. Update and LateUpdate branch only on 0, 1 and -1.
    /// </summary>
    private int _curState;
    /// <summary>
    /// Frame counter for super mode, with sentinels. A value of -1 means the grow tween is still
    /// running, and -2 means a shrink is pending. Update only counts upward from 0 or more, so the
    /// sentinels pause the timer, and the tween callbacks check them to tell whether another call
    /// has taken over.
    /// </summary>
    private float _curSuperTime;
    /// <summary>
    /// Scratch vector reused by LateUpdate for camera targets, shadow position and shadow scale in
    /// turn; its value does not carry between uses.
    /// </summary>
    Vector3 TargetPos;
    /// <summary>
    /// Working copy of the shadow material colour. LateUpdate edits only its alpha and writes it
    /// back to _tempShadowMaterial.
    /// </summary>
    Color _tempShadowColor;
    Material _tempShadowMaterial;
    /// <summary>
    /// Material of the current run character's "R" child. Its _Alpha float fades the character out
    /// on a fall and back in on revive, and LateUpdate reads it to fade the shadow too.
    /// </summary>
    Material _tempRolerMaterial;
    /// <summary>
    /// Looping blink sequence that highlights the control to press during the tutorial. Each new
    /// step kills and rebuilds it, and HideTips kills it and sets it to null.
    /// </summary>
    Sequence _tipS;

    /// <summary>
    /// The character that plays in a run, parented under RolerContent, which is what the jump
    /// tweens move.
    /// </summary>
    private GameObject _curRoler;
    private GameObject _curCover;
    /// <summary>
    /// The idle character on the cover and select screens, parented under the cover's "Roler"
    /// child.
    /// </summary>
    private GameObject _coverRoler;
    /// <summary>
    /// Jump sound played on each hop. super_Begin switches it to "Jump_Super", and super_End,
    /// OverSelect and Cover restore it from _defJumpSound.
    /// </summary>
    private string _curJumpSound;
    private string _defJumpSound;
    private string[] _curThemeMusic;
    /// <summary>
    /// Cubes eaten this run. EatSuger adds to it, and OverSelect copies it into gameParam.addSuger.
    /// </summary>
    private int _curSugerCount;
    /// <summary>
    /// Revives left in this run. GameStart sets it to 1, or 2 with an active skill I. Over uses 2
    /// for an automatic revive and 1 for an offered one.
    /// </summary>
    private int _extraLife;

    /// <summary>
    /// Per-character skill rows of code, scene and percent. The scene value is matched against
    /// curSenceIndex + 1, and 99 matches any scene. GetCurRolerSkill turns an empty scene into -1,
    /// which never matches, and an empty percent into 0.
    /// </summary>
    private readonly string[][] RolerSkills = new string[][]
    {
        new string[]{ "K","99","10" },//默认解锁
        new string[]{ "A","1","5" },//橡胶小鸭
        new string[]{ "N","","" },//南瓜小偷
        new string[]{ "C","99","15" },//守护功能性
        new string[]{ "N","","" },//啦啦熊
        new string[]{ "G","1","" },//翅翅鸟王
        new string[]{ "B","1","6" },//萌酱战士
        new string[]{ "D","99","7" },//泰菲小狼
        new string[]{ "D","3","10" },//向往火影
        new string[]{ "D","2","10" },//圣诞雪人
        new string[]{ "M","99","8" },//蜡笔小新
        new string[]{ "B","1","13" },//暴力伊藤
        new string[]{ "E","99","7" },//唇彩鳄梨
        new string[]{ "B","99","8" },//壳壳良子
        new string[]{ "J","1","" },//花枝儿魔
        new string[]{ "F","99","" },//向往魔女
        new string[]{ "C","2","25" },//蹦迪羽王
        new string[]{ "M","2","10" },//蒸善请好
        new string[]{ "B","2","10" },//比丘尼女w
        new string[]{ "A","2","15" },//南瓜魔女
        new string[]{ "N","","" },//万岁
        new string[]{ "A","99","12" },//领罪鱼角
        new string[]{ "C","2","60" },//向往学姐
        new string[]{ "B","99","30" },//萌酱勇士地
        new string[]{ "E","99","5" },//小桃子
        new string[]{ "L","3","15" },//泰菲小汪
        new string[]{ "B","3","20" },//我不吃
        new string[]{ "L","3","20" },//暴力正树
        new string[]{ "G","99","" },//唇彩鲨鱼地
        new string[]{ "H","99","" },//马面裙人
        new string[]{ "I","99","" },//蹦迪财神
    };

    public GameObject SugerUI_Pref;
    public GameObject[] GiftBox_Pref;
    public GameObject Snow;
    public GameObject V2Countent;
    private GameObject CurSanta;

    /// <summary>
    /// Tutorial step. 0 means no tutorial, and -1 means an intro or outro when all input is
    /// refused. Values 1 to 5 each expect one key, and 6 means "GO" was shown and the next input
    /// ends the tutorial. ShowTips_Guid_Judge advances it, and Combo and PowerUp do nothing unless
    /// it is 0.
    /// </summary>
    public int inGuid = 0;

    public GameObject PowerBanner;
    public GameObject PowerBannerBG;
    public GameObject PowerContent;
    public GameObject ComboContent;
    public GameObject MissContent;
    public GameObject FireP;
    /// <summary>
    /// Santa animation sequence from bell_Begin, kept so that a new bell or StopBell can kill it.
    /// </summary>
    private Sequence _santaS;
    /// <summary>
    /// Consecutive scoring landings. Miss and initCombo reset it to 0, and any value above 0 means
    /// the combo badge is live.
    /// </summary>
    private int combo;
    private int fever;
    /// <summary>
    /// Charge of the power bar, raised by PowerUp by an amount set by fever and reset to 0 when it
    /// fills. initCombo does not clear it; only GameStart and a full bar do.
    /// </summary>
    private float magicPower;
    public GameObject Sea;

    public GameObject VFX_JSQ;
    /// <summary>
    /// Current skill code, scene and percent, filled by GetCurRolerSkill from the RolerSkills row
    /// of the chosen character. They are read during jumps, at game start, in Over and in ShowOver.
    /// </summary>
    public string _curSkill_C;
    public int _curSkill_S;
    public int _curSkill_P;
    public Sprite[] SPItemSPArr;

    /// <summary>
    /// Caps the frame rate at 60, which the super timer in Update relies on to turn seconds into
    /// frames.
    /// </summary>
    private void Start()
    {
        Application.targetFrameRate = 60;

        // Must come first: nearly everything below, including the switch on curVersionType, goes
        // through get.
        get = this;
        // Reading .material gives this renderer its own material instance. Caching it lets
        // LateUpdate change the shadow alpha every frame without touching the shared asset.
        _tempShadowMaterial = Shadow.GetComponent<MeshRenderer>().material;
        _tempShadowColor = Shadow.GetComponent<MeshRenderer>().material.color;

        // Starts fully white and visible so that Cover can fade it away. Cover's DOFade goes from
        // this colour to alpha 0.
        BlackCoverPanel.GetComponent<Image>().color = Color.white;
        BlackCoverPanel.SetActive(true);

        // Saved data must load before the gameParam fields below are overwritten for this session.
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.curTime = DateTime.Now.ToString();
        GameDataManager.gameParam.isFirstRestart = true;

        GameDataManager.gameParam.hasNewConfig = false;
        // Forced on for every launch before the platform switch. The isShowAds checks in the Ios
        // and Amazon branches therefore always pass at this point.
        GameDataManager.gameParam.isShowAds = true;

        UM_AnalyticsService.Client.Init();

        // Each store build brings up its own set of services. Exit handling appears on Google,
        // Taptap and Amazon only, and GameServerManager is opened only on Ios.
        switch (get.curVersionType)
        {
            case VersionType.Google:
                ExitController.Instance.init();
                MessageServerManager.Instance.Init();
                AdServerManager.Instance.init();
                BillingServerManager.Instance.Init(null);
                break;
            case VersionType.Ios:
                GameServerManager.Instance.OpenServer(null);
                MessageServerManager.Instance.Init();
                if (GameDataManager.gameParam.isShowAds)
                {
                    AdServerManager.Instance.init();
                }
                BillingServerManager.Instance.Init(null);
                break;
            case VersionType.Taptap:
                ExitController.Instance.init();
                AdServerManager.Instance.init();
                break;
            case VersionType.Amazon:
                ExitController.Instance.init();
                if (GameDataManager.gameParam.isShowAds)
                {
                    AdServerManager.Instance.init();
                }
                break;
        }

        // Runs before Cover because Cover reads RolerConfig to decide whether the saved character
        // may be shown.
        CheckRolerUnlock();
        Cover();
    }

    private void Cover(bool isFirst = true, bool isInSelect = false)
    {
        // Called both at launch and on return from a run. The black overlay is brought to the top
        // and faded out over 1 s the first time and 2 s afterwards, then switched off.
        BlackCoverPanel.SetActive(true);
        BlackCoverPanel.transform.SetAsLastSibling();
        BlackCoverPanel.GetComponent<Image>().DOFade(0, isFirst ? 1 : 2).OnComplete(
           () =>
           {
               BlackCoverPanel.SetActive(false);
           });
        // State 0 makes LateUpdate draw the cover shadow. State 3 (select) leaves Update and
        // LateUpdate idle.
        _curState = 0;
        if (isInSelect)
        {
            _curState = 3;
        }
        _isStart = false;
        // Any cover or idle character left from an earlier visit is destroyed before new ones are
        // made.
        if (_curCover)
        {
            Destroy(_curCover);
        }
        if (_coverRoler)
        {
            Destroy(_coverRoler);
        }
        Snow.SetActive(false);
        // With music off the cover track still starts, but at volume 0, so later code that changes
        // the BGM finds it playing.
        if (GameDataManager.gameParam.isMusic)
        {
            AudioController.Instance.BGMPlay("V3_CoverBG", 0.5f, 4f);
        }
        else
        {
            AudioController.Instance.BGMPlay("V3_CoverBG", 0f, 0f);
        }
        BGManager.get.InitSea(true);

        // Falls back to character 0 when the saved character is not marked '1' (unlocked) in
        // RolerConfig. Every table lookup below uses the result.
        if (GameDataManager.gameParam.RolerConfig[GameDataManager.gameParam.curRoler] != '1')
        {
            GameDataManager.gameParam.curRoler = 0;
        }
        _defJumpSound = _curJumpSound = JumpSoundParam[GameDataManager.gameParam.curRoler];
        // The first visit also rotates the camera into its 45/45 view after 3 s. Later visits keep
        // whatever rotation the camera already has.
        if (isFirst)
        {
            MCamera.transform.localPosition = new Vector3(64, 20, 0);
            MCamera.orthographicSize = 30.5f;
            MCamera.transform.DORotate(new Vector3(45, 45, 0), 1.5f).SetDelay(3);
        }
        else
        {
            MCamera.transform.localPosition = new Vector3(64, 20, 0);
        }

        // The cover starts 30 units below its resting height; the non-select branch further down
        // raises it to 0.
        _curCover = Instantiate(CoverPref, new Vector3(0, -30, 0), Quaternion.identity, transform);
        if (isInSelect)
        {
            // In select mode the character is created in place with no drop-in, because
            // ChangeRoler is passed isCover = true without the delayed drop sequence.
            ChangeRoler(false, true);
        }
        else
        {
            // After 3.1 s (or 2.1 s on later visits), ChangeRoler spawns the character 200 units
            // up and it falls to y = 0 in JumpSpeed * 1.8. The squash begins just before
            // touchdown, and after landing it springs back to normal size. It then hops in place
            // forever, starting after 1 or 2 s, since Random.Range with int bounds excludes the
            // upper one.
            MUtilsox.Instance.DoBeforeTime("CoverRoler", isFirst ? 3.1f : 2.1f,
                (int a, int b) =>
                {
                    ChangeRoler(true, true);
                    _coverRoler.transform.DOScaleY(0.8f, 0.15f).SetDelay(JumpSpeed * 1.75f);
                    _coverRoler.transform.DOScaleX(1.2f, 0.16f).SetDelay(JumpSpeed * 1.75f);
                    _coverRoler.transform.DOScaleZ(1.2f, 0.16f).SetDelay(JumpSpeed * 1.75f);
                    _coverRoler.transform.DOMoveY(0, JumpSpeed * 1.8f).OnComplete(
                        () =>
                        {
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay(_curJumpSound, 0.9f, 0.8f);
                            }
                            _coverRoler.transform.DOScale(RoleSize_Def, 0.19f).SetDelay(0.16f).OnComplete(
                                () =>
                                {
                                    _coverRoler.transform.DOKill();
                                    _coverRoler.transform.DOJump(_coverRoler.transform.position, 7, 1, JumpSpeed * 0.3f).SetDelay(UnityEngine.Random.Range(1, 3))
                                    .SetLoops(-1)
                                    .OnStepComplete(
                                        () =>
                                        {
                                            if (GameDataManager.gameParam.isSound)
                                            {
                                                AudioController.Instance.SoundPlay(_curJumpSound, 0.6f, 1f);
                                            }
                                            // Each hop checks the state, so the loop stops itself
                                            // once the player leaves the cover (state -1, 1 or 3).
                                            if(CurState!=0)
                                            {
                                                _coverRoler.transform.DOKill();
                                            }
                                        }
                                    );
                                });
                        }
                    );
                });
        }

        GamePanel.SetActive(false);

        _defJumpSound = _curJumpSound = JumpSoundParam[GameDataManager.gameParam.curRoler];
        _curCover.transform.Find("Tip").gameObject.SetActive(true);
        // Pulses the Tip object along Z, forward and back every 0.5 s, for as long as the cover
        // exists.
        _curCover.transform.Find("Tip").transform.DOScaleZ(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        // Select mode snaps the character and the cover straight to their resting places and
        // enables play at once, with no rise or zoom.
        if (isInSelect)
        {
            var p = _coverRoler.transform.localPosition;
            p.y = 0f;
            _coverRoler.transform.localPosition = p;
            _curCover.transform.localPosition = Vector3.zero;
            UIManager.Instance.pushPanel(UIPanelType.CoverPanel);
            _isStart = true;
        }
        else
        {
            // The cover rises over 2.5 s while the camera zooms from 30.5 to 72 over 3 s. _isStart
            // only turns on when the zoom ends, so a play click before that is ignored.
            _curCover.transform.DOMoveY(0, 2.5f).SetDelay(isFirst ? 1.5f : 0.5f);
            MCamera.DOOrthoSize(72, 3).SetDelay(isFirst ? 1.5f : 0).OnComplete(
                () =>
                {
                    UIManager.Instance.pushPanel(UIPanelType.CoverPanel);
                    _isStart = true;
                });
        }
    }

    /// <summary>
    /// Input is read only in state 1 and only while the character is on the ground and free.
    /// Flights and knock-backs block it, and JumpTo applies more guards.
    /// </summary>
    private void Update()
    {
        switch (_curState)
        {
            case 0://Cover
                break;

            case 1://Start
                if (!_isStart)
                {
                    return;
                }
                if (_isFly || _isBack)
                {
                    return;
                }
                // The super timer adds Time.timeScale each frame. At normal speed that is 1 per
                // frame, so with SuperTimeMax 15 super ends after 900 frames, 15 s at 60 fps.
                // While paused at 0.02 it barely advances. Skill F is left out so its super state
                // never times out.
                if (_isSuper && get._curSkill_C != "F")
                {
                    // Negative values are the -1 and -2 sentinels; they stay frozen until the
                    // tween callbacks reset them.
                    if (_curSuperTime >= 0)
                    {
                        _curSuperTime += Time.timeScale;
                    }

                    if (_curSuperTime > SuperTimeMax * 60f)
                    {
                        super_End();
                    }
                }

                // Reacts on the frame the button goes down. Releasing clears _isDown so the next
                // press can jump again.
                if (Input.GetMouseButton(0))
                {
                    if (_isDown == false)
                    {
                        _isDown = true;
                        switch (GameDataManager.gameParam.joystickType)
                        {
                            // Only joystick type 0 is read here. The screen splits in three:
                            // right quarter jumps R, left quarter jumps L, and the middle jumps
                            // back (W).
                            case 0:
                                {
                                    if (Input.mousePosition.x >= Screen.width * 0.75f)
                                    {
                                        JumpTo("R");
                                    }
                                    else if (Input.mousePosition.x <= Screen.width * 0.25f)
                                    {
                                        JumpTo("L");
                                    }
                                    else
                                    {
                                        JumpTo("W");
                                    }
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    _isDown = false;
                }

                // Keyboard controls work alongside the pointer in every joystick type: a or left
                // arrow for L, d or right arrow for R, s or down arrow for W. Pressing two mapped
                // keys in one frame calls JumpTo twice.
                if (Input.GetKeyDown("a"))
                {
                    JumpTo("L");
                }
                if (Input.GetKeyDown("d"))
                {
                    JumpTo("R");
                }
                if (Input.GetKeyDown("s"))
                {
                    JumpTo("W");
                }
                if (Input.GetKeyDown("left"))
                {
                    JumpTo("L");
                }
                if (Input.GetKeyDown("right"))
                {
                    JumpTo("R");
                }
                if (Input.GetKeyDown("down"))
                {
                    JumpTo("W");
                }
                break;
        }
    }

    /// <summary>
    /// Runs after Update each frame, so the camera and shadow follow positions already changed that
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        // While the cover slides away into a run, the shadow is hidden outright.
        if (_curState == -1)
        {
            _tempShadowColor.a = 0;
            _tempShadowMaterial.color = _tempShadowColor;
            return;
        }
        // Cover shadow: placed on the ground under the idle character, sized by its height, and
        // multiplied by the parent's X scale. For a character standing on the ground at scale 1,
        // the size is 0.8 and the alpha is 0.64 × 0.353 − 0.1 ≈ 0.126.
        if (_curState == 0 && _coverRoler != null)
        {
            TargetPos = _coverRoler.transform.position;
            TargetPos.y = 0;
            Shadow.transform.position = TargetPos;
            TargetPos.y = 1;
            float shadowSize = getShadowP_Cover();
            TargetPos.x = TargetPos.y = TargetPos.z = shadowSize * ShadowSizeParam[GameDataManager.gameParam.curRoler];
            Shadow.transform.localScale = TargetPos * _coverRoler.transform.parent.transform.localScale.x;
            _tempShadowColor.a = shadowSize * shadowSize * ShoadowAlpha - 0.1f;
            _tempShadowMaterial.color = _tempShadowColor;
        }

        // During a run, once the character is live, the camera eases toward the character's X plus
        // FlowXdis at a rate of 4 × deltaTime. At 60 fps that closes about 6.7% of the gap each
        // frame. The camera's Y and Z are left alone.
        if (_curState == 1 && _curRoler != null)
        {
            if (_isStart)
            {
                TargetPos = MCamera.transform.position;
                TargetPos.x = RolerContent.transform.position.x + FlowXdis;
                MCamera.transform.position = Vector3.Lerp(MCamera.transform.position, TargetPos, 4f * Time.deltaTime);
                // In scene 1 the snow particles follow the camera, and in scene 2 the background
                // is told the camera moved.
                if (GameDataManager.gameParam.curSenceIndex == 1)
                {
                    Snow.transform.localPosition = MCamera.transform.position;
                }
                if (GameDataManager.gameParam.curSenceIndex == 2)
                {
                    BGManager.get.UpdateWithCamera();
                }

                TargetPos = RolerContent.transform.position;
                TargetPos.y = 0;
                Shadow.transform.position = TargetPos;
                TargetPos.y = 1;
                float shadowSize = getShadowP();
                TargetPos.x = TargetPos.y = TargetPos.z = shadowSize * ShadowSizeParam[GameDataManager.gameParam.curRoler];
                Shadow.transform.localScale = TargetPos;
                // Fading the character fades its shadow with it: _Alpha is 0 when the character is
                // fully visible and 1 when it has faded out.
                _tempShadowColor.a = (1 - _tempRolerMaterial.GetFloat("_Alpha")) * (shadowSize * shadowSize * ShoadowAlpha) - 0.1f;
                // Once the character has sunk more than 1.5 below its container, the shadow is
                // switched off.
                if (_curRoler.transform.localPosition.y < -1.5f)
                {
                    _tempShadowColor.a = 0;
                }
                _tempShadowMaterial.color = _tempShadowColor;
            }
            else
            {
                TargetPos = RolerContent.transform.position;
                TargetPos.y = 0;
                Shadow.transform.position = TargetPos;
                if (RolerContent.transform.position.y >= 0)
                {
                    TargetPos.y = 1;
                    float shadowSize = getShadowP();
                    TargetPos.x = TargetPos.y = TargetPos.z = shadowSize * ShadowSizeParam[GameDataManager.gameParam.curRoler];
                    Shadow.transform.localScale = TargetPos;
                    _tempShadowColor.a = shadowSize * ShoadowAlpha - 0.1f;
                    if (_curRoler.transform.localPosition.y < -1.5f)
                    {
                        _tempShadowColor.a = 0;
                    }
                    _tempShadowMaterial.color = _tempShadowColor;
                }
                else
                {
                    // Below the ground the shadow is collapsed to zero width and hidden once; the
                    // alpha check keeps it from rewriting the material every frame.
                    if (_tempShadowColor.a>0)
                    {
                        TargetPos.y = 1;
                        TargetPos.x = TargetPos.z = 0;
                        Shadow.transform.localScale = TargetPos;
                        _tempShadowColor.a = 0;
                        _tempShadowMaterial.color = _tempShadowColor;
                    }
                }
            }
        }
    }

    //Normal Func

    private float getShadowP()
    {
        // Height factor for the run shadow. It is 0 with no character or below y = −0.1, and
        // otherwise (80 − 1.5·y) / 80 times 0.8 times the character's X scale, floored at 0. For
        // example, at y = 20 and scale 1 it gives 50/80 × 0.8 = 0.5, and from y ≈ 53.3 upward it
        // gives 0.
        if (_curRoler == null)
        {
            return 0;
        }
        if (RolerContent.transform.position.y <= -0.1f)
        {
            return 0;
        }
        float temp_F = 80f - RolerContent.transform.position.y * 1.5f;
        if (temp_F < 0)
        {
            temp_F = 0;
        }
        else
        {
            temp_F /= 80f;
            temp_F *= _curRoler.transform.localScale.x * 0.8f;
        }
        return temp_F;
    }

    /// <summary>
    /// Same height factor as getShadowP, taken from the cover character's position and scale.
    /// </summary>
    private float getShadowP_Cover()
    {
        if (_coverRoler == null)
        {
            return 0;
        }
        if (_coverRoler.transform.position.y <= -0.1f)
        {
            return 0;
        }
        float temp_F = 80f - _coverRoler.transform.position.y * 1.5f;
        if (temp_F < 0)
        {
            temp_F = 0;
        }
        else
        {
            temp_F /= 80f;
            temp_F *= _coverRoler.transform.localScale.x * 0.8f;
        }
        return temp_F;
    }

    /// <summary>
    /// 角色跳跃
    /// </summary>
    /// <param name="RLW">L,R,W</param>
    private void JumpTo(string RLW, bool isSp = false, int step = 1)
    {
        // Guard order matters. A flight blocks everything. A knock-back blocks only player input
        // (isSp false), so the internal bounce jump queued by case 2 still gets through. Nothing
        // moves before the run is live.
        if (_isFly)
        {
            return;
        }
        if (!isSp && _isBack)
        {
            return;
        }
        if (!_isStart)
        {
            return;
        }

        // Until the run has started, every input goes through the tutorial filter. Outside the
        // tutorial (inGuid 0) the first accepted input starts the run, clears the changed-joystick
        // flag and saves, and hides the static control hints.
        if (!_isRun)
        {
            if (!ShowTips_Guid_Judge(RLW))
            {
                return;
            }
            if (inGuid == 0)
            {
                if (GameDataManager.gameParam.isFirst || GameDataManager.gameParam.isChangedJoystickType)
                {
                    GameDataManager.gameParam.isChangedJoystickType = false;
                    GameDataManager.Instance.writeData();
                }
                _isRun = true;
                HideTips();
            }
        }

        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay(_curJumpSound, 0.6f, 1f);
        }
        // Kills any hop still in progress so the new jump starts from the character's current
        // position.
        RolerContent.transform.DOKill();
        // MapManager moves its cursor and returns the target position in x, y, z with the outcome
        // type in w. CurIndex is read afterwards, so it names the cube being jumped onto.
        Vector4 nextP = MapManager.get.GoNextAndGetType(RLW, step);
        int targetIndex = MapManager.get.CurIndex;
        int type = Mathf.FloorToInt(nextP.w);
        bool isShake = false;
        // In super mode a knock-back cube (type 2) is eaten instead (type 3). isShake then makes
        // the eat step destroy the trap and shake the camera.
        if (_isSuper && type == 2)
        {
            type = 3;
            isShake = true;
        }

        switch (type)
        {
            // Ordinary landing. Player hops arc 7 units high, or 12 in super. Internal hops arc
            // higher: 17 in 0.9 × JumpSpeed for one step, or 25 in 1.1 × JumpSpeed for two.
            case 0://正常情况，无任何特殊动作
                if (!isSp)
                {
                    RolerContent.transform.DOJump(nextP, _isSuper ? 12 : 7, 1, JumpSpeed);
                }
                else
                {
                    if (step == 1)
                    {
                        RolerContent.transform.DOJump(nextP, 17, 1, JumpSpeed * 0.9f);
                    }
                    else
                    {
                        RolerContent.transform.DOJump(nextP, 25, 1, JumpSpeed * 1.1f);
                    }
                }
                break;

            // Fall: the target is pushed 80 units down and shifted sideways by the direction, and
            // Drop type 0 plays the fall and ends in Over. Miss resets the combo.
            case 1://发生掉落
                _isStart = false;
                if (RLW == "L")
                {
                    nextP.y -= 80f;
                    nextP.z += 15f;
                    nextP.x += 20f;
                    Drop(0, nextP);
                }
                else if (RLW == "R")
                {
                    nextP.y -= 80f;
                    nextP.z -= 20f;
                    nextP.x += 20f;
                    Drop(0, nextP);
                }
                else
                {
                    nextP.y -= 80f;
                    Drop(0, nextP);
                }
                Miss();
                break;

            // Knock-back. A sequence is built paused and played at the end: a short 5-unit hop
            // onto the trap, then a bounce and a scale shake. _isBack is cleared at JumpSpeed ×
            // 1.2 (0.42 s), or × 1.4 for a non-zero trap type.
            case 2://发生被击退
                bool isSkillG = false;
                _isBack = true;
                nextP.y += 3f;
                int TrapType = MapManager.get.TrapEffect(targetIndex);
                Sequence backSeq = DOTween.Sequence();
                backSeq.Pause();
                backSeq.Append(RolerContent.transform.DOJump(nextP, 5, 1, JumpSpeed * 0.9f));
                // Skill G in a matching scene (its scene value equals curSenceIndex + 1, or is 99)
                // turns the bounce into a forward "G" jump with no Miss. Without it the character
                // is thrown back one step, or two for a non-zero trap type, and the combo is lost.
                if (get._curSkill_C == "G")
                {
                    if (get._curSkill_S == GameDataManager.gameParam.curSenceIndex + 1
                        || get._curSkill_S == 99)
                    {
                        isSkillG = true;
                    }
                }
                if (isSkillG)
                {
                    backSeq.AppendCallback(() => JumpTo("G", true));
                    backSeq.InsertCallback(TrapType == 0 ? JumpSpeed * 1.2f : JumpSpeed * 1.4f, delegate ()
                    {
                        _isBack = false;
                    });
                    backSeq.Append(_curRoler.transform.DOShakeScale(0.3f, 0.4f, 3, 90, true));
                }
                else
                {
                    backSeq.AppendCallback(delegate ()
                    {
                        JumpTo("W", true, TrapType == 0 ? 1 : 2);
                        Miss();
                    });
                    backSeq.InsertCallback(TrapType == 0 ? JumpSpeed * 1.2f : JumpSpeed * 1.4f, delegate ()
                    {
                        _isBack = false;
                    });
                    backSeq.Append(_curRoler.transform.DOShakeScale(0.3f, 0.4f, 3, 90, true));
                }

                backSeq.Play();

                break;

            // Eat: the cube is cleared at 0.75 of the hop (0.2625 s), just before landing. In a
            // matching scene, skill A doubles and skill B triples the count with a chance of
            // _curSkill_P percent. Random.Range(0, 100) returns 0 to 99, so P = 5 succeeds on 0 to
            // 4, which is 5 of 100 rolls.
            case 3://吃方块
                RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
                Sequence eatSeq = DOTween.Sequence();
                eatSeq.Pause();
                eatSeq.InsertCallback(JumpSpeed * 0.75f,
                    delegate ()
                    {
                        MapManager.get.CubeClear(targetIndex);
                        int Count = 1;

                        if (get._curSkill_S == GameDataManager.gameParam.curSenceIndex + 1
                        || get._curSkill_S == 99)
                        {
                            if (get._curSkill_C == "A")
                            {
                                Count = UnityEngine.Random.Range(0, 100) < get._curSkill_P ? 2 : 1;
                            }
                            if (get._curSkill_C == "B")
                            {
                                Count = UnityEngine.Random.Range(0, 100) < get._curSkill_P ? 3 : 1;
                            }
                        }
                        if (isShake)
                        {
                            EatSuger(nextP, Count, isShake);
                            MapManager.get.TrapDestory(targetIndex);
                            Shake();
                        }
                        else
                        {
                            EatSuger(nextP, Count);
                            MapManager.get.SugerEffect(targetIndex);
                        }
                    });
                eatSeq.Play();
                break;

            // Special cube. If the character is already flying it only hops. Otherwise scenes 0
            // and 2 start a flight and scene 1 starts a bell; any other scene index does neither
            // and the character does not move.
            case 4://吃喇叭:启动飞行模式
                if (_isFly)
                {
                    RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
                    return;
                }
                Sequence flySeq = DOTween.Sequence();
                flySeq.Pause();
                if (GameDataManager.gameParam.curSenceIndex == 0 || GameDataManager.gameParam.curSenceIndex == 2)//火星星球，巴待维亚海岸，启动飞行模式
                {
                    // _isFly is set before the hop so that input, the super timer and combo gain
                    // stop at once. super_End shrinks a big character before takeoff.
                    _isFly = true;

                    super_End();

                    GameDataManager.gameParam.maxFly++;
                    ComboContent.GetComponent<CanvasGroup>().DOKill();

                    flySeq.Append(RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed));
                    flySeq.InsertCallback(JumpSpeed * 0.75f,
                        delegate ()
                        {
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("VFX_Item", 0.8f, 1f, 0.1f);
                            }
                            _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            MapManager.get.SPEffect(targetIndex, RolerContent.transform);
                            if (GameDataManager.gameParam.curSenceIndex == 0)
                            {
                                ShowSPItemTip(2);
                            }
                            if (GameDataManager.gameParam.curSenceIndex == 2)
                            {
                                ShowSPItemTip(5);
                            }
                        });
                    // The flight itself begins only when this landing hop finishes, starting from
                    // the special cube's position.
                    flySeq.OnComplete(
                        delegate ()
                        {
                            fly_Begin(nextP);
                        }
                        );
                    flySeq.Play();
                }
                // StopBell first clears any Santa already running. The hop is started outside the
                // sequence, which holds only the mid-hop effect and a 0.4 s pause before
                // bell_Begin.
                if (GameDataManager.gameParam.curSenceIndex == 1)//福辛地铁，启动暂停钟模式
                {
                    StopBell();
                    GameDataManager.gameParam.maxBell++;
                    RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed);

                    flySeq.InsertCallback(JumpSpeed * 0.75f,
                        delegate ()
                        {
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("VFX_Item", 0.8f, 1f, 0.1f);
                            }
                            MapManager.get.SPEffect(targetIndex, RolerContent.transform);
                            ShowSPItemTip(4);
                        });
                    flySeq.AppendInterval(0.4f);
                    flySeq.OnComplete(
                        delegate ()
                        {
                            bell_Begin();
                        }
                        );
                    flySeq.Play();
                }

                break;

            // Grow. _isSuper is set before the hop, so this hop always uses the 10-unit arc. The
            // timer is zeroed here and then held at the -1 sentinel by super_Begin until the grow
            // tween finishes.
            case 5://吃蘑菇:启动增大模式
                if (_isFly)
                {
                    RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
                    return;
                }
                _isSuper = true;
                _curSuperTime = 0;

                GameDataManager.gameParam.maxBig++;
                RolerContent.transform.DOJump(nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
                Sequence sEatSeq = DOTween.Sequence();
                sEatSeq.Pause();
                sEatSeq.InsertCallback(JumpSpeed * 0.75f,
                    delegate ()
                    {
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay("VFX_Item", 0.7f, 1f);
                        }
                        MapManager.get.SPEffect(targetIndex, RolerContent.transform);
                        if (GameDataManager.gameParam.curSenceIndex == 0)
                        {
                            ShowSPItemTip(1);
                        }
                        if (GameDataManager.gameParam.curSenceIndex == 1)
                        {
                            ShowSPItemTip(3);
                        }
                    });
                sEatSeq.AppendCallback(super_Begin);
                sEatSeq.Play();
                break;
        }
        // The player's own jump that lands on a cube counts toward the combo and the power bar.
        if (!isSp && (type == 0 || type == 3))
        {
            Combo();
            PowerUp();
        }

        // Sets facing: a back jump (W) turns the model 180° about Y, and every other direction
        // faces 0°. Unknown direction strings leave the rotation unchanged.
        switch (RLW)
        {
            case "R":
                {
                    _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                }
            case "L":
                {
                    _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                }
            case "W":
                {
                    _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    break;
                }
            case "G":
                {
                    _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the combo badge, stops its tweens and the banner flash, and resets combo and fever to
    /// 0. feverUp then repaints fever 0. The power charge is kept.
    /// </summary>
    private void initCombo()
    {
        ComboContent.GetComponent<CanvasGroup>().DOKill();
        ComboContent.GetComponent<CanvasGroup>().alpha = 0;

        ComboContent.transform.DOKill();
        PowerBannerBG.GetComponent<Image>().DOKill();
        combo = 0;
        fever = 0;
        feverUp();
    }

    /// <summary>
    /// Counts only the player's own landings in a live run outside the tutorial and flights. The
    /// first landing shows the badge at fever 0, and each later one raises fever by one up to
    /// feverMax. For example, after the 5th landing fever stays at 4.
    /// </summary>
    private void Combo()
    {
        if(inGuid != 0)
        {
            return;
        }
        if (_isFly)
        {
            return;
        }
        if (!_isStart)
        {
            return;
        }
        combo++;
        if (combo == 1)
        {
            ComboContent.SetActive(true);
            fever = 0;
            feverUp();
            return;
        }
        else
        {
            if (fever < feverMax)
            {
                fever++;
                feverUp();
            }
        }
    }

    /// <summary>
    /// Power gain per landing grows with fever: 0.25, 0.75, 1.4, 2 and 2.5 for levels 0 to 4. From
    /// an empty bar, 40 landings at fever 4 fill it, versus 400 at fever 0.
    /// </summary>
    private void PowerUp()
    {
        if (inGuid != 0)
        {
            return;
        }
        if (_isFly)
        {
            return;
        }
        if (!_isStart)
        {
            return;
        }
        if (fever == 0)
        {
            magicPower += 0.25f;
        }
        if (fever == 1)
        {
            magicPower += 0.75f;
        }
        if (fever == 2)
        {
            magicPower += 1.4f;
        }
        if (fever == 3)
        {
            magicPower += 2f;
        }
        if (fever == 4)
        {
            magicPower += 2.5f;
        }
        PowerBanner.GetComponent<Image>().fillAmount = magicPower / magicPowerMax;
        // Pulses the badge to 0.185 + fever × 0.005 and back to 0.18. The banner background
        // flashes brighter and then settles, both over about 0.165 s.
        if (combo > 0)
        {
            ComboContent.GetComponent<CanvasGroup>().DOKill();
            ComboContent.GetComponent<CanvasGroup>().alpha = 1;

            ComboContent.transform.DOKill();
            ComboContent.transform.DOScale(0.185f + fever * 0.005f, 0.08f);
            ComboContent.transform.DOScale(0.18f, 0.065f).SetDelay(0.1f);

            PowerBannerBG.GetComponent<Image>().DOKill();
            // Flash alpha is (100 + (1 + fever)·10 + power%) / 255, settling to (100 + power%) /
            // 255. For example, fever 2 at 50% power flashes to 180/255 ≈ 0.71 and settles to
            // 150/255 ≈ 0.59.
            PowerBannerBG.GetComponent<Image>().color = new Color(_curFeverColor.r, _curFeverColor.g, _curFeverColor.b, (100f + (1 + fever) * 10f + magicPower / magicPowerMax * 100f) / 255f);
            PowerBannerBG.GetComponent<Image>().DOColor(new Color(_curFeverColor.r, _curFeverColor.g, _curFeverColor.b, (100f + magicPower / magicPowerMax * 100f) / 255f), 0.065f).SetDelay(0.1f);
        }
        // A full bar empties the charge, counts a flight and switches to flying straight away, so
        // further landings and input are ignored. The badge's pending fade is not restarted
        // because of the early return.
        if (combo > 0 && magicPower >= magicPowerMax)
        {
            magicPower = 0;
            GameDataManager.gameParam.maxFly++;
            _isFly = true;
            super_End();

            // A "Power Max!" banner pops in when the badge shake starts and fades out after it
            // ends; its colour is reset to white for the next use.
            PowerContent.transform.DOShakeScale(0.7f, 0.4f, 15, 90, true).SetDelay(JumpSpeed * 0.5f).OnPlay(
                delegate ()
                {
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = "Power Max!";
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().fontSize = 100;
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().color = Color.yellow;
                    TipPanel.transform.Find("Start_Text").gameObject.SetActive(true);
                    TipPanel.transform.Find("Start_Text").transform.localScale = Vector3.zero;

                    TipPanel.transform.Find("Start_Text").transform.DOScale(1f, 0.3f).SetEase(Ease.OutCirc);
                }).OnComplete(
                delegate ()
                {
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().DOFade(0, 0.5f).OnComplete(
                        delegate ()
                        {
                            TipPanel.transform.Find("Start_Text").gameObject.SetActive(false);
                            TipPanel.transform.Find("Start_Text").GetComponent<Text>().color = Color.white;
                        });
                }
                );

            // Waits JumpSpeed × 1.2 (0.42 s) so the landing hop of 0.35 s has finished. It then
            // flies from the current map cube and drains the bar over exactly the flight's
            // duration, which fly_Begin returns.
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, JumpSpeed * 1.2f,
                (int a, int b) =>
                {
                    Vector3 targetPos = MapManager.get.MapV4Data[MapManager.get.CurIndex];
                    _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    Instantiate(VFX_SP, RolerContent.transform.position, Quaternion.identity, transform);

                    float time = fly_Begin(targetPos);
                    if (GameDataManager.gameParam.isSound)
                    {
                        AudioController.Instance.SoundPlay("VFX_Item", 0.8f, 1f, 0.1f);
                    }
                    PowerBanner.GetComponent<Image>().DOFillAmount(0, time);
                    PowerBannerBG.GetComponent<Image>().DOFade(100f / 255f, time + 0.1f);
                });
            return;
        }
        // Every landing kills the previous fade at the top of this method and starts a new one:
        // after 1 s of no landing, the badge fades over 0.7 s and Miss resets the combo. A player
        // who keeps landing within 1.7 s keeps the combo.
        ComboContent.GetComponent<CanvasGroup>().DOFade(0, 0.7f).SetDelay(1).OnComplete(
            delegate ()
            {
                Miss();
            });
    }

    /// <summary>
    /// Paints the combo badge and its outline for the current fever level. Only level 4 turns on
    /// the fire effect, and any other value outside 0 to 4 keeps the previous colour.
    /// </summary>
    private void feverUp()
    {
        Color targetColor = Color.white;
        switch (fever)
        {
            case 0:
                _curFeverColor = fever_0;
                targetColor = Color.black;
                FireP.SetActive(false);
                break;

            case 1:
                _curFeverColor = fever_1;
                targetColor = Color.black;
                FireP.SetActive(false);
                break;

            case 2:
                _curFeverColor = fever_2;
                targetColor = Color.gray;
                FireP.SetActive(false);
                break;

            case 3:
                _curFeverColor = fever_3;
                targetColor = Color.gray;
                FireP.SetActive(false);
                break;

            case 4:
                _curFeverColor = fever_4;
                targetColor = Color.red;
                FireP.SetActive(true);
                break;

            default:
                break;
        }

        ComboContent.GetComponent<Image>().color = _curFeverColor;
        ComboContent.GetComponent<Outline>().effectColor = targetColor;
        // The banner background gets the fever colour at 100/255 alpha; the alpha is then put back
        // to 1 so later reads of _curFeverColor are opaque.
        _curFeverColor.a = 100f / 255f;
        PowerBannerBG.GetComponent<Image>().color = _curFeverColor;
        _curFeverColor.a = 1f;
    }


    /// <summary>
    /// Does nothing without a combo, so repeated misses show the popup only once. Otherwise it
    /// resets the combo and pops "Miss" in over 0.45 s. The badge container is hidden now and
    /// re-enabled when the popup ends, still at alpha 0 and scale 0 until the next landing.
    /// </summary>
    private void Miss()
    {
        if (combo == 0)
        {
            return;
        }
        initCombo();

        MissContent.transform.localScale = Vector3.zero;
        MissContent.SetActive(true);
        MissContent.transform.DOScale(0.21f, 0.45f).SetEase(Ease.OutBack).OnComplete(
            delegate ()
            {
                MissContent.SetActive(false);
                ComboContent.SetActive(true);
            });
        ComboContent.SetActive(false);
        ComboContent.transform.localScale = Vector3.zero;
    }


    /// <summary>
    /// 飞行启动
    /// </summary>
    private float fly_Begin(Vector4 nextP, bool isSp = false)
    {
        // The value from FlyReady is used as a cube count and as a time base. The landing point is
        // that many cubes ahead, and the jump lasts count × 0.12 s. For example, 20 gives a
        // landing 20 cubes on and a 2.4 s flight, and 2.4 is returned so callers can match other
        // tweens to it.
        float flyTime = MapManager.get.FlyReady();

        nextP.x += flyTime * MapManager.get.CubeSize;

        float beginX = RolerContent.transform.position.x;
        bool isDown = false;
        // Picks the flight visual: index 1 only for scene 2 on a normal flight, and index 0
        // otherwise, including revive flights with isSp in scene 2.
        if (GameDataManager.gameParam.curSenceIndex != 2 || isSp)
        {
            ROLE_SP[0].SetActive(true);
        }
        else
        {
            ROLE_SP[1].SetActive(true);
        }

        // A 55-unit high arc. On each update the map advances once for every full cube covered.
        // When less than one cube is left, a final advance and fly_End run once, guarded by
        // isDown, while the jump tween is still finishing its descent.
        RolerContent.transform.DOJump(nextP, 55, 1, flyTime * 0.12f).SetEase(Ease.OutQuad).OnUpdate(
            delegate ()
            {
                //路程判断
                if (!isDown)
                {
                    if (RolerContent.transform.position.x - beginX >= MapManager.get.CubeSize)
                    {
                        MapManager.get.FlyUpdate();
                        beginX += MapManager.get.CubeSize;
                    }
                    if (nextP.x - beginX <= MapManager.get.CubeSize)
                    {
                        MapManager.get.FlyUpdate();
                        isDown = true;
                        fly_End();
                    }
                }
            }
            );
        return flyTime * 0.12f;
    }

    /// <summary>
    /// Skill F goes straight back into super after a flight. Other characters are shrunk if still
    /// large. The combo badge fades after 1 s and is reset when the fade ends.
    /// </summary>
    private void fly_End()
    {
        if (get._curSkill_C == "F")
        {
            super_Begin();
        }
        else
        {
            //飞行之后角色恢复正常大小
            if (_curRoler.transform.localScale.z > RoleSize_Def)
            {
                super_End();
            }
        }
        _isFly = false;
        Instantiate(VFX_SP, RolerContent.transform.position, Quaternion.identity, transform);
        ROLE_SP[0].SetActive(false);
        ROLE_SP[1].SetActive(false);
        ComboContent.GetComponent<CanvasGroup>().DOFade(0, 0.7f).SetDelay(1).OnComplete(
            delegate ()
            {
                initCombo();
            });
    }

    /// <summary>
    /// Revive drop used in scene 2. The character is placed 60 units above the map position from
    /// JSQReady and falls to the ground in 0.6 s, with _isSantaCome set for the fall. The caller
    /// has already set _isFly.
    /// </summary>
    private void JSQ_Begin()
    {
        Vector4 nextP = MapManager.get.JSQReady();
        _isSantaCome = true;
        nextP.y = 60f;
        Instantiate(VFX_JSQ, nextP, Quaternion.identity, transform);
        RolerContent.transform.localPosition = nextP;
        RolerContent.transform.DOMoveY(0, 0.6f).OnComplete(JSQ_End);
    }

    /// <summary>
    /// Ends the revive drop: a large character is shrunk, and the flight and Santa flags are
    /// cleared so input resumes.
    /// </summary>
    private void JSQ_End()
    {
        //飞行之后角色恢复正常大小
        if (_curRoler.transform.localScale.z > RoleSize_Def)
        {
            super_End();
        }

        _isFly = false;
        _isSantaCome = false;
    }
    /// <summary>
    /// Grows the character after a 0.4 s delay over 0.8 s, holding the timer at -1 meanwhile. The
    /// timer only restarts from 0 if no super_End took over during the tween, since that would have
    /// set -2.
    /// </summary>
    private void super_Begin()
    {
        _isSuper = true;
        _curSuperTime = -1;
        _curRoler.transform.DOScale(RoleSize_Super, 0.8f).SetDelay(0.4f).SetEase(Ease.OutElastic).OnComplete(
            delegate ()
            {
                if (_curSuperTime == -1)
                {
                    _curSuperTime = 0;
                }
            }
            ).OnStart(
            delegate ()
            {
                _curJumpSound = "Jump_Super";
            }
            );
    }
    /// <summary>
    /// Marks the timer -2 and shrinks over 0.8 s. Super mode really ends only if the timer is still
    /// -2 at the end. If super_Begin ran in between and set -1, the character stays super with its
    /// super jump sound.
    /// </summary>
    private void super_End()
    {
        _curSuperTime = -2;
        _curRoler.transform.DOScale(RoleSize_Def, 0.8f).OnComplete(
            delegate ()
            {
                if (_curSuperTime == -2)
                {
                    _isSuper = false;
                    _curSuperTime = 0;
                    _curJumpSound = _defJumpSound;
                }
            }
            );
    }

    /// <summary>
    /// Starts the bell event. Any Santa animation in progress is killed and Santa is reset to its
    /// start pose. The sequence sweeps Santa across, moves it to a second spot, lifts it, bobs it
    /// six half-cycles and moves it off. bell_End runs when the sequence finishes. _isSantaCome
    /// becomes true 2.05 s into the sequence.
    /// </summary>
    private void bell_Begin()
    {
        _isSantaCome = false;
        _isBell = true;
        if (_santaS != null)
        {
            _santaS.Kill();
        }

        CurSanta.transform.DOKill();
        CurSanta.transform.localPosition = new Vector3(-20, 60, 270);
        CurSanta.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -20));
        CurSanta.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        CurSanta.SetActive(true);
        CurSanta.transform.DORotate(new Vector3(0, 0, 20), 0.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        _santaS = DOTween.Sequence();
        _santaS.Pause();
        _santaS.Append(CurSanta.transform.DOLocalMoveZ(-290, 2.5f).SetEase(Ease.Linear).SetDelay(0.6f).OnComplete(
            delegate ()
            {
                CurSanta.transform.DOKill();
                CurSanta.SetActive(false);

                CurSanta.transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));
                CurSanta.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                CurSanta.transform.localPosition = new Vector3(75.5f, 140, -67.5f);

                CurSanta.SetActive(true);
            }
            ));

        _santaS.InsertCallback(2.05f,
            delegate ()
            {
                _isSantaCome = true;
            });

        _santaS.Append(CurSanta.transform.DOLocalMoveY(75, 1f).SetDelay(0.2f).SetEase(Ease.OutBack));
        _santaS.Append(CurSanta.transform.DOLocalMoveY(67f, 0.6f).SetEase(Ease.InOutSine).SetLoops(6, LoopType.Yoyo));
        _santaS.Append(CurSanta.transform.DOLocalMoveX(250f, 1f).OnComplete(
            delegate ()
            {
                CurSanta.SetActive(false);
            }
            ));
        _santaS.AppendCallback(bell_End);
        _santaS.Play();
    }

    /// <summary>
    /// Clears both bell flags; reached only when the Santa sequence completes.
    /// </summary>
    private void bell_End()
    {
        _isBell = false;
        _isSantaCome = false;
    }

    /// <summary>
    /// Cancels a running bell. If Santa is visible its sequence is killed and it flies up out of
    /// view. Otherwise only the flags are cleared.
    /// </summary>
    private void StopBell()
    {
        if (!_isBell)
        {
            return;
        }
        _isSantaCome = false;
        _isBell = false;
        if (_santaS != null&& CurSanta.activeSelf)
        {
            _santaS.Kill();
            CurSanta.transform.DOKill();
            CurSanta.transform.DOLocalMoveY(220f, 0.7f).SetEase(Ease.InBack);
        }
    }

    //*************************************************************
    //*************************************************************
    //***********************Logic************************************
    //*************************************************************
    //*************************************************************
    private void ShowTips_Guid()
    {
        // Tutorial intro, timed from this call. The game panel fades in and all four control
        // layouts are hidden. inGuid is -1, so every input is refused. The cat fades in and shows
        // Tip_Cat_0. At 2.1 s the text becomes Tip_Cat_1 and the cat fades 3 s later. At 5.5 s
        // step 1 begins, asking for a left jump.
        GamePanel.transform.GetComponent<CanvasGroup>().alpha = 0;
        GamePanel.SetActive(true);
        GamePanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(0.2f);
        TipPanel.transform.Find("Joy_A").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_B").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_C").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_D").gameObject.SetActive(false);

        inGuid = -1;
        TipPanel.transform.Find("Tip_Cat").GetComponent<Image>().color = new Color(1, 1, 1, 0);
        TipPanel.transform.Find("Tip_Cat").gameObject.SetActive(true);

        TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = "";
        TipPanel.transform.Find("Start_Text").gameObject.SetActive(true);
        // Languages for which isLanguageBig5 returns true get smaller text with more line spacing,
        // here and in every other tip panel.
        TipPanel.transform.Find("Start_Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 60 : 80;
        TipPanel.transform.Find("Start_Text").GetComponent<Text>().lineSpacing = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 1.5f : 1f;
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("V3_cat_" + UnityEngine.Random.Range(0, 5));
        }
        TipPanel.transform.Find("Tip_Cat").GetComponent<Image>().DOFade(1, 0.4f).OnComplete(
            delegate ()
            {
                TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Cat_0"];
            });

        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2.1f,
            delegate (int a, int b)
            {
                TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Cat_1"];
                TipPanel.transform.Find("Tip_Cat").GetComponent<Image>().DOFade(0, 1).SetDelay(3);
            });
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 5.5f,
            delegate (int a, int b)
            {
                TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = "";
                inGuid = 1;
                ShowTips_Guid_DO_RLW("Left");
                MapManager.get.ShowCubeTip(0);
                TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_1"];
            });
    }

    /// <summary>
    /// Highlights one control, named by the child object "Left", "Center" or "Right", for whichever
    /// joystick layout is active. The instruction text for it is set 0.3 s later.
    /// </summary>
    private void ShowTips_Guid_DO_RLW(string rwl)
    {
        switch (rwl)
        {
            case "Left":
                MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.3f,
                    delegate (int a, int b)
                    {
                        TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_1"];
                    });
                break;

            case "Right":
                MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.3f,
                    delegate (int a, int b)
                    {
                        TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_2"];
                    });
                break;

            case "Center":
                MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.3f,
                    delegate (int a, int b)
                    {
                        TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_3"];
                    });
                break;
        }

        // Dim level for the controls that are not being asked for; the requested one is set to
        // full alpha.
        float deAlpha = 0.4f;
        switch (GameDataManager.gameParam.joystickType)
        {
            case 0:
                {
                    TipPanel.transform.Find("Joy_A").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                    TipPanel.transform.Find("Joy_A").Find("Center").transform.GetComponent<Image>().color = Color.clear;
                    TipPanel.transform.Find("Joy_A").Find("Right").transform.GetComponent<Image>().color = Color.clear;

                    TipPanel.transform.Find("Joy_A").Find("Left").transform.GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_A").Find("Center").transform.GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_A").Find("Right").transform.GetComponent<CanvasGroup>().alpha = deAlpha;

                    TipPanel.transform.Find("Joy_A").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                    TipPanel.transform.Find("Joy_A").Find("Center").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Back"];
                    TipPanel.transform.Find("Joy_A").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];

                    // Lifts the requested control to full alpha. The blink sequence below then
                    // fades its image to 0.4 and back twice per loop, repeating after a 0.8 s
                    // start delay until killed.
                    TipPanel.transform.Find("Joy_A").Find(rwl).transform.GetComponent<CanvasGroup>().alpha = 1;

                    TipPanel.transform.Find("Joy_A").gameObject.SetActive(true);
                    // Always rebuilds _tipS. The null branch only decides whether the old one
                    // needs killing.
                    if (_tipS == null)
                    {
                        _tipS = DOTween.Sequence();
                    }
                    else
                    {
                        _tipS.Kill();
                    }
                    _tipS = DOTween.Sequence();
                    _tipS.Pause();
                    _tipS.SetDelay(0.8f);
                    if (rwl == "Left")
                    {
                        _tipS.Append(TipPanel.transform.Find("Joy_A").Find("Left").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Center")
                    {
                        _tipS.Append(TipPanel.transform.Find("Joy_A").Find("Center").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Right")
                    {
                        _tipS.Append(TipPanel.transform.Find("Joy_A").Find("Right").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    _tipS.SetLoops(-1);
                    _tipS.Play();
                    break;
                }

            // Layout 1 has a labelled centre button only; the left and right areas blink through
            // their CanvasGroup alpha, down to 0.1, rather than an image fade.
            case 1:
                {
                    TipPanel.transform.Find("Joy_B").gameObject.SetActive(true);
                    TipPanel.transform.Find("Joy_B").Find("Center").gameObject.SetActive(true);

                    TipPanel.transform.Find("Joy_B").Find("Center").transform.GetComponent<Image>().color = Color.clear;

                    TipPanel.transform.Find("Joy_B").Find("Center").transform.GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_B").Find("Left").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_B").Find("Right").GetComponent<CanvasGroup>().alpha = deAlpha;

                    TipPanel.transform.Find("Joy_B").Find("Center").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Back"];
                    if (_tipS == null)
                    {
                        _tipS = DOTween.Sequence();
                    }
                    else
                    {
                        _tipS.Kill();
                    }
                    _tipS = DOTween.Sequence();
                    _tipS.Pause();
                    _tipS.SetDelay(0.8f);
                    if (rwl == "Left")
                    {
                        TipPanel.transform.Find("Joy_B").Find("Left").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_B").Find("Left").GetComponent<CanvasGroup>().DOFade(0.1f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Center")
                    {
                        TipPanel.transform.Find("Joy_B").Find("Center").transform.GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_B").Find("Center").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Right")
                    {
                        TipPanel.transform.Find("Joy_B").Find("Right").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_B").Find("Right").GetComponent<CanvasGroup>().DOFade(0.1f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    _tipS.SetLoops(-1);
                    _tipS.Play();
                    break;
                }

            // Layout 2 shows the centre hint by scaling it to 1.15 and back, rather than fading,
            // when "Center" is requested.
            case 2:
                {
                    TipPanel.transform.Find("Joy_C").gameObject.SetActive(true);
                    TipPanel.transform.Find("Joy_C").Find("Left").gameObject.SetActive(true);
                    TipPanel.transform.Find("Joy_C").Find("Right").gameObject.SetActive(true);

                    TipPanel.transform.Find("Joy_C").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                    TipPanel.transform.Find("Joy_C").Find("Right").transform.GetComponent<Image>().color = Color.clear;

                    TipPanel.transform.Find("Joy_C").Find("Center").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_C").Find("Left").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_C").Find("Right").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_C").Find("Center").localScale = Vector3.one;

                    TipPanel.transform.Find("Joy_C").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                    TipPanel.transform.Find("Joy_C").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];
                    if (_tipS == null)
                    {
                        _tipS = DOTween.Sequence();
                    }
                    else
                    {
                        _tipS.Kill();
                    }
                    _tipS = DOTween.Sequence();
                    _tipS.Pause();
                    _tipS.SetDelay(0.8f);
                    if (rwl == "Left")
                    {
                        TipPanel.transform.Find("Joy_C").Find("Left").transform.GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_C").Find("Left").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Center")
                    {
                        TipPanel.transform.Find("Joy_C").Find("Center").transform.GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_C").Find("Center").DOScale(1.15f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Right")
                    {
                        TipPanel.transform.Find("Joy_C").Find("Right").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_C").Find("Right").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    _tipS.SetLoops(-1);
                    _tipS.Play();
                    break;
                }

            // Layout 3 blinks the centre through its CanvasGroup and the sides through their
            // images.
            case 3:
                {
                    TipPanel.transform.Find("Joy_D").gameObject.SetActive(true);
                    TipPanel.transform.Find("Joy_D").Find("Left").gameObject.SetActive(true);
                    TipPanel.transform.Find("Joy_D").Find("Right").gameObject.SetActive(true);

                    TipPanel.transform.Find("Joy_D").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                    TipPanel.transform.Find("Joy_D").Find("Right").transform.GetComponent<Image>().color = Color.clear;

                    TipPanel.transform.Find("Joy_D").Find("Center").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_D").Find("Left").GetComponent<CanvasGroup>().alpha = deAlpha;
                    TipPanel.transform.Find("Joy_D").Find("Right").GetComponent<CanvasGroup>().alpha = deAlpha;

                    TipPanel.transform.Find("Joy_D").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                    TipPanel.transform.Find("Joy_D").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];
                    if (_tipS == null)
                    {
                        _tipS = DOTween.Sequence();
                    }
                    else
                    {
                        _tipS.Kill();
                    }
                    _tipS = DOTween.Sequence();
                    _tipS.Pause();
                    _tipS.SetDelay(0.8f);
                    if (rwl == "Left")
                    {
                        TipPanel.transform.Find("Joy_D").Find("Left").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_D").Find("Left").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Center")
                    {
                        TipPanel.transform.Find("Joy_D").Find("Center").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_D").Find("Center").GetComponent<CanvasGroup>().DOFade(0.1f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    if (rwl == "Right")
                    {
                        TipPanel.transform.Find("Joy_D").Find("Right").GetComponent<CanvasGroup>().alpha = 255f / 255f;
                        _tipS.Append(TipPanel.transform.Find("Joy_D").Find("Right").transform.GetComponent<Image>().DOFade(0.4f, 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear));
                    }
                    _tipS.SetLoops(-1);
                    _tipS.Play();
                    break;
                }
        }
    }


    /// <summary>
    /// Tutorial gate, returning whether this input may move the character. The required keys in
    /// order are L, R, W, R, L. A correct key advances the map hint, moves to the next step and
    /// highlights the next control, and any other key is refused. While inGuid is -1 or any value
    /// without a case, every key is refused.
    /// </summary>
    private bool ShowTips_Guid_Judge(string rwl)
    {
        bool isKeyAccepted = false;
        switch (inGuid)
        {
            case 0:
                isKeyAccepted = true;
                break;
            case 1:
                if (rwl == "L")
                {
                    MapManager.get.ShowCubeTip(inGuid);
                    isKeyAccepted = true;
                    inGuid = 2;
                    ShowTips_Guid_DO_RLW("Right");
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_0"];
                }
                else
                {
                    isKeyAccepted = false;
                }
                break;
            case 2:
                if (rwl == "R")
                {
                    MapManager.get.ShowCubeTip(inGuid);
                    isKeyAccepted = true;
                    inGuid = 3;
                    ShowTips_Guid_DO_RLW("Center");
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_0"];
                }
                else
                {
                    isKeyAccepted = false;
                }
                break;
            case 3:
                if (rwl == "W")
                {
                    MapManager.get.ShowCubeTip(inGuid);
                    isKeyAccepted = true;
                    inGuid = 4;
                    ShowTips_Guid_DO_RLW("Right");
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_0"];
                }
                else
                {
                    isKeyAccepted = false;
                }
                break;
            case 4:
                if (rwl == "R")
                {
                    MapManager.get.ShowCubeTip(inGuid);
                    isKeyAccepted = true;
                    inGuid = 5;
                    ShowTips_Guid_DO_RLW("Left");
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_0"];
                }
                else
                {
                    isKeyAccepted = false;
                }
                break;
            // The last correct key starts the outro. inGuid goes back to -1 to lock input, the cat
            // returns with Tip_Cat_2, and after 3 s Tip_Cat_50 appears. Then a timed callback runs
            // with its first argument at 1, 2 and 3: "Ready", then "GO" with the step moving to 6,
            // then the text and cat are cleared.
            case 5:
                if (rwl == "L")
                {
                    HideTips();
                    isKeyAccepted = true;
                    inGuid = -1;
                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_0"];
                    TipPanel.transform.Find("Tip_Cat").GetComponent<Image>().DOFade(1, 0.3f).SetDelay(0.7f).OnComplete(
                        delegate ()
                        {
                            if (GameDataManager.gameParam.isSound)
                            {
                                AudioController.Instance.SoundPlay("V3_cat_" + UnityEngine.Random.Range(0, 5));
                            }
                            TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Cat_2"];
                            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 3,
                                delegate (int a, int b)
                                {
                                    TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Cat_50"];
                                    MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2,
                                        delegate (int i, int j)
                                        {
                                            string temp_S = "";
                                            switch (i)
                                            {
                                                case 1:
                                                    temp_S = TextDataManager.Instance.TextDict["Game_Ready"];
                                                    break;
                                                case 2:
                                                    temp_S = TextDataManager.Instance.TextDict["Game_GO"];
                                                    inGuid = 6;
                                                    break;
                                                case 3:
                                                    temp_S = "";
                                                    TipPanel.transform.Find("Start_Text").gameObject.SetActive(false);
                                                    TipPanel.transform.Find("Tip_Cat").GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.2f).OnComplete(
                                                        delegate ()
                                                        {
                                                            TipPanel.transform.Find("Tip_Cat").gameObject.SetActive(false);
                                                        });
                                                    break;
                                            }

                                            TipPanel.transform.Find("Start_Text").GetComponent<Text>().text = temp_S;
                                            TipPanel.transform.Find("Start_Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 80 : 120;
                                            TipPanel.transform.Find("Start_Text").GetComponent<Text>().lineSpacing = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 1.5f : 1f;
                                        }, 3, false, 3);
                                });

                        });
                }
                else
                {
                    isKeyAccepted = false;
                }
                break;
            // The first input after "GO" ends the tutorial. JumpTo then sees inGuid 0 in the same
            // call and starts the run.
            case 6:
                inGuid = 0;
                isKeyAccepted = true;
                break;
        }
        return isKeyAccepted;
    }

    /// <summary>
    /// Shows the control overlay for the current joystick type at full strength with labels, for
    /// players who skip the tutorial. Nothing blinks.
    /// </summary>
    private void ShowTips_Static()
    {
        GamePanel.transform.GetComponent<CanvasGroup>().alpha = 0;
        GamePanel.SetActive(true);
        GamePanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.4f).SetDelay(0.2f);
        TipPanel.transform.Find("Joy_A").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_B").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_C").gameObject.SetActive(false);
        TipPanel.transform.Find("Joy_D").gameObject.SetActive(false);
        switch (GameDataManager.gameParam.joystickType)
        {
            case 0:
                TipPanel.transform.Find("Joy_A").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                TipPanel.transform.Find("Joy_A").Find("Center").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Back"];
                TipPanel.transform.Find("Joy_A").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];

                TipPanel.transform.Find("Joy_A").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_A").Find("Center").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_A").Find("Right").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_A").gameObject.SetActive(true);
                break;

            case 1:
                TipPanel.transform.Find("Joy_B").Find("Center").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Back"];
                TipPanel.transform.Find("Joy_B").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_B").Find("Center").transform.GetComponent<Image>().color = Color.clear;

                TipPanel.transform.Find("Joy_B").Find("Center").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_B").Find("Left").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_B").Find("Right").GetComponent<CanvasGroup>().alpha = 1f;
                break;

            case 2:
                TipPanel.transform.Find("Joy_C").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                TipPanel.transform.Find("Joy_C").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];

                TipPanel.transform.Find("Joy_C").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_C").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_C").Find("Center").DOScale(1f, 0.1f);

                TipPanel.transform.Find("Joy_C").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_C").Find("Right").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_C").Find("Left").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_C").Find("Right").gameObject.SetActive(true);
                break;

            case 3:
                TipPanel.transform.Find("Joy_D").Find("Left").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Left"];
                TipPanel.transform.Find("Joy_D").Find("Right").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Game_Right"];
                TipPanel.transform.Find("Joy_D").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_D").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;

                TipPanel.transform.Find("Joy_D").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_D").Find("Right").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_D").Find("Left").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_D").Find("Right").gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Ends tutorial highlighting. The fever colours are repainted, map hints are cleared and the
    /// blink sequence is killed. Alphas are restored to 1 for the current layout. Layout 0 is
    /// hidden entirely, while layouts 1 to 3 stay visible with only their centre or side hints
    /// removed.
    /// </summary>
    private void HideTips()
    {
        feverUp();
        MapManager.get.HideCubeTip();
        if (_tipS != null)
        {
            _tipS.Kill();
            _tipS = null;
        }
        switch (GameDataManager.gameParam.joystickType)
        {
            case 0:
                TipPanel.transform.Find("Joy_A").gameObject.SetActive(false);
                TipPanel.transform.Find("Joy_A").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_A").Find("Left").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_A").Find("Right").GetComponent<CanvasGroup>().alpha = 1f;
                break;

            case 1:
                TipPanel.transform.Find("Joy_B").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_B").Find("Center").gameObject.SetActive(false);

                TipPanel.transform.Find("Joy_B").Find("Left").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_B").Find("Right").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_B").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;
                break;

            case 2:
                TipPanel.transform.Find("Joy_C").gameObject.SetActive(true);
                TipPanel.transform.Find("Joy_C").Find("Center").DOScale(1f, 0.2f);

                TipPanel.transform.Find("Joy_C").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_C").Find("Left").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_C").Find("Right").GetComponent<CanvasGroup>().alpha = 1f;

                TipPanel.transform.Find("Joy_C").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_C").Find("Right").transform.GetComponent<Image>().color = Color.clear;

                TipPanel.transform.Find("Joy_C").Find("Left").gameObject.SetActive(false);
                TipPanel.transform.Find("Joy_C").Find("Right").gameObject.SetActive(false);
                break;

            case 3:
                TipPanel.transform.Find("Joy_D").gameObject.SetActive(true);

                TipPanel.transform.Find("Joy_D").Find("Center").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_D").Find("Left").GetComponent<CanvasGroup>().alpha = 1f;
                TipPanel.transform.Find("Joy_D").Find("Right").GetComponent<CanvasGroup>().alpha = 1f;

                TipPanel.transform.Find("Joy_D").Find("Left").transform.GetComponent<Image>().color = Color.clear;
                TipPanel.transform.Find("Joy_D").Find("Right").transform.GetComponent<Image>().color = Color.clear;

                TipPanel.transform.Find("Joy_D").Find("Left").gameObject.SetActive(false);
                TipPanel.transform.Find("Joy_D").Find("Right").gameObject.SetActive(false);
                break;
        }
    }

    //其他
    private void Over()
    {
        // Decides what happens after a fall. A player whose first game this is gets one free
        // revive and the flag is cleared. With one extra life and at least 10 distance, the life
        // is spent: a ready reward ad brings the ad revive panel. Failing that, at 20 or more
        // distance there is a free panel with a 29% chance, since Random.Range(0, 100) > 70 passes
        // for 71 to 99. Two extra lives revive at once and leave one. Every other case ends the
        // run.
        CloseSPItemTip();
        if (GameDataManager.gameParam.curSenceIndex == 1)
        {
            StopBell();
        }
        if (GameDataManager.gameParam.isFirst)
        {
            GameDataManager.gameParam.isFirst = false;
            ShowRelifePanel(true);
            return;
        }
        if (_extraLife == 1 && GameDataManager.gameParam.curDis >= 10)
        {
            _extraLife--;
            if (GameDataManager.gameParam.isShowAds && AdServerManager.Instance.isRewardAdReady())
            {
                ShowRelifePanel(false);
                return;
            }
            if (UnityEngine.Random.Range(0, 100) > 70 && GameDataManager.gameParam.curDis >= 20)
            {
                ShowRelifePanel(true);
                return;
            }
        }
        else
        {
            if(_extraLife == 2)
            {
                _extraLife--;
                RewardAdOver(true, true);
                return;
            }
        }
        OverSelect(false);
    }
    /// <summary>
    /// Fills the revive panel's texts, shows either the free button alone or the ad and quit
    /// buttons, and sets a floating icon, using the second icon in scene 2. The panel turns on when
    /// its fade starts, 0.4 s in.
    /// </summary>
    private void ShowRelifePanel(bool isFree)
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("VFX_ShowRelfe", 0.8f, 1f);
        }
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Title_Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["OverPanel_Life_Title"];
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("MediaButton").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["OverPanel_Life_Open"];
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("CancelButton").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["OverPanel_Life_Quit"];
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("FreeButton").Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["OverPanel_Life_Open"];
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Title_Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 50 : 100;
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("MediaButton").Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 50 : 100;
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("CancelButton").Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 50 : 100;
        RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("FreeButton").Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 50 : 100;
        if (isFree)
        {
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("MediaButton").gameObject.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("CancelButton").gameObject.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("FreeButton").gameObject.SetActive(true);
        }
        else
        {
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("MediaButton").gameObject.SetActive(true);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("CancelButton").gameObject.SetActive(true);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("FreeButton").gameObject.SetActive(false);
        }
        if (GameDataManager.gameParam.curSenceIndex != 2)
        {
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").gameObject.SetActive(true);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").gameObject.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").transform.DOKill();
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").transform.localPosition = new Vector3(0, 20f, 0);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").transform.DOLocalMoveY(29.5f, 1.2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").gameObject.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").gameObject.SetActive(true);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").transform.DOKill();
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").transform.localPosition = new Vector3(0, 20f, 0);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").transform.DOLocalMoveY(29.5f, 1.2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
        RelivePanel.GetComponent<CanvasGroup>().alpha = 0;
        RelivePanel.GetComponent<CanvasGroup>().DOFade(1, 0.4f).SetDelay(0.4f).OnStart(
            delegate ()
            {
                RelivePanel.SetActive(true);
            });
    }

    /// <summary>
    /// isAll true revives and false ends the run. A revive closes the panel, makes the character
    /// live again and fades it back in. Outside scene 2, or when isSp forces it, the character
    /// flies up from 80 units below the current cube. In scene 2 it drops in through JSQ_Begin
    /// instead.
    /// </summary>
    private void RewardAdOver(bool isAll, bool isSp = false)
    {
        if (isAll)
        {
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("VFX_Relife", 0.8f, 1f);
            }
            RelivePanel.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").transform.DOKill();
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").transform.DOKill();
            RolerContent.transform.DOKill();

            _isStart = true;
            _tempRolerMaterial.DOFloat(0, "_Alpha", JumpSpeed * 1.5f).SetDelay(JumpSpeed * 0.7f);
            super_End();
            if (GameDataManager.gameParam.curSenceIndex != 2 || isSp)
            {
                _isFly = true;

                GameDataManager.gameParam.maxFly++;

                Vector3 targetP = MapManager.get.MapV4Data[MapManager.get.CurIndex];
                RolerContent.transform.position = new Vector3(targetP.x, -80f, RolerContent.transform.position.z);
                _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                fly_Begin(targetP, isSp);
            }
            else
            {
                _isFly = true;
                _curRoler.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                JSQ_Begin();
            }
        }
        else
        {
            OverSelect(false);
        }
    }

    /// <summary>
    /// 返回选择界面
    /// </summary>
    /// <param name="isRelife"></param>
    public void OverSelect(bool isRelife)
    {
        // Restores normal time first, since a tip or pause may have left timeScale at 0.02.
        GameResume();
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("Button", 0.6f, 1f);
        }

        // With isRelife the run is not torn down. The reward ad's result goes to RewardAdOver,
        // which revives on success and ends the run on failure. adsTime is counted before the ad
        // is shown.
        if (isRelife)
        {
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("Button", 0.6f, 1f);
            }

            GameDataManager.gameParam.adsTime++;
            AdServerManager.Instance.ShowAd_Reward(
                delegate (bool r)
                {
                    RewardAdOver(r);
                });
        }
        else
        {
            // Ending the run: the character is destroyed, the eaten count is handed to gameParam
            // and the map is wound up. The game panel fades and the music stops. ShowOver runs 0.8
            // s later.
            if (_curRoler)
            {
                Destroy(_curRoler);
                _curRoler = null;
            }
            RelivePanel.SetActive(false);
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon").transform.DOKill();
            RelivePanel.transform.Find("BGPanel").Find("BasePanel").Find("Image_Icon2").transform.DOKill();
            GameDataManager.gameParam.addSuger = _curSugerCount;
            MapManager.get.Over();
            GamePanel.transform.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(
                () =>
                {
                    GamePanel.SetActive(false);
                }
                );
            _curJumpSound = _defJumpSound;
            if (GameDataManager.gameParam.isMusic)
            {
                AudioController.Instance.BGMStop(2f);
            }
            Sequence S = DOTween.Sequence();
            S.Pause();
            S.SetDelay(0.8f);
            S.AppendCallback(ShowOver);
            S.Play();
        }
    }

    //免费复活
    public void FreeRelife()
    {
        // Revive without an ad, from the panel's free button.
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("Button", 0.6f, 1f);
        }
        RewardAdOver(true);
    }
    //场景解锁参数
    private readonly string[][] SceneUnlockParam = new string[][]
    {
        new string[]{"A"},//火星星球
        new string[]{"B","200"},//福辛地铁
        new string[]{"B","100"},//巴塔维亚海岸
    };
    /// <summary>
    /// Returns the unlock table itself rather than a copy, so a caller's changes to it alter the
    /// rules CheckRolerUnlock applies.
    /// </summary>
    public string[][] AllUnlockParam
    {
        get
        {
            return RolerUnlockParam;
        }
    }
    public string[][] ALLSceneUnlockParam
    {
        get
        {
            return SceneUnlockParam;
        }
    }

    //************************************************
    //************************************************
    // Normal Func
    //************************************************
    //************************************************
    //开始直接触发
    public void GameStart()
    {
        // Starting a run. The order matters: DOTween.KillAll removes every tween, including
        // leftover cover, UI and Santa animations, so it comes after the per-run resets and before
        // any new tweens are made.
        _isStart = false;
        _curState = 1;
        GameDataManager.gameParam.resetTime++;
        GameResume();

        _curSugerCount = 0;
        _curSuperTime = 0;
        _isSuper = false;
        _isBell = false;
        _isSantaCome = false;
        _extraLife = 1;
        SuperTimeMax = GameDataManager.gameParam.curSenceIndex == 0 ? 15f : 10f;
        if (get._curSkill_C == "I")
        {
            if (get._curSkill_S == GameDataManager.gameParam.curSenceIndex + 1
                || get._curSkill_S == 99)
            {
                _extraLife = 2;
            }
        }
        GameDataManager.gameParam.curDis = 0;
        GameDataManager.gameParam.addSuger = 0;

        combo = 0;
        fever = 0;
        magicPower = 0;
        DOTween.KillAll();
        ROLE_SP[0].SetActive(false);
        ROLE_SP[1].SetActive(false);
        initCombo();
        GetCurRolerSkill();
        MapManager.get.ChangeColor(0.25f);
        PowerBanner.GetComponent<Image>().fillAmount = 0;
        PowerBannerBG.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0);
        TipPanel.transform.Find("Start_Text").GetComponent<Text>().color = Color.white;
        Snow.transform.localPosition = Vector3.zero;
        // Scene 0 destroys any Santa left from scene 1. Scene 1 turns on snow and creates a Santa
        // once, kept hidden until a bell. Scene 2 turns on the sea and the other scenes close it.
        if (GameDataManager.gameParam.curSenceIndex == 0)
        {
            Snow.SetActive(false);
            if (CurSanta != null)
            {
                Destroy(CurSanta);
            }
            CurSanta = null;
        }
        if (GameDataManager.gameParam.curSenceIndex == 1)
        {
            Snow.SetActive(true);
            Snow.transform.GetComponent<ParticleSystem>().Play();
            if (CurSanta == null)
            {
                CurSanta = Instantiate(VFX_Santa, new Vector3(-20, 55, 270), Quaternion.identity, V2Countent.transform);
            }
            CurSanta.SetActive(false);
        }
        RelivePanel.SetActive(false);
        if (GameDataManager.gameParam.curSenceIndex == 2)
        {
            BGManager.get.InitSea(false);
        }
        else
        {
            BGManager.get.CloseSea();
        }

        RolerContent.transform.localScale = Vector3.one;
        //获取角色初始位置
        RolerContent.transform.position = MapManager.get.InitAndGetBeginPos();
        RolerContent.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        // A character from an earlier run is destroyed before the chosen one is created under
        // RolerContent.
        if (_curRoler)
        {
            Destroy(_curRoler);
            _curRoler = null;
        }

        //实例化角色
        _curRoler = Instantiate(RolerList[GameDataManager.gameParam.curRoler], RolerContent.transform.position, Quaternion.identity, RolerContent.transform);
        _tempRolerMaterial = _curRoler.transform.Find("R").GetComponent<MeshRenderer>().material;
        // _Alpha 0 is fully visible; a fall tweens it toward 1 and a revive tweens it back to 0.
        _tempRolerMaterial.SetFloat("_Alpha", 0);

         //获取角色影子比重和颜色基础值
        Shadow.transform.localScale = new Vector3(ShadowSizeParam[GameDataManager.gameParam.curRoler], ShadowSizeParam[GameDataManager.gameParam.curRoler], ShadowSizeParam[GameDataManager.gameParam.curRoler]);
        // The shadow starts at full base size and peak alpha, and LateUpdate adjusts it from the
        // next frame on.
        _tempShadowColor.a = ShoadowAlpha;
        _tempShadowMaterial.color = _tempShadowColor;

        //获取角色跳跃音效
        _defJumpSound = _curJumpSound = JumpSoundParam[GameDataManager.gameParam.curRoler];
        //播放背景音乐
        _curThemeMusic = ThemeMusicParam[GameDataManager.gameParam.curSenceIndex];
        // The theme playlist for the scene starts at volume 0 when music is off, so it is always
        // playing.
        if (GameDataManager.gameParam.isMusic)
        {
            AudioController.Instance.BGMPlay(_curThemeMusic, 0.5f, 2f, 2);
        }
        else
        {
            AudioController.Instance.BGMPlay(_curThemeMusic, 0f, 0f, 2);
        }

        //场景定位
        MCamera.orthographicSize = 40f;
        // The camera zooms from 40 to 72 and drops from Y 200 to 20 in 2 × JumpSpeed (0.7 s), the
        // same time the character takes to fall.
        MCamera.DOOrthoSize(72f, JumpSpeed * 2);
        MCamera.transform.position = CaramInitPos;
        MCamera.transform.DOMoveY(20, JumpSpeed * 2);

        _tempRolerMaterial.DOFloat(0, "_Alpha", JumpSpeed * 1f);

        //开始实例角色，同时进行相应动作指导
        Vector3 startPos = RolerContent.transform.position;
        // The character starts 300 units above its start cube and drops in 0.7 s. The squash
        // begins at JumpSpeed × 1.95 (0.6825 s), just before touchdown.
        startPos.y += 300f;
        RolerContent.transform.position = startPos;
        _curRoler.transform.DOScaleY(0.8f, 0.15f).SetDelay(JumpSpeed * 1.95f);
        _curRoler.transform.DOScaleX(1.2f, 0.16f).SetDelay(JumpSpeed * 1.95f);
        _curRoler.transform.DOScaleZ(1.2f, 0.16f).SetDelay(JumpSpeed * 1.95f);
        RolerContent.transform.DOMoveY(0, JumpSpeed * 2).OnComplete(
            () =>
            {
                if (GameDataManager.gameParam.isSound)
                {
                    // Characters 28 and 29 play their own landing sounds; the rest use their jump
                    // sound.
                    if (GameDataManager.gameParam.curRoler == 28)
                    {
                        AudioController.Instance.SoundPlay("VFX_Tumei", 0.9f, 1f);
                    }
                    else if(GameDataManager.gameParam.curRoler == 29)
                    {
                        AudioController.Instance.SoundPlay("V3_cat_" + UnityEngine.Random.Range(0, 5), 0.9f, 1f);
                    }else
                    AudioController.Instance.SoundPlay(_curJumpSound, 0.8f, 0.8f);
                }
                // On touchdown the character springs back to normal size and every run flag is
                // reset, with _isStart set last so input opens only now.
                _curRoler.transform.DOScale(RoleSize_Def, 0.19f).SetDelay(0.16f);

                _isDown = false;
                _isFly = false;
                _isRun = false;
                _isStart = true;
                // First game, or a changed joystick type, runs the tutorial; otherwise the start
                // text and cat are hidden and the plain control overlay is shown.
                if (GameDataManager.gameParam.isFirst||GameDataManager.gameParam.isChangedJoystickType)
                {
                    ShowTips_Guid();
                }
                else
                {

                    TipPanel.transform.Find("Start_Text").gameObject.SetActive(false);
                    TipPanel.transform.Find("Tip_Cat").gameObject.SetActive(false);
                    ShowTips_Static();
                }

                // Skill F starts every run in super mode.
                if(get._curSkill_C == "F")
                {
                    super_Begin();
                }
            }
            );
    }
    //掉落直接触发,type=0是首次掉落，type=1是后续掉落
    public void Drop(int type, Vector3 nextP)
    {
        // Stops input and any hop in progress before the fall. Type 0 arcs 60 units up to the
        // given point over 0.84 s. Type 1 drops straight to y = −80 over 2.1 s. Both call Over
        // when they land. Outside scene 2 the character also fades out partway through.
        _isStart = false;
        RolerContent.transform.DOKill();
        switch (type)
        {
            case 0:
                RolerContent.transform.DOJump(nextP, 60, 1, JumpSpeed * 2.4f).OnComplete(Over);
                if (GameDataManager.gameParam.curSenceIndex != 2)
                {
                    _tempRolerMaterial.DOFloat(1f, "_Alpha", JumpSpeed * 1f).SetDelay(JumpSpeed * 1.1f);
                }
                break;

            case 1:
                nextP.y = -80;
                RolerContent.transform.DOJump(nextP, 0, 1, JumpSpeed * 6f).OnComplete(Over);
                if (GameDataManager.gameParam.curSenceIndex != 2)
                {
                    _tempRolerMaterial.DOFloat(1f, "_Alpha", JumpSpeed * 1.5f).SetDelay(JumpSpeed * 1.2f);
                }
                break;
        }
    }

    public void Shake()
    {
        // Short camera rotation shake used when a trap is smashed in super mode.
        MCamera.DOShakeRotation(0.17f, 1.5f, 10, 90, true);
    }

    public void EatSuger(Vector3 P, int count = 1, bool isTrap = false)
    {
        // One burst effect at P, either the trap or the cube version. P is then reused as a local
        // offset for the floating icons.
        Instantiate(isTrap?VFX_Trap: VFX_Suger, P, Quaternion.identity, transform);
        
        // Each counted cube floats its own icon above the character, 45 up and 1.25× larger in
        // super or 30 up otherwise. Icons are staggered 0.16 s apart. For example, with count 3
        // they rise at 0, 0.16 and 0.32 s, and each is destroyed when its 0.4 s rise ends.
        for (int i = 0; i < count; i++)
        {
            P = Vector3.zero;
            GameObject _st = Instantiate(SugerUI_Pref, RolerContent.transform);
            if (_isSuper)
            {
                P.y = 45;
                _st.transform.localScale = _st.transform.localScale * 1.25f;
            }
            else
            {
                P.y = 30;
            }
            _st.transform.localPosition = P;
            _st.GetComponent<MeshRenderer>().material.DOFade(1, "_TintColor", 0.1f).SetDelay(0.16f * i);
            _st.GetComponent<MeshRenderer>().material.DOFade(0, "_TintColor", 0.17f).SetDelay(0.22f + 0.16f * i);
            _st.transform.DOLocalMoveY(P.y + 11, 0.4f).SetDelay(0.16f * i).OnComplete(
                delegate ()
                {
                    Destroy(_st);
                });
        }
        _curSugerCount += count;
    }

    
    /// <summary>
    /// On-screen button entry point; it goes through the same guards and tutorial filter as pointer
    /// and key input.
    /// </summary>
    public void ButtonJump(string RLW)
    {
        JumpTo(RLW);
    }

    public void Click_COVER_PLAY()
    {
        // Works only once the cover is ready (_isStart). The idle character leaps off and down,
        // and the black overlay fades in from 1.05 s. The cover sinks from 0.7 s, switching to
        // state -1 when it starts moving so LateUpdate hides the shadow.
        if (_isStart)
        {
            _defJumpSound = _curJumpSound = JumpSoundParam[GameDataManager.gameParam.curRoler];
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay(_curJumpSound, 0.7f, 1f);
            }
            AudioController.Instance.BGMStop(1f);


            _coverRoler.transform.DOKill();
            Vector3 endP = _coverRoler.transform.position;
            endP.x -= 40f;
            endP.y -= 80f;
            _coverRoler.transform.DOJump(endP, 80f, 1, JumpSpeed * 2.4f);

            BlackCoverPanel.SetActive(true);
            BlackCoverPanel.GetComponent<Image>().DOFade(1, 1).SetDelay(JumpSpeed * 3f);
            _curCover.transform.DOMoveY(-40, 1.5f).SetDelay(JumpSpeed * 2f).OnStart(
                delegate ()
                {
                    _curState = -1;
                }).OnComplete(
                delegate ()
                {
                    Destroy(_coverRoler);
                    _coverRoler = null;
                    Destroy(_curCover);
                    _curCover = null;
                    MCamera.orthographicSize = 72f;
                    MCamera.transform.rotation = Quaternion.Euler(new Vector3(45, 45, 0));
                    GameStart();
                    BlackCoverPanel.GetComponent<Image>().DOFade(0, 0.6f).SetDelay(0.15f).OnComplete(
                        delegate ()
                        {
                            BlackCoverPanel.SetActive(false);
                        });
                }
                );
            GameDataManager.gameParam.isFirstRestart = false;
        }
    }

    public void Restart()
    {
        if (GameDataManager.gameParam.curSenceIndex == 1)
        {
            Snow.transform.localPosition = Vector3.zero;
        }
        // Only asks MapManager to prepare a restart; Snow is re-centred first in scene 1.
        MapManager.get.RestartReady();
    }

    public void ShowCover()
    {
        // Return to the cover from elsewhere, using the shorter delays of a later visit.
        Cover(false);
    }

    public void ShowSelect(bool isCover = true)
    {

        // Opening select clears the new-character flag and saves it.
        GameDataManager.gameParam.hasNew = false;
        GameDataManager.Instance.writeData();
        _curState = 3;
        _isStart = false;
        // From the cover the camera turns to the side view and zooms in over 0.7 s. From anywhere
        // else it jumps there at once and the cover is rebuilt in select mode.
        if (isCover)
        {
            MCamera.DOOrthoSize(36, 0.7f).SetDelay(0.1f);
            MCamera.transform.DORotate(new Vector3(0, 90, 0), 0.7f).SetDelay(0.1f);
        }
        else
        {
            MCamera.transform.DOKill();
            MCamera.orthographicSize = 36f;
            MCamera.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
            Cover(false, true);
        }

    }

    public void CloseSelect()
    {
        // Turns the camera back to the cover view over 1 s. When it arrives the cover becomes
        // playable again, and the idle hop restarts after 1 or 2 s.
        MCamera.DOOrthoSize(72, 1f).SetDelay(0.2f);
        MCamera.transform.DORotate(new Vector3(45, 45, 0), 1f).SetDelay(0.2f).OnComplete(
            () =>
            {
                _curState = 0;
                _isStart = true;
                _coverRoler.transform.DOKill();
                _coverRoler.transform.DOJump(_coverRoler.transform.position, 7, 1, JumpSpeed * 0.3f).SetDelay(UnityEngine.Random.Range(1, 3))
                .SetLoops(-1)
                .OnStepComplete(
                    () =>
                    {
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay(_curJumpSound, 0.6f, 1f);
                        }
                        if (_curState != 0)
                        {
                            _coverRoler.transform.DOKill();
                        }
                    }
                );
            }
            );

    }

    public void ChangeRoler(bool isSP = false, bool isCover = false)
    {
        // Replaces the cover character with the one currently selected, so it must run after
        // curRoler changes.
        if (_coverRoler != null)
        {
            _coverRoler.transform.DOKill();
            Destroy(_coverRoler);
            _coverRoler = null;
        }
        Vector3 tp = _curCover.transform.Find("Roler").transform.position;
        // isCover spawns the character 200 units above its anchor for the drop-in that the caller
        // animates. Otherwise it appears in place with a pop effect, shifted left and smaller for
        // isSP false, centred and larger with an idle hop loop for isSP true.
        if (isCover)
        {
            tp.y += 200f;
        }
        _coverRoler = Instantiate(RolerList[GameDataManager.gameParam.curRoler], tp, Quaternion.identity, _curCover.transform.Find("Roler").transform);
        _coverRoler.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        if (!isCover)
        {
            GameObject _s = Instantiate(VFX_SP, tp, Quaternion.identity, transform);
            if (!isSP)
            {
                tp.y += 5;
                tp.x -= 19;
                _s.transform.localPosition = tp;
                _s.transform.localScale = Vector3.one * 1.25f;
            }
            else
            {
                tp.y += 5;
                _s.transform.localPosition = tp;
                _s.transform.localScale = Vector3.one * 1.5f;

                _coverRoler.transform.DOJump(_coverRoler.transform.position, 7, 1, JumpSpeed * 0.3f).SetDelay(UnityEngine.Random.Range(1, 3))
                .SetLoops(-1)
                .OnStepComplete(
                    () =>
                    {
                        if (GameDataManager.gameParam.isSound)
                        {
                            AudioController.Instance.SoundPlay(_curJumpSound, 0.6f, 1f);
                        }
                        if (_curState != 0)
                        {
                            _coverRoler.transform.DOKill();
                        }
                    }
                );
            }
        }
    }

    public void SelectPlay()
    {
        // Forces the cover state and readiness so the guard in Click_COVER_PLAY passes when
        // starting straight from select.
        _curState = 0;
        _isStart = true;
        Click_COVER_PLAY();
    }

    public void ShowOver()
    {
        // In a matching scene, skill E scales the final distance by (100 + P)%, rounded up. For
        // example, with P = 7 a distance of 101 becomes 108.07 and then 109. Without the skill it
        // is unchanged.
        float addPow = 1f;
        if (get._curSkill_C == "E")
        {
            if (get._curSkill_S == GameDataManager.gameParam.curSenceIndex + 1
                || get._curSkill_S == 99)
            {
                addPow = (100 + get._curSkill_P) * 0.01f;
            }
        }
        GameDataManager.gameParam.curDis = Mathf.CeilToInt(GameDataManager.gameParam.curDis * addPow);
        UIManager.Instance.pushPanel(UIPanelType.OverPanel);
    }

    public void GamePause()
    {
        // Time is slowed to 0.02 rather than stopped; the item tip's fade uses unscaled time so it
        // still plays.
        Time.timeScale = 0.02f;
    }

    public void GameResume()
    {
        Time.timeScale = 1;
    }

    public void GetGift(int GiftType = 0)
    {
        // Drops a gift box of the given type from its starting height to local Y 45 in 0.8 s with
        // a squash on landing. It then shakes, loses its "Cube" child and plays its "EX"
        // particles. The whole box is destroyed 5 s after this call.
        GameDataManager.gameParam.gift_time++;

        GameObject gb = Instantiate(GiftBox_Pref[GiftType], transform);
        gb.transform.DOScaleY(0.8f, 0.15f).SetDelay(0.8f);
        gb.transform.DOScaleX(1.2f, 0.16f).SetDelay(0.8f);
        gb.transform.DOScaleZ(1.2f, 0.16f).SetDelay(0.8f);
        gb.transform.DOLocalMoveY(45, 0.8f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("VFX_GiftBoxDown", 0.6f, 1f);
                }
                gb.transform.DOScale(1f, 0.19f).SetDelay(0.15f);
                gb.transform.DOScale(0.8f, 0.15f).SetDelay(0.7f).OnComplete(
                    () =>
                    {

                    }
                );
                gb.transform.DOScale(1.15f, 0.15f).SetDelay(0.9f);
                gb.transform.DOShakePosition(0.5f, 0.4f, 10, 90, false, true).SetDelay(0.5f).OnComplete(
                    () =>
                    {
                        Destroy(gb.transform.Find("Cube").gameObject);
                        gb.transform.Find("EX").GetComponent<ParticleSystem>().Play();
                    }
                );
            }
            );
        MUtilsox.Instance.DoBeforeTime("gift", 5f,
                    delegate (int a, int b)
                    {
                        Destroy(gb);
                    });
    }

    public string[] GetCurRolerSkill()
    {
        // Loads the selected character's skill into the public skill fields and returns its raw
        // row. An empty scene value becomes -1, which matches no scene, and an empty percent
        // becomes 0.
        string[] targetSkillInfo = RolerSkills[GameDataManager.gameParam.curRoler];
        _curSkill_C = targetSkillInfo[0];
        _curSkill_S = targetSkillInfo[1] == "" ? -1 : int.Parse(targetSkillInfo[1]);
        _curSkill_P = targetSkillInfo[2] == "" ? 0 : int.Parse(targetSkillInfo[2]);
        return targetSkillInfo;
    }

    /// <summary>
    /// Builds the skill description from text keys. Most codes add a scene prefix built from
    /// "Scene_Name_" and the raw scene value (for example Scene_Name_99), and several add the
    /// percent. Code N has text only for characters 2, 4 and 20, and other codes give an empty
    /// string.
    /// </summary>
    public string GetCurRolerSkillStrInfo()
    {
        string temp_S = "";
        string[] targetSkillInfo = GetCurRolerSkill();
        switch (targetSkillInfo[0])
        {
            case "N":
                switch (GameDataManager.gameParam.curRoler)
                {
                    case 2:
                        temp_S += TextDataManager.Instance.TextDict["Tip_Skill_N_1"];
                        break;
                    case 4:
                        temp_S += TextDataManager.Instance.TextDict["Tip_Skill_N_2"];
                        break;
                    case 20:
                        temp_S += TextDataManager.Instance.TextDict["Tip_Skill_N_3"];
                        break;
                }
                break;
            case "A":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS1"];
                temp_S += targetSkillInfo[2] + "%";
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_A"];
                break;
            case "B":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS1"];
                temp_S += targetSkillInfo[2] + "%";
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_B"];
                break;
            case "C":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_C"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS2"];
                temp_S += targetSkillInfo[2] + "%";
                break;
            case "D":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                     + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                     + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_D"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS4"];
                temp_S += targetSkillInfo[2] + "%";
                break;
            case "E":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_E"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS3"];
                temp_S += targetSkillInfo[2] + "%";
                break;
            case "F":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_F"];
                break;
            case "G":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_G"];
                break;
            case "H":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_H"];
                break;
            case "I":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_I"];
                break;
            case "J":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                    + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                    + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_J"];
                break;
            case "K":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_K"];
                temp_S += targetSkillInfo[2] + "%";
                break;
            case "L":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_L"];
                temp_S += targetSkillInfo[2] + "%";
                break;
            case "M":
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_SS5"]
                 + TextDataManager.Instance.TextDict["Scene_Name_" + targetSkillInfo[1]]
                 + TextDataManager.Instance.TextDict["Tip_Skill_SS6"];
                temp_S += TextDataManager.Instance.TextDict["Tip_Skill_M"];
                temp_S += targetSkillInfo[2] + "%";
                break;
        }
        return temp_S;
    }

    public void CheckRolerUnlock()
    {
        // Goes through every character still marked '0'. Code A is unlocked on the spot by
        // rewriting its character in RolerConfig. Codes B, C and D only raise the hasNew flag once
        // their cube count, best distance or ad count reaches the threshold (ads switched off also
        // satisfy D). Codes without a case change nothing. The data is saved every time.
        bool isAddGift = false;
        for (int i = 0; i < RolerUnlockParam.Length; i++)
        {
            isAddGift = false;
            if (GameDataManager.gameParam.RolerConfig[i] == '0')
            {
                switch (get.AllUnlockParam[i][0])
                {
                    case "A":
                        isAddGift = true;
                        string temp_RolerConfig = GameDataManager.gameParam.RolerConfig;
                        temp_RolerConfig = temp_RolerConfig.Remove(i, 1);
                        temp_RolerConfig = temp_RolerConfig.Insert(i, "1");
                        GameDataManager.gameParam.RolerConfig = temp_RolerConfig;
                        break;

                    case "B":
                        if (GameDataManager.gameParam.curSuger >= int.Parse(get.AllUnlockParam[i][1]))
                        {
                            isAddGift = true;
                        }
                        break;

                    case "C":
                        if (GameDataManager.gameParam.maxDis >= int.Parse(get.AllUnlockParam[i][1]))
                        {
                            isAddGift = true;
                        }
                        break;

                    case "D":
                        if (GameDataManager.gameParam.adsTime >= int.Parse(get.AllUnlockParam[i][1]) || GameDataManager.gameParam.isShowAds == false)
                        {
                            isAddGift = true;
                        }
                        break;
                }
            }
            if (isAddGift)
            {
                GameDataManager.gameParam.hasNew = true;
            }
        }

        GameDataManager.Instance.writeData();
    }

    /// <summary>
    /// 如果是第一次吃到方格道具，弹出解说文本
    /// </summary>
    /// <param name="index">方格序号</param>
    public void ShowSPItemTip(int index)
    {
        // index is 1-based into ItemSPConfig and SPItemSPArr; 0 or less is ignored. Each item is
        // explained once, because its flag is set to '1' and saved before the panel is shown.
        print("尝试解说:" + index);
        if (index <= 0)
        {
            return;
        }
        if (GameDataManager.gameParam.ItemSPConfig[index - 1] == '1')
        {
            return;
        }

        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("V3_cat_" + UnityEngine.Random.Range(0, 5));
        }
        //显示解说文本
        //暂停游戏计时
        GamePause();
        string temp_S = GameDataManager.gameParam.ItemSPConfig;
        temp_S = temp_S.Remove(index - 1, 1);
        temp_S = temp_S.Insert(index - 1, "1");
        GameDataManager.gameParam.ItemSPConfig = temp_S;

        GameDataManager.Instance.writeData();


        SPItemPanel.transform.Find("Text").GetComponent<Text>().fontSize = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 40 : 50;
        SPItemPanel.transform.Find("Text").GetComponent<Text>().lineSpacing = MUtilsox.Instance.isLanguageBig5(GameDataManager.gameParam.language) ? 2f : 1.2f;
        SPItemPanel.transform.Find("Icon").GetComponent<Image>().sprite = SPItemSPArr[index - 1];
        SPItemPanel.transform.Find("Text").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Item_SP_" + index];
        SPItemPanel.transform.Find("Close").GetComponent<Text>().text = TextDataManager.Instance.TextDict["Tip_Item_OK"];

        SPItemPanel.transform.GetComponent<CanvasGroup>().alpha = 0f;
        SPItemPanel.SetActive(true);

        SPItemPanel.transform.GetComponent<CanvasGroup>().DOFade(1, 0.6f).SetUpdate(true);
    }

    /// <summary>
    /// 点击按钮，关闭解说文本
    /// </summary>
    public void CloseSPItemTip()
    {
        // Refuses to close until the panel has faded past 0.9, so a tap landing during the 0.6 s
        // fade-in does not dismiss it at once.
        if (SPItemPanel.transform.GetComponent<CanvasGroup>().alpha < 0.9f)
        {
            return;
        }
        SPItemPanel.SetActive(false);
        GameResume();
    }

    public void CheckAchievements()
    {
        // Does nothing unless the game service is running. Each achievement is unlocked once, when
        // its stat threshold is met and its reported progress is still 0.
        if(!GameServerManager.Instance.IsWorking)
        {
            return;
        }
        bool isAddAchi = false;
        if (GameDataManager.gameParam.maxDis >= 50 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_01") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_01");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxDis >= 100 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_02") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_02");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxDis >= 200 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_03") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_03");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxDis >= 500 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_04") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_04");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxDis >= 1000 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_05") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_05");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxSuger >= 100 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_06") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_06");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxSuger >= 500 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_07") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_07");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxSuger >= 1000 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_08") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_08");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxSuger >= 2000 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_09") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_09");
            isAddAchi = true;
        }

        // Counts unlocked characters for the 5, 10 and 15 milestones. The 5 and 15 milestones also
        // ask for a store review once each, with RateTime limiting it to two requests in all.
        int openCount = 0;
        for (int i = 0; i < GameDataManager.gameParam.RolerConfig.Length; i++)
        {
            openCount += GameDataManager.gameParam.RolerConfig[i] == '1' ? 1 : 0;
        }
        if (openCount >= 5 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_10") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_10");
            isAddAchi = true;
            if (GameDataManager.gameParam.RateTime < 1)
            {
                GameDataManager.gameParam.RateTime += 1;
                UM_ReviewController.RequestReview();
            }
        }
        if (openCount >= 10 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_11") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_11");
            isAddAchi = true;
        }
        if (openCount >= 15 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_12") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_12");
            isAddAchi = true;
            if (GameDataManager.gameParam.RateTime < 2)
            {
                GameDataManager.gameParam.RateTime += 1;
                UM_ReviewController.RequestReview();
            }
        }
        if (GameDataManager.gameParam.maxFly >= 50 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_13") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_13");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.maxBig >= 50 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_14") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_14");
            isAddAchi = true;
        }
        if (GameDataManager.gameParam.resetTime >= 100 && GameServerManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_15") == 0)
        {
            GameServerManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_15");
            isAddAchi = true;
        }
        // One notification sound and the new-achievement flag, however many unlocked in this
        // check.
        if (isAddAchi)
        {
            GameDataManager.gameParam.hasNewAchievement = true;
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("Notification_Smooth", 0.6f, 1f);
            }
        }
    }
}
