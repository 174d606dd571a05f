/*
 * Runs the game field. It lays out a 4×4 grid of blocks, decides each round which blocks appear or
 * whether a boss block appears instead, turns touches into raycast hits and ball targets, and
 * advances the level once every live block or the boss is dead. Awake builds the coin and diamond
 * effect pools and pads the ball lists; Start then builds the grid, respawns saved balls and loads
 * tap stats from UserData slot 0. A round flows CheckLevel → UpdateSquare → HideSomeSquare, and
 * CreateNewGame reuses UpdateSquare for a full reset. Large numbers such as HP and damage travel
 * as value and index pairs combined through MathfExpand.
 */
using System.Collections;
using System.Collections.Generic;
using GameBasic;
using GameAnalyticsSDK;
using System;
using UnityEngine;

/// <summary>
/// Scene controller registered as GameMain.worldRoot in Awake; other code reaches the grid, balls
/// and level logic through that reference.
/// </summary>
public class WorldRoot : MonoBehaviour
{
    #region ObJect
    //矩形盒子父物体
    public GameObject _SquarList;
    //球物体父物体
    public GameObject _BallList;
    //大球的父物体
    public GameObject _BigBallList;

    /// <summary>
    /// Single boss block, shown instead of the grid on boss levels and returned by GetLifeSquare
    /// when no grid block is alive.
    /// </summary>
    [Header("Object")]
    public BlockBody m_BossBlock;

    /// <summary>
    /// Parent for the 80 pooled coin effects built in Awake.
    /// </summary>
    public Transform m_GoldEffectObj;
    public BezierBase m_GoldEffectPrefab;
    /// <summary>
    /// Drives the staggered diamond burst from StartDiamondsEffect; its own callback sets it back
    /// to null once the last diamond is launched.
    /// </summary>
    TimedAction m_DaimondsEffectTimeACT = null;
    /// <summary>
    /// Parent for the 20 pooled diamond effects.
    /// </summary>
    public Transform m_DiamondsEffectObj;
    public BezierBase m_DiamondsEffectPrefab;

    #endregion

    #region SquareAttributes

    //矩形盒子对象
    [Header("")]
    public GameObject m_SquareBody;
    /// <summary>
    /// BallSquare child of the loaded block prefab, looked up in Awake.
    /// </summary>
    public BlockParent ballSquare;
    /// <summary>
    /// Largest random shift of a block from its cell centre, set in InitSqure and reused by
    /// UpdateSquare.
    /// </summary>
    float offsetwidthDistance;
    float offsetHeigthDistance;

    /// <summary>
    /// One BlockBody per grid cell, in creation order; the same index is used for
    /// UserData.currentSquareHPList and squareParentCopy.
    /// </summary>
    public List<BlockBody> squareParent = new List<BlockBody>();
    /// <summary>
    /// Position within squareHideList of the block chosen for the tip marker.
    /// </summary>
    private int m_TipsSquareIndex;
    public BlockParent m_TipsSquare;
    /// <summary>
    /// Alias of squareParent used by the hit tracking and query methods.
    /// </summary>
    public List<BlockBody> _squareParent
    {
        get
        {
            return squareParent;
        }
        set
        {
            squareParent = value;
        }
    }

    //矩形盒子的区域分割数量
    float sectionCountY = 4f;
    /// <summary>
    /// 4×4 cells give 16 blocks, which matches the 16-entry HP reset in CheckLevel.
    /// </summary>
    float sectionCountX = 4f;
    //盒子的最大半径
    float squareRadiu = 0.39f;
    //矩形盒子对象的初始化位置列表
    List<Vector3> squareParentCopy = new List<Vector3>();
    /// <summary>
    /// Value and index pair of damage dealt in the current round; restored from UserData on the
    /// first round, or on a boss level that has saved boss HP.
    /// </summary>
    [Header("Current Life Block")]
    //当前门伤害
    private float _currentHitDamage;
    public float _CurrentHitDamage
    {
        get
        {
            return _currentHitDamage;
        }
        set
        {
            _currentHitDamage = value;
        }
    }

    private int _currentHitDamageIndex;
    public int _CurrentHitDamageIndex
    {
        get
        {
            return _currentHitDamageIndex;
        }
        set
        {
            _currentHitDamageIndex = value;
        }
    }

    /// <summary>
    /// Value and index pair holding the summed HP of the blocks shown this round; HideSomeSquare
    /// rebuilds it through MathfExpand.ADD.
    /// </summary>
    private float _lifeSquareTotalHP;
    public float _LifeSquareTotalHP
    {
        get
        {
            return _lifeSquareTotalHP;
        }
        set
        {
            _lifeSquareTotalHP = value;
        }
    }

    private int _lifeSquareTotalHPIndex;
    public int _LifeSquareTotalHPIndex
    {
        get
        {
            return _lifeSquareTotalHPIndex;
        }
        set
        {
            _lifeSquareTotalHPIndex = value;
        }
    }

    #endregion

    #region ClickAttributes

    //当前的点击等级（点击伤害等级）
    [Header("Click Individual")]
    public int _ClickLevel = 1;
    //当前的点击门和点击伤害
    public float _ClickDamage = 1f;
    //当前点击的花费
    public float _ClickCost = 11.45f;
    /// <summary>
    /// Index halves of the tap damage and cost pairs; tap level, damage, cost and these indexes
    /// mirror slot 0 of the UserData ball arrays.
    /// </summary>
    public int _ClickDamageIndex;
    public int _ClickCostIndex;

    #endregion

    #region BallAttributes
    /// <summary>
    /// Indexed by ball ID. Entries stay null until a ball with that ID is spawned, so every loop
    /// over these lists checks for null.
    /// </summary>
    [Header("Current Ball List")]
    //当前拥有的球的列表
    public List<BallBody> _CurrentBallList = new List<BallBody>();
    //当前拥有的大球
    public List<BigBallBody> _CurrentBigBallList = new List<BigBallBody>();
    #endregion

    #region Auto Attack Attributes
    [Space(20)]
    [Header("Auto Attack Obj")]
    public GameObject m_AutoATKObj;
    #endregion

    #region RandomReward
    [Space(20)]
    [Header("RandomRewardBlock")]
    public RandomRewardBlock m_RewardBlock;
    #endregion
    #region  NoADS
    [Space(20)]
    [Header("NoADSBlock")]
    public NoADSBlock m_NoADSBlock;
    #endregion
    #region Get UI
    [Header("Com UIMain")]
    UIMain uimain;
    UserData userdata;
    #endregion

    #region MyRegion
    TimedAction m_TimedAct;
    /// <summary>
    /// True until the first HideSomeSquare call, which then restores the saved block HP instead of
    /// rolling a new layout.
    /// </summary>
    bool m_IsStart = true;
    /// <summary>
    /// Staggered reveal of saved blocks on the first round; sets itself to null when finished.
    /// </summary>
    TimedAction m_IsStartForDelay;
    /// <summary>
    /// Staggered reveal of a freshly rolled layout; sets itself to null when finished.
    /// </summary>
    TimedAction m_ForDelay;

    /// <summary>
    /// Must run before Start, because Start's InitSqure and ball spawns index into the lists filled
    /// here and read uimain and userdata.
    /// </summary>
    private void Awake()
    {
        GameMain.worldRoot = this;
        #region Get UI
        uimain = GameMain.uiMain;
        userdata = UserData.instance;
        #endregion

        #region 获得角色对象
        // Block prefab loaded from Resources; InitSqure clones it once per grid cell.
        m_SquareBody = Resources.Load<GameObject>("Prefabs/SquarePrefabs/SuqareBody");
        ballSquare = m_SquareBody.transform.Find("BallSquare").GetComponent<BlockParent>();
        #endregion
        #region 强制判断内容是否存在
        // References set in the Inspector take priority; the named children are only a fallback.
        if (_SquarList == null)
        {
            _SquarList = transform.Find("SquarList").gameObject;
        }
        if (_BallList == null)
        {
            _BallList = transform.Find("BallList").gameObject;
        }
        if (_BigBallList == null)
        {
            _BigBallList = transform.Find("_BigBallList").gameObject;
        }
        #endregion



        #region 装载物体数量
        // Pads both ball lists with nulls to the table sizes, so a ball ID can serve directly as a
        // list index in InitLateSaveBallBody and the level-up methods.
        for (int i = 0; i < GameResInfo.instance.BallBodyData.Count; i++)
        {
            _CurrentBallList.Add(null);
        }
        for (int i = 0; i < GameResInfo.instance.BigBallBodyData.Count; i++)
        {
            _CurrentBigBallList.Add(null);
        }
        #endregion

        // Ten touch slots are made, but Update handles at most four touches, so only slots 0 to 3
        // are used.
        for (int i = 0; i < 10; i++)
        {
            m_TouchTimer.Add(0f);
            m_InputOrgie.Add(Vector2.zero);
        }

        //初始化金币特效
        for (int j = 0; j < 80; j++)
        {
            // One loop fills both pools. The first 20 passes also make a diamond, so the pools end
            // with 20 diamonds and 80 coins, parked off screen at (0, 20).
            if (j < 20)
            {
                var DiamondsEOBJ = Instantiate(m_DiamondsEffectPrefab, m_DiamondsEffectObj);
                DiamondsEOBJ.transform.position = new Vector2(0, 20);
                m_DiamondsEffectList.Add(DiamondsEOBJ);
            }
            var GoldEOBJ = Instantiate(m_GoldEffectPrefab, m_GoldEffectObj);
            GoldEOBJ.transform.position = new Vector2(0, 20);
            GoldEOBJ.m_Trail.SetActive(false);
            m_GoldEffectList.Add(GoldEOBJ);
        }

        // Centres the boss block's parent on the UI screen centre.
        m_BossBlock.transform.parent.transform.position = (Vector2)uimain._ScreenCenter.position;
    }

    /// <summary>
    /// Coin pool. StartGoldEffectOBJ addresses entries by burst position, so setCount must not
    /// exceed 80.
    /// </summary>
    public List<BezierBase> m_GoldEffectList = new List<BezierBase>();
    public List<BezierBase> m_DiamondsEffectList = new List<BezierBase>();
    /// <summary>
    /// Next coin to launch in a staggered burst; StartGoldEffectOBJ resets it to 0.
    /// </summary>
    int m_GoldEffectIndex = 0;
    /// <summary>
    /// Set by the falling-diamond path so IsGoldEffectDownSous uses DiamondCount and sends the
    /// pieces to the top gold UI; cleared after that send.
    /// </summary>
    bool isDiamondDown;
    int DiamondCount;
    int GoldCount;

    /// <summary>
    /// Runs once per TimedAction tick of a staggered burst and launches coin m_GoldEffectIndex from
    /// startpos to targetpos. With count 5 it launches coins 0 to 4 over five ticks. On the fifth
    /// tick the index is already 4, which equals count−1, so the action field is set to null and
    /// Update stops ticking it.
    /// </summary>
    void IsGoldEffectAct(int count, Vector2 startpos, Vector2 targetpos)
    {
        // The falling-diamond path swaps pooled coins to a diamond sprite at scale 0.3; this
        // restores the coin sprite and its 0.15 scale before reuse.
        if (m_GoldEffectList[m_GoldEffectIndex].m_SR.sprite != m_GoldEffectList[m_GoldEffectIndex].m_StartSprite)
        {
            m_GoldEffectList[m_GoldEffectIndex].m_SR.sprite = m_GoldEffectList[m_GoldEffectIndex].m_StartSprite;
            m_GoldEffectList[m_GoldEffectIndex].m_SR.transform.localScale = new Vector2(0.15f, 0.15f);
        }
        m_GoldEffectList[m_GoldEffectIndex].gameObject.SetActive(true);
        m_GoldEffectList[m_GoldEffectIndex].jumpHeight = UnityEngine.Random.Range(-2, 2f);
        m_GoldEffectList[m_GoldEffectIndex].m_Trail.SetActive(true);
        m_GoldEffectList[m_GoldEffectIndex].InitEmit(startpos, targetpos, null, UnityEngine.Random.Range(0.4f, 0.7f));

        if (m_GoldEffectIndex < count - 1)
        {
            m_GoldEffectIndex++;
        }
        else
        {
            m_GoldEffectTimeACT = null;
        }
    }
    /// <summary>
    /// Works in two modes. With isdown, setCount pieces drop from the top edge under physics and,
    /// after a 2 s counter, fly to a target. Otherwise coins are launched one per tick from
    /// startPos to targetPos. isDiamond only matters together with isdown.
    /// </summary>
    public void StartGoldEffectOBJ(int setCount, Vector2 startPos, Vector2 targetPos, bool isdown = false, bool isDiamond = false)
    {
        if (isdown)
        {
            // Reuses pool entries 0 to setCount−1 directly, so a falling burst takes over any of
            // those coins still in flight from an earlier burst.
            for (int i = 0; i < setCount; i++)
            {
                if (isDiamond)
                {
                    isDiamondDown = true;
                    DiamondCount = setCount;
                    m_GoldEffectList[i].m_SR.sprite = GameController.instance.GetBoosters_Shop_Setting_Sprite( "Shop_2");
                    m_GoldEffectList[i].m_SR.transform.localScale = new Vector2(0.3f,0.3f);
                }
                else
                {
                    GoldCount = setCount;
                    if (m_GoldEffectList[i].m_SR.sprite != m_GoldEffectList[i].m_StartSprite)
                    {
                        m_GoldEffectList[i].m_SR.sprite = m_GoldEffectList[i].m_StartSprite;
                        m_GoldEffectList[i].m_SR.transform.localScale = new Vector2(0.15f, 0.15f);
                    }
                }
                // Random x between the top-left and top-right UI corners, at the top edge's
                // height; gravity, varied per piece, pulls them down.
                float posx = UnityEngine.Random.Range(uimain.pointUL.transform.position.x, uimain.pointUR.transform.position.x);
                m_GoldEffectList[i].transform.position = new Vector2(posx, uimain.pointUL.transform.position.y);
                m_GoldEffectList[i]._Rig2D.gravityScale = UnityEngine.Random.Range(0.5f, 1.5f);
                m_GoldEffectList[i]._Rig2D.simulated = true;
                m_GoldEffectList[i].m_Trail.SetActive(false);
            }
            // Update watches this counter and calls IsGoldEffectDownSous once it reaches its 2 s
            // target.
            m_GoldEffectTime.SetTarget(2f);
            m_GoldEffectTime.Start();
        }
        else
        {

            // Starts again from coin 0 and replaces any burst action already running.
            m_GoldEffectIndex = 0;
            m_GoldEffectTimeACT = new TimedAction(() => { IsGoldEffectAct(setCount, startPos, targetPos); }, 0f, 0.1f);
        }


    }

    /// <summary>
    /// Second stage of the falling burst. It turns the trails on and sends each dropped piece from
    /// where physics left it to TargetPos, or to the top gold UI when the pieces are diamonds.
    /// Update passes the assets image position as TargetPos.
    /// </summary>
    private void IsGoldEffectDownSous(Vector2 TargetPos)
    {
        // The count comes from the most recent StartGoldEffectOBJ call of the matching kind.
        for (int i = 0; i < (!isDiamondDown ? GoldCount : DiamondCount); i++)
        {
            m_GoldEffectList[i].m_Trail.SetActive(true);
            m_GoldEffectList[i].jumpHeight = UnityEngine.Random.Range(-2, 2f);
            m_GoldEffectList[i].MoveSpeed = UnityEngine.Random.Range(1, 3f);
            m_GoldEffectList[i].InitEmit(m_GoldEffectList[i].transform.position, !isDiamondDown ? TargetPos : (Vector2)uimain.m_TopGameGold.transform.position, null, UnityEngine.Random.Range(0.5f, 1.5f));
        }
        isDiamondDown = false;
        m_GoldEffectTime.SetTarget(0);
        m_GoldEffectTime.Start();
    }

    TimedAction m_GoldEffectTimeACT;
    TimeCounter m_GoldEffectTime = new TimeCounter();
    /// <summary>
    /// Same staggered launch as the coin burst, but from the 20-entry diamond pool. Index is a
    /// local captured by the lambda, so each call counts from 0 on its own; setCount must not
    /// exceed 20.
    /// </summary>
    public void StartDiamondsEffect(int setCount,Vector2 startPos,Vector2 targetPos)
    {
        int Index = 0;
        m_DaimondsEffectTimeACT=new TimedAction(()=> {
            m_DiamondsEffectList[Index].gameObject.SetActive(true);
            m_DiamondsEffectList[Index].jumpHeight = UnityEngine.Random.Range(-2, 2f);
            m_DiamondsEffectList[Index].InitEmit(startPos, targetPos, null, UnityEngine.Random.Range(0.4f, 0.7f));
            if (Index<setCount-1)
            {
                Index++;
            }
            else
            {
                m_DaimondsEffectTimeACT = null;
            }
        },0f,0.1f);
    }

    /// <summary>
    /// /检查是否通关
    /// </summary>
    /// 
    public void CheckLevel()
    {
        // A round is cleared when the boss is dead on a boss level, or when no grid block is alive
        // otherwise; only then does the level advance.
        if ((userdata.m_IsBossLevel && m_BossBlock._IsDie) || (!userdata.m_IsBossLevel && !HaveLifeSquare()))// 所有矩形都已经死亡，重新开始新的一轮
        {
            if (m_RewardBlock.m_IsUser)
            {
                m_RewardBlock.CloseRewardBlock();
            }
            // Leaving a boss level sets the next boss level. From level 1 the next boss is at
            // level 5; from any other level L it is at L+5, so a boss at level 10 leads to the
            // next one at 15.
            if (userdata.m_IsBossLevel)
            {
                userdata.m_IsBossLevel = false;
                userdata.m_BossLevel = userdata.level == 1 ? userdata.level + 4 : userdata.level + 5;
            }
            // Saved boss HP is cleared so the next boss level computes fresh HP in HideSomeSquare.
            if (userdata.m_BossHP > 0 || userdata.m_BossHPIndex > 0)
            {
                userdata.m_BossHP = 0;
                userdata.m_BossHPIndex = 0;
            }

            // The progress event reports the level just finished; levelTime is then reset for the
            // next level.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level_" + userdata.level, "Prestige_" + GetPrestigeCount(), userdata.levelTime);
            userdata.levelTime = 0;
            userdata.level = userdata.level + 1;
            Umeng.GA.FinishLevel("Level_" + userdata.GetPrestigeCount() + "_" + (userdata.level - 1));
            // Combined user level is (prestige count + 1) × 1000 + level; for example, prestige 2
            // and level 7 give 3007.
            int grage =(userdata.GetPrestigeCount() + 1) * 1000 + userdata.level;
            Umeng.GA.SetUserLevel(grage);

            if (userdata.level >= 20)
            {
                GameMain.uiMain.GetBallPanel().ChekSupplyUnLock();
            }
            if (userdata.level == 46 || userdata.level == 56 || userdata.level == 66)
            {
                if (!userdata.m_IsSubscription)
                {
                    GameMain.uiMain.m_SubscriptionPanel.gameObject.SetActive(true);
                    UnityADSClass.m_Instance.CloseBanner();
                    GameController.instance.GADesignEvent("click_subscription_icon : " + GameMain.instance.GetLevelInterval(userdata.level), userdata.gameTime);
                }
            }

            GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();

            // Block HP grows 1.5× per level after the first. The index is derived from the scaled
            // value before AsFloat rewrites the value, so these three lines must keep their order.
            if (userdata.level > 1)
            {
                UserData.instance.currentSquareHP = userdata.currentSquareHP * 1.5f;
                UserData.instance.currentSquareHPIndex = MathfExpand.GetIndex(UserData.instance.currentSquareHP, userdata.currentSquareHPIndex);
                UserData.instance.currentSquareHP = MathfExpand.AsFloat(UserData.instance.currentSquareHP);
            }

            // All 16 grid slots get the new HP, so any block shown in the next round starts at
            // full HP.
            for (int i = 0; i < 16; i++)
            {
                UserData.instance.currentSquareHPList[i] = UserData.instance.currentSquareHP;
                UserData.instance.currentSquareHPIndexList[i] = UserData.instance.currentSquareHPIndex;
            }

            uimain.UpdateLevelSliderInfo();
            uimain.UpdateTopPanelInfo();
            // Lays out and fills the next round, reading the m_IsBossLevel and level values set
            // above.
            UpdateSquare();
            if (userdata.level > 5)
            {
                UnityADSClass.m_Instance.MessageToAndroid("unlockOverLevel", string.Empty);
            }
            UnityADSClass.m_Instance.ToAndroidMessage("{\"type\":\"level\",\"level\":\"" + userdata.level + "\"}");
        }
        else
        {
            // Round not cleared: any block still flagged alive whose body has been deactivated is
            // marked dead, keeping _IsDie in step with what is shown for the next HaveLifeSquare
            // check.
            if (_squareParent.Count > 0)
            {
                for (int i = 0; i < _squareParent.Count; i++)
                {
                    if (!_squareParent[i]._IsDie)
                    {
                        if (_squareParent[i].m_BlockBody.gameObject.activeSelf != true)
                        {
                            _squareParent[i]._IsDie = true;
                        }
                    }
                }
            }


        }

        uimain.CheckmPrestigeTips();

        //判断是否可以评论
        if ((userdata.EvaluateBoolIndex <=2) && !userdata.InGetEvaluat && GameMain.uiMain != null)
        {
            if (GameMain.instance.EvaluateBool(userdata.EvaluateBoolIndex))
            {
                GameMain.uiMain._EvaluatePanel.gameObject.SetActive(true);
                userdata.EvaluateBoolIndex += 1;
                GameController.instance.GADesignEvent("evaluate_open : " + GameMain.instance.GetLevelInterval(userdata.level), -1);
            }

        }
    }

    /// <summary>
    /// Counts the false entries in unlockBigBall, which are the same entries
    /// InitLateSaveBigBallBody spawns big balls for.
    /// </summary>
    int GetPrestigeCount()
    {
        int prestigeCount = 0;
        for (int i = 0; i < userdata.unlockBigBall.Count; i++)
        {
            if (userdata.unlockBigBall[i] == false)
            {
                prestigeCount++;
            }
        }

        return prestigeCount;
    }

    #endregion

    /// <summary>
    /// Builds the grid before the balls, then loads tap stats from slot 0 of the saved ball arrays,
    /// which is the tap entry (see BallLevelUp).
    /// </summary>
    private void Start()
    {
        #region 正在玩的游戏装载
        InitSqure();
        InitLateSaveBallBody();
        InitLateSaveBigBallBody();
        #endregion
        _ClickLevel = userdata.currentBallLevel[0];
        _ClickDamage = userdata.currentBallDamage[0];
        _ClickDamageIndex = userdata.currentBallDamageIndex[0];
        _ClickCost = userdata.currentBallCost[0];
        _ClickCostIndex = userdata.currentBallCostIndex[0];
    }

    private void Update()
    {
        #region 动作更新
        // Each staggered action is ticked only while its field is set; the actions set their own
        // fields to null when finished.
        if (m_TimedAct != null)
        {
            m_TimedAct.Update();
        }
        if (m_ForDelay != null)
        {
            m_ForDelay.Update();
        }
        if (m_IsStartForDelay != null)
        {
            m_IsStartForDelay.Update();
        }
        if (m_GoldEffectTimeACT != null)
        {
            m_GoldEffectTimeACT.Update();
        }
        if (m_DaimondsEffectTimeACT!=null)
        {
            m_DaimondsEffectTimeACT.Update();
        }
        #endregion
        m_ForTimer += Time.deltaTime;

        #region ClickInputSquare
        // Only one to four simultaneous touches are handled; with five or more, touches are
        // ignored for that frame.
        if (Input.touchCount > 0 && Input.touchCount < 5)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                // Holding a touch hits again every 0.1 s at the position where the touch began,
                // not where the finger is now.
                if (touch.phase == TouchPhase.Began)
                {
                    m_InputOrgie[i] = Input.GetTouch(i).position;
                    HitClick(m_InputOrgie[i], i, true);
                }
                m_TouchTimer[i] += Time.deltaTime;
                if (m_TouchTimer[i] >= 0.1f)
                {
                    HitClick(m_InputOrgie[i], i, false);
                    m_TouchTimer[i] = 0f;
                }
                // On release the slot is cleared, the newest tracked block is dropped and every
                // ball loses its target.
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    m_TouchTimer[i] = 0f;
                    m_InputOrgie[i] = Vector2.zero;
                    if (m_BlockBoayLinke.First != null)
                        m_BlockBoayLinke.RemoveFirst();
                    for (int j = 0; j < _CurrentBallList.Count; j++)
                    {
                        if (_CurrentBallList[j] != null)
                            _CurrentBallList[j].m_TarGet = null;
                    }

                }
            }
        }
        #endregion

        #region 动态更新

        // The counter advances only until it reaches its target; from then on the falling burst is
        // sent on each frame that the counter still reports a reached target.
        if (m_GoldEffectTime.HasTarget() && !m_GoldEffectTime.ReachTarget())
        {
            m_GoldEffectTime.Update();
        }
        if (m_GoldEffectTime.HasTarget() && m_GoldEffectTime.ReachTarget())
        {
            IsGoldEffectDownSous(uimain._AssetsImage.transform.position);
        }
        #endregion
    }
    #region ClickAction
    /// <summary>
    /// Hold time and start position for each touch, indexed by touch index.
    /// </summary>
    List<float> m_TouchTimer = new List<float>();
    List<Vector2> m_InputOrgie = new List<Vector2>();
    
    List<BlockBody> m_BlockBodyList = new List<BlockBody>();
    /// <summary>
    /// Touched blocks, newest at the front. Balls aim at the oldest (Last), which is removed once
    /// its HP reaches 0.
    /// </summary>
    LinkedList<BlockBody> m_BlockBoayLinke = new LinkedList<BlockBody>();
    Ray ray;
    RaycastHit2D hit;
    Vector2 _InputOrgie;
    float m_ForTimer = 0;
    int IE_ForI;
    int IET_ForI;
    /// <summary>
    /// Casts from the camera through the screen point, against a fixed layer mask with distance 1.
    /// A BlockBody hit always takes tap damage; other hits are checked for the reward and no-ads
    /// objects, but only on touch down.
    /// </summary>
    private void HitClick(Vector3 touchPos, int touchID, bool touchDown = false)
    {
        ray = Camera.main.ScreenPointToRay(touchPos);
        hit = Physics2D.Raycast(ray.origin, ray.direction, 1, 21504);
        //可点击屏幕查看
        if (hit.collider != null)
        {
            if (hit.transform.GetComponent<BlockBody>() != null)
            {
                var Block = hit.transform.GetComponent<BlockBody>();
                Block.m_IsClickHit = true;

                if (touchDown)
                {
                    // Only a new touch adds a block, so holding a touch does not fill the list
                    // with repeats.
                    m_BlockBoayLinke.AddFirst(Block);
                }
                if (m_BlockBoayLinke.Last != null)
                {
                    for (int i = 0; i < _CurrentBallList.Count; i++)
                    {
                        if (_CurrentBallList[i] != null && m_BlockBoayLinke.Last != null)
                        {
                            _CurrentBallList[i].TargetShoot(m_BlockBoayLinke.Last.Value.transform.position);
                            // Checked inside the loop: after a removal the next ball aims at the
                            // new Last, and once the list is empty the null check skips the
                            // remaining balls.
                            if (m_BlockBoayLinke.Last != null && m_BlockBoayLinke.Last.Value._CurrentHP == 0)
                            {
                                m_BlockBoayLinke.RemoveLast();
                            }
                        }

                    }
                }

                // Tap damage is slot 0 of the saved ball damage arrays, passed as a value and
                // index pair.
                float damage = userdata.currentBallDamage[0];
                int index = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[0]);
                Block.HitCast(damage, index);
            }
            else
            {
                //use Event
                if (touchDown)
                {
                    // The reward object's collider sits on a child, so its component is looked up
                    // on the parent; the no-ads object has its component on the hit transform
                    // itself.
                    if (hit.transform.parent.GetComponent<RandomRewardBlock>() != null)
                    {
                        var Block = hit.transform.parent.GetComponent<RandomRewardBlock>();
                        Block.BeClicked();
                    }
                    if (hit.transform.GetComponent <NoADSBlock> ()!= null)
                    {
                        var Block = hit.transform.GetComponent<NoADSBlock>();
                        Block.CloseBlock();
                        GameMain.uiMain.m_NoADSPanel.Open();
                        GameController.instance.GADesignEvent("noADSball_click",-1);
                    }
                }
            }



        }
    }
    #endregion
    #region MyRegion

    /// <summary>
    /// Respawns saved balls: every ID above 0 whose unlockBall entry is false gets a ball. ID 0 is
    /// the tap slot and never spawns, and with one entry or none there is nothing to spawn.
    /// </summary>
    private void InitLateSaveBallBody()
    {
        if (userdata.unlockBall.Count <= 1)
        {
            return;
        }
        for (int ballindex = 0; ballindex < userdata.unlockBall.Count; ballindex++)
        {
            if (ballindex != 0 && userdata.unlockBall[ballindex] == false)
            {

                var _InitBallBody = Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                _InitBallBody.transform.parent = _BallList.transform;
                _InitBallBody._Sprite.sprite = GameController.instance.GetBall_Prestige_Sprite("RocketBall_" + ballindex);

                // The ID links the ball to its table row and saved stats; UpdateBallInfo runs only
                // after the ID and force are set.
                _InitBallBody._BallID = ballindex;
                //设置球物理方面参数
                _InitBallBody._Force = GameResInfo.instance.BallBodyData[ballindex].speed;
                _InitBallBody.UpdateBallInfo();
                // Stored at its ID, filling a null slot made in Awake.
                _CurrentBallList[ballindex] = _InitBallBody;

            }
        }
        Debug.Log("InitLateSaveBallBody");
    }

    /// <summary>
    /// Same respawn for big balls, but ID 0 is not skipped: every false entry in unlockBigBall
    /// spawns one.
    /// </summary>
    private void InitLateSaveBigBallBody()
    {
        for (int ballindex = 0; ballindex < userdata.unlockBigBall.Count; ballindex++)
        {
            if (userdata.unlockBigBall[ballindex] == false)
            {
                var _InitBallBody = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
                _InitBallBody.transform.parent = _BigBallList.transform;
                _InitBallBody._Sprite.sprite = GameController.instance.GetBall_Prestige_Sprite("BigRocket_" + ballindex);

                _InitBallBody._BallID = ballindex;
                //设置球物理方面参数
                _InitBallBody._Force = GameResInfo.instance.BigBallBodyData[ballindex].speed;
                _InitBallBody.UpdateBigBallInfo();
                _CurrentBigBallList[ballindex] = _InitBallBody;

            }
        }
        Debug.Log("InitLateSaveBigBallBody");
    }
    #endregion
    /// <summary>
    /// Builds the 16 blocks. The play area between the four UI corner points is split into 4×4
    /// cells, and each block is placed at its cell centre plus a random shift; the unshifted centre
    /// is kept in squareParentCopy for UpdateSquare. Example: a width of 8 gives 2-wide cells and a
    /// largest shift of 2/2 − 0.39 = 0.61, with the random shift between 0.305 and 0.61.
    /// </summary>
    public void InitSqure()
    {
        // Replaces any earlier list, so grid indexes start from 0.
        squareParent = new List<BlockBody>();
        var pointDL = (Vector2)uimain.pointDL.transform.position;
        var pointUL = (Vector2)uimain.pointUL.transform.position;
        var pointUR = (Vector2)uimain.pointUR.transform.position;
        var pointDR = (Vector2)uimain.pointDR.transform.position;
        //重新设定长度
        float width = Vector2.Distance(pointDL, pointDR);
        float height = Vector2.Distance(pointUR, pointDR);
        float width_sectionCount = width / sectionCountX;
        float height_segionCount = height / sectionCountY;

        offsetwidthDistance = width_sectionCount / 2 - squareRadiu;
        offsetHeigthDistance = height_segionCount / 2 - squareRadiu;

        for (var currentheightIndex = 0; currentheightIndex < sectionCountY; currentheightIndex++)
        {
            for (var currentwidthIndex = 0; currentwidthIndex < sectionCountX; currentwidthIndex++)
            {
                float x = pointDL.x + width_sectionCount * currentheightIndex;
                float y = pointDR.y + height_segionCount * currentwidthIndex;
                //计算偏移量
                float offsetWidth = UnityEngine.Random.Range(offsetwidthDistance / 2, offsetwidthDistance);
                float offsetHeigth = UnityEngine.Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);
                //随机位置
                Vector2 randowPos = new Vector2(UnityEngine.Random.Range(0, uimain._CenterPanelBody.rect.width), UnityEngine.Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
                //方向向量
                Vector2 WolrdPos = Camera.main.ScreenToWorldPoint(randowPos);
                // The shift direction points from the world origin toward a random screen point
                // inside the centre panel, above the bottom panel, so blocks spread in random
                // directions.
                var directd = WolrdPos - Vector2.zero;
                //x/y轴方向的偏移量
                var offsetxD = directd.normalized * offsetWidth;
                var offsetyD = directd.normalized * offsetHeigth;

                //创建起始框位置
                GameObject squareObject = Instantiate(m_SquareBody, _SquarList.transform);
                var SquareParent = squareObject.transform.Find("BallSquare").GetComponent<BlockBody>();
                // z is 1. Both shifts are scaled copies of one direction, so x and y move by
                // different lengths along the same heading.
                squareObject.transform.position = new Vector3(((x + width_sectionCount / 2) + offsetxD.x), ((y + height_segionCount / 2) + offsetyD.y), 1);
                // Blocks start hidden and become visible only through HideSomeSquare's staggered
                // reveal.
                SquareParent.m_BlockBody.gameObject.SetActive(false);
                squareParent.Add(SquareParent);

                Vector3 orginPos = new Vector3((x + width_sectionCount / 2), (y + height_segionCount / 2), 1);
                squareParentCopy.Add(orginPos);
            }
        }
        // Random.Range with ints excludes the upper bound, so 0 to 3 blocks are hidden; levels up
        // to 10 override this count.
        HideSomeSquare(UnityEngine.Random.Range(0, 4));
    }

    System.Random r = new System.Random();
    object[] massage = new object[2];
    /// <summary>
    /// Fisher–Yates shuffle in place, using the shared System.Random r.
    /// </summary>
    public void Shuffle<T>(IList<T> deck)
    {
        for (var i = deck.Count - 1; i > 0; i--)
        {
            var j = r.Next(i + 1);
            var temp = deck[i];
            deck[i] = deck[j];
            deck[j] = temp;
        }
    }

    List<int> squareHideList = new List<int>();
    List<int> ramdomList = new List<int>();
    /// <summary>
    /// Sets up one round. Levels up to 10 hide 16 − 1.5 × level blocks, truncated: level 1 hides 14
    /// and shows 2, level 4 hides 10, and level 10 hides 1. Below m_BossLevel it restores the saved
    /// layout on the first call or rolls a new one; at or above m_BossLevel it switches to a boss
    /// round. It resets the round's damage and HP totals first and leaves m_IsStart false.
    /// </summary>
    public void HideSomeSquare(int hideCount = 3)
    {
        if (userdata.level <= 10)
        {
            hideCount = (int)(16 - userdata.level * 1.5f);
        }
        squareHideList = new List<int>();
        ramdomList = new List<int>();
        _CurrentHitDamage = 0;
        _CurrentHitDamageIndex = 0;
        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;
        // No saved HP, or the tips flow has been taken: skip the restore and roll a fresh layout.
        if (userdata.currentSquareHPList.Count == 0 || userdata.adoptTips)
        {
            m_IsStart = false;
        }
        // Every block starts dead; only the blocks revealed below are set alive again.
        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i]._IsDie = true;
        }
        if (userdata.level < userdata.m_BossLevel)
        {
            if (m_IsStart)
            {
                //第一次游戏进入，用来保存矩形状态
                _CurrentHitDamage = userdata._CurrentHitDamage;
                _CurrentHitDamageIndex = userdata._CurrentHitDamageIndex;
                _lifeSquareTotalHP = userdata._SquareTotalHP;
                _lifeSquareTotalHPIndex = userdata._SquareTotalHPIndex;
                //添加延迟
                m_IsStartForDelay = new TimedAction(() =>
                {
                    if (IE_ForI<userdata.currentSquareHPList.Count )
                    {
                        if (userdata.currentSquareHPList[IE_ForI]>=1 && squareParent[IE_ForI]!=null)
                        {
                            squareParent[IE_ForI].m_SpriteRenderer.transform.localScale = Vector3.zero;
                            squareParent[IE_ForI].m_BlockBody.gameObject.SetActive(true);
                            squareParent[IE_ForI].ReSetAtb();

                            squareParent[IE_ForI]._IsDie = false;
                            squareParent[IE_ForI]._CurrentHP = userdata.currentSquareHPList[IE_ForI];
                            squareParent[IE_ForI]._CurrentHPIndex = userdata.currentSquareHPIndexList[IE_ForI];
                        }
                        IE_ForI++;
                    }
                    else
                    {
                        IE_ForI = 0;
                        m_IsStartForDelay = null;
                    }
                }, 0f, 0.05f);
            }
            else
            {
                // squareHideList starts with every index and, despite its name, ends holding the
                // indexes to show. Random picks are removed until hideCount distinct ones are
                // gone; repeated picks are simply retried.
                for (int i = 0; i < squareParent.Count; i++)
                {
                    squareHideList.Add(i);
                }
                for (int hideCounter = 0; hideCounter < hideCount;)
                {
                    int indexHide = UnityEngine.Random.Range(0, squareParent.Count);
                    if (squareHideList.Contains(indexHide))
                    {
                        squareHideList.Remove(indexHide);
                        hideCounter++;
                    }
                }
                Shuffle(squareHideList);

                //添加延迟
                m_ForDelay = new TimedAction(() =>
                {
                    if (IET_ForI<squareHideList.Count)
                    {
                        squareParent[squareHideList[IET_ForI]].m_SpriteRenderer.transform.localScale = Vector3.zero;
                        squareParent[squareHideList[IET_ForI]].m_BlockBody.gameObject.SetActive(true);
                        squareParent[squareHideList[IET_ForI]].m_BlockBody._IsDie = false;
                        IET_ForI++;
                    }
                    else
                    {
                        IET_ForI = 0;
                        m_ForDelay = null;
                    }
                }, 0f, 0.05f);
                // Runs at once, before the delayed reveal: each shown block is reset and its HP is
                // added to the round's total.
                for (int i = 0; i < squareHideList.Count; i++)
                {
                    squareParent[squareHideList[i]].ReSetAtb();
                    _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, squareParent[squareHideList[i]]._CurrentHP, squareParent[squareHideList[i]]._CurrentHPIndex);
                    _lifeSquareTotalHPIndex= MathfExpand.ADDIndex;
                }
                // The tip marker targets one of the shown blocks.
                if (userdata.adoptTipsIndex == 0)
                {
                    m_TipsSquareIndex = UnityEngine.Random.Range(0, squareHideList.Count - 1);
                    squareParent[squareHideList[m_TipsSquareIndex]].m_IsTipsSquaer = true;
                    m_TipsSquare = squareParent[squareHideList[m_TipsSquareIndex]];
                    uimain.m_Tips.StartTips(m_TipsSquare.transform.position);
                }
            }
        }
        else
        {
            // Boss round: a hidden selection of grid blocks is still reset and summed, only to
            // size the boss HP.
            userdata.m_IsBossLevel = true;
            for (int i = 0; i < squareParent.Count; i++)
            {
                squareHideList.Add(i);
            }
            for (int hideCounter = 0; hideCounter < hideCount;)
            {
                int indexHide = UnityEngine.Random.Range(0, squareParent.Count);
                if (squareHideList.Contains(indexHide))
                {
                    squareHideList.Remove(indexHide);
                    hideCounter++;
                }
            }

            for (int i = 0; i < squareHideList.Count; i++)
            {
                squareParent[squareHideList[i]].ReSetAtb();
                _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, squareParent[squareHideList[i]]._CurrentHP, squareParent[squareHideList[i]]._CurrentHPIndex);
                _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
            }

            // Without saved boss HP, the boss gets the summed total; otherwise the saved damage
            // dealt is restored and the saved boss HP is kept.
            if (userdata.m_BossHP < 1)
            {
                userdata.m_BossHP = _lifeSquareTotalHP;
                userdata.m_BossHPIndex = _lifeSquareTotalHPIndex;
            }
            else
            {
                _currentHitDamage = userdata._CurrentHitDamage;
                _CurrentHitDamageIndex = userdata._CurrentHitDamageIndex;
            }
            m_BossBlock.gameObject.SetActive(true);
            m_BossBlock.m_SpriteRenderer.transform.localScale = Vector3.zero;
            m_BossBlock._IsDie = false;
            m_BossBlock.BossEnable();

            if (userdata.level == 1 && userdata.adoptTipsIndex == 0)
            {
                uimain.m_Tips.StartTips(m_BossBlock.transform.position);
            }

        }
        // The start event is sent for every round, whether restored or rolled.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level_" + userdata.level, "Prestige_" + GetPrestigeCount());
        Umeng.GA.StartLevel("Level_" + userdata.GetPrestigeCount() + "_" + ( userdata.level));

        uimain.UpdateLevelSliderInfo();
        // From here on, every call rolls a fresh layout.
        m_IsStart = false;
    }

    /// <summary>
    /// 判断是否有碰撞器
    /// </summary>
    public bool HaveLifeSquare()
    {
        // True when at least one grid block is not flagged dead; the boss is not counted.
        int squareCount = 0;
        for (int i = 0; i < squareParent.Count; i++)
        {
            if (!squareParent[i]._IsDie)
            {
                squareCount++;
            }
        }
        return squareCount > 0;
    }

    public int GetLifeBlockCount()
    {
        // Same count as HaveLifeSquare, returned as a number.
        int squareCount = 0;
        for (int i = 0; i < squareParent.Count; i++)
        {
            if (!squareParent[i]._IsDie)
            {
                squareCount++;
            }
        }
        return squareCount;
    }

    //实现矩形多个轮次的随机在屏幕中显示
    public void UpdateSquare()
    {
        // Moves each block back to its stored cell centre, adds a new random shift the same way
        // InitSqure does, then starts the next round through HideSomeSquare.
        for (var index = 0; index < squareParentCopy.Count; index++)
        {
            var _square = squareParent[index];
            var pos = squareParentCopy[index];
            //更新位置
            _square.transform.parent.transform.position = pos;
            float offsetWidth = UnityEngine.Random.Range(offsetwidthDistance / 2, offsetwidthDistance);
            float offsetHeigth = UnityEngine.Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);

            Vector2 randowPos = new Vector2(UnityEngine.Random.Range(0, uimain._CenterPanelBody.rect.width), UnityEngine.Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
            Vector2 WolrdPos = Camera.main.ScreenToWorldPoint(randowPos);

            var directd = WolrdPos - Vector2.zero;
            var offsetxD = directd.normalized * offsetWidth;
            var offsetyD = directd.normalized * offsetHeigth;
            // The shift is added to the block's own position after its parent was moved back to
            // the centre.
            _square.transform.parent.transform.position = new Vector3((_square.transform.position.x + offsetxD.x), (_square.transform.position.y + offsetyD.y));

        }
        HideSomeSquare(UnityEngine.Random.Range(0, 4));
    }


    #region 点击等级提升
    /// <summary>
    /// Tap damage equals the level up to level 40, then grows 1.1× per level; cost grows 1.15× per
    /// level. For example, going from level 2 to 3 sets damage to 3, while at level 41 damage
    /// becomes the previous value × 1.1. Results are written back to slot 0 of the UserData ball
    /// arrays.
    /// </summary>
    public void ClickLevelUp()
    {
        //点击等级加一
        _ClickLevel += 1;
        _ClickDamage = _ClickLevel > 40 ? _ClickDamage * 1.1f : _ClickLevel;
        //计算点击伤害
        _ClickDamage = MathfExpand.AsForFloat(_ClickDamage, _ClickDamageIndex);
        _ClickDamageIndex = MathfExpand.MathfForIndex;
        _ClickCost = _ClickCost * 1.15f;
        _ClickCostIndex = MathfExpand.GetIndex(_ClickCost, _ClickCostIndex);
        _ClickCost = MathfExpand.AsFloat(_ClickCost);

        userdata.currentBallLevel[0] = _ClickLevel;
        userdata.currentBallDamage[0] = _ClickDamage;
        userdata.currentBallDamageIndex[0] = _ClickDamageIndex;
        userdata.currentBallCost[0] = _ClickCost;
        userdata.currentBallCostIndex[0] = _ClickCostIndex;

    }
    #endregion
    /// <summary>
    /// Slot 0 is the tap and goes through ClickLevelUp. Other slots need a spawned ball at that
    /// index, whose recomputed stats are copied back to UserData.
    /// </summary>
    public void BallLevelUp(int index)
    {
        userdata.currentBallLevel[index] += 1;
        if (index == 0)
        {
            ClickLevelUp();
        }
        else
        {
            _CurrentBallList[index].UpdateBallInfo();
            userdata.currentBallCost[index] = _CurrentBallList[index]._Cost;
            userdata.currentBallCostIndex[index] = _CurrentBallList[index]._CostIndex;
            userdata.currentBallDamage[index] = _CurrentBallList[index]._Damage;
            userdata.currentBallDamageIndex[index] = _CurrentBallList[index]._DamageIndex;
        }

    }

    /// <summary>
    /// Big balls have no tap slot; the ball at this index must already exist.
    /// </summary>
    public void BigBallLevelUp(int index)
    {
        userdata.currentBigBallLevel[index] += 1;
        _CurrentBigBallList[index].UpdateBigBallInfo();
        
        userdata.currentBigBallDamage[index] = _CurrentBigBallList[index]._Damage;
        userdata.currentBigBallDamageIndex[index] = _CurrentBigBallList[index]._DamageIndex;
        userdata.currentBigBallCost[index] = _CurrentBigBallList[index]._Cost;
        userdata.currentBigBallCostIndex[index] = _CurrentBigBallList[index]._CostIndex;
    }
    #region CreateNewGame
    /// <summary>
    /// Resets tap stats from the table's first entry, flags every live ball for the new-game effect
    /// and drops the list references, kills and hides every block, then lays out a fresh round with
    /// UpdateSquare.
    /// </summary>
    public void CreateNewGame()
    {
        _ClickLevel = 1;

        _ClickDamage = GameResInfo.instance.BallBodyData[0].damage;
        _ClickDamageIndex = GameResInfo.instance.BallBodyData[0].damageindex;
        _ClickCost = GameResInfo.instance.BallBodyData[0].cost;
        _ClickCostIndex = GameResInfo.instance.BallBodyData[0].costindex;
        _CurrentHitDamage = 0;
        _currentHitDamageIndex = 0;
        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;
        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
                _CurrentBallList[i].m_NewGameEffect = true;
            _CurrentBallList[i] = null;
        }
        //矩形盒子的所有属性初始化为0
        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i]._IsDie = true;
            squareParent[i]._CurrentHP = 0;
            squareParent[i]._CurrentHPIndex = 0;
            squareParent[i].m_BlockBody.gameObject.SetActive(false);
            // Every HP is zero at this point, so the total ends at zero.
            _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, squareParent[i]._CurrentHP, squareParent[i]._CurrentHPIndex);
            _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
            uimain.UpdateLevelSliderInfo();
        }

        UpdateSquare();
    }
    #endregion
    /// <summary>
    /// Index half of the sum returned by StatisticsBallDamage; read it after calling that method.
    /// </summary>
    public int totalDamageIndex = 0;
    /// <summary>
    /// Sums the damage of every spawned ball and big ball with MathfExpand.ADD, which leaves the
    /// new index in ADDIndex; returns 0 when no ball is spawned.
    /// </summary>
    public float StatisticsBallDamage()
    {

        float totalDamage = 0;
        totalDamageIndex = 0;
        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBallList[i]._Damage, _CurrentBallList[i]._DamageIndex);
                totalDamageIndex = MathfExpand.ADDIndex;
            }
        }
        for (int i = 0; i < _CurrentBigBallList.Count; i++)
        {
            if (_CurrentBigBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBigBallList[i]._Damage, _CurrentBigBallList[i]._DamageIndex);
                totalDamageIndex = MathfExpand.ADDIndex;
            }
        }
        //计算所有球的伤害，（用来判断是否是第一次解锁）
        return totalDamage;
    }

    /// <summary>
    /// Returns the boss position on boss levels, otherwise the first live block in grid order;
    /// returns Vector2.one when no block is alive.
    /// </summary>
    public Vector2 GetLifeSquarePos()
    {
        if (userdata.m_IsBossLevel)
        {
            return m_BossBlock.transform.position;
        }
        for (int i = 0; i < _squareParent.Count; i++)
        {
            if (!_squareParent[i]._IsDie)
                return _squareParent[i].transform.position;

        }
        return Vector2.one;
    }

    /// <summary>
    /// Like GetLifeSquarePos, but falls back to the boss block when no grid block is alive.
    /// </summary>
    public BlockBody GetLifeSquare()
    {
        if (userdata.m_IsBossLevel)
        {
            return m_BossBlock;
        }
        for (int i = 0; i < _squareParent.Count; i++)
        {
            if (!_squareParent[i]._IsDie)
                return _squareParent[i];

        }
        return m_BossBlock;
    }

    /// <summary>
    /// When onoff is true, sets each spawned ball's force to its table speed times _speed (default
    /// 2); when false, sets it back to the table speed. AutoSetVelocity then applies the new force.
    /// Because both branches start from the table value, repeated calls do not stack the
    /// multiplier.
    /// </summary>
    public void AllBallSpeedDouble(bool onoff,float _speed=2)
    {
        if (onoff)
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed * _speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }
            //大球速度
            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed * _speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
        else
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }
            //大球速度
            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the auto-attack object and passes the same flag to every spawned ball.
    /// </summary>
    public void AutoTap(bool onoff)
    {
        m_AutoATKObj.SetActive(onoff);
        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                _CurrentBallList[i].AutoShoot(onoff);
            }
        }
    }
    /// <summary>
    /// Returns the position of a randomly chosen dead grid block. At least one block must be dead,
    /// since an empty selection has no valid index.
    /// </summary>
    public Vector2 GetDieBlockRandomPos()
    {
        List<int> selectPos = new List<int>();
        for (int i = 0; i < _squareParent.Count; i++)
        {
            if (_squareParent[i]._IsDie)
            {
                selectPos.Add(i);
            }
        }
        return _squareParent[selectPos[UnityEngine.Random.Range(0,selectPos.Count)]].transform.position;
        
    }
}
