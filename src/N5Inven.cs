/*
 * Holds the player's economy for a run: gold, the player's level and a list of owned units, plus
 * the price, reward and attack formulas that read them. The instance exposes itself through Static
 * from Awake until OnDestroy, and its formulas take base values from N5Config.Static. Reset
 * restores the defaults and gives one starting unit. AddUnit and Upgrade grow the army, and
 * GetAttackPower totals it.
 */
using UnityEngine;
using System.Collections.Generic;
using PelvovelGuard;

public class N5Inven : MonoBehaviour 
{
    public static N5Inven Static = null;

    public long goldDefault;
    public int haveUnitDefault = 1;
    public int myLevelDefault = 1;

    /// <summary>
    /// Gold and level live only inside CSecureVar wrappers and are read and written through the
    /// properties below.
    /// </summary>
    CSecureVar<long> secureGold = new CSecureVar<long>();
    CSecureVar<int> secureMyLevel = new CSecureVar<int>();

    public long gold
    {
        get{ return secureGold.Get();}
        set{secureGold.Set(value);}
    }

    public int myLevel
    {
        get{ return secureMyLevel.Get();}
        set{secureMyLevel.Set(value);}
    }
    
    public class Unit
    {
        CSecureVar<int> secureLevel = new CSecureVar<int>();
        public Unit(int inLevel)
        {
            level = inLevel;
        }

        public int level
        {
            get{ return secureLevel.Get();}
            set{secureLevel.Set(value);}
        }

    }


    private List<Unit> listUnit = new List<Unit>();

    public void Reset()
    {
        gold = goldDefault;
        myLevel = myLevelDefault;

        listUnit.Clear();
        AddUnit();
    }


    public void AddUnit()
    {
        // A new unit takes the current myLevel and keeps it, so later upgrades don't raise units
        // already bought.
        listUnit.Add(new Unit(myLevel));
    }

    public void Upgrade()
    {
        // The level stops at N5Config.Static.maxLevelup; calls made at the cap do nothing.
        if (Static.myLevel < N5Config.Static.maxLevelup)
        {
            Static.myLevel++;
        }
    }

    public List<Unit> GetUnitList()
    {
        return listUnit;
    }
    

    public int GetAttackPower()
    {
        int returnValue = 0;

        // Attack power is the sum of unit levels: units at levels 1, 1 and 3 give 5, and an empty
        // list gives 0.
        foreach(Unit aUnit in listUnit)
        {
            returnValue += aUnit.level;
        }

        return returnValue;
    }

    public int GetUpgradePrice(int inStage)
    {
        // The price grows with the square of the level: with unitPriceUpgrade 10 and level 3, the
        // result is 10 × 3 × 3 = 90.
        return Mathf.RoundToInt(N5Config.Static.unitPriceUpgrade * Static.myLevel * Static.myLevel);
    }

    public int GetBuyPrice(int inStage)
    {

        
        // The factor is 1.0 at level 1 and 0.9 at every higher level.
        float myCost = Static.myLevel <= 1 ? 1.0f 
        : Static.myLevel <= 2 ? 0.9f 
        : Static.myLevel <= 3 ? 0.9f 
        : Static.myLevel <= 4 ? 0.9f 
        : Static.myLevel <= 5 ? 0.9f 
        : 0.9f;

        

        // Cost grows with the cube of the unit count. With base 10, 2 units and level 1: 10 × 8 ×
        // 1 × 1.0 × 0.15 + 1 = 13.
        float cost = N5Config.Static.unitBasePriceBuy * listUnit.Count * listUnit.Count * listUnit.Count * Static.myLevel * myCost* 0.15f + 1.0f;

        return Mathf.RoundToInt(cost);
    }
    
    public int GetKillPoint(int levelOfMob, N5UnitEnemyBase.Type typeOfMob, int inStage)
    {  
        float point = 0.0f;
        
        // Normal and leader kills pay the same. Boss kills apply an extra 1.1 only to the small
        // quadratic deduction, and any other type earns 0. With baseKillPoint 10 and level 5, a
        // normal kill is 50 − 0.025, which rounds to 50.
        if (typeOfMob == N5UnitEnemyBase.Type.NORMAL)
        {
            point = N5Config.Static.baseKillPoint * levelOfMob - levelOfMob * levelOfMob * 0.001f;
        }
        
        if (typeOfMob == N5UnitEnemyBase.Type.LEADER)
        {
            point = N5Config.Static.baseKillPoint * levelOfMob - levelOfMob * levelOfMob * 0.001f;
        }

        if (typeOfMob == N5UnitEnemyBase.Type.BOSS)
        {
            point = N5Config.Static.baseKillPoint * levelOfMob - levelOfMob * levelOfMob * 0.001f * 1.1f;
        }

        return Mathf.RoundToInt(point);
	}

	public int GetSpellCostThunder(int inStage)
	{
        return Mathf.FloorToInt( N5Config.Static.spellCost_Thunder * inStage * inStage);
        
	}

    public int GetWatchAdReward(int inStage)
    {
        return Mathf.FloorToInt(N5Config.Static.watchAdRewardBase * inStage * inStage);
    }



    public int GetSpellCostFireball(int inStage)
    {
        // Works like the thunder cost but is halved before flooring: a config value of 5 at stage
        // 3 gives 22.5, floored to 22.
        return Mathf.FloorToInt(N5Config.Static.spellCost_FireBall * inStage * inStage / 2.0f);
    }

    void Awake()
    {
        Static = this;
    }


    void OnDestroy()
    {
        Static = null;
    }
}
