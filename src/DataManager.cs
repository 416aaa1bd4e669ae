/*
 * Tracks the player's place in a grid of packs with four levels each, and reads and writes
 * progress (unlock flags, star counts, bought cars) held in the persistent object from the base
 * manager. A pack and level pair maps to the flat index pack * levelsPerPack + level, which both
 * per-level arrays use. How many packs are playable depends on the local game update level. Level
 * completions, purchases and car buys also send analytics events.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : BaseDataManager
{
    public const int      globalMaxPacks    = 4;
    public const int      levelsPerPack   = 4;
    public const int      globalTotalLevels = 16;

    public bool isFreeDrive;

    internal bool isMenuActive;
    internal bool isMoreGamesActive;

    internal int currentPack;
    internal int currentLevel;
    internal int currentCar;

    internal List<object> sceneParams = new List<object>();

    public static DataManager Instance
    {
        get { return (DataManager)_instance;  }
    }

    public int maxPacks
    {
        // Two packs at update level 0, plus one per update level, capped at globalMaxPacks; for
        // example, update level 1 gives 3 packs and 12 total levels.
        get { return Mathf.Clamp(2 + LocalDataManager.Instance.localData.gameUpdateLevel, 0, globalMaxPacks); }
    }

    public int totalLevels
    {
        get { return maxPacks * levelsPerPack; }
    }

    public PersistentObjectData persistentObject
    {
        get { return base.persistentObject as PersistentObjectData; }
    }

    public int maxHealth
    {
        get { return 3; }
    }

    public int currentLevelNormal
    {
        // For example, pack 1 and level 2 give 2 + 4 * 1 = 6.
        get { return currentLevel + levelsPerPack * currentPack; }
    }
    
    public decimal totalStars
    {
        get
        {
            int _starCount = 0;

            for (int i = 0; i < totalLevels; i++)
            {
                // Stars on locked levels are not counted, and only the first totalLevels entries
                // are scanned.
                if (!persistentObject.unlockLevels[i])
                    continue;

                _starCount += persistentObject.starsLevels[i];
            }

            return _starCount;
        }
    }

    public void resetProgress()
    {
        persistentObject.resetProgress();
    }

    public void levelComplete(int place)
    {
        // Keeps the best value, so replaying with a lower place never lowers the stored stars.
        persistentObject.starsLevels[currentLevelNormal] = Mathf.Max(place, persistentObject.starsLevels[currentLevelNormal]);
        persistentObject.unlockLevels[currentLevelNormal + 1] = true;

        AnalyticsManager.Instance.SendEventHit("LevelComplete", "Pack" + currentPack, "Level" + currentLevel, place);
    }

    public void setNextLevel()
    {
        // Setting the level to -1 lets the increment below land on level 0 of the next pack; for
        // example, pack 0 level 3 becomes pack 1 level 0.
        if (currentPack < maxPacks - 1 && currentLevel == levelsPerPack - 1)
        {
            currentPack++;
            currentLevel = -1;
        }

        // At the final level of the final pack, neither branch applies, so the position stays
        // unchanged.
        if (currentLevel < levelsPerPack - 1)
            currentLevel++;
    }

    public bool isPackActive(int pack)
    {
        return  pack < maxPacks;
    }

    public bool isLevelActive(int pack, int level)
    {
        // The first level of the first pack counts as active even when its flag is false.
        return (pack == 0 && level == 0) || persistentObject.unlockLevels[pack * levelsPerPack + level];
    }

    public void buyNewCar(int index)
    {
        string _name = "BuyNewCar" + "_" + "Type" + index;

        AnalyticsManager.Instance.SendEventHit("BuyNewCar", _name, _name, 1);

        persistentObject.boughtCars[index] = true;
    }

    public void setLastLevel()
    {
        // Scans from the highest level downward; because pack 0 level 0 is always active, the
        // search always sets a position.
        for (int p = maxPacks - 1; p >= 0; p--)
        {
            if (isPackActive(p))
            {
                for (int l = levelsPerPack - 1; l >= 0; l--)
                {
                    if (isLevelActive(p, l))
                    {
                        currentPack = p;
                        currentLevel = l;
                        return;
                    }
                }
            }
        }
    }

    public void onPurchase()
    {
        // The persistent flag makes the paid-user event fire only once.
        if(!persistentObject.analyticsUserType)
        {
            persistentObject.analyticsUserType = true;

            AnalyticsManager.Instance.SendEventHit("UserType", "UserPaid", "UserPaid", 1);
        }
    }

    public int getLevelNormal(int i)
    {
        return currentPack * levelsPerPack + i;
    }

    public bool isLastLevel
    {
        get
        {
            return (currentLevel == levelsPerPack - 1 && currentPack == maxPacks - 1);
        }
    }

    public void unlockLevel(int pack , int level)
    {
        // Unlocking also resets that level's stars to 0.
        persistentObject.starsLevels[pack * levelsPerPack + level] = 0;
        persistentObject.unlockLevels[pack * levelsPerPack + level] = true;
    }

    public void unlockAllLevels()
    {
        for (int i = 0; i < totalLevels; i++)
            persistentObject.unlockLevels[i] = true;
    }
}
