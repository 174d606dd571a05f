/*
 * A block that bullets, taps and blasts damage, keeping health, damage and gold as value-and-index
 * pairs handled through MathfExpand. OnEnable or BossEnable loads its starting health and colour.
 * HitCast takes direct hits and TirggerCastAge takes area blasts. Both scale the damage by the
 * player's multipliers, add it to the world's hit total and to gold, subtract it from health, then
 * refresh the text and colour. When health falls below 1, the block explodes, reports its death,
 * may open a reward block, and deactivates itself.
 */
using UnityEngine;


//使用子弹打的方块,普通的方块
public class BlockBody : BlockParent
{
    private float damage;
    private int damageindex; //存储实际伤害大小的容器

    /// <summary>
    /// Scratch damage pair shared by both hit methods and overwritten on every call.
    /// </summary>
    private float Damage;
    private int DamageIndex; //存储计算倍增值用的伤害

    private float Radius;
    private float distance;
    private float rangedamage; //存储范围伤害的伤害容器

    private void Start()
    {
        // A tips block shows "Hold" in its own colour instead of its health, and the flag is
        // cleared so this happens only once.
        if (m_IsTipsSquaer)
        {
            _HPText.text = "Hold";
            _HPText.characterSize = 0.015f;
            m_SpriteRenderer.color = m_TipsColor;
            m_IsTipsSquaer = false;
        }
        else
            _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);

        HitDelay.Start();
    }

    private void OnEnable()    
    {
        // Bosses skip the normal reset here; their health comes from BossEnable instead.
        if (m_IsBoss)
            return;
        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;

        // Health must be reset before the colour and text are set, because both are read from it.
        ReSetStartHP();
        SetStartColor();
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
    }


    public void BossEnable()
    {
        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;

        _StartHP = userdata.m_BossHP;
        _StartHPIndex = userdata.m_BossHPIndex;
        _CurrentHP =_StartHP;
        _CurrentHPIndex = _StartHPIndex;

        SetStartColor();
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
    }

    public void HitCast(float damage, int damageindex = 0)
    {
        // A block already below 1 health is only marked dead; it gives no damage total, no gold
        // and no effects.
        if (_CurrentHP < 1.0f)
        {
            _CurrentHP = 0;
            _IsDie = true;
            return;
        }
        //各种倍增值的计算
        Damage = (!MathfExpand.Compare(damage,damageindex,_CurrentHP,_CurrentHPIndex))? damage : _CurrentHP;
        DamageIndex = (!MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex)) ? damageindex : _CurrentHPIndex;
        // The multipliers add to a base of 1 and are then scaled by TurntablePower: temporary 0.5,
        // current 1, subscription 0 and power 2 turn 100 into 100 × 2.5 × 2 = 500.
        Damage *= (1 + userdata.temporaryMultiple + userdata.currentMultiple + userdata.m_SubscriptionMultiple)*userdata.TurntablePower;
        DamageIndex = MathfExpand.GetIndex(Damage,DamageIndex); //获取转盘倍增伤害的进制值
        ///进行倍增值过高时的特殊处理，永方案
        if (userdata.currentMultiple > 994)
        {
            Damage = MathfExpand.AsForFloat(Damage, DamageIndex);///把转盘的伤害恢复成日常的大小
            DamageIndex = MathfExpand.MathfForIndex;///把日常转盘值设置为默认
        }
        else
        {
            Damage = MathfExpand.AsFloat(Damage);///抹去接近0时的小数
        }
        //本次攻击伤害值的计算
        GameMain.worldRoot._CurrentHitDamage = MathfExpand.ADD(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex,
            (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex)) ? _CurrentHP : Damage,
            (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex)) ? _CurrentHPIndex : DamageIndex);
        // The sum's index comes from MathfExpand.ADDIndex, so it is read straight after the ADD
        // call.
        GameMain.worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;
        //游戏的总金币计算
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex;
        //本次伤害的方块生命值计算
        _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex);
        _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
        // The health index is read from MathfSUBIndex after SUB and CheckNum.
        _CurrentHPIndex = MathfExpand.MathfSUBIndex;

       
        if (_CurrentHP < 1.0f)//生命值小于1时执行死亡过程
        {
            _CurrentHP = 0;//方块的血量固定为0，不能是小数
            _SquareBoomEffect.Play();
            _IsDie = true;//修改bool来告诉worldroot，死亡已经执行
            // The reward check uses the block's position, so it runs before the object is
            // deactivated; the text and colour updates below still run afterwards.
            CheckDie();
            CheckRewardBlock();
            // The first kill moves the tips counter from 0 to 1 and enlarges the text; at 3 the
            // tips panel closes and the counter moves to 4.
            if (userdata.adoptTipsIndex == 0){ userdata.adoptTipsIndex++; _HPText.characterSize = 0.02f;}
            if (userdata.adoptTipsIndex == 3){ GameMain.uiMain.m_Tips.CloseTips(); userdata.adoptTipsIndex++;}
            this.gameObject.SetActive(false);//使被摧毁方块消失
        }
        if (m_IsClickHit) { m_ClickHitEffect.Play(); m_IsClickHit = false; }
        PlayAnimation(0.2f);
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        //方块颜色改变
        m_SpriteRenderer.color = ColorHSV.ChangeColorHSV(MathfExpand.CompareMax(_CurrentHP, _CurrentHPIndex, _StartHPIndex)/_StartHP);
        GameMain.uiMain.UpdateTopPanelInfo();
    }



    public void TirggerCastAge(float damage, int damageindex, float Radius, float distance)
    {
        if (distance > Radius)//使范围攻击只有设定的范围起作用，边缘锐利不柔和；
        {
            return;
        }
        // Damage falls off linearly from the centre: damage 100, radius 5 and distance 2 give 100
        // × 3 / 5 = 60, and at the edge it is 0.
        rangedamage = (damage * (Radius - distance)) / Radius;
        // A blast that Compare finds below 1 at index 0 is dropped before it can start the hit
        // delay.
        if (MathfExpand.Compare(1,0,rangedamage,damageindex))
        {
            rangedamage = 0;//使小于1的小数伤害为0，加上条件判断，减少不必要、特殊处理
            return;
        }
        // Only a blast that finds HitDelay with no target lands; it sets a 0.2 target, and later
        // blasts are ignored while that target stands.
        if (!HitDelay.HasTarget())
        {
            HitDelay.SetTarget(0.2f);
            HitDelay.Start();
        }
        else
            return;
        //各种倍增值的计算
        Damage = (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex)) ? _CurrentHP : rangedamage;
        DamageIndex = (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex)) ? _CurrentHPIndex : damageindex;
        Damage *= (1 + userdata.temporaryMultiple + userdata.currentMultiple + userdata.m_SubscriptionMultiple) * userdata.TurntablePower;
        DamageIndex = MathfExpand.GetIndex(Damage, DamageIndex); //获取转盘倍增伤害的进制值
        ///进行倍增值过高时的特殊处理，永方案
        if (userdata.currentMultiple > 994)
        {
            Damage = MathfExpand.AsForFloat(Damage, DamageIndex);///把转盘的伤害恢复成日常的大小
            DamageIndex = MathfExpand.MathfForIndex;///把日常转盘值设置为默认
        }
        else
        {
            Damage = MathfExpand.AsFloat(Damage);///抹去接近0时的小数
        }
        //本次攻击伤害值的计算
        GameMain.worldRoot._CurrentHitDamage = MathfExpand.ADD(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex,
            (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex)) ? _CurrentHP : Damage,
            (!MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex)) ? _CurrentHPIndex : DamageIndex);
        GameMain.worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;
        //游戏的总金币计算
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex;
        //本次伤害的方块生命值计算
        _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex);
        _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
        _CurrentHPIndex = MathfExpand.MathfSUBIndex;
        if (_CurrentHP < 1.0f)//生命值小于1时执行死亡过程
        {
            _CurrentHP = 0;//方块的血量固定为0，不能是小数
            _SquareBoomEffect.Play();
            _IsDie = true;//修改bool来告诉worldroot，死亡已经执行
            CheckDie();
            CheckRewardBlock();
            this.gameObject.SetActive(false);//使被摧毁方块消失
        }

		PlayAnimation (0.2f);
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        //方块颜色改变
        m_SpriteRenderer.color = ColorHSV.ChangeColorHSV(MathfExpand.CompareMax(_CurrentHP, _CurrentHPIndex, _StartHPIndex) / _StartHP);
        GameMain.uiMain.UpdateTopPanelInfo();
    }

    public void CheckRewardBlock() {
        // Range on integers leaves out the upper bound, so rand is 1 to 100 and a reward is tried
        // 20% of the time.
        int rand = UnityEngine.Random.Range(1,101);
        if (rand <= 20)
        {
            RandomRewardBlock rewardBlock = GameMain.worldRoot.m_RewardBlock;
            // This needs 3 to 12 live blocks and a reward block that is ready and not in use.
            if (GameMain.worldRoot.GetLifeBlockCount() > 2 
                && GameMain.worldRoot.GetLifeBlockCount() < 13
                && rewardBlock.m_IsReady
                && !rewardBlock.m_IsUser)
            {
                rewardBlock.OpenRewardBlock(transform.position);
            }
        }           
    }
}
