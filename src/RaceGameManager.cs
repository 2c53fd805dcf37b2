/*
 * Runs the local player's boat in a lane race. Awake sets the lane geometry and creates the helper
 * managers, and InitPlayers spawns one boat per team member, with physics and collision components
 * on each. Every physics step, FixedUpdate glides the boat off screen after the finish, reports
 * coins every 3 seconds, detects the finish line and each answer zone, turns arrow keys or button
 * taps into a target velocity, and eases the real velocity toward it. ToEval freezes the boat for
 * a question, and PlayerEvalSucceed moves it to the next checkpoint and applies a timed,
 * score-based speed boost. State is exposed through the static _instance and public flags.
 */
using Protocol;
using YooAsset;
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using SpineController;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;

public class RaceGameManager : MonoBehaviour
{
    #region 变量

    #region Manager
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static RaceGameManager _instance;
    #endregion

    #region 基础参数
    //屏幕预置 ipad 竖屏16:10
    float screenWidth;//画面宽度
    /// <summary>
    /// Both widths are derived in Awake from screenWidth; itemWidth is the horizontal gap between
    /// spawned boats.
    /// </summary>
    float divWidth; //赛道宽度
    float itemWidth; //item宽度
    #endregion

    #region velocity
    [Header("velocity")]
    public float UpSpeed_Normal;
    public float UpSpeed_Acc;
    public float LeftSpeed_Normal;
    public float UPSpeed_Reduced;
    /// <summary>
    /// Cap on the magnitude of the sideways part of targetVelocity, applied in MoveLeft and
    /// MoveRight.
    /// </summary>
    public float LeftSpeed_AccMax;
    #endregion

    #region UIButton
    [Header("UIButton")]
    public GameObject UIButtonParent2D;
    public GameObject canvas_mask;

    /// <summary>
    /// One-shot requests that FixedUpdate consumes in the same step they are acted on.
    /// </summary>
    bool isLeftDown, isRightDown;
    GameObject uiButton;

    /// <summary>
    /// Each counts how long its pressed flag has been up; at 0.5 s the flag drops, so a press of
    /// the other side must come within that window to count as a double press.
    /// </summary>
    float rightDownTimer;                    //右键按下到另一种状况所需的时间
    float leftDownTimer;                     //左键按下到另一种状况所需的时间
    bool leftdownPressed = false;              //标识左键是否被按下
    bool rightdownPressed = false;             //标识右键是否被按下

    /// <summary>
    /// Last steering direction; MoveForward sets both true and a completed double press clears
    /// both.
    /// </summary>
    public bool isLeft, isRight;
    #endregion

    #region Game
    [Header("Game")]
    public bool gameStart;
    public bool gameStop;
    #endregion

    #region player
    [Header("Player")]
    public StuInfo stuInfo;
    Vector3 playerStartPos;
    public bool PlayerOffline; //本人掉线


    /// <summary>
    /// isReached latches when the finish band is entered; isOverScreen latches when the post-finish
    /// glide comes within 0.01 units of its end.
    /// </summary>
    public bool isReached;
    public bool isOverScreen;
    public bool isPodium;
    /// <summary>
    /// velocity is what actually moves the boat each step; targetVelocity is what it eases toward,
    /// starting at 1.5 units per second straight up.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public Vector3 targetVelocity = Vector3.up * 1.5f;
    public Transform playerParent;
    GameObject playerPrefab;
    public Transform player;
    public PlayerInfo playerInfo_self;

    [HideInInspector]
    public GameObject player_Dizziness;
    [HideInInspector]
    public SkeletonAnimation player_Boat;
    public Rigidbody2D playerRigidbody2D;
    /// <summary>
    /// True during a post-answer boost; it stops paddling animations from replacing the boost loop
    /// and stops the idle reset in FixedUpdate.
    /// </summary>
    bool isEvalAddVelocity;
    /// <summary>
    /// evalIndex counts answered questions and picks the checkpoint and page number;
    /// readyToEvalIndex walks readyToEvalPos so each answer-zone warning fires once.
    /// </summary>
    public int evalIndex;
    int readyToEvalIndex;
    public GameObject whirlPoolPrefab;
    #endregion

    #region Coin
    [Header("Coin")]
    public int coinTotal;
    int addedCoin;
    public int reportCoin;
    float coinReportTimer;

    public GameObject gold0;
    public GameObject gold1;
    public GameObject gold2;
    public GameObject gold3;
    public GameObject gold4;
    public float evalScore;
    #endregion

    #region List
    [SerializeField]
    public List<PlayerInfo> allPlayerInfoList = new List<PlayerInfo>();

    //断线重连使用的字段
    [Header("List")]
    public Sprite[] headDefault;
    /// <summary>
    /// Team roster read in Awake; InitPlayers spawns one boat per entry.
    /// </summary>
    private List<StuInfo> allStuInfo;

    //游戏结束排行eval正确玩家
    public Dictionary<int, PlayerInfo> otherPlayersDic;
    //游戏结束排名机器人
    public Dictionary<int, PlayerInfo> robotPlayersDic;
    #endregion

    #region 页面控制
    public bool showEndTime;
    #endregion

    #endregion

    #region 生命周期
    private void Awake()
    {
        _instance = this;

        // The 30 fps target also feeds the boost speed formula in PlayerEvalSucceed, so changing
        // it changes boost speeds.
        Application.targetFrameRate = 30;
        screenWidth = 20.01f;
        // With screenWidth 20.01, the lane is 13.34 units wide and each of the six slots is about
        // 2.223 units.
        divWidth = screenWidth * 4f / 6f;//一赛道为屏幕比例的4/6
        itemWidth = divWidth / 6;//单个长条距离为一条赛道的1/6：6（最大数量）
        // Creates the observation, IRC and audio manager objects before anything else here runs.
        InitManagers();//先初始化Manager

        otherPlayersDic = new Dictionary<int, PlayerInfo>();
        robotPlayersDic = new Dictionary<int, PlayerInfo>();

        stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
        CommonData.WriteIntoTxt("本人：" + stuInfo.stuId + "," + stuInfo.name);
        allStuInfo = PlayerData_BeforeClassGame.Instance.teamStuInfos();
        CommonData.WriteIntoTxt("成员个数：" + allStuInfo.Count);
    }

    void Start()
    {
        // The prefab arrives asynchronously; whirlPoolPrefab stays null until Completed fires, and
        // PlayerEvalSucceed instantiates it.
        GameConfig.package.LoadAssetAsync<GameObject>("whirlpool").Completed += (handle) =>
        {
            whirlPoolPrefab = handle.AssetObject as GameObject;
        };        
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed timestep, so every per-step amount below
    /// is per physics tick.
    /// </summary>
    void FixedUpdate()
    {
        #region ReachTheEnd

        if (!isOverScreen)
        {
            if (isReached)
            {
                // The glide toward a point 8 units past GameOverPos runs only while the game is
                // started and not stopped, and it keeps the current x.
                if (!gameStop && gameStart)
                {
                    Vector3 endPos = new Vector3(player.localPosition.x, RaceConfigManager.GameOverPos + 8f, -20);
                    // Lerp with a fixed fraction only approaches endPos, and float rounding stalls it
                    // short of it, so the glide ends within a hundredth of a unit.
                    player.localPosition = Vector3.Lerp(player.localPosition, endPos, Time.deltaTime * 0.5f);
                    if ((endPos - player.localPosition).magnitude < 0.01f)
                    {
                        isOverScreen = true;
                    }
                }
            }
        }


        #endregion

        #region 上报金币每3s
        // Coin reporting runs only while racing: started, not stopped, not finished and online.
        if (gameStart && !gameStop && !isReached && !PlayerOffline)
        {
            coinReportTimer += Time.deltaTime;
            // The timer resets to 0 instead of subtracting 3, so any overshoot past 3 s is
            // dropped. Example: coinTotal 17 and reportCoin 12 send 5, and reportCoin becomes 17.
            if (coinReportTimer >= 3)
            {
                coinReportTimer = 0;
                addedCoin = coinTotal - reportCoin;
                reportCoin = coinTotal;

                // The destroyed-coin list is sent whenever it is non-empty; it is not cleared
                // here.
                if (RaceIRCManager.Instance.destroyCoinsName.Count > 0)
                {
                    RaceNetManager.Instance.ReportCoinDestroy(stuInfo.stuId, stuInfo.groupId, RaceIRCManager.Instance.destroyCoinsName);
                }

                if (addedCoin != 0)
                {
                    CommonData.WriteIntoTxt("上报金币：" + addedCoin);
                    RaceNetManager.Instance.ReportCoin(stuInfo.stuId, stuInfo.groupId, addedCoin);
                }
            }

        }
        #endregion

        #region switch by reach point
        // Everything below (finish check, input, animation reset and movement) stops unless the
        // player is actively racing.
        if (!gameStart || gameStop || isReached || PlayerOffline)
        {
            CommonData.WriteIntoTxt("gameStart:" + gameStart + " gameStop: " + gameStop+",isReached:" + isReached + ",PlayerOffline:" + PlayerOffline);            return;
        }

        //到达终点
        if (player.localPosition.y >= RaceConfigManager.GameOverPos && player.localPosition.y <= RaceConfigManager.GameOverPos + 2)
        {
            // The finish counts only while y lies in [GameOverPos, GameOverPos + 2]; reaching it
            // latches isReached, which then routes later steps to the glide at the top.
            CommonData.WriteIntoTxt("主玩家到达终点:" + player.localPosition.y + "," + RaceConfigManager.GameOverPos);
            isReached = true;
            playerInfo_self.isReached = true;
            // The Contains check keeps a rank entry from being added twice; the entry used is
            // GameConfig.stu_id.
            if (!PlayerData_BeforeClassGame.Instance.rankList.Contains(GameConfig.stu_id))
            {
                PlayerData_BeforeClassGame.Instance.rankList.Add(GameConfig.stu_id);//添加到已到达终点的列表
            }
            CommonData.WriteIntoTxt("rankList:" + string.Join(", ", PlayerData_BeforeClassGame.Instance.rankList));

            RaceAudioManager.Instance.StopBoatClip();
            player_Boat.state.SetAnimation(0, "idle", true);
            player_Boat.timeScale = 1f;
            //判断game场景结束
            EventManager.instance.SendEvent(GameEvent.ReachTheEndGameStart);

            // Freezing the body's position lets the glide, which sets localPosition directly, be
            // the only thing moving the boat.
            SetFreeze(true);
            // The player is observed only if the observation start timer has begun, and then with
            // a delay of 6.
            if (RaceObservationManager._instance.isGetStartTimerCount)
            {

                RaceConfigManager.ObservatePlayerDelay = 6;
                CommonData.WriteIntoTxt("ObservatePlayerDelay=6");
                RaceObservationManager._instance.ObservatePlayer();
            }
            return;
        }

        //永久碰撞
        if (RaceColliderManager._instance.isColliding || RaceColliderManager._instance.isEvaling)
        {
            // While a collision or an answer is in progress, input and velocity integration are
            // skipped, so this script does not move the boat.
            CommonData.WriteIntoTxt("gameStart:" + gameStart + " gameStop: " + gameStop + " collider:"+ RaceColliderManager._instance.isColliding + " isEvaling:"+ RaceColliderManager._instance.isEvaling + ",isReached:" + isReached + ",PlayerOffline:" + PlayerOffline);
            return;
        }
        //答题即将开始
        if (readyToEvalIndex < RaceConfigManager.readyToEvalPos.Length)
        {
            // Zones are checked in array order, one at a time, each within a 5-unit band;
            // incrementing first makes the event fire once per zone.
            if (player.localPosition.y >= RaceConfigManager.readyToEvalPos[readyToEvalIndex] && player.localPosition.y <= RaceConfigManager.readyToEvalPos[readyToEvalIndex] + 5)
            {
                readyToEvalIndex++;
                CommonData.WriteIntoTxt("主玩家即将进入答题区:" + player.localPosition);

                EventManager.instance.SendEvent(GameEvent.AboutToEnterAnswerArea, null);
            }
        }
        #endregion

        #region 主控方法
        // Keyboard input sets the same flags the UI buttons set.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            isLeftDown = true;
            leftdownPressed = true;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            isRightDown = true;
            rightdownPressed = true;
        }
        #endregion
        #region 左右键 + 上键
        // Example: left at t=0 and right at t=0.3 s give a forward stroke; right at t=0.6 s finds
        // the left flag already cleared and only steers.
        if (leftdownPressed)
        {
            leftDownTimer += Time.deltaTime;
            if (leftDownTimer >= 0.5f)
            {
                leftDownTimer = 0;
                leftdownPressed = false;
            }
        }
        if (rightdownPressed)
        {
            rightDownTimer += Time.deltaTime;
            if (rightDownTimer >= 0.5f)
            {
                rightDownTimer = 0;
                rightdownPressed = false;
            }
        }
        // A double press overrides single steering and clears every input flag and timer. The
        // first press of the pair has already steered in an earlier step, since its one-shot flag
        // was consumed then.
        if (leftdownPressed && rightdownPressed)
        {
            MoveForward();

            isLeftDown = false;
            isRightDown = false;
            leftdownPressed = false;
            rightdownPressed = false;
            leftDownTimer = 0;
            rightDownTimer = 0;
            isLeft = false;
            isRight = false;
        }
        else if (isLeftDown)
        {
            MoveRight();
            isLeftDown = false;
        }
        else if (isRightDown)
        {
            MoveLeft();
            isRightDown = false;
        }
        #endregion

        // Outside a boost, a finished one-shot paddle animation falls back to a looping idle at
        // normal speed.
        if (!isEvalAddVelocity && player_Boat.state.GetCurrent(0).IsComplete && player_Boat.state.GetCurrent(0).Animation.Name != "idle")
        {
            player_Boat.state.SetAnimation(0, "idle", true);
            player_Boat.timeScale = 1f;
        }

        #region velocity Attenuation
        // Each step closes 4 × deltaTime of the gap, e.g. 8 % when the step is 0.02 s.
        velocity = Vector3.Lerp(velocity, targetVelocity, 4 * Time.deltaTime);
        // Vector3 equality is approximate in Unity, so once velocity has all but converged, the
        // target snaps back to straight up at UpSpeed_Normal, ending any sideways push or forward
        // burst.
        if (velocity == targetVelocity)
        {
            targetVelocity = Vector3.up * UpSpeed_Normal;
        }
        // The transform is moved directly, not through the rigidbody's velocity.
        playerRigidbody2D.transform.localPosition += velocity * Time.deltaTime;

        #endregion

    }
    /// <summary>
    /// Clears the player lists and RaceConfigManager's static state, then unloads assets no longer
    /// referenced.
    /// </summary>
    void OnDestroy()
    {
        CommonData.WriteIntoTxt("RaceGameManager OnDestroy");
        allPlayerInfoList.Clear();
        otherPlayersDic.Clear();
        robotPlayersDic.Clear();
        allStuInfo.Clear();
        RaceConfigManager.OnDestory();

        Resources.UnloadUnusedAssets();
        
    }

    #endregion

    #region Method

    #region GetPlayersIcon
    /// <summary>
    /// Expects the url to contain a '.'; the text from the last dot on decides between a random
    /// default head and a download.
    /// </summary>
    IEnumerator GetPlayersIcon(string url, SpriteRenderer spriteRenderer)
    {
        string suffix = url.Substring(url.LastIndexOf(".", System.StringComparison.Ordinal));
        if (suffix == ".gif")
        {
            CommonData.WriteIntoTxt(url + " 头像gif");
            int ran = UnityEngine.Random.Range(0, headDefault.Length);
            spriteRenderer.sprite = headDefault[ran];
            spriteRenderer.size = Vector2.one;
        }
        else
        {
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();
                if (www.result == UnityWebRequest.Result.Success)
                {
                    Texture2D myTexture = DownloadHandlerTexture.GetContent(www);
                    Sprite tempSprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f));
                    // The existing scale is multiplied so a wider texture shrinks: a
                    // 300-pixel-wide image doubles the scale, and a 1200-pixel one halves it.
                    float sc = 600.0f / myTexture.width;
                    spriteRenderer.sprite = tempSprite;
                    spriteRenderer.size = Vector2.one;
                    spriteRenderer.transform.localScale *= sc;
                }
                else
                {
                    // On failure the sprite is left as it was.
                    CommonData.WriteIntoTxt("头像加载失败");
                }
            }
        }

    }
    #endregion

    #region 初始化
    /// <summary>
    /// Does nothing for an empty or null roster; otherwise spawning waits for the player prefab to
    /// load.
    /// </summary>
    public void InitPlayers()
    {
        if (allStuInfo == null || allStuInfo.Count == 0)
        {
            return;
        }
        GameConfig.package.LoadAssetAsync<GameObject>("RaceItemPlayer").Completed += (handle) =>
        {
            playerPrefab = handle.AssetObject as GameObject;
            // Slot x is itemWidth × (i − 3) + itemWidth / 2, so i = 0 gives −2.5 slots (about
            // −5.56) and i = 5 gives +2.5, six slots centred on 0.
            for (int i = 0; i < allStuInfo.Count; i++)
            {
                //init
                float xPos = (itemWidth * (i - 3) + itemWidth / 2);
                string petUrl = StaticConfig.ResourcesConfCfg.GetData(allStuInfo[i].petInfo.resourceId).Unity_pet_prefabPath;
                int stuidTemp = allStuInfo[i].stuId;
                if (stuidTemp != stuInfo.stuId)//不是本人
                {
                    GameObject go = Instantiate(playerPrefab);
                    go.transform.parent = playerParent;
                    go.name = "player" + i;
                    go.tag = "playerCollision";
                    go.transform.position = new Vector3(xPos, RaceConfigManager.initPlayerPosY, -20);
                    go.transform.rotation = Quaternion.identity;
                    //不支持图文混排
                    RectTransform nameRT = go.transform.Find("title/name").GetComponent<RectTransform>();//256 * 45.61
                    // Names longer than 6 characters keep their first 5 plus "...", so a 7-letter
                    // name shows 5 letters.
                    nameRT.GetComponent<TextMeshPro>().text = allStuInfo[i].name.Length > 6 ? allStuInfo[i].name.Substring(0, 5) + "..." : allStuInfo[i].name;
                    nameRT.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
                    RectTransform titleRT = go.transform.Find("title").GetComponent<RectTransform>();
                    // The title plate is 2 units wider than the fitted name and is shifted left by
                    // half its width to sit centred.
                    titleRT.sizeDelta = new Vector2(2 + nameRT.rect.width, titleRT.sizeDelta.y);
                    titleRT.localPosition = new Vector3(-titleRT.sizeDelta.x / 2, titleRT.localPosition.y, titleRT.localPosition.z);

                    SpriteRenderer icon = go.transform.Find("title/whiteHead/icon").GetComponent<SpriteRenderer>();
                    StartCoroutine(GetPlayersIcon(allStuInfo[i].avtarIcon, icon));
                    StartCoroutine(InitPet(petUrl, go));

                    Rigidbody2D rigi = go.AddComponent<Rigidbody2D>();
                    rigi.mass = 0.5f;
                    rigi.gravityScale = 0;
                    rigi.freezeRotation = true;
                    rigi.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

                    PlayerInfo playerInfo = new PlayerInfo();
                    playerInfo.go = go;
                    playerInfo.player_Boat = go.transform.Find("boat").GetComponent<SkeletonAnimation>();
                    playerInfo.spriteRenderer = icon;
                    playerInfo.nickName = allStuInfo[i].name;
                    playerInfo.isSelf = false;
                    playerInfo.stuId = stuidTemp;
                    playerInfo.isRobot = false;
                    playerInfo.isReached = false;
                    // Robots get a RaceRobotManager and an idle boat; human opponents get a
                    // RaceOtherPlayerCollider, which is also stored in playerInfo.
                    if (allStuInfo[i].isRobert)
                    {
                        playerInfo.isRobot = true;
                        go.name = "robot" + i;
                        RaceRobotManager raceRobots = go.AddComponent<RaceRobotManager>();
                        raceRobots.player_Dizziness = go.transform.Find("Dizziness").gameObject;
                        raceRobots.playerStartPos = go.transform.localPosition;
                        raceRobots.player_Boat = go.transform.Find("boat").GetComponent<SkeletonAnimation>();
                        raceRobots.player_Boat.state.SetAnimation(0, "idle", true);
                        raceRobots.player_Boat.timeScale = 1f;
                        raceRobots.stuId = stuidTemp;
                        raceRobots.level = allStuInfo[i].petInfo.level;

                        robotPlayersDic.Add(stuidTemp, playerInfo);
                    }
                    else
                    {
                        RaceOtherPlayerCollider otherPlayerCollider = go.AddComponent<RaceOtherPlayerCollider>();
                        otherPlayerCollider.player_Dizziness = go.transform.Find("Dizziness").gameObject;
                        otherPlayerCollider.player_Boat = go.transform.Find("boat").GetComponent<SkeletonAnimation>();
                        playerInfo.playerCollider = otherPlayerCollider;

                        otherPlayerCollider.playerStartPos = go.transform.localPosition;
                        otherPlayerCollider.stuId = stuidTemp;
                    }
                    allPlayerInfoList.Add(playerInfo);
                    otherPlayersDic.Add(stuidTemp, playerInfo);
                }
                else
                {
                    // player, player_Boat and playerRigidbody2D are assigned only in this branch,
                    // for the entry whose stuId matches the local student; FixedUpdate uses them
                    // once the game starts.
                    player = Instantiate(playerPrefab).transform;
                    player.parent = playerParent;
                    player.name = "player";
                    player.tag = "Player";
                    player.position = new Vector3(xPos, RaceConfigManager.initPlayerPosY, -20);
                    playerStartPos = player.position;

                    player_Dizziness = player.Find("Dizziness").gameObject;
                    player_Boat = player.Find("boat").GetComponent<SkeletonAnimation>();
                    player_Boat.state.SetAnimation(0, "idle", true);
                    player_Boat.timeScale = 1f;

                    RectTransform nameRT = player.Find("title/name").GetComponent<RectTransform>();//256 * 45.61
                    TextMeshPro nameText = nameRT.GetComponent<TextMeshPro>();
                    nameText.text = allStuInfo[i].name.Length > 6 ? allStuInfo[i].name.Substring(0, 5) + "..." : allStuInfo[i].name;
                    nameText.color = new Color32(0xff, 0x8e, 0x00, 0xff);//#FF8E00FF
                    // A new material instance lets the dilate and outline settings change only the
                    // local player's name and not the shared font material.
                    nameText.fontMaterial = new Material(nameText.font.material);
                    nameText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.5f);
                    nameText.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, 0.6f);
                    nameRT.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
                    RectTransform titleRT = player.Find("title").GetComponent<RectTransform>();
                    titleRT.sizeDelta = new Vector2(2 + nameRT.rect.width, titleRT.sizeDelta.y);
                    titleRT.localPosition = new Vector3(-titleRT.sizeDelta.x / 2, titleRT.localPosition.y, titleRT.localPosition.z);

                    SpriteRenderer icon = player.Find("title/whiteHead/icon").GetComponent<SpriteRenderer>();
                    StartCoroutine(GetPlayersIcon(allStuInfo[i].avtarIcon, icon));
                    player.Find("polygo").gameObject.SetActive(true);
                    StartCoroutine(InitPet(petUrl, player.gameObject));

                    playerRigidbody2D = player.gameObject.AddComponent<Rigidbody2D>();
                    playerRigidbody2D.mass = 0.5f;
                    playerRigidbody2D.gravityScale = 0;
                    playerRigidbody2D.freezeRotation = true;
                    playerRigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                    // The local boat alone gets RaceColliderManager, whose isColliding and
                    // isEvaling flags gate FixedUpdate.
                    player.gameObject.AddComponent<RaceColliderManager>();

                    playerInfo_self = new PlayerInfo();
                    playerInfo_self.go = player.gameObject;
                    playerInfo_self.player_Boat = player_Boat;
                    playerInfo_self.spriteRenderer = icon;
                    playerInfo_self.nickName = allStuInfo[i].name;
                    playerInfo_self.isSelf = true;
                    playerInfo_self.stuId = stuidTemp;
                    playerInfo_self.isRobot = false;
                    playerInfo_self.isReached = false;
                    allPlayerInfoList.Add(playerInfo_self);

                    #region 添加摄像机
                    // The camera manager is created only once the local boat exists.
                    InitCameraManager();
                    #endregion
                }

            }
            foreach (var item in otherPlayersDic)
            {
                CommonData.WriteIntoTxt("InitPlayersComplete,otherPlayer stuid: " + item.Key + " : " + item.Value.nickName);
            }
            CommonData.WriteIntoTxt("机器人个数:" + robotPlayersDic.Count);
            foreach (var item in robotPlayersDic)
            {
                CommonData.WriteIntoTxt("InitPlayersComplete,robot stuid: " + item.Key + " : " + item.Value.nickName);
            }

            // Fired after every boat is created, while the icon and pet coroutines may still be
            // loading.
            EventManager.instance.SendEvent(GameEvent.InitPlayersComplete);
        };
    }

    /// <summary>
    /// Attaches the pet model 2.8 units below the boat and removes its collider and interaction
    /// components. Destroy takes effect at the end of the frame.
    /// </summary>
    IEnumerator InitPet(string petUrl, GameObject parent)
    {
        AssetOperationHandle op = GameConfig.package.LoadAssetAsync<GameObject>(petUrl);
        yield return op;
        GameObject petGo = op.InstantiateSync(parent.transform);
        petGo.transform.localPosition = new Vector3(0, -2.8f, 0);
        petGo.name = "pet";//组装prefab用好几个组件，改个名字有必要

        Destroy(petGo.GetComponent<CapsuleCollider>());
        Destroy(petGo.GetComponent<InteractionController>());
        Destroy(petGo.GetComponent<SkeletonAnimationHandle>());

        if (petGo.transform.childCount > 0)
        {
            // Only the first child is renamed and given the looping idle, on the track numbered by
            // evalIndex.
            petGo.transform.GetChild(0).name = "animation";
            SkeletonAnimation skeletonAnimation = petGo.transform.GetChild(0).GetComponent<SkeletonAnimation>();
            if (skeletonAnimation)
            {
                skeletonAnimation.state.SetAnimation(evalIndex, "idle", true);
            }
        }

    }
    #endregion

    #region InitManagers
    /// <summary>
    /// Each manager is an empty GameObject that carries one component.
    /// </summary>
    void InitCameraManager()
    {
        GameObject CameraManager = new GameObject("CameraManager");
        CameraManager.transform.localPosition = Vector3.zero;
        CameraManager.AddComponent<RaceCameraManager>();
    }
    void InitManagers()
    {
        GameObject observeManager = new GameObject("ObservateManager");
        observeManager.transform.localPosition = Vector3.zero;
        observeManager.AddComponent<RaceObservationManager>();

        GameObject ircManager = new GameObject("IRCManager");
        ircManager.transform.localPosition = Vector3.zero;
        ircManager.AddComponent<RaceIRCManager>();

        GameObject audioManager = new GameObject("AudioManager");
        audioManager.transform.localPosition = Vector3.zero;
        audioManager.AddComponent<RaceAudioManager>();
    }
    void InitUIButton()
    {
        // The buttons set the same flags as the arrow keys and also play the boat sound.
        GameConfig.package.LoadAssetAsync<GameObject>("RaceUIButtons").Completed += (handle) =>
        {
            uiButton = Instantiate(handle.AssetObject as GameObject, UIButtonParent2D.transform);
            uiButton.name = "UIButton";
            uiButton.transform.localPosition = Vector3.zero;

            uiButton.transform.Find("leftButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                RaceAudioManager.Instance.RacePlayAudio("boat");
                isLeftDown = true;
                leftdownPressed = true;
            });
            uiButton.transform.Find("rightButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                RaceAudioManager.Instance.RacePlayAudio("boat");
                isRightDown = true;
                rightdownPressed = true;
            });
        };
    }
    /// <summary>
    /// Does nothing until the buttons prefab has loaded; with no argument it hides them.
    /// </summary>
    public void SetActiveUIButton(bool show = false)
    {
        Debug.Log("隐藏展示UI按钮");
        if (uiButton != null)
            uiButton.SetActive(show);
    }
    #endregion

    #region EvalAction
    /// <summary>
    /// Runs only if the game has not stopped when it begins. It hides the boat, waits 0.5 s in real
    /// time, moves the boat to the next checkpoint, shows it again and applies a score-based boost.
    /// </summary>
    public IEnumerator PlayerEvalSucceed(float score)
    {
        if (gameStop)
        {
            yield break;
        }
        evalIndex++;//question done

        // With the collider off and the boat hidden, nothing collides during the move.
        player.GetComponent<CapsuleCollider2D>().enabled = false;

        RaceAudioManager.Instance.RacePlayAudio("evalSucceed");//赛道疾驰声 队伍呐喊声 赛道疾驰声
        playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        GameObject whirlPool = Instantiate(whirlPoolPrefab, playerParent);
        whirlPool.transform.localPosition = player.localPosition + new Vector3(0, 0, 2);
        player.gameObject.SetActive(false);

        yield return new WaitForSecondsRealtime(0.5f);
        whirlPool.SetActive(false);
        CommonData.WriteIntoTxt("Player evalEndPos index" + evalIndex + " - " + RaceConfigManager.evalEndPos.Length);

        #region 如果没答对倒退到上次出发点附近
        Vector3 endPos;//相对位置
        // After the first correct answer evalIndex is 1, so the boat goes to evalEndPos[0]; past
        // the end of the array it moves 6 units ahead instead.
        if (evalIndex > 0 && evalIndex <= RaceConfigManager.evalEndPos.Length)
        {
            float endPosY = RaceConfigManager.evalEndPos[evalIndex - 1];
            endPos = new Vector3(player.localPosition.x, endPosY, -20);
        }
        else
        {
            endPos = player.localPosition + new Vector3(0, 6, 0);
        }

        #endregion
        //飞到下一点
        float timer = 0; float Duration = 0.5f;
        // The move lasts 0.5 s of scaled time, while the waits around it use real time.
        Vector3 startpos = player.localPosition;
        while (timer < Duration)
        {
            player.localPosition = Vector3.Lerp(startpos, endPos, timer / Duration);
            timer += Time.deltaTime;
            yield return null;
        }
        whirlPool.SetActive(true);
        // A negative time scale plays the whirlpool animation backwards for the reappearance.
        whirlPool.GetComponent<SkeletonAnimation>().state.TimeScale = -1;
        whirlPool.transform.localPosition = player.localPosition + new Vector3(0, -1, 2);

        player.gameObject.SetActive(true);
        player.GetComponent<CapsuleCollider2D>().enabled = true;
        // Clearing isEvaling here lets FixedUpdate resume input and movement.
        RaceColliderManager._instance.isEvaling = false;

        #region 速度加成
        isEvalAddVelocity = true;
        RaceAudioManager.Instance.RacePlayAudio("addVelocity");
        float addOn = 0f;
        // Scores below 70 add nothing; 70–79, 80–89 and 90 and up each take their own bonus.
        if (score >= 70 && score < 80)
        {
            addOn = RaceConfigManager.addVelocityByScore70;
        }
        else if (score >= 80 && score < 90)
        {
            addOn = RaceConfigManager.addVelocityByScore80;
        }
        else if (score >= 90)
        {
            addOn = RaceConfigManager.addVelocityByScore90;
        }
        // Example: if LevelSpeed for the pet's level were 40 with no bonus, 400 / 30 / 0.02 / 100
        // gives about 6.67 units per second.
        float UpSpeedMax = (360 + RaceConfigManager.LevelSpeed[stuInfo.petInfo.level] + addOn) / Application.targetFrameRate
            / 0.02f / 100;//function per sec

        // Forward, accelerated and sideways speeds all take the boost value, and velocity is set
        // at once instead of eased.
        UpSpeed_Normal = UpSpeedMax;
        UpSpeed_Acc = UpSpeedMax;
        LeftSpeed_Normal = UpSpeedMax;
        velocity = Vector3.up * UpSpeed_Normal;
        targetVelocity = Vector3.up * UpSpeed_Normal;

        float timer_boost = 0;
        // Below 80 the first boost loop and the shorter config duration are used; 80 and up use
        // the second loop.
        if (score < 80)
        {
            player_Boat.state.SetAnimation(0, "speed-up-L1-loop", true);
            timer_boost = RaceConfigManager.boostDurationByScore60;
        }
        else
        {
            player_Boat.state.SetAnimation(0, "speed-up-L2-loop", true);
            timer_boost = RaceConfigManager.boostDurationByScore80;
        }
        player_Boat.timeScale = 1f;



        yield return new WaitForSecondsRealtime(0.5f);
        Destroy(whirlPool);


        #region 如果现在缓慢降速，也要等待timer_boost - 0.5f
        // Together with the earlier 0.5 s wait, the boost lasts about timer_boost seconds from
        // when the loop animation starts.
        yield return new WaitForSecondsRealtime(timer_boost - 0.5f);

        RaceAudioManager.Instance.StopAudio("addVelocity");//队伍呐喊声 赛道疾驰声一段时间后
        UpSpeed_Normal = RaceConfigManager.UpSpeed_Normal;
        UpSpeed_Acc = RaceConfigManager.UpSpeed_Acc;
        LeftSpeed_Normal = RaceConfigManager.LeftSpeed_Normal;
        UPSpeed_Reduced = RaceConfigManager.UPSpeed_Reduced;

        isEvalAddVelocity = false;
        // Idle is set as non-looping, and the target drops back to the config speed, which
        // velocity then eases toward.
        player_Boat.state.SetAnimation(0, "idle", false);
        targetVelocity = Vector3.up * UpSpeed_Normal;
        #endregion
        #endregion
    }


    public void ToEval()
    {
        SetFreeze(true);
        VoiceInteractEventData data = new VoiceInteractEventData();
        data.interactType = VoiceInteractType.VoiceInteractType_Answer;
        // The page number is the next question, 1-based: after two answers it is 3.
        data.pageNum = evalIndex + 1;//実質的はqustionindex
        EventManager.instance.SendEvent(GameEvent.EnterAnswerAreaStart, new List<object>() { data });
    }

    #endregion

    #region PlayerAction
    /// <summary>
    /// True freezes both x and y; the default false frees x and keeps y frozen. Assigning
    /// constraints replaces the whole set, so the rotation lock is restored afterwards.
    /// </summary>
    public void SetFreeze(bool FreezePositionAll = false)
    {
        if (FreezePositionAll)
        {
            playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezePosition;
        }
        else
        {
            playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY;
        }
        playerRigidbody2D.freezeRotation = true;
    }
    void MoveLeft()
    {
        isLeft = true;
        isRight = false;

        RaceAudioManager.Instance.PlayBoatClip();
        if (!isEvalAddVelocity)
        {
            player_Boat.state.SetAnimation(0, "left-paddling", false);
            player_Boat.timeScale = 3;
        }
        // Adds LeftSpeed_Normal to the current target x and resets the vertical part. Example:
        // normal 2, max 5 and target x 4 give 6, which is clamped to 5.
        targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.right * (LeftSpeed_Normal + targetVelocity.x);

        if (Math.Abs(targetVelocity.x) > LeftSpeed_AccMax)
        {
            targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.right * LeftSpeed_AccMax;
        }
    }
    void MoveRight()
    {
        isRight = true;
        isLeft = false;

        RaceAudioManager.Instance.PlayBoatClip();
        if (!isEvalAddVelocity)
        {
            player_Boat.state.SetAnimation(0, "right-paddling", false);
            player_Boat.timeScale = 3;
        }
        // Mirrors MoveLeft: subtracts LeftSpeed_Normal from the target x and clamps it at
        // −LeftSpeed_AccMax.
        targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.right * (-LeftSpeed_Normal + targetVelocity.x);

        if (Math.Abs(targetVelocity.x) > LeftSpeed_AccMax)
        {
            targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.left * LeftSpeed_AccMax;
        }
    }    
    void MoveForward()
    {
        isLeft = true;
        isRight = true;

        RaceAudioManager.Instance.PlayBoatClip();
        if (!isEvalAddVelocity)
        {
            player_Boat.state.SetAnimation(0, "paddling", false);
            player_Boat.timeScale = 3;
        }

        // Drops any sideways target for a straight burst at UpSpeed_Acc; FixedUpdate returns it to
        // UpSpeed_Normal once velocity converges.
        targetVelocity = Vector3.up * UpSpeed_Acc;
    }
    #endregion


    #endregion
}
