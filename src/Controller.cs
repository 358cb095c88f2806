/*
 * Keeps the game's saved progress behind static methods that read and write integers through
 * KTPlayerPrefs: a first-run cash grant, per-car loot, rocket, unlock and record values, global
 * distance, jump and drift totals, money, notification flags and a saved time. The shared
 * carNumber is built into every per-car key, so it must name the current car before those methods
 * run. GetBestJump and GetBestDrift overwrite it for a while. Init must run first; it starts
 * AdManager once per session and then applies the first-run grant. Flags count as set whenever the
 * stored value is not zero.
 */
using UnityEngine;

public static class Controller
{
    #region PUBLIC MEMBERS

    public static bool isProVersion = false;
    public static bool isAmazon;
    public static int carNumber = 11;
    public static bool canPlayStartingAd = true;
    
    public static string appleId = "YOUR_APPLE_APP_ID";
    public static string googlePackageName="YOUR_GOOGLE_PACKAGE_NAME";
    public static string amazonPackageName = "YOUR_AMAZON_PACKAGE_NAME";

    /// <summary>
    /// Reward amounts, one for each duration below; all five hold 4000.
    /// </summary>
    public static int hours2Reward = 4000;
    public static int hours6Reward = 4000;
    public static int hours12Reward = 4000;
    public static int hours24Reward = 4000;
    public static int hours48Reward = 4000;

    /// <summary>
    /// Durations in seconds, for example 2 * 3600 = 7200 and 48 * 3600 = 172800.
    /// </summary>
    public static int hours2Time = 2 * 3600;
    public static int hours6Time = 6 * 3600;
    public static int hours12Time = 12 * 3600;
    public static int hours24Time = 24 * 3600;
    public static int hours48Time = 48 * 3600;
    #endregion

    #region PRIVATE MEMBERS

    private static bool isInitialized;
    
    public enum UnlockType
    {
        kUnlocked,
        kTotalDistance,
        kTotalJump,
        kTotalDrift,
        kCash
    }

    /// <summary>
    /// Storage keys; per-car and per-item keys append carNumber and ids to these strings, so values
    /// saved under an old string are no longer read if one is changed.
    /// </summary>
    private static string firstRunKey = "FKSdlaskdl";
    private static string recordJumpKey = "RJlkdasklasdkla";
    private static string recordDriftKey= "DLKldsakdlaskd";
    private static string repairClipKey = "rcasldlsa;d;l";

    private static string totalMoneyKey = "TMslkdaslkaslk";
    private static string availableMoneyKey = "AMLKSldaskdalsk";
    
    private static string recordSpeedKey= "TSDKls[pw[2";
    
    private static string totalDistanceKey = "TDKldkladka23";
    private static string totalJumpKey = "TksldsaldkaeoJK";
    private static string totalDriftKey = "TDAslkaflaklaskdDK";
    
    private static string lootKey = "LKRKZKILYAlkadlkasd";
    private static string rocketKey = "RKdslpoasdp";
    private static string carUnlockKey = "CUKlkas2po";

    private static string  localNotificationsKey = "LNKsadlwadkqwlkdll";

    private static string startingPointKey = "SDLSLdlPOlsdkalskkl";

   
    

    #endregion

    #region INIT
    /// <summary>
    /// Guarded by isInitialized so AdManager.Init and the first-run check run once per session even
    /// if Init is called repeatedly.
    /// </summary>
    public static void Init()
    {
      
            if (!isInitialized)
            {
                AdManager.Init();
                isInitialized = true;
                
                CheckForFirstRun();
            }
        

    }

    /// <summary>
    /// Rotates the stored start index through 0, 1, 2 and returns the value from before the
    /// advance: stored 2 returns 2 and saves 0, and stored 0 returns 0 and saves 1.
    /// </summary>
    public static int GetStartingPoint()
    {
        int pos = GetValue(startingPointKey);
        int newPos = pos;
        newPos++;
        if (newPos > 2)
        {
            newPos = 0;
        }
        SetValue(startingPointKey, newPos);
        return pos;
    }   


    #endregion

    #region LOOT

    /// <summary>
    /// The key joins lootKey, carNumber, lootId and lootVal as text, so the same loot is tracked
    /// separately for each car; any nonzero value means collected.
    /// </summary>
    public static bool IsLootCollected(int lootId,int lootVal)
    {
        int lootCollected = GetValue(lootKey + carNumber + lootId + lootVal);
        if (lootCollected == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void CollectLoot(int lootId, int lootVal)
    {
        // The stored value only needs to be nonzero for IsLootCollected to report true.
        SetValue(lootKey + carNumber + lootId + lootVal, 1241);
    }
    #endregion

    #region rocket 

    /// <summary>
    /// Same pattern as loot, keyed by carNumber and rocketId.
    /// </summary>
    public static bool IsRocketHit(int rocketId)
    {
        int rocketHit = GetValue(rocketKey + carNumber + rocketId);
        if (rocketHit == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void HitRocket(int rocketId)
    {
        SetValue(rocketKey + carNumber + rocketId, 1241);
    }

    #endregion

    #region car unlock

    /// <summary>
    /// Unlocks whichever car carNumber names at the moment of the call.
    /// </summary>
    public static void UnlockCar()
    {
        SetValue(carUnlockKey + carNumber, 141);
    }

    public static bool IsCarUnlocked()
    {
        int unlocked = GetValue(carUnlockKey + carNumber);
        if (unlocked == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #endregion

    #region Car Functions
    /// <summary>
    /// Alternates between 0 and 1 on each call and returns the value stored before the flip; a
    /// stored value other than 0 or 1 is returned once and then replaced by 0.
    /// </summary>
    public static int GetRepairClipIndex()
    {
        int rep = GetValue(repairClipKey);
        int newRep = 0;
        if(rep ==0)
        {
            newRep = 1;
        }
        else
        {
            newRep = 0;
        }
        SetValue(repairClipKey, newRep);
        return rep;
    }
    #endregion

    #region Distance and jumps and drift

    #region jump
    /// <summary>
    /// Overwrites the current car's record without comparing, so callers check that val beats
    /// GetRecordJump first.
    /// </summary>
    public static void UpdateRecordJump(int val)
    {
        SetValue(recordJumpKey + carNumber, val);
    }

    /// <summary>
    /// Totals are global, not per car: the new value is added to the stored sum, so 150 stored plus
    /// 30 saves 180.
    /// </summary>
    public static void UpdateTotalJump(int val)
    {
        int dist = GetTotalJump();
        SetValue(totalJumpKey, val+ dist);
    }
   

    #endregion

    #region drift

    public static void UpdateRecordDrift(int val)
    {
        SetValue(recordDriftKey + carNumber, val);
    }

    public static void UpdateTotalDrift(int val)
    {
        int dist = GetTotalDrift();
        SetValue(totalDriftKey, val+ dist);
    }


    #endregion

    #region speed
    /// <summary>
    /// Per car like the jump and drift records, and likewise stored without comparison.
    /// </summary>
    public static void UpdateRecordSpeed(int val)
    {
        SetValue(recordSpeedKey + carNumber, val);
    }
    #endregion

    #region distance
    /// <summary>
    /// Adds to the global distance total; only this running sum is kept, with no per-car distance.
    /// </summary>
    public static void UpdateTotalDistance(int val)
    {
        int dist = GetTotalDistance();
        SetValue(totalDistanceKey, val + dist);
    }
#endregion

    #region Get methods

    public static int GetRecordJump()
    {
        return GetValue(recordJumpKey + carNumber);
    }

    public static int GetRecordDrift()
    {
        return GetValue(recordDriftKey + carNumber);
    }

    public static int GetRecordSpeed()
    {
        return GetValue(recordSpeedKey + carNumber);
    }

    /// <summary>
    /// Temporarily rewrites the shared carNumber to read each car's record and restores it
    /// afterwards; cars 1 to 23 are scanned and the result is 0 when none are stored.
    /// </summary>
    public static int GetBestJump()
    {
        int best = 0;
        int savedCarNumber = carNumber;


        for(int i =1;i<=23;i++)
        {
            carNumber = i;
            int jump = GetRecordJump();
            if (jump > best)
            {
                best = jump;           
            }
        }
            carNumber = savedCarNumber;
        return best;
    }

    /// <summary>
    /// Mirrors GetBestJump for drift records; if every record is 0 or below, the result stays 0.
    /// </summary>
    public static int GetBestDrift()
    {
        int best = 0;
        int savedCarNumber = carNumber;


        for (int i = 1; i <= 23; i++)
        {
            carNumber = i;
            int drift = GetRecordDrift();
            if (drift > best)
            {
                best = drift;
            }
        }
        carNumber = savedCarNumber;
        return best;
    }

    

    public static int GetTotalJump()
    {
        return GetValue(totalJumpKey);
    }

    public static int GetTotalDrift()
    {
        return GetValue(totalDriftKey);
    }



    public static int GetTotalDistance()
    {
        return GetValue(totalDistanceKey);
    }

    #endregion
    #endregion

    #region Money Functions

    /// <summary>
    /// Income raises both the lifetime total and the spendable balance, while DeductMoney lowers
    /// only the balance, so spending never reduces GetTotalMoney.
    /// </summary>
    public static void UpdateMoney(int val)
    {
        SetValue(totalMoneyKey, GetTotalMoney() + val);
        SetValue(availableMoneyKey, GetAvailableMoney() + val);
    }

    /// <summary>
    /// Clamps at zero instead of going negative: 300 available minus 500 saves 0. It does not
    /// refuse a purchase, so callers compare GetAvailableMoney first when one must be blocked.
    /// </summary>
    public static void DeductMoney(int val)
    {
        int avMon = GetAvailableMoney();
        avMon -= val;
        if(avMon<0)
        {
            avMon = 0;
        }
        SetValue(availableMoneyKey, avMon);
    }

    public static int GetAvailableMoney()
    {
        return GetValue(availableMoneyKey);
    }

    public static int GetTotalMoney()
    {
        return GetValue(totalMoneyKey);
    }
    #endregion

    #region Notification Methods


    /// <summary>
    /// Notification flags bypass SetValue and are keyed only by notId, not by car.
    /// </summary>
    public static void NotificationScheduled(int notId)
    {
        KTPlayerPrefs.SetInt(localNotificationsKey + notId, 1);
    }

    public static void NotificationUnScheduled(int notId)
    {
        KTPlayerPrefs.SetInt(localNotificationsKey + notId, 0);
    }

    /// <summary>
    /// Any stored value other than 0 counts as scheduled.
    /// </summary>
    public static bool IsNotificationScheduled(int notId)
    {
        int val = KTPlayerPrefs.GetInt(localNotificationsKey + notId);
        if (val == 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    #endregion

    #region Misc Methods

    private static string lastTimeKey = "LTKLDKSLKSlksadoas09i";
    /// <summary>
    /// Stored as a long through KTPlayerPrefs rather than through the int helpers, so the value is
    /// not limited to int range.
    /// </summary>
    public static void SetTime(long time)
    {
        KTPlayerPrefs.SetLong(lastTimeKey,time);
    }

    public static long GetLastTime()
    {
        return KTPlayerPrefs.GetLong(lastTimeKey);
    }
    #endregion

    #region INTERNAL PROCESSING FUNCS

    /// <summary>
    /// Grants 20000 through UpdateMoney, raising both total and available money, then writes a
    /// nonzero marker so later runs skip the grant.
    /// </summary>
    private static void CheckForFirstRun()
    {
        int firstRun = GetValue(firstRunKey);
        if(firstRun ==0)
        {
            UpdateMoney(20000);
            SetValue(firstRunKey, 12);
        }
    }

    #endregion

    #region GETSETVALUES
    /// <summary>
    /// All int reads and writes in this class except the notification flags pass through these two
    /// helpers.
    /// </summary>
    private static void SetValue(string key, int val)
    {
        KTPlayerPrefs.SetInt(key, val);
    }

    private static int GetValue(string key)
    {
        return KTPlayerPrefs.GetInt(key);
    }
    #endregion
}
