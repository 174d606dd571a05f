// Builds what Unity's scene and prefabs held, in code, from the game's own classes: the roots
// (GameController, UnityADSClass, the camera, the Canvas with UIMain and its panels, WorldRoot and
// the walls) and the prefabs the game instantiates or loads. Fields the scene wires are filled
// by Fill: a field naming another panel gets that panel, any other engine-object field gets a
// child object named after the field. Fields the game fills at run time stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CommonWorkFlow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every scene root is kept in Roots, which Commands.Find and Commands.Screen walk. Objects made
/// with Asset stay out of Roots.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Roots are kept in creation order, from GameController through the four walls, and that order
    /// sets the root order for Find and Screen.
    /// </summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();

    // Filled by the game while it runs, or set below by hand.
    static readonly HashSet<string> RunTime = new HashSet<string>
    {
        "UIMain.m_BallFreeItem", "UIMain.m_BigBallFreeItem", "UIMain.m_FreeUnlockBallItem", "UIMain.m_FreeUnlockBigBallItem",
        "UIMain._BottomPanels", "UIMain.m_BoostersItemList", "UIMain._BottomPanelPrefab", "UIMain._BottomContent",
        "UIBottomPanel.m_Income", "UIBottomPanel.m_AutoATKItem", "UIBottomPanel.m_SupplyTankItem", "UIBottomPanel.m_PowerItem",
        "UIBottomPanel.m_FreeGameGoldItem", "UIBottomPanel._PartitionItemList", "UIBottomPanel.m_ItemList", "UIBottomPanel._LevelUpImage",
        "UIBottomPanelItem.m_BigBallEffect", "UIBottomPanel._Content", "UIBottomPanel._ScrollRect", "UIGuide.m_Tips", "BallParent.m_TarGet", "BlockParent.m_BlockBody",
        "WorldRoot.m_SquareBody", "WorldRoot.ballSquare", "WorldRoot.squareParent", "WorldRoot.m_TipsSquare",
        "WorldRoot._CurrentBallList", "WorldRoot._CurrentBigBallList", "WorldRoot.m_GoldEffectList", "WorldRoot.m_DiamondsEffectList",
        "GameController.m_ADSClass", "GameController.m_MainCanvas", "UIBottomToggle._ToggleGroup",
    };

    // Objects the scene holds hidden until the game shows them.
    static readonly HashSet<string> Hidden = new HashSet<string>
    {
        "_CollectMask", "m_FiveCollectMask", "m_RewardPanel", "_PerstigeTipsPanel", "m_AddGoldPanel", "UIAwardTip", "m_ADSLoadingMask",
        "_EvaluatePanel", "EUAgreement", "m_SubscriptionPanel", "m_FloatReward", "m_MultiplePanel", "m_SuggestPanel", "_GoldTipsText",
        "m_TopMask", "m_BottomMask", "m_Bonus", "m_Time", "m_ContinuePanel", "m_DiamondsPanel", "m_PrestigeTipsRed", "m_GainTipsRed",
        "m_SupplyTipsRed", "m_WhatMask", "m_OpenTurntableLight", "m_CurrentDashboardTime", "_FreeMask", "_FreeButton", "m_FreeUnlockButton",
        "m_Extra", "_DropDown", "m_ItemBut_ADSImage", "m_ItemBut_DiamondImage", "m_StarListObj", "m_TipsObject", "startUI", "dataMgrUI",
        "reAskbg", "collectMsg", "msg2", "m_AnimText", "m_AnimQuanQuan", "LoadScreen",
    };

    // How many elements the scene gave each array or list of objects.
    static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
    {
        { "UIAwardTip.awardTipAllText", 4 }, { "UIAwardTip.awarwSprite", 3 }, { "RandomBonus.bonusSprites", 3 },
        { "UIEvaluatePanel.m_StarsArray", 5 }, { "UISupplyTank.m_RewardItemsMask", 5 }, { "UISupplyTank.m_BackGroupMask", 5 },
        { "UIBottomPanelItem.m_StarList", 5 },
    };

    // Fields whose object the scene held inside another field's object (a key ending in "_" takes
    // every field of that prefix; ".." is the owner's parent, for a panel the owner shows without
    // showing itself). A button's label ("..._Text", "...ButText") sits in its button.
    static readonly Dictionary<string, string> Within = new Dictionary<string, string>
    {
        { "UIMain.m_TimeScaleButton", "m_DeveloperModePanel" }, { "UIMain.m_AddGoldButton", "m_DeveloperModePanel" },
        { "UIMain.m_AddLevelButton", "m_DeveloperModePanel" }, { "UIMain.m_TopGameGoldText", "m_TopGameGold" },
        { "UIMain._GameGoldText", "_GameGoldPanel" }, { "UIMain.m_MultipleText", "m_MultiplePanel" }, { "UIMain.m_MultipleATK", "m_MultiplePanel" },
        { "UIMain.m_OpenTurntableButton", "m_OpenTurntableButtonRigd" }, { "UIMain.m_OpenTurntableTimeBackGroup", "m_OpenTurntableButtonRigd" },
        { "UIMain.m_OpenTurntableLight", "m_OpenTurntableButtonRigd" },
        { "UICollectMaskPanel._WelcomeText", "m_GoldCollectPanel" }, { "UICollectMaskPanel._GoldText", "m_GoldCollectPanel" },
        { "UICollectMaskPanel._CollectButton", "m_GoldCollectPanel" }, { "UICollectMaskPanel._DoubleGoldButton", "m_GoldCollectPanel" },
        { "UICollectMaskPanel._DoubleButText", "_DoubleGoldButton" }, { "UICollectMaskPanel.m_D_", "m_DiamondsPanel" },
        { "UICollectMaskPanel.m_DiamondsPanel", ".." },
        { "EUAgreement.m_ContinueBut", "m_MainPanel" }, { "EUAgreement.m_CloseBut", "m_MainPanel" },
        { "EUAgreement.m_AgreeBut", "m_ContinuePanel" }, { "EUAgreement.m_ExitBut", "m_ContinuePanel" },
        { "UIEvaluatePanel.m_S_", "m_SuggestPanel" }, { "UIEvaluatePanel.m_InputFieldPlaceholder", "m_SuggestPanel" },
        { "UIEvaluatePanel.m_SendButton", "m_SuggestPanel" },
        { "RandomBonus.m_Button", "m_Bonus" }, { "RandomBonus.m_Image", "m_Bonus" }, { "RandomBonus.fillImage", "m_Bonus" },
        { "RandomBonus.m_TimeImage", "m_Time" }, { "RandomBonus.m_TimeText", "m_Time" }, { "UISupplyItem.m_TipsText", "m_TextObject" },
        { "UIBottomPanelItem._FreeText", "_FreeMask" }, { "UIGuide.m_TapUpText", "m_Panel" },
    };

    /// <summary>
    /// Panels maps each game script type to one shared instance. Make hands that instance to any
    /// field of that type, which is how a field naming another panel gets that panel. A later Add
    /// or Make of the same type replaces the entry.
    /// </summary>
    static readonly Dictionary<Type, Component> Panels = new Dictionary<Type, Component>();
    /// <summary>
    /// Types listed here get a new instance for every field or item and are never stored in Panels.
    /// </summary>
    static readonly Type[] PerObject = { typeof(BlockBody), typeof(BlockParent), typeof(BallBody), typeof(BigBallBody), typeof(BezierBase),
        typeof(UIBottomPanelItem), typeof(UIPartitionItem), typeof(UIEvaluateStarsButton), typeof(UISupplyItem), typeof(UIGuide), typeof(UIBottomPanel) };

    /// <summary>
    /// The order matters. Prefabs are registered first. Add records UIMain, UIAwardTip and SecretUI
    /// in Panels before later Fill calls, so their fields resolve to those instances. Fields that
    /// need sizes or hand wiring are set before Fill(main), because Fill fills only empty fields.
    /// Everything that reads a filled field comes after it.
    /// </summary>
    public static void Build(bool developer)
    {
        Engine.BeginScene();
        Prefabs();

        GameObject controller = Root("GameController", typeof(GameController), typeof(AudioSource), typeof(PPTextureManage), typeof(Purchaser));
        GameObject ads = Root("UnityADSClass", typeof(UnityADSClass));
        GameObject camera = Root("Main Camera", typeof(Camera));
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.GetComponent<Camera>().orthographicSize = 8f;

        GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
        // UIMain is added but filled only after its hand-set fields below.
        UIMain main = Add<UIMain>("UIMain", canvas.transform);
        Fill(Add<UIAwardTip>("UIAwardTip", canvas.transform));
        SecretUI secret = Add<SecretUI>("SecretUI", canvas.transform);

        GameController gc = controller.GetComponent<GameController>();
        // Both fields are in RunTime, so Fill skips them; they are set here by hand.
        gc.m_ADSClass = ads.GetComponent<UnityADSClass>();
        gc.m_MainCanvas = canvas.GetComponent<Canvas>();
        gc.m_ShowFPS = developer;
        controller.GetComponent<AudioSource>().clip = new AudioClip { name = "ButtonClick" };
        // By now UIMain is in Panels, so any UIMain field on the controller gets this one.
        Fill(gc);

        main.m_DeveloperMode = developer;
        // _BottomContent is in RunTime, and the two bodies need sizes, so all three are made here;
        // Fill then sees them set and leaves them.
        main._BottomContent = Child("_BottomContent", main.transform).gameObject;
        main._CenterPanelBody = (RectTransform)Child("_CenterPanelBody", main.transform);
        main._CenterPanelBody.sizeDelta = new Vector2(1080f, 1100f);
        main._BottomPanelBody = (RectTransform)Child("_BottomPanelBody", main.transform);
        main._BottomPanelBody.sizeDelta = new Vector2(1080f, 420f);
        // The tab bar and the guide are built by their helpers before Fill(main) so Fill keeps
        // them. The guide is an asset and sits outside the Canvas.
        main._BottomToggle = BottomToggle(main.transform);
        main.m_UIGuide = Guide();
        Fill(main);
        // The developer panel exists only after Fill(main), and it is shown only in developer
        // mode.
        main.m_DeveloperModePanel.gameObject.SetActive(developer);
        // These lines read objects that Fill(main) created, such as the supply tank's collect
        // button and the tips object.
        main.m_UISupplyTank.m_CollectButton.gameObject.SetActive(false);
        main.m_Tips.m_TipsObject.gameObject.AddComponent<Image>().sprite = new Sprite { name = "TipsPointer" };
        main.m_ADSLoadingMask.m_Duration = 5f;
        main.m_ADSLoadingMask.m_RotaSpeed = 180f;
        main._GoldTipsText.gameObject.AddComponent<AutoHide>();
        TestCode pulse = main.m_SubscriptionOpenButton.gameObject.AddComponent<TestCode>();
        pulse.m_RhythmObject = pulse.gameObject;
        pulse.m_RhythmDelay = 2f;
        pulse.m_RhythmDelayDuration = 0.5f;
        // Keyframes (0,1), (0.5,1.2) and (1,1) scale up to 1.2 halfway through and back to 1 at
        // the end.
        pulse.m_Curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 1f));
        for (int i = 1; i <= 5; i++)
        {
            // UISupplyItem is in PerObject, so each of SupplyItem1 to SupplyItem5 is its own
            // instance, and none is stored in Panels.
            UISupplyItem item = Add<UISupplyItem>("SupplyItem" + i, main.m_UISupplyTank.transform);
            item.m_LanguageKey = "SupplyItem" + i;
            Fill(item);
        }
        Privacy(secret);
        // LoadScreen is in Hidden, so Child creates it inactive.
        Fill(Add<TestLoadScreen>("LoadScreen", canvas.transform));
        // The corner transforms come from Fill(main), so this must follow it.
        SetCorners(main);

        // main.EUAgreement is a plain GameObject made by Fill; the script is added after that, and
        // its buttons land in m_MainPanel or m_ContinuePanel through the Within table.
        EUAgreement agreement = main.EUAgreement.AddComponent<EUAgreement>();
        Fill(agreement);
        agreement.m_CloseBut.onClick.AddListener(agreement.Close);
        agreement.m_ContinueBut.onClick.AddListener(agreement.Continue);
        agreement.m_AgreeBut.onClick.AddListener(agreement.Agree);
        agreement.m_ExitBut.onClick.AddListener(agreement.Exit);
        // m_D_CollectButton matches the "m_D_" prefix key, so it sits inside m_DiamondsPanel.
        main._CollectMask.m_D_CollectButton.onClick.AddListener(main._CollectMask.CollectGameGold);
        Fill(main._EvaluatePanel.AddComponent<UIEvaluatePanel>());
        // Adding a CanvasGroup does not change Panels, so enumerating Panels.Values while adding
        // is allowed. Alpha 0 makes Screen skip these menus until the game shows them.
        foreach (MenuManager menu in Panels.Values.OfType<MenuManager>())
        {
            menu.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            menu.m_CanvasGroup.interactable = false;
        }

        // The world is built after the UI, and LoadScene is called last, once every field is
        // wired.
        World();
        Engine.LoadScene();
    }

    static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        Roots.Add(go);
        return go;
    }

    // UI children get a RectTransform, world children a plain one.
    static Transform Child(string name, Transform parent, params Type[] components)
    {
        // A child under a RectTransform gets a RectTransform placed first. Child("X",
        // canvas.transform, typeof(Text)) builds X with RectTransform and Text; a world child gets
        // only the listed components.
        bool ui = parent != null && parent is RectTransform;
        GameObject go = new GameObject(name, ui ? components.Prepend(typeof(RectTransform)).ToArray() : components);
        go.transform.SetParent(parent, false);
        // The child takes its parent's layer, or layer 0 at the top.
        go.layer = parent == null ? 0 : parent.gameObject.layer;
        // The check uses only the object's name, so any object with a listed name starts inactive
        // under any owner.
        if (Hidden.Contains(name))
        {
            go.SetActive(false);
        }
        return go.transform;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        T component = Child(name, parent, typeof(T)).GetComponent<T>();
        // Only MonoBehaviours not listed in PerObject are shared; an earlier entry of the same
        // type is replaced.
        if (component is MonoBehaviour && !PerObject.Contains(typeof(T)))
        {
            Panels[typeof(T)] = component;
        }
        return component;
    }

    /// <summary>
    /// A type counts as a game type when it comes from the same assembly as GameMain.
    /// </summary>
    static bool IsGame(Type type) => type.Assembly == typeof(GameMain).Assembly;

    // Wires every empty serialized engine-object field of a game script.
    static void Fill(Component owner)
    {
        // The loop walks from the concrete type up through its base classes while they are game
        // types. DeclaredOnly makes each class report only its own fields, so no field is handled
        // twice.
        for (Type type = owner.GetType(); IsGame(type); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Private fields without [SerializeField] and the fields named in RunTime are left
                // as the game sets them.
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || RunTime.Contains(type.Name + "." + field.Name))
                {
                    continue;
                }
                object value = field.GetValue(owner);
                // A counted field is rebuilt whether or not it already holds a value, with
                // elements named after the field and their index: m_StarsArray0 to m_StarsArray4.
                if (Counts.TryGetValue(type.Name + "." + field.Name, out int count))
                {
                    // The element type comes from the array, or from the first generic argument of
                    // a list: List<Image> gives Image.
                    Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                    // An array is created at its full size and filled by index; a list is created
                    // empty and filled by Add.
                    IList items = field.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(field.FieldType);
                    for (int i = 0; i < count; i++)
                    {
                        UnityEngine.Object item = Make(element, field.Name + i, owner.transform);
                        if (field.FieldType.IsArray)
                        {
                            items[i] = item;
                        }
                        else
                        {
                            items.Add(item);
                        }
                    }
                    field.SetValue(owner, items);
                }
                else if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && (UnityEngine.Object)value == null)
                {
                    // A component the object itself carries is the one the scene wired.
                    Component own = typeof(Component).IsAssignableFrom(field.FieldType) && !typeof(Transform).IsAssignableFrom(field.FieldType) ? owner.GetComponents<Component>().FirstOrDefault(field.FieldType.IsInstanceOfType) : null;
                    field.SetValue(owner, own != null && own != owner ? own : Make(field.FieldType, field.Name, Holder(owner, type, field.Name)));
                }
            }
        }
    }

    // Where a field's object sits: inside the object of the field that holds it, else in the owner.
    static Transform Holder(Component owner, Type type, string name)
    {
        // A key matches the exact "Type.field" name, or is a prefix that ends in "_":
        // "UICollectMaskPanel.m_D_CollectButton" matches "UICollectMaskPanel.m_D_" and goes into
        // m_DiamondsPanel.
        string holder = Within.Where(w => (type.Name + "." + name).StartsWith(w.Key) && (w.Key.EndsWith("_") || w.Key == type.Name + "." + name)).Select(w => w.Value).FirstOrDefault();
        // Strips a trailing "Text" or "_Text". A label such as "m_SendBut_Text" becomes
        // "m_SendBut", which finds a public Button field starting with that, like "m_SendButton",
        // ignoring case.
        string label = Regex.Replace(name, "_?Text$", "");
        if (holder == null && label != name && label.Contains("But"))
        {
            holder = type.GetFields().Where(f => f.FieldType == typeof(Button) && f.Name.StartsWith(label, StringComparison.OrdinalIgnoreCase)).Select(f => f.Name).FirstOrDefault();
        }
        if (holder == "..")
        {
            // The object goes beside the owner; for a root owner this parent is null.
            return owner.transform.parent;
        }
        // GetField without flags finds only public fields; a non-public holder name falls back to
        // the owner.
        FieldInfo field = holder == null ? null : type.GetField(holder);
        if (field == null)
        {
            return owner.transform;
        }
        // An empty holder is made first and placed by its own Holder lookup, so declaration order
        // does not matter; Fill later finds it set and skips it.
        if ((UnityEngine.Object)field.GetValue(owner) == null)
        {
            field.SetValue(owner, Make(field.FieldType, field.Name, Holder(owner, type, field.Name)));
        }
        object value = field.GetValue(owner);
        return value is GameObject go ? go.transform : ((Component)value).transform;
    }

    /// <summary>
    /// A shared panel always wins. Sprites, fonts and audio clips are made without an object and
    /// named after the field. Any other type becomes a new child named after the field: the child's
    /// GameObject, its transform, or a component added to it.
    /// </summary>
    static UnityEngine.Object Make(Type type, string name, Transform parent)
    {
        if (Panels.TryGetValue(type, out Component panel))
        {
            return panel;
        }
        if (type == typeof(Sprite) || type == typeof(Font) || type == typeof(AudioClip))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        Transform child = Child(name, parent);
        if (type == typeof(GameObject))
        {
            return child.gameObject;
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return child;
        }
        Component component = child.gameObject.AddComponent(type);
        if (type == typeof(Button))
        {
            // A made Button always gets an Image beside it.
            child.gameObject.AddComponent<Image>();
        }
        // A game script is recorded before it is filled, so its own fields, and panels filled
        // later, resolve to it.
        if (IsGame(type))
        {
            if (!PerObject.Contains(type))
            {
                Panels[type] = component;
            }
            Fill(component);
        }
        return component;
    }

    // The privacy consent pages; their buttons were wired to clickBtn(0..9) in the scene.
    static void Privacy(SecretUI secret)
    {
        secret.startUI = Child("startUI", secret.transform).gameObject;
        secret.dataMgrUI = Child("dataMgrUI", secret.transform).gameObject;
        Transform ask = Child("askbg", secret.startUI.transform);
        Child("msg1", ask, typeof(Text)).GetComponent<Text>().text = "We use your data to show ads and improve the game.";
        Child("msg2", ask, typeof(Text)).GetComponent<Text>().text = "You can change this later in the settings.";
        // The keys are the indices passed to clickBtn; several buttons share a page. Indices 0, 1
        // and 8 are on askbg, 2 and 3 on reAskbg, 4, 5 and 7 on btnbg, and 6 and 9 on collectMsg.
        // startUI, dataMgrUI, msg2, reAskbg and collectMsg are in Hidden and start inactive.
        var pages = new Dictionary<int, Transform>
        {
            { 0, ask }, { 1, ask }, { 8, ask }, { 2, Child("reAskbg", secret.startUI.transform) },
            { 4, Child("btnbg", secret.dataMgrUI.transform) }, { 6, Child("collectMsg", secret.dataMgrUI.transform) },
        };
        pages[3] = pages[2];
        pages[5] = pages[7] = pages[4];
        pages[9] = pages[6];
        foreach (var page in pages)
        {
            // The lambda captures this per-iteration local, so btn7 calls clickBtn(7).
            int type = page.Key;
            Child("btn" + type, page.Value, typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(() => secret.clickBtn(type));
        }
    }

    // Five tabs, each a toggle with Background/Label, the last with its SettingImage.
    static UIBottomToggle BottomToggle(Transform parent)
    {
        // All five toggles share the group, and only Toggle1 starts on. The script is added
        // directly rather than with Add, so it is not stored in Panels; its _ToggleGroup is in
        // RunTime and stays empty.
        Transform body = Child("_BottomToggle", parent, typeof(ToggleGroup));
        for (int i = 0; i < 5; i++)
        {
            Toggle toggle = Child("Toggle" + i, body, typeof(Toggle), typeof(Image)).GetComponent<Toggle>();
            toggle.isOn = i == 1;
            toggle.group = body.GetComponent<ToggleGroup>();
            Child("Label", Child("Background", toggle.transform), typeof(Text));
            if (i == 4)
            {
                Child("SettingImage", toggle.transform, typeof(Image));
            }
        }
        UIBottomToggle bottom = body.gameObject.AddComponent<UIBottomToggle>();
        Fill(bottom);
        return bottom;
    }

    // The field's corners and centre, in world units that the camera shows.
    static void SetCorners(UIMain main)
    {
        // The field spans x from -4 to 4 and y from -3 to 5; the centre's y of 1 is the midpoint
        // of -3 and 5. With orthographicSize 8, the camera shows 16 units of height.
        main.pointDL.position = new Vector3(-4f, -3f);
        main.pointDR.position = new Vector3(4f, -3f);
        main.pointUL.position = new Vector3(-4f, 5f);
        main.pointUR.position = new Vector3(4f, 5f);
        main._ScreenCenter.position = new Vector3(0f, 1f);
    }

    /// <summary>
    /// An asset is never added to Roots, so Find and Screen never reach it.
    /// </summary>
    static GameObject Asset(string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        Engine.MakeAsset(go);
        return go;
    }

    static void Prefabs()
    {
        // Each prefab is registered under a Resources path.
        GameObject ball = Asset("BallBody", typeof(BallBody), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
        Ball(ball.GetComponent<BallBody>(), 0.25f);
        Resources.Register("Prefabs/BallBody/BallBody", ball);

        // The big ball carries two circle colliders; Ball sets the radius only on the one
        // GetComponent returns.
        GameObject bigBall = Asset("BigBallBody", typeof(BigBallBody), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
        Ball(bigBall.GetComponent<BigBallBody>(), 0.4f);
        bigBall.GetComponent<BigBallBody>()._IsBigBall = true;
        Resources.Register("Prefabs/BallBody/BigBallBody", bigBall);

        GameObject square = Asset("SuqareBody");
        Block(square.transform, 10);
        Resources.Register("Prefabs/SquarePrefabs/SuqareBody", square);

        // Registers trail_Rocket_0 to trail_Rocket_25, all with sorting order -1.
        for (int i = 0; i < 26; i++)
        {
            GameObject trail = Asset("trail_Rocket_" + i, typeof(TrailRenderer), typeof(TrailSortingOrder));
            trail.GetComponent<TrailSortingOrder>().m_TrailRanderer = trail.GetComponent<TrailRenderer>();
            trail.GetComponent<TrailSortingOrder>().m_SortingOrder = -1;
            Resources.Register("Prefabs/BallTrail/trail_Rocket_" + i, trail);
        }
        for (int i = 0; i < 5; i++)
        {
            Resources.Register("Prefabs/BigBallEffect/BigBallEffect_" + i, Asset("BigBallEffect_" + i, typeof(ParticleSystem)));
        }

        GameObject panel = Asset("BottomPanel", typeof(RectTransform), typeof(UIBottomPanel));
        Transform scroll = Child("Scroll View", panel.transform, typeof(ScrollRect));
        Child("Content", Child("Viewport", scroll));
        UIBottomPanel bottomPanel = panel.GetComponent<UIBottomPanel>();
        bottomPanel.m_BottomItem = Asset("UIBottomPanelItem", typeof(RectTransform), typeof(UIBottomPanelItem)).GetComponent<UIBottomPanelItem>();
        Fill(bottomPanel.m_BottomItem);
        // Fill gave _Rect a new child, because Transform fields skip the owner's own transform, so
        // it is pointed back at the item's own RectTransform here.
        bottomPanel.m_BottomItem._Rect = (RectTransform)bottomPanel.m_BottomItem.transform;
        // One option per GameLanguage name in declaration order, so a dropdown index matches that
        // order.
        foreach (string language in Enum.GetNames(typeof(GameLanguage)))
        {
            bottomPanel.m_BottomItem._DropDown.options.Add(new Dropdown.OptionData(language));
        }
        bottomPanel._PartitionItem = Asset("UIPartitionItem", typeof(RectTransform), typeof(UIPartitionItem)).GetComponent<UIPartitionItem>();
        Fill(bottomPanel._PartitionItem);
        bottomPanel.m_ShopEffect = Asset("ShopEffect", typeof(RectTransform));
        // Filled last, so the item, partition and effect set above are kept.
        Fill(bottomPanel);
        Resources.Register("Prefabs/UI/BottomPanel", panel);
    }

    static void Ball(BallParent ball, float radius)
    {
        ball._RigidBody = ball.GetComponent<Rigidbody2D>();
        ball._RigidBody.gravityScale = 0f;
        ball._CCollider = ball.GetComponent<CircleCollider2D>();
        ball._CCollider.radius = radius;
        ball._Sprite = ball.GetComponent<SpriteRenderer>();
        ball._Force = 6f;
        // The radius, force and layer values come from the caller and the lines above.
        ball.gameObject.layer = 8;
    }

    // A block: its holder and the BallSquare that carries the BlockBody and its circle collider.
    static BlockBody Block(Transform holder, int layer)
    {
        Transform square = Child("BallSquare", holder, typeof(BlockBody), typeof(CircleCollider2D));
        square.gameObject.layer = layer;
        square.GetComponent<CircleCollider2D>().radius = 0.6f;
        BlockBody block = square.GetComponent<BlockBody>();
        // m_BlockBody is in RunTime, so the block's reference to itself is set by hand before
        // Fill.
        block.m_BlockBody = block;
        block.m_DmageCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
        Fill(block);
        // Set after Fill, so it is the square's own collider whatever Fill placed there.
        block.m_CCollider = square.GetComponent<CircleCollider2D>();
        return block;
    }

    static UIGuide Guide()
    {
        UIGuide guide = Asset("UIGuide", typeof(RectTransform), typeof(UIGuide)).GetComponent<UIGuide>();
        Fill(guide);
        return guide;
    }

    static void World()
    {
        GameObject worldRoot = Root("WorldRoot", typeof(WorldRoot));
        WorldRoot world = worldRoot.GetComponent<WorldRoot>();
        world._SquarList = Child("SquarList", worldRoot.transform).gameObject;
        world._BallList = Child("BallList", worldRoot.transform).gameObject;
        world._BigBallList = Child("_BigBallList", worldRoot.transform).gameObject;
        // The boss block is built like a square prefab but placed under WorldRoot, and it starts
        // inactive.
        world.m_BossBlock = Block(Child("BossBlock", worldRoot.transform), 10);
        world.m_BossBlock.m_IsBoss = true;
        world.m_BossBlock.gameObject.SetActive(false);

        GameObject reward = Child("RandomRewardBlock", worldRoot.transform, typeof(RandomRewardBlock)).gameObject;
        RandomRewardBlock rewardBlock = reward.GetComponent<RandomRewardBlock>();
        // The reward block's body is made by hand, before Fill, with its own layer and sprite.
        rewardBlock.m_BlockBody = Child("m_BlockBody", reward.transform, typeof(CircleCollider2D), typeof(SpriteRenderer)).gameObject;
        rewardBlock.m_BlockBody.layer = 12;
        rewardBlock.m_BlockBody.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "RewardBlock" };
        Fill(rewardBlock);
        world.m_RewardBlock = rewardBlock;

        Transform noAdsHolder = Child("NoADSBall", worldRoot.transform);
        Transform noAds = Child("NoADSBlock", noAdsHolder, typeof(NoADSBlock), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
        noAds.gameObject.layer = 14;
        noAds.GetComponent<Rigidbody2D>().gravityScale = 0f;
        noAds.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "NoADSBall" };
        world.m_NoADSBlock = noAds.GetComponent<NoADSBlock>();
        world.m_NoADSBlock.m_Rigid = noAds.GetComponent<Rigidbody2D>();
        Fill(world.m_NoADSBlock);

        // Both effect prefabs are assets, so they stay outside the scene tree.
        world.m_GoldEffectPrefab = Flyer("GoldEffect");
        world.m_DiamondsEffectPrefab = Flyer("DiamondsEffect");
        Fill(world);

        // Walls around the field: a ball touching one is a miss.
        Wall("WallLeft", -4.75f, 1f, 0.5f, 10f);
        // With a thickness of 0.5, the inner faces sit at x ±4.5, y -3.5 and y 5.5, half a unit
        // outside the corners SetCorners places.
        Wall("WallRight", 4.75f, 1f, 0.5f, 10f);
        Wall("WallBottom", 0f, -3.75f, 10f, 0.5f);
        Wall("WallTop", 0f, 5.75f, 10f, 0.5f);
    }

    static BezierBase Flyer(string name)
    {
        GameObject flyer = Asset(name, typeof(BezierBase), typeof(Rigidbody2D), typeof(SpriteRenderer));
        BezierBase bezier = flyer.GetComponent<BezierBase>();
        bezier._Rig2D = flyer.GetComponent<Rigidbody2D>();
        // The body is not simulated, and its sprite starts as a sprite named after the flyer.
        bezier._Rig2D.simulated = false;
        bezier.m_SR = flyer.GetComponent<SpriteRenderer>();
        bezier.m_StartSprite = new Sprite { name = name };
        bezier.m_SR.sprite = bezier.m_StartSprite;
        bezier.m_Trail = Child("Trail", flyer.transform, typeof(TrailRenderer)).gameObject;
        return bezier;
    }

    static void Wall(string name, float x, float y, float width, float height)
    {
        // Each wall is a root with only a BoxCollider2D, centred at (x, y), width by height in
        // size.
        GameObject wall = Root(name, typeof(BoxCollider2D));
        wall.transform.position = new Vector3(x, y);
        wall.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
    }
}
