/*
 * Holds every persisted player value as public fields on one serializable class, so JsonUtility
 * writes and reads the whole object as one JSON file per user ID. Init loads the shared instance
 * at startup. Load falls back to CreateNewUser and a background save when no file can be read or
 * parsed. Ball stats live in parallel lists seeded from GameResInfo. CreateNewGame rebuilds only
 * the small-ball lists and run progress. Prices pass through the discount methods, which cut 20%
 * while subscribed, and ContrastSubscription ends a subscription once its allowed days have
 * passed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Public fields on a serializable class are what JsonUtility writes and reads. Renaming a field
/// changes its JSON key, so older saves then leave that field at its initializer value.
/// </summary>
[Serializable]
public class UserData
{
    /// <summary>
    /// Default save key. Used as userID it names the file DefaultUser.json through GetSavePath, and
    /// it is the default argument of Load, CreateLoadTask, DeleteUserData and GetSavePath.
    /// </summary>
    public const string DEFAULT_USER = "DefaultUser";

    /// <summary>
    /// Shared live copy assigned by Init. Because it is static, JsonUtility leaves it out of the
    /// saved JSON. Most instance methods below read and write this object rather than this, so they
    /// act on the loaded player whichever UserData they are called on.
    /// </summary>
    public static UserData instance;

    /// <summary>
    /// ---Add Version 1.4.7
    /// 1.游戏第一次游戏 记录一次游戏时间
    /// 2.用来判断购物折扣
    /// </summary>
    public string m_FirstGameTime;//---
    /// <summary>
    /// ---Add Version 1.4.8
    /// 1.是否出现过无广告
    /// </summary>
    public bool m_CanApperNoADS;//---
    /// <summary>
    /// ---Add Version 1.4.8
    /// 1.播放看广告的次数
    /// </summary>
    public int m_PlayADSCount;//---
    /// <summary>
    /// 供应坦克奖励领取次数
    /// </summary>
    public int m_SupplyTankRewardIndex;
    /// <summary>
    /// ---Add Version 1.5.6
    /// 1.记录可以继续领取的时间
    /// </summary>
    public float m_SupplyTankRewardTime;
    /// <summary>
    /// 1.记录订阅类型
    /// </summary>
    public int m_SubscriptionType;

    /// <summary>
    /// 是否已经订阅
    /// </summary>
    public bool m_IsSubscription = false;
    /// <summary>
    /// 订阅选择的版本
    /// </summary>
    public string m_SubscriptionVersion;

    /// <summary>
    /// 订阅倍数
    /// </summary>
    public int m_SubscriptionMultiple = 0;

    /// <summary>
    /// 订阅产品打开的次数(用于区分版本1&2)
    /// </summary>
    public int m_SubscriptionOpenTime;
    /// <summary>
    /// 游戏版本
    /// </summary>
    public string version;

    public int m_FirstDay;

    /// <summary>
    /// Stored as a float with the int index field after it. This is the same float-plus-index
    /// pairing as gold/goldIndex and the ball cost lists, which the discount methods hand to
    /// MathfExpand as a pair.
    /// </summary>
    public float _TotalDamage;
    public int _TotalDamageIndex;

    public bool adoptTips;//广告提示 过了第一天显示广告提示

    public int adoptTipsIndex = 0;

    public int m_PrestigeTipsIndex;

    public bool firstGame = true;//第一次游戏或重新游戏

    /// <summary>
    /// Chooses the save file: CreateSaveTask writes to GetSavePath(userID), so changing it sends
    /// later saves to another file.
    /// </summary>
    public string userID = DEFAULT_USER;

    public bool audio = true;

    public int currentGameLanguage = 1;

    /// <summary>
    /// Init overwrites this with 4 after every load, so a saved value never survives a restart.
    /// currentfreeCount is kept as saved.
    /// </summary>
    public int freeCount = 4;

    public int currentfreeCount = 4;

    public bool InGetEvaluat = false;

    public bool InGooglePlay = false;

    public int gameTime;

    public int levelTime;

    public int EvaluateBoolIndex = 0;

    public bool removeADS = false;

    public int gameGold = 0;

    public float freeRefreshTime = 0;

    public float gold = 0;

    public int goldIndex = 0;

    public int currentMultiple = 0;

    public int temporaryMultiple = 0;

    public int TurntablePower = 1;

    public int m_DashboardRewardIndex = 0;

    public int TurntableCount = 0;

    public float TurntableDelay = 0;

    public bool IsPlayTurntableADS;

    public float AutoATKTime = 0;

    public float PowerDoubleTime = 0;

    public float SpeedDoubleTime = 0;

    public float RevenueDoubleTime = 0;

    public float currentCollect = 0;

    public int currentCollectIndex = 0;

    public float m_InComeDelay = 0;

    /// <summary>
    /// Starts at 1 for new players and new runs. CreateNewUser folds it into the analytics user
    /// level as (prestige count + 1) * 1000 + level.
    /// </summary>
    public int level = 1;

    public int m_LockLevel = 1;

    /// <summary>
    /// ---Modify Version 1.4.9 解决开局竞技场一挂就死的情况
    /// 1.原本第一次解锁竞技场的时候玩家必死 因为当时数值过高 猜测应该做了改动引起bug 换成延迟死亡 
    /// </summary>
    public int m_BossLevel = 0;//--- 当前坦克boss生成的等级
    /// <summary>
    /// Boss level, flag, HP and HP index are all cleared to 0 or false by CreateNewGame, so a new
    /// run starts outside any boss fight.
    /// </summary>
    public bool m_IsBossLevel;
    public float m_BossHP = 0;//BossHP记录 

    public int m_BossHPIndex = 0;

    public int currentSquareHPIndex = 0;

    /// <summary>
    /// Starting block HP. Init copies this value and currentSquareHPIndex into the per-slot lists
    /// when they are empty, while CreateNewUser seeds those lists with the literal 7 and 0.
    /// </summary>
    public float currentSquareHP = 7f;

    public float _SquareTotalHP;
    public int _SquareTotalHPIndex;

    public float _CurrentHitDamage;
    public int _CurrentHitDamageIndex;

    public int currentClickLevel = 1;

    //球的ID
    public List<bool> unlockBall = new List<bool>();
    /// <summary>
    /// The six small-ball lists are parallel: position i in each holds ball i of
    /// GameResInfo.BallBodyData. The shown code always appends to all six together, and the
    /// discount methods index the cost lists by that same position.
    /// </summary>
    public List<float> currentBallDamage = new List<float>();
    public List<int> currentBallLevel = new List<int>();
    public List<float> currentBallCost = new List<float>();
    public List<int> currentBallDamageIndex = new List<int>();
    public List<int> currentBallCostIndex = new List<int>();

    //大球的ID
    public List<bool> unlockBigBall = new List<bool>();
    /// <summary>
    /// Same parallel layout for big balls, built from GameResInfo.BigBallBodyData. CreateNewGame
    /// leaves these lists untouched, so big-ball progress carries over into a new run.
    /// </summary>
    public List<float> currentBigBallDamage = new List<float>();
    public List<int> currentBigBallLevel = new List<int>();
    public List<float> currentBigBallCost = new List<float>();
    public List<int> currentBigBallDamageIndex = new List<int>();
    public List<int> currentBigBallCostIndex = new List<int>();

    /// <summary>
    /// Sixteen per-slot block HP values with matching index entries. They are filled by
    /// CreateNewUser, or by Init when a loaded save has none.
    /// </summary>
    public List<float> currentSquareHPList = new List<float>();
    public List<int> currentSquareHPIndexList = new List<int>();

    #region Methods

    /// <summary>
    /// Does nothing itself, so the field initializers above are the starting values that
    /// CreateNewUser then overwrites.
    /// </summary>
    public UserData()
    {
    }

    public static void Init()
    {
        // Load always returns an object, since a missing or unreadable file yields a fresh player,
        // so the lines below use instance without a null check.
        instance = Load(DEFAULT_USER);
        instance.freeCount = 4;
        // Each list is filled only if it is empty, and then with sixteen copies of the current
        // scalar values. A list that already has entries, even fewer than sixteen, is left as it
        // is.
        if (instance.currentSquareHPList.Count == 0 || instance.currentSquareHPIndexList.Count == 0)
        {
            for (int i = 0; i < 16; i++)
            {
                if (instance.currentSquareHPList.Count == 0)
                {
                    instance.currentSquareHPList.Add(instance.currentSquareHP);
                }
                if (instance.currentSquareHPIndexList.Count == 0)
                {
                    instance.currentSquareHPIndexList.Add(instance.currentSquareHPIndex);
                }
            }
        }
    }

    /// <summary>
    /// ---Modify Version 1.4.9 转生加成图标影响已解锁球球的bug
    /// 1.BigBall本身_PrestigeCount+1>本身转生，无需+1
    /// </summary>
    /// <returns></returns>
    public int GetPrestigeCount()
    {
        int prestigeCount = 0;
        // Counts the false entries. For example [true, false, false] gives 2, and an empty list
        // gives 0. CreateNewUser adds 1 to this and multiplies by 1000 for the analytics level.
        for (int i = 0; i < unlockBigBall.Count; i++)
        {
            if (unlockBigBall[i] == false)//=true表示解锁
            {
                prestigeCount = prestigeCount + 1;
            }
        }
        return prestigeCount;
    }

    /// <summary>
    /// 异步存储数据
    /// </summary>
    /// <returns>IO任务</returns>
    public PersistTask SaveAsync()
    {
        // The JSON text is built now, inside CreateSaveTask, so changes made after this call are
        // not part of this save.
        PersistTask task = CreateSaveTask(this);
        // Submit hands the task off instead of running it here. The task is returned so the caller
        // can keep hold of it.
        task.Submit();
        return task;
    }

    /// <summary>
    /// 同步存储当前用户数据
    /// </summary>
    public void Save()
    {
        PersistTask task = CreateSaveTask(this);
        // Execute runs the write before Save returns, unlike SaveAsync.
        task.Execute();
    }

    public static UserData Load(string userID = DEFAULT_USER)
    {
        UserData userData = null;
        try
        {
            // A read task is built with null data. After Execute, its data field holds the file
            // text that FromJson parses.
            PersistTask task = CreateLoadTask(userID);
            task.Execute();
            userData = JsonUtility.FromJson<UserData>(task.data);
        }
        catch
        {
            // Any exception from the read or the parse is only logged. userData then stays null
            // and the fallback below runs, so a bad file leads to a fresh player rather than an
            // error.
            Debug.Log(typeof(UserData) + ": Error occur while loading UserData");
        }
        if (userData == null)
        {
            Debug.Log(typeof(UserData) + ": Create new UserData");
            // The new player is written straight away so that a later Load finds a file.
            userData = CreateNewUser();
            userData.SaveAsync(); // save data asynchronously
        }
        return userData;
    }

    public static PersistTask CreateLoadTask(string userID = DEFAULT_USER)
    {
        // Read and delete tasks pass null as data. Only the write task carries JSON.
        return new PersistTask(PersistTask.Type.Read, GetSavePath(userID), null);
    }

    public static PersistTask CreateSaveTask(UserData userData)
    {
        // JsonUtility serializes the public instance fields, lists included, with pretty printing.
        // The static instance and the const are not written.
        return new PersistTask(
            PersistTask.Type.Write,
            GetSavePath(userData.userID),
            JsonUtility.ToJson(userData, true)
        );
    }

    public static PersistTask DeleteUserData(string userID = DEFAULT_USER)
    {
        return new PersistTask(PersistTask.Type.Delete, GetSavePath(userID), null);
    }

    public static string GetSavePath(string userID = UserData.DEFAULT_USER)
    {
        // For the default user the file name is DefaultUser.json, which GamePersist turns into a
        // full path.
        return GamePersist.GetSavePath(userID + ".json");
    }



    public static UserData CreateNewUser()
    {
        UserData newUser = new UserData();

        GameResInfo GRI = GameResInfo.instance;

        // Keeps the date part of the time shifted to UTC+8. ToString gives the culture's date-time
        // text, and Split() with no arguments splits on white space, so only the first piece is
        // stored.
        newUser.m_FirstGameTime = System.DateTime.Now.ToUniversalTime().AddHours(8.0).ToString().Split()[0];
        newUser.m_CanApperNoADS = true;
        newUser.m_PlayADSCount = 0;
        newUser.m_SupplyTankRewardIndex = 0;
        newUser.m_SupplyTankRewardTime = 0;
        newUser.m_IsSubscription = false;
        newUser.m_SubscriptionMultiple = 0;
        newUser.m_SubscriptionOpenTime = 0;
        // Holds the current time as text. ContrastSubscription parses it back with
        // Convert.ToDateTime as the start of the subscription period, so both sides depend on the
        // current culture's format.
        newUser.m_SubscriptionVersion = System.DateTime.Now.ToString();
        // Key into GameResInfo.SubscriptionDataDIC, whose entry gives the number of days
        // ContrastSubscription allows.
        newUser.m_SubscriptionType = 8;
        newUser.version = System.DateTime.Now.ToString();
        newUser.EvaluateBoolIndex = 0;
        newUser.gameTime = 0;
        newUser.levelTime = 0;
        newUser.adoptTips = true;
        newUser.m_PrestigeTipsIndex = 0;
        newUser.audio = true;
        newUser.removeADS = false;
        newUser.InGetEvaluat = false;
        newUser.gameGold = 0;
        newUser.freeCount = 4;
        newUser.currentfreeCount = 4;
        newUser.freeRefreshTime = 0;
        newUser.gold = 0;
        newUser.AutoATKTime = 0;
        newUser.SpeedDoubleTime = 0;
        newUser.RevenueDoubleTime = 0;
        newUser.currentMultiple = 0;
        newUser.temporaryMultiple = 0;
        newUser.TurntablePower = 1;
        newUser.m_DashboardRewardIndex = 0;
        newUser.TurntableCount = 0;
        newUser.IsPlayTurntableADS = false;
        newUser.TurntableDelay = 0;
        newUser.currentCollect = 0;
        newUser.level = 1;
        newUser.m_BossLevel = 0;
        newUser.m_IsBossLevel = false;
        newUser.m_BossHP = 0;
        newUser.m_BossHPIndex = 0;
        newUser.currentSquareHP = 7f;
        newUser.currentClickLevel = 1;
        newUser.m_InComeDelay = 0;
        // Each ball starts at level 1. Its unlock flag and damage and cost pairs are copied from
        // its table row, one entry per row in all six lists.
        for (int i = 0; i < GRI.BallBodyData.Count; i++)
        {
            newUser.unlockBall.Add(GRI.BallBodyData[i].islock);
            newUser.currentBallDamage.Add(GRI.BallBodyData[i].damage);
            newUser.currentBallDamageIndex.Add(GRI.BallBodyData[i].damageindex);
            newUser.currentBallLevel.Add(1);
            newUser.currentBallCost.Add(GRI.BallBodyData[i].cost);
            newUser.currentBallCostIndex.Add(GRI.BallBodyData[i].costindex);
        }

        for (int i = 0; i < GRI.BigBallBodyData.Count; i++)
        {
            newUser.unlockBigBall.Add(GRI.BigBallBodyData[i].islock);
            newUser.currentBigBallLevel.Add(1);
            newUser.currentBigBallDamage.Add(GRI.BigBallBodyData[i].damage);
            newUser.currentBigBallDamageIndex.Add(GRI.BigBallBodyData[i].damageindex);
            newUser.currentBigBallCost.Add(GRI.BigBallBodyData[i].cost);
            newUser.currentBigBallCostIndex.Add(GRI.BigBallBodyData[i].costindex);
        }
        for (int i = 0; i < 16; i++)
        {
            newUser.currentSquareHPList.Add(7f);
            newUser.currentSquareHPIndexList.Add(0);
        }
        // Sent to Umeng as the user level. With 2 false entries in unlockBigBall and level 1, this
        // gives (2 + 1) * 1000 + 1 = 3001.
        int levelNumber = (newUser.GetPrestigeCount() + 1) * 1000 + newUser.level;
        Umeng.GA.SetUserLevel(levelNumber);

        return newUser;
    }

    private static void SetOrldUserData()
    {
        UserData newUser = UserData.instance;

        GameResInfo GRI = GameResInfo.instance;

        for (int i = 0; i < GRI.BigBallBodyData.Count; i++)
        {
            if(newUser.unlockBigBall.Count<GRI.BigBallBodyData.Count)
                newUser.unlockBigBall.Add(GRI.BigBallBodyData[i].islock);

            if (newUser.currentBigBallLevel.Count < GRI.BigBallBodyData.Count)
                newUser.currentBigBallLevel.Add(1);

            if (newUser.currentBigBallDamage.Count < GRI.BigBallBodyData.Count)
                newUser.currentBigBallDamage.Add(GRI.BigBallBodyData[i].damage);

            if (newUser.currentBigBallDamageIndex.Count < GRI.BigBallBodyData.Count)
                newUser.currentBigBallDamageIndex.Add(GRI.BigBallBodyData[i].damageindex);

            if (newUser.currentBigBallCost.Count < GRI.BigBallBodyData.Count)
                newUser.currentBigBallCost.Add(GRI.BigBallBodyData[i].cost);

            if (newUser.currentBigBallCostIndex.Count < GRI.BigBallBodyData.Count)
                newUser.currentBigBallCostIndex.Add(GRI.BigBallBodyData[i].costindex);

            if (newUser.currentBigBallDamage[i] <= 1.0f)
            {
                newUser.currentBigBallDamage.Add(GRI.BigBallBodyData[i].damage);
                newUser.currentBigBallDamageIndex.Add(GRI.BigBallBodyData[i].damageindex);
            }
        }
        Debug.Log("SetOrldUserData");
    }

    public void CreateNewGame()
    {
        // Works on the shared instance, not on this, so calling it on any UserData resets the
        // loaded player.
        UserData newUser = UserData.instance;

        GameResInfo GRI = GameResInfo.instance;
        // New lists replace the old ones, and the loop below fills them again from the table.
        newUser.unlockBall = new List<bool>();
        newUser.currentBallLevel = new List<int>();
        newUser.currentBallDamage = new List<float>();
        newUser.currentBallDamageIndex = new List<int>();
        newUser.currentBallCost = new List<float>();
        newUser.currentBallCostIndex = new List<int>();
        newUser.gold = 0f;
        newUser.goldIndex = 0;
        newUser.currentCollect = 0;
        newUser.currentCollectIndex = 0;

        // GameMain keeps its own running gold pair, which is zeroed here too so it matches gold
        // and goldIndex.
        GameMain.instance._CurrentGold = 0f;
        GameMain.instance._CurrentGoldIndex = 0;
        newUser.level = 1;
        newUser.m_BossLevel = 0;
        newUser.m_IsBossLevel = false;

        newUser.m_BossHP = 0;
        newUser.m_BossHPIndex = 0;
        newUser.currentSquareHP = 7f;
        newUser.currentSquareHPIndex = 0;
        newUser.currentClickLevel = 1;
        
        for (int i = 0; i < GRI.BallBodyData.Count; i++)
        {
            newUser.unlockBall.Add(GRI.BallBodyData[i].islock);
            newUser.currentBallLevel.Add(1);
            newUser.currentBallDamage.Add(GRI.BallBodyData[i].damage);
            newUser.currentBallDamageIndex.Add(GRI.BallBodyData[i].damageindex);
            newUser.currentBallCost.Add(GRI.BallBodyData[i].cost);
            newUser.currentBallCostIndex.Add(GRI.BallBodyData[i].costindex);
        }
        // The save is started only after every field has been reset, and its JSON is built at this
        // call, so it holds the finished reset state.
        newUser.SaveAsync();
    }

    /// <summary>
    /// ---Add Version 1.4.7
    /// 1.开通订阅
    /// </summary>
    public void OpenSubscription()
    {
        // The multiplier is 2 while subscribed and 0 otherwise. CloseSubscription sets both fields
        // back.
        m_IsSubscription = true;
        m_SubscriptionMultiple = 2;
        // Subscribing also hides the banner ad before the state is saved.
        UnityADSClass.m_Instance.CloseBanner();
        SaveAsync();
    }

    /// <summary>
    /// ---Add Version 1.4.7
    /// 1.关闭购物订阅
    /// </summary>
    public void CloseSubscription()
    {
        m_IsSubscription = false;
        m_SubscriptionMultiple = 0;
        SaveAsync();
    }


    public float BallDiscountCost(int index)//返回实际物品价格
    {
        float NewCost = 0;
        if (UserData.instance.m_IsSubscription)
            NewCost = MathfExpand.AsFloat(UserData.instance.currentBallCost[index] * 0.8f);
        return UserData.instance.m_IsSubscription == false ? UserData.instance.currentBallCost[index] : NewCost;
    }
    public int BallDiscountCostIndex(int index)//返回实际物品价格Index
    {
        // Starts from the stored index. While subscribed, MathfExpand.GetIndex recomputes it from
        // the discounted float, so use it with BallDiscountCost's value for the same index.
        int NewIndex = UserData.instance.currentBallCostIndex[index];
        if (UserData.instance.m_IsSubscription)
            NewIndex = MathfExpand.GetIndex(UserData.instance.currentBallCost[index] * 0.8f, NewIndex);
        return UserData.instance.m_IsSubscription == false ? UserData.instance.currentBallCostIndex[index] : NewIndex;
    }

    public float BigBallDiscountCost(int index)//返回实际物品价格
    {
        // Same 80% rule as the small-ball methods, applied to currentBigBallCost and
        // currentBigBallCostIndex.
        float NewCost = 0;
        if (UserData.instance.m_IsSubscription)
            NewCost = MathfExpand.AsFloat(UserData.instance.currentBigBallCost[index] * 0.8f);
        return UserData.instance.m_IsSubscription == false ? UserData.instance.currentBigBallCost[index] : NewCost;
    }
    public int BigBallDiscountCostIndex(int index)//返回实际物品价格Index
    {
        int NewIndex = UserData.instance.currentBigBallCostIndex[index];
        if (UserData.instance.m_IsSubscription)
            NewIndex = MathfExpand.GetIndex(UserData.instance.currentBigBallCost[index] * 0.8f, NewIndex);
        return UserData.instance.m_IsSubscription == false ? UserData.instance.currentBigBallCostIndex[index] : NewIndex;
    }
    /// <summary>
    /// ---Add Version 1.4.1
    /// 1.判断当前语言是不是繁体字
    /// </summary>
    /// <returns></returns>
    public bool IsTraditional()
    {
        bool isTraditional;
        // Compares the stored int against the GameLanguage value cast to int.
        if (UserData.instance.currentGameLanguage == (int)GameLanguage.Hk)
            isTraditional = true;
        else
            isTraditional = false;
        return isTraditional;
    }
    /// <summary>
    /// ---Add Version 1.4.8
    /// 1.同Language(Chinese,English)，免费刷新美刀字体
    /// </summary>
    /// <returns></returns>
    public bool IsCurrencyFont()
    {
        // True for Chinese and English only. Every other language returns false.
        if (UserData.instance.currentGameLanguage == (int)GameLanguage.Cn)
            return true;
        else if (UserData.instance.currentGameLanguage == (int)GameLanguage.En)
            return true;
        else
            return false;
    }

    public void ContrastSubscription()
    {
        // Only an active subscription is checked. A non-subscriber is left as is.
        if (UserData.instance.m_IsSubscription == true)//订阅情况 视频广告
        {
            // Elapsed time since the start stored as text in m_SubscriptionVersion, which
            // Convert.ToDateTime parses with the current culture.
            TimeSpan timeSpan = DateTime.Now - Convert.ToDateTime(UserData.instance.m_SubscriptionVersion);
            // Past the allowed days, the subscription is ended. Otherwise OpenSubscription
            // reapplies the multiplier of 2, hides the banner and saves. For example, 31.5 elapsed
            // days against a 30-day entry closes it.
            if (timeSpan.TotalDays > GameResInfo.instance.SubscriptionDataDIC[UserData.instance.m_SubscriptionType].days)
                UserData.instance.CloseSubscription();
            else
                UserData.instance.OpenSubscription();
        }
    }

    #endregion
}
