/*
 * Persists and restores player progress through Unity's PlayerPrefs key-value store. It reads from
 * and writes to the PlayerManager, LevelManager, LevelStats and WeaponShopSelection singletons.
 * Saving writes per-weapon inventory, ammo, kills, availability and permanent-equip flags, keyed
 * by the weapon object's name or type, then global values such as checkpoint, selected weapon,
 * level and score; loading reads the same keys back. Per-level statistics are keyed by
 * LevelManager.Instance.levelID, so that ID must be set before saving, loading or clearing them.
 * ResetLevelState clears only checkpoint, objective and saved object entries, while
 * ClearPlayerState resets the whole profile to defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveGame_Helper
{

    public SaveGame_Helper()
    {
    }

    public static void ResetLevelState()
    {
        // clears checkpoint and objective state upon level success or fail
        PlayerManager.Instance.activeCheckpointID = -1;
        // The in-memory checkpoint and the stored key both become -1, so memory and storage agree
        // after the reset.
        PlayerPrefs.SetInt("Checkpoint ID", PlayerManager.Instance.activeCheckpointID);
        // clear saved npc/object save states
        foreach (GameObject saveEntity in PlayerManager.Instance.SaveableEntityList)
        {
            // Entity keys are "object" followed by the entity's index in SaveableEntityList, e.g.
            // the fourth entry maps to "object3".
            if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(saveEntity).ToString()))
                PlayerPrefs.DeleteKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(saveEntity).ToString());
        }
        PlayerPrefs.SetInt("objective ID", 0);
        // Save flushes the changed keys to disk now rather than waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }

    public static void ClearPlayerState()
    {
        PlayerManager.Instance.activeCheckpointID = -1;
        GameManager.LastPlayedLevelID = 0;
        PlayerPrefs.SetInt("Checkpoint ID", PlayerManager.Instance.activeCheckpointID);
        // ClearLevelStats runs while LevelManager.Instance.levelID still holds the current level,
        // so it zeroes that level's stored stats; levelID is only set to 0 further down.
        ClearLevelStats();
        // clear saved npc/object save states
        foreach (GameObject saveEntity in PlayerManager.Instance.SaveableEntityList)
        {
            if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(saveEntity).ToString()))
                PlayerPrefs.DeleteKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(saveEntity).ToString());
        }
        // remove all but permanently equipped weapons from equipped weapons and inventory
        Queue<WeaponData> temporaryQueue = new Queue<WeaponData>();
        // Weapons flagged AddOnStart are kept; every other equipped weapon is gathered here and
        // removed in the next loop.
        foreach (var weapon in PlayerManager.Instance.EquipedWeaponList)
        {
            if (!weapon.AddOnStart)
            {
                temporaryQueue.Enqueue(weapon); // need to remove from temp queue as we cannot modify enumerable while foreach loop is running
            }
        }
        foreach (var weapon in temporaryQueue)
        {
            weapon.RemoveFromInventory(true);
        }
        temporaryQueue.Clear();
        // reset kill count and availibility
        if (WeaponShopSelection.Instance != null)
        {
            // Every shop weapon is reset to zero kills, unavailable and zeroed ammo, both in
            // memory and in the keys SavePlayerState writes, e.g. a weapon object named W gets
            // "WIsAvailable" and "WAmmoTotal".
            foreach (var item in WeaponShopSelection.Instance.Weapons)
            {
                PlayerManager.Instance.SetWeaponTypeKills(item.WeaponData.Type, 0);
                PlayerPrefs.SetInt(item.WeaponData.Type.ToString() + "Kills", 0);
                PlayerPrefs.SetInt(item.WeaponData.transform.name + "IsAvailable", 0);
                // reset ammo
                if (item.WeaponData.RoundsMax != -1)
                {
                    // A RoundsMax of -1 marks an unlimited weapon, so its stored total is -1
                    // instead of 0 and the weapon stays unlimited after the reset.
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "AmmoTotal", 0);
                }
                else
                {
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "AmmoTotal", -1); // unlimited
                }
                PlayerPrefs.SetInt(item.WeaponData.transform.name + "AmmoCurrent", 0); 
                // set these only right here as the state is now reset
                item.WeaponData.IsAvailable = false;
                // The shop item's look is switched to the unavailable material to match
                // IsAvailable being false.
                item.renderer.material = WeaponShopSelection.Instance.UnavailableMaterial;
                // SetAvailableWeapons is started as a coroutine on the shop instance with this
                // weapon's type; any part of it after its first yield runs after this method has
                // returned.
                WeaponShopSelection.Instance.StartCoroutine(WeaponShopSelection.Instance.SetAvailableWeapons(item.WeaponData.Type));
            }
        }
        // default weapon selection
        PlayerManager.Instance.ActiveWeaponSlot.ID = 0;
        PlayerPrefs.DeleteKey("Selected weapon");
        PlayerPrefs.SetInt("Selected weapon", PlayerManager.Instance.ActiveWeaponSlot.ID);
        // default last played level ID
        PlayerPrefs.DeleteKey("Last played level ID");
        GameManager.LastPlayedLevelID = 0;
        // GameManager.LastPlayedLevelID, LevelManager.Instance.levelID and the stored key all
        // become 0, so any per-level key written after this uses level 0.
        LevelManager.Instance.levelID = 0;
        PlayerPrefs.SetInt("Last played level ID", LevelManager.Instance.levelID);
        // default last unlocked ID
        PlayerPrefs.DeleteKey("Last Unlocked Level");
        // Level 1 is the default unlocked level, unlike the 0 used for the last played level.
        PlayerManager.Instance.lastUnlockedLevel = 1;
        PlayerPrefs.SetInt("Last Unlocked Level", PlayerManager.Instance.lastUnlockedLevel);
        // default unlocked classes
        PlayerPrefs.DeleteKey("Guard unlocked");
        PlayerPrefs.DeleteKey("Officer unlocked");
        PlayerPrefs.DeleteKey("Swat unlocked");
        PlayerPrefs.DeleteKey("Swat shield unlocked");
        PlayerPrefs.DeleteKey("Pistol class unlocked");
        PlayerPrefs.DeleteKey("SMG class unlocked");
        PlayerPrefs.DeleteKey("AR class unlocked");
        PlayerPrefs.DeleteKey("Shotgun class unlocked");
        PlayerPrefs.DeleteKey("Heavy class unlocked");
        // Only the five weapon-class flags have PlayerManager fields reset here; the four other
        // deleted keys change in storage only.
        PlayerManager.Instance.pistolClassUnlocked = false;
        PlayerManager.Instance.smgClassUnlocked = false;
        PlayerManager.Instance.arClassUnlocked = false;
        PlayerManager.Instance.shotgunClassUnlocked = false;
        PlayerManager.Instance.heavyClassUnlocked = false;
        PlayerPrefs.SetInt("objective ID", 0);
        PlayerPrefs.Save();
        Debug.Log("Player data deleted; t: " + Time.time);
    }

    /// <summary>
    /// Writes the in-memory state to PlayerPrefs; LoadPlayerState and LoadWeaponState read the same
    /// keys back.
    /// </summary>
    public static void SavePlayerState()
    {
        // save level stats first
        SaveLevelStats();
        // Without a shop instance no per-weapon keys are written, but the global values below
        // still are.
        if (WeaponShopSelection.Instance != null)
        {
            // save inventory and availability
            foreach (var item in WeaponShopSelection.Instance.Weapons)
            {
                // The key made of just the weapon object's name holds 1 when the weapon is in the
                // inventory and 0 otherwise; ammo keys are written only for inventory weapons, so
                // other weapons keep their earlier stored ammo values.
                if (item.WeaponData.IsInInventory)
                {
                    PlayerPrefs.SetInt(item.WeaponData.transform.name, 1);
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "AmmoTotal", item.WeaponData.RoundsTotal);
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "AmmoCurrent", item.WeaponData.CurrentRound);
                }
                else
                {
                    PlayerPrefs.SetInt(item.WeaponData.transform.name, 0);
                }
                PlayerPrefs.SetInt(item.WeaponData.Type.ToString() + "Kills", PlayerManager.Instance.GetWeaponTypeKills(item.WeaponData.Type));
                if (item.WeaponData.IsAvailable)
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "IsAvailable", 1);
                else
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "IsAvailable", 0);
                // PermaEquiped records AddOnStart, while LoadPlayerState sets AddOnStart from
                // item.GetPermaEquipable().
                if (item.WeaponData.AddOnStart)
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "PermaEquiped", 1);
                else
                    PlayerPrefs.SetInt(item.WeaponData.transform.name + "PermaEquiped", 0);
            }
        }
        PlayerPrefs.SetInt("Checkpoint ID", PlayerManager.Instance.activeCheckpointID);
        PlayerPrefs.SetInt("Selected weapon", PlayerManager.Instance.ActiveWeaponSlot.ID);
        // The objective ID is written only while an objective is active; otherwise the earlier
        // stored value remains.
        if (PlayerManager.Instance.activeObjective != null)
        {
            PlayerPrefs.SetInt("objective ID", PlayerManager.Instance.activeObjective.ID);
        }
        PlayerPrefs.SetInt("Last played level ID", LevelManager.Instance.levelID);
        PlayerPrefs.SetInt("Player Score", PlayerManager.Instance.CurrentScore);
        PlayerPrefs.SetInt("Last Unlocked Level", PlayerManager.Instance.lastUnlockedLevel);
        if (PlayerPrefs.HasKey("BarrelsDestroyed"))
        {
            PlayerPrefs.SetInt("BarrelsDestroyed", PlayerManager.Instance.BarrelsDestroyed);
        }
        else
        {
            PlayerPrefs.SetInt("BarrelsDestroyed", PlayerManager.Instance.BarrelsDestroyed);
        }
        PlayerPrefs.Save();
        Debug.Log("Player data saved!");
    }

    /// <summary>
    /// Rebuilds in-memory state by clearing the equipped list, loading score, kill counts and
    /// checkpoint, then each shop weapon. Unlike SavePlayerState it reads
    /// WeaponShopSelection.Instance without a null check, so the shop must exist when this runs.
    /// </summary>
    public static void LoadPlayerState()
    {
        // clear equiped list as we are (re)loading the state
        PlayerManager.Instance.EquipedWeaponList.Clear();
        LoadScore();
        LoadWeaponKills();
        LoadCheckpointID();
        foreach (var item in WeaponShopSelection.Instance.Weapons)
        {
            // A weapon whose shop item reports it as perma-equipable gets AddOnStart set before
            // its state loads; nothing here sets the flag back to false.
            if (item.GetPermaEquipable())
            {
                item.WeaponData.AddOnStart = true;
            }
            LoadWeaponState(item.WeaponData);
        }
        if (PlayerPrefs.HasKey("BarrelsDestroyed"))
        {
            PlayerManager.Instance.BarrelsDestroyed = PlayerPrefs.GetInt("BarrelsDestroyed");
        }
        else
        {
            PlayerManager.Instance.BarrelsDestroyed = 0;
        }
        Debug.Log("Player data loaded!");
    }

    /// <summary>
    /// Does nothing for a weapon with no saved inventory key. A stored 1 adds the weapon to
    /// EquipedWeaponList once (Contains prevents duplicates), restores its ammo and calls
    /// AddToInventory; a stored 0 leaves the inventory untouched. Availability is restored whenever
    /// the inventory key exists, and a missing IsAvailable key reads as 0 and so gives false.
    /// </summary>
    public static void LoadWeaponState(WeaponData data)
    {
        if (PlayerPrefs.HasKey(data.transform.name))
        {
            if (PlayerPrefs.GetInt(data.transform.name) == 1)
            {
                if (!PlayerManager.Instance.EquipedWeaponList.Contains(data))
                    PlayerManager.Instance.EquipedWeaponList.Add(data);
                data.RoundsTotal = PlayerPrefs.GetInt(data.transform.name + "AmmoTotal");
                data.CurrentRound = PlayerPrefs.GetInt(data.transform.name + "AmmoCurrent");
                data.IsInInventory = true;
                data.AddToInventory();
            }
            if (PlayerPrefs.GetInt(data.transform.name + "IsAvailable") == 1)
                data.IsAvailable = true;
            else
                data.IsAvailable = false;
        }
    }

    /// <summary>
    /// Kills are read per type from WeaponSelection's slots, not from the shop list SavePlayerState
    /// uses; a type with no saved key gets 0.
    /// </summary>
    public static void LoadWeaponKills()
    {
        foreach (var slot in WeaponSelection.Instance.weaponSlots)
        {
            // Adding a string to slot.WeaponType concatenates the type's ToString, the same key
            // format SavePlayerState writes.
            if (!PlayerPrefs.HasKey(slot.WeaponType + "Kills"))
            {
                PlayerManager.Instance.SetWeaponTypeKills(slot.WeaponType, 0);
            }
            else
            {
                PlayerManager.Instance.SetWeaponTypeKills(slot.WeaponType, PlayerPrefs.GetInt(slot.WeaponType.ToString() + "Kills"));
            }
        }
    }

    public static void LoadScore()
    {
        if (PlayerPrefs.HasKey("Player Score"))
        {
            PlayerManager.Instance.SetScore(PlayerPrefs.GetInt("Player Score"));
        }
        else
        {
            PlayerManager.Instance.SetScore(0);
        }
    }

    public static void LoadCheckpointID()
    {
        Debug.Log("active checkpoint ID: " + PlayerPrefs.GetInt("Checkpoint ID"));
        // GetInt returns 0 when the key is absent, so a profile with no saved checkpoint loads
        // checkpoint 0, not the -1 used by the reset methods.
        PlayerManager.Instance.activeCheckpointID = PlayerPrefs.GetInt("Checkpoint ID");
    }

    /// <summary>
    /// Keys combine the level ID and the stat name, e.g. kills in level 2 are stored under
    /// "level2kills"; levelTime is stored as a float.
    /// </summary>
    public static void SaveLevelStats()
    {
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "kills", PlayerManager.Instance.KillsInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "deaths", PlayerManager.Instance.DeathsInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "moneyEarned", PlayerManager.Instance.MoneyEarnedInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "moneySpent", PlayerManager.Instance.MoneySpentInLevel);
        PlayerPrefs.SetFloat("level" + LevelManager.Instance.levelID + "levelTime", LevelStats.Instance.LevelTime);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Missing keys read as 0, so a level with no saved stats loads all zeros.
    /// </summary>
    public static void LoadLevelStats()
    {
        PlayerManager.Instance.KillsInLevel = PlayerPrefs.GetInt("level" + LevelManager.Instance.levelID + "kills");
        PlayerManager.Instance.DeathsInLevel = PlayerPrefs.GetInt("level" + LevelManager.Instance.levelID + "deaths");
        PlayerManager.Instance.MoneyEarnedInLevel = PlayerPrefs.GetInt("level" + LevelManager.Instance.levelID + "moneyEarned");
        PlayerManager.Instance.MoneySpentInLevel = PlayerPrefs.GetInt("level" + LevelManager.Instance.levelID + "moneySpent");
        LevelStats.Instance.LevelTime = PlayerPrefs.GetFloat("level" + LevelManager.Instance.levelID + "levelTime");
    }

    /// <summary>
    /// Zeroes the in-memory stats first, then writes those zeros under the current level's keys, so
    /// memory and storage match.
    /// </summary>
    public static void ClearLevelStats()
    {
        PlayerManager.Instance.KillsInLevel = 0;
        PlayerManager.Instance.DeathsInLevel = 0;
        PlayerManager.Instance.MoneyEarnedInLevel = 0;
        PlayerManager.Instance.MoneySpentInLevel = 0;
        LevelStats.Instance.LevelTime = 0f;
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "kills", PlayerManager.Instance.KillsInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "deaths", PlayerManager.Instance.DeathsInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "moneyEarned", PlayerManager.Instance.MoneyEarnedInLevel);
        PlayerPrefs.SetInt("level" + LevelManager.Instance.levelID + "moneySpent", PlayerManager.Instance.MoneySpentInLevel);
        PlayerPrefs.SetFloat("level" + LevelManager.Instance.levelID + "levelTime", LevelStats.Instance.LevelTime);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sends the lifetime barrel and kill totals to LevelStats.ReportAchievement under the names
    /// "Barrels" and "Kills".
    /// </summary>
    public static void ReportToSocial()
    {
        LevelStats.Instance.ReportAchievement(PlayerManager.Instance.BarrelsDestroyed, "Barrels");
        LevelStats.Instance.ReportAchievement(PlayerManager.Instance.TotalKills, "Kills");
    }
}
