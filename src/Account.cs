/*
 * Keeps the player's level and experience in one serializable record, loaded from a binary save
 * file under the persistent data path the first time any member of Account is touched. Setting
 * Experience converts overflow into levels through levelXpTable, and the Level setter raises
 * OnLevelChanged. Both setters save the record to disk. The tier properties read the current Level
 * and map it to bonus values for crits, health, damage, speed and pack size.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System;

/// <summary>
/// Only these two fields reach the save file, and a fresh record starts at level 1 with zero
/// experience.
/// </summary>
[Serializable]
public class AccountStorableData
{
    public int experience;
    public int level = 1;
}

/// <summary>
/// Restricts deserialization to the one expected type: any other type name in the stream throws,
/// and Load's catch then replaces the save with a fresh record.
/// </summary>
sealed class AccountStorableDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(AccountStorableData).FullName)
            return typeof(AccountStorableData);
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

public static class Account
{
    /// <summary>
    /// Shared by every Account member; it is filled by the static constructor through Load before
    /// any of them runs.
    /// </summary>
    static AccountStorableData storableData;
    /// <summary>
    /// 23 h 55 min in seconds: 23*3600 + 55*60 = 86100, five minutes short of a full day.
    /// </summary>
    public const int notificationDelay = 23 * 60 * 60 + 55 * 60;
    public const int MAX_LEVEL = 30;

    #region counts by pack lvl
    /// <summary>
    /// The four entries in each of these arrays are indexed by pack level 0 to 3.
    /// </summary>
    public static int[] packMemberAttackMin = new int[] { 10, 11, 12, 15 };
    public static int[] packMemberAttackMax = new int[] { 20, 22, 24, 30 };
    public static int[] packMemberCrit = new int[] { 5, 10, 15, 20 };
    public static float[] packMemberSize = new float[] { .6f, .75f, 1.2f, 1.4f };
    #endregion

    //lvl 30
    public static int[] levelXpTable = new int[] { 10, 20, 30, 40, 50, 70, 85, 100, 115, 130, 145, 165, 185, 205, 225, 245, 260,275,290,305,320,335,350,365,380,395,400,415,425,430,450};
	
    /// <summary>
    /// Stays true when Load has to create a new record, including after a failed read, and becomes
    /// false only after a successful load.
    /// </summary>
    public static bool IsNewGame { get; set; }

    public static event Action<int> OnLevelChanged;
    public static event Action<int> OnExpChanged;

    public static int Level
    {
        get { return storableData.level; }
        set
        {
            // Writing Level directly fires OnLevelChanged and saves, even if the value is
            // unchanged.
            storableData.level = value;
            if (OnLevelChanged != null) OnLevelChanged(value);
            Save();
        }
    }

    public static int Experience
    {
        get { return storableData.experience; }
        set
        {
            // The delta is taken before level-ups are applied, so OnExpChanged gets the amount
            // added, not the new total.
            int exp = value - storableData.experience;
            storableData.experience = value;
            // Spends experience one level at a time: at level 1 with 0 xp, adding 25 goes over the
            // 10 needed, giving level 2 with 15 left, which is under the 20 needed for level 3. At
            // MAX_LEVEL the loop stops and experience keeps growing.
            while (storableData.experience >= levelXpTable[Level - 1] && Level < MAX_LEVEL)
            {
                int newExp = storableData.experience - levelXpTable[Level - 1];
                // Going through the Level setter raises OnLevelChanged once per level gained and
                // saves each time.
                Level += 1;
                storableData.experience = newExp;
            }
            if (OnExpChanged != null) OnExpChanged(exp);
            Save();
        }
    }

    /// <summary>
    /// Runs once, before the first use of any Account member, so storableData is never read before
    /// it is loaded.
    /// </summary>
    static Account()
    {
        Load();
    }

    public static void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing save, so each call replaces the whole file with the
        // current record.
        FileStream file = File.Create(Application.persistentDataPath + "/savegoat.ass");
        bf.Serialize(file, storableData);
        file.Close();
    }

    public static SystemLanguage Language
    {
        get
        {
            return Application.systemLanguage;
        }
    }

    static void Load()
    {
        IsNewGame = true;
        // Any failure, such as a corrupt file or a rejected type, drops into the catch and
        // overwrites the save with a new level-1 record.
        try
        {
            if (File.Exists(Application.persistentDataPath + "/savegoat.ass"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new AccountStorableDataBinder();
                using (FileStream file = File.Open(Application.persistentDataPath + "/savegoat.ass", FileMode.Open))
                    storableData = (AccountStorableData)bf.Deserialize(file);

                IsNewGame = false;
            }
            else
            {
                CreateNew();
            }
        }
        catch
        {
            CreateNew();
        }
    }

    /// <summary>
    /// Resets progress to level 1 with zero experience and writes that to disk at once. It raises
    /// no level or experience events.
    /// </summary>
    public static void CreateNew()
    {
        storableData = new AccountStorableData();

        Save();
    }

    //crits
    public static int CritsOnLvl
    {
        get
        {
            // Levels 1–6 give 10, 7–12 give 15 and 13 and up give 25.
            if (Level >= 13)
                return 25;
            else if (Level >= 7)
                return 15;
            else
                return 10;
        }
    }

    //pack hP
    public static float HPOnLvl
    {
        get
        {
            if (Level >= 15)
                return 2f;
            else if (Level >= 9)
                return 1.5f;
            else if (Level >= 3)
                return 1.25f;
            else
                return 1;
        }
    }

    //pack dmg
    public static float DamageOnLvl
    {
        get
        {
            if (Level >= 14)
                return 1.5f;
            else if (Level >= 8)
                return 1.2f;
            else if (Level >= 2)
                return 1.1f;
            else
                return 1;
        }
    }

    //pack spd
    public static float SpeedOnLvl
    {
        get
        {
            if (Level >= 16)
                return 1.15f;
            else if (Level >= 10)
                return 1.1f;
            else if (Level >= 4)
                return 1.05f;
            else
                return 1;
        }
    }

    public static int PackMembersOnLvl
    {
        get
        {
            // Level 5 gives 1, level 11 gives 2, level 25 gives 3 and MAX_LEVEL gives 4; levels
            // below 5 give none.
            if (Level >= 30)
                return 4;
            else if (Level >= 25)
                return 3;
            else if (Level >= 11)
                return 2;
            else if (Level >= 5)
                return 1;
            else
                return 0;
        }
    }

    public static int PackMembersGrowOnLvl
    {
        get
        {
            // Levels 6, 12 and 20 step the value to 1, 2 and 3.
            if (Level >= 20)
                return 3;
            else if (Level >= 12)
                return 2;
            else if (Level >= 6)
                return 1;
            else
                return 0;
        }
    }
}
