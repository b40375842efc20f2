/*
 * Static holder for the player's save, the current level's data and the online database
 * controller, plus loaders for XML text assets under Resources/Levels. LoadPlayerData reads the
 * local binary save and upgrades older records. It then either hands off to FBDatabaseCtr when
 * signed in or reports success to GameManager, and SavePlayerData mirrors the same split.
 * LevelData parses one level file by the position of its child elements. PlayerData is the
 * serialized save record, and PlayerDataBinder accepts only that type's name, throwing on any
 * other.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Firebase.MelreNia.Database;
using System;
using System.Xml;

public class GameData
{
    /// <summary>
    /// Parsed as binary: the 32-digit string has its low five bits clear, bit 5 set, bits 6 to 11
    /// clear and bits 12 and up set.
    /// </summary>
    public static int layerMark = Convert.ToInt32("11111111111111111111000000100000", 2);
    public static string playerName = string.Empty;
    public const int maxTank = 5, maxLevel = 6, maxUnlockedPet = 19, maxUpgradePet = 5, totalLevel = 40;
    public static LevelData levelData;
    public static List<PetName> selectedPets;
    public static PlayerData playerData;
    public static FBDatabaseController FBDatabaseCtr;

    public static void LoadPlayerData()
    {
        if (File.Exists(Application.persistentDataPath + "/PlayerData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/PlayerData.gd", FileMode.Open);
            try
            {
                // The finally block closes the stream even when deserializing throws. The
                // exception still propagates out of this method.
                playerData = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            // A null upgradePet marks a save written without that field. The records array is
            // widened to totalLevel and the old values are copied over, so 30 old entries become
            // 40 with the last 10 at zero. The upgraded record is then saved.
            if (playerData.upgradePet == null)
            {
                int length = playerData.records_AdventureMode.Length;
                float[] temp = new float[totalLevel];
                for (int i = 0; i < length; i++)
                {
                    temp[i] = playerData.records_AdventureMode[i];
                }
                playerData.records_AdventureMode = temp;
                playerData.upgradePet = new bool[24];
                SavePlayerData();
            }
            // unlockedTank is derived from the highest level index with a positive record, as
            // index / 5 + 1; index 12 gives tank 3. It is raised to currentTank if that is higher.
            // With no positive records and currentTank 1, it becomes 1.
            if (playerData.unlockedTank == 0)
            {
                for (int index = (playerData.records_AdventureMode.Length - 1); index > -1; index--)
                {
                    if (playerData.records_AdventureMode[index] > 0)
                    {
                        playerData.unlockedTank = index / 5 + 1;
                        break;
                    }
                }
                if (playerData.currentTank > playerData.unlockedTank)
                {
                    playerData.unlockedTank = playerData.currentTank;
                }
                Debug.Log(playerData.unlockedTank);
                SavePlayerData();
            }
        }
        else
        {
            playerData = new PlayerData();
        }
        // When signed in, this returns without reporting and leaves loading to the controller.
        // Otherwise success is reported here.
        if (FBDatabaseCtr.isSignedIn)
        {
            FBDatabaseCtr.LoadFirebasePlayerData();
            return;
        }
        GameManager.instance.LoadPlayerDataResult(true);
    }

    public static void SavePlayerData()
    {
        // While signed in, saving goes online only and nothing is written locally. With no
        // network, failure is reported and nothing is saved at all.
        if (FBDatabaseCtr.isSignedIn)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GameManager.instance.SavePlayerDataResult(false);
                return;
            }
            FBDatabaseCtr.SaveFirebasePlayerData();
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create overwrites any earlier save file before success is reported.
            FileStream file = File.Create(Application.persistentDataPath + "/PlayerData.gd");
            bf.Serialize(file, playerData);
            file.Close();

            GameManager.instance.SavePlayerDataResult(true);
        }
    }

    public static void DeletePlayerData()
    {
        // Only the local file is removed.
        if (File.Exists(Application.persistentDataPath + "/PlayerData.gd"))
        {
            File.Delete(Application.persistentDataPath + "/PlayerData.gd");
        }
    }

    public static void LoadLevelData()
    {
        if (playerData == null)
        {
            LoadPlayerData();
        }
        // Tank 4, level 7 is the final boss. Entering it resets selectedPets to an empty list.
        levelData = new LevelData(playerData.currentTank, playerData.currentLevel);
        if (playerData.currentTank == 4 && playerData.currentLevel == 7)
        {
            selectedPets = new List<PetName>();
        }
    }

    /// <summary>
    /// Re-reads only the unlock-condition text. levelData must already be loaded.
    /// </summary>
    public static void ResetLevelUnlockCondition()
    {
        levelData.ResetUnlockCondition(playerData.currentTank, playerData.currentLevel);
    }

    public static float GetBonusRoundTime()
    {
        XmlDocument xmldoc = new XmlDocument();
        TextAsset file = (TextAsset)Resources.Load("Levels/BonusRound");

        xmldoc.LoadXml(file.text);

        // The child at currentTank - 1 of the first bonus_round element is used, so tank 1 reads
        // the first child. Its first child holds the time and its second the tank reward.
        XmlNode node = xmldoc.GetElementsByTagName("bonus_round")[0].ChildNodes[playerData.currentTank - 1];
        return float.Parse(node.ChildNodes[0].InnerText);
    }

    public static int GetBonusRoundTankReward()
    {
        XmlDocument xmldoc = new XmlDocument();
        TextAsset file = (TextAsset)Resources.Load("Levels/BonusRound");

        xmldoc.LoadXml(file.text);

        XmlNode node = xmldoc.GetElementsByTagName("bonus_round")[0].ChildNodes[playerData.currentTank - 1];
        return int.Parse(node.ChildNodes[1].InnerText);
    }

    public static string[,] GetFinalBossDialogLines()
    {
        XmlDocument xmldoc = new XmlDocument();
        TextAsset file = (TextAsset)Resources.Load("Levels/FinalBoss_Dialog");

        xmldoc.LoadXml(file.text);

        // Each child of dialog becomes one row holding its first attribute's value and its inner
        // text. Three children give a 3 × 2 array.
        XmlNodeList nodes = xmldoc.GetElementsByTagName("dialog")[0].ChildNodes;

        int length = nodes.Count;

        string[,] dialog = new string[length, 2];

        for (int i = 0; i < length; i++)
        {
            dialog[i, 0] = (string)nodes[i].Attributes[0].Value;
            dialog[i, 1] = nodes[i].InnerText;
        }

        return dialog;
    }
}

sealed class PlayerDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PlayerData).FullName)
        {
            return typeof(PlayerData);
        }
        throw new SerializationException("Unexpected type in player data: " + typeName);
    }
}

/// <summary>
/// Parses the level element's children by position. Child 0 holds the default fish, each with name
/// and quantity attributes. Child 1 holds enemy waves, each a list of enemy names. Child 2 holds
/// shop items, and child 3 holds the ad reward.
/// </summary>
public class LevelData
{
    //member reference to read xml file
    public List<FishName> defaultFishes_name;
    public List<int> defaultFishes_quantity;
    public List<List<int>> levelEnemies;
    //end

    public string[] shopItem_name;
    public int[] shopItem_prices;
    public bool[] shopItem_freeUnlock;
    public string[] unlockCondition;
    public int adsRewardMoney;

    public LevelData(int tank, int level)
    {
        this.defaultFishes_name = new List<FishName>();
        this.defaultFishes_quantity = new List<int>();
        this.levelEnemies = new List<List<int>>();
        // The shop arrays are fixed at 7 entries, so each shop item's slot index must fall between
        // 0 and 6.
        this.shopItem_name = new string[7];
        this.shopItem_prices = new int[7];
        this.shopItem_freeUnlock = new bool[7];
        this.unlockCondition = new string[7];

        XmlDocument xmldoc = new XmlDocument();
        TextAsset file;
        // Tank 4, level 7 loads the final boss file instead of a per-tank path such as
        // Levels/Tank_2/lv3.
        if (tank == 4 && level == 7)
        {
            file = (TextAsset)Resources.Load("Levels/FinalBoss");
        }
        else
        {
            file = (TextAsset)Resources.Load("Levels/Tank_" + tank + "/lv" + level);
        }

        xmldoc.LoadXml(file.text);

        XmlNodeList xmldata = xmldoc.GetElementsByTagName("level")[0].ChildNodes;

        XmlNodeList nodes = xmldata[0].ChildNodes;

        foreach (XmlNode node in nodes)
        {
            this.defaultFishes_name.Add((FishName)Enum.Parse(typeof(FishName), (string)node.Attributes[0].Value));
            this.defaultFishes_quantity.Add(int.Parse((string)node.Attributes[1].Value));
        }

        nodes = xmldata[1].ChildNodes;

        foreach (XmlNode node in nodes)
        {
            List<int> temp = new List<int>();

            XmlNodeList rows = node.ChildNodes;
            foreach (XmlNode row in rows)
            {
                // Each name is parsed as an EnemyName and stored as its int value. An unknown name
                // makes Enum.Parse throw.
                temp.Add((int)(EnemyName)Enum.Parse(typeof(EnemyName), (string)row.Attributes[0].Value));
            }

            levelEnemies.Add(temp);
        }

        nodes = xmldata[2].ChildNodes;

        foreach (XmlNode node in nodes)
        {
            // The slot comes from the second attribute, so a repeated index overwrites the earlier
            // item.
            int i = int.Parse((string)node.Attributes[1].Value);
            this.shopItem_name[i] = (string)node.Attributes[0].Value;
            this.shopItem_freeUnlock[i] = bool.Parse((string)node.Attributes[2].Value);
            this.shopItem_prices[i] = int.Parse(node.ChildNodes[0].InnerText);
            this.unlockCondition[i] = node.ChildNodes[1].InnerText;
        }

        this.adsRewardMoney = int.Parse(xmldata[3].InnerText);
    }

    public void ResetUnlockCondition(int tank, int level)
    {
        XmlDocument xmldoc = new XmlDocument();
        TextAsset file;
        if (tank == 4 && level == 7)
        {
            file = (TextAsset)Resources.Load("Levels/FinalBoss");
        }
        else
        {
            file = (TextAsset)Resources.Load("Levels/Tank_" + tank + "/lv" + level);
        }

        xmldoc.LoadXml(file.text);

        // Reads the same shop child by position, but refreshes only the unlock-condition text of
        // each slot.
        XmlNodeList nodes = xmldoc.GetElementsByTagName("level")[0].ChildNodes[2].ChildNodes;

        foreach (XmlNode node in nodes)
        {
            int i = int.Parse((string)node.Attributes[1].Value);
            unlockCondition[i] = node.ChildNodes[1].InnerText;
        }
    }
}

[Serializable]
public class PlayerData
{
    public int shells;
    public int currentTank;
    public int currentLevel;
    public int unlockedPets;
    public bool unlocked_Presto;
    public int unlockedTank;
    public float[] records_AdventureMode;
    public bool[] upgradePet;
    public int records_AdventureMode_FinalBoss;

    /// <summary>
    /// unlockedTank is left at 0, the value LoadPlayerData's migration step looks for when reading
    /// a save.
    /// </summary>
    public PlayerData()
    {
        shells = 200;

        records_AdventureMode = new float[GameData.totalLevel];
        upgradePet = new bool[24];

        currentTank = 1;
        currentLevel = 1;

        unlockedPets = 0;
    }

    public string recordsAdventureMode_ToString(int tank, int level)
    {
        string time;
        // Five levels are stored per tank: tank 2, level 3 maps to index 7. Fractions of a second
        // are dropped, so 3725.9 becomes 3725, which prints as 01:02:05.
        int index = (tank - 1) * 5 + level - 1;
        int hours = (int)records_AdventureMode[index] / 3600;
        int mins;
        int sec;
        int remainder = (int)records_AdventureMode[index] % 3600;
        mins = remainder / 60;
        sec = remainder % 60;

        time = hours.ToString("D2") + ":" + mins.ToString("D2") + ":" + sec.ToString("D2");

        return time;
    }
}
