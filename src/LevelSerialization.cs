/*
 * Loads the level catalogue, a JSON array of packs at Resources "Levels/list", the first time
 * Packs or AllLevelsList is read. Parsing links each level to its pack, resolves previous and next
 * packs by id, localises pack titles and builds a flat list of every level. Lookups by file name
 * or title, next-level traversal across packs, and pack lock rules all work on that cached data.
 * Per-level energy and rewards and pack prices come from ServerConfig, each cached lazily with -1
 * meaning "not read yet".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using Modules.Utils;

public class LevelListItemInfo
{
    public string fileName;
    public string title;
    public int energy;
    public PackInfo pack;

    private int actualEnergy = -1;
    public int ActualEnergy
    {
        get
        {
            if (actualEnergy == -1)
            {
                // Looks up this title in the LevelEnergy config and falls back to the energy
                // field. A result of 0 becomes 2.
                actualEnergy = Singleton<ServerConfig>.inst.Config.Common.LevelEnergy.FirstOrDefault(p => p.id == title)?.value ?? energy;
                if (actualEnergy == 0)
                    actualEnergy = 2;
            }
            return actualEnergy;
        }
    }

    private int actualCoinsReward = -1;

    /// <summary>
    /// A missing entry yields 0. That 0 is cached, since only -1 triggers a new lookup.
    /// </summary>
    public int ActualCoinsReward =>
        (actualCoinsReward == -1)
            ? (actualCoinsReward = Singleton<ServerConfig>.inst.Config.Common.LevelCoinsReward.FirstOrDefault(p => p.id == title)?.value ?? 0)
            : actualCoinsReward;

    private int actualEnergyReward = -1;

    public int ActualEnergyReward =>
        (actualEnergyReward == -1)
            ? (actualEnergyReward = Singleton<ServerConfig>.inst.Config.Common.LevelEnergyReward.FirstOrDefault(p => p.id == title)?.value ?? 0)
            : actualEnergyReward;

    public int GetLevelNum()
    {
        try
        {
            // Drops the first character and parses the rest, so "x12" gives 12. A null, empty or
            // non-numeric remainder throws and yields 0.
            return int.Parse(this.fileName.Remove(0, 1));
        }
        catch (System.Exception)
        {
            return 0;
        }
    }
}

public class LevelSerialization : Singleton<LevelSerialization>
{
    const string levelsPath = "/Resources/Levels/";

    List<PackInfo> cachedPacks;
    List<LevelListItemInfo> allLevels;

    public List<PackInfo> Packs
    {
        get
        {
            if (cachedPacks == null)
                ParsePacks();
            return cachedPacks;
        }
    }

    public PackInfo FirstPack { get; private set; }

    private void ParsePacks()
    {
        string str = (Resources.Load("Levels/list", typeof(TextAsset)) as TextAsset).text;
        cachedPacks = JsonReader.Deserialize<PackInfo[]>(str).ToList();
        allLevels = new List<LevelListItemInfo>();
        foreach (var pi in cachedPacks)
        {
            foreach (var li in pi.levels)
            {
                // This back-reference is what FindNextLevelTo uses to find a level's pack.
                li.pack = pi;
            }
            if (!string.IsNullOrEmpty(pi.prevPack))
            {
                // Links are resolved after the whole array is read, so forward references work. An
                // unknown id leaves the link null.
                pi.prevPackInfo = cachedPacks.FirstOrDefault(p => p.packId == pi.prevPack);
            }
            if (!string.IsNullOrEmpty(pi.nextPack))
            {
                pi.nextPackInfo = cachedPacks.FirstOrDefault(p => p.packId == pi.nextPack);
            }
            pi.title = Singleton<Localization>.inst["packs_title_" + pi.packId];
            allLevels.AddRange(pi.levels);
        }
        // cachedPacks is already set, so reading Packs here does not parse again. Progress is
        // refreshed only after allLevels is complete.
        FirstPack = Packs[0];
        Singleton<PlayerProgressManager>.inst.RefreshAvailableLevels();
    }

    public List<LevelListItemInfo> AllLevelsList
    {
        get
        {
            if (allLevels == null)
                ParsePacks();
            return allLevels;
        }
    }

    public LevelInfo LoadFromFile(string filename)
    {
        // Not cached: each call reloads and parses the level file. The file name is stored on the
        // result.
        string str = (Resources.Load("Levels/" + filename, typeof(TextAsset)) as TextAsset).text;
        LevelInfo li = JsonParser.ParseJson(str, typeof(LevelInfo)) as LevelInfo;
        li.fileName = filename;

        return li;
    }

    /// <summary>
    /// Returns the first match in pack order, or null.
    /// </summary>
    public LevelListItemInfo FindLevelListItemInfoByName(string name)
    {
        LevelListItemInfo res = null;
        foreach (var p in Packs)
        {
            foreach (var l in p.levels)
            {
                if (l.fileName == name)
                {
                    return l;
                }
            }
        }
        return res;
    }

    public LevelListItemInfo FindLevelListItemInfoByTitle(string title)
    {
        LevelListItemInfo res = null;
        foreach (var p in Packs)
        {
            foreach (var l in p.levels)
            {
                if (l.title == title)
                {
                    return l;
                }
            }
        }
        return res;
    }

    public string FindLevelFilenameByTitle(string title)
    {
        foreach (var pi in Packs)
        {
            var li = pi.levels.Find(l => l.title == title);
            if (li != null)
                return li.fileName;
        }
        // An unknown title is returned unchanged. FindLevelTitleByFilename falls back the same
        // way.
        return title;
    }

    public string FindLevelTitleByFilename(string fileName)
    {
        foreach (var pi in Packs)
        {
            var li = pi.levels.Find(l => l.fileName == fileName);
            if (li != null)
                return li.title;
        }
        return fileName;
    }

    public LevelListItemInfo FindNextLevelTo(LevelListItemInfo level, bool onlyUnfinished)
    {
        LevelListItemInfo info = Singleton<LevelSerialization>.inst.FindNextLevelTo(level);

        // Keeps stepping past completed levels, with one recursion per consecutive completed
        // level. It returns null past the last level of the last pack.
        if (onlyUnfinished && info != null && Singleton<PlayerProgressManager>.inst.IsLevelCompleted(info.title))
        {
            return FindNextLevelTo(info, onlyUnfinished);
        }
        return info;
    }

    LevelListItemInfo FindNextLevelTo(LevelListItemInfo level)
    {
        PackInfo pack = level.pack;
        List<LevelListItemInfo> levels = pack.levels;

        // The last level of a pack leads to the first level of the next pack, or to null when no
        // next pack exists. Any other level leads to its successor in the same list.
        if (levels.Last() == level)
        {
            if (pack.nextPackInfo != null)
            {
                return pack.nextPackInfo.levels[0];
            }
        }
        else
        {
            return levels[levels.IndexOf(level) + 1];
        }
        return null; // last level played
    }

    public enum PaidPack
    {
        Pack1 = 1,
        Pack2 = 2,
        Pack3 = 3,
        Pack4 = 4,
        Pack5 = 5
    }

    public PackInfo FindPackById(string packId)
    {
        return Packs.FirstOrDefault(p => p.packId == packId);
    }

    public string GetPaidPackId(PaidPack pack)
    {
        switch (pack)
        {
            case PaidPack.Pack2: return "pack7";
            case PaidPack.Pack3: return "pack8";
            case PaidPack.Pack4: return "pack9";
            case PaidPack.Pack5: return "pack10";
            // Pack1, and any value not listed, maps to "pack6".
            default: return "pack6";
        }
    }

    public bool IsPackLocked(string packId)
    {
        // A missing pack, or a build with all levels unlocked, is never locked. A paid pack needs
        // a purchase. A free pack needs unlockRuleLevels levels completed in its previous pack, so
        // with 10 required and 7 done it stays locked. A pack with no previous pack is open.
        return !Singleton<BuildTypeSettings>.inst.LevelsUnlocked &&
               FindPackById(packId) is PackInfo pack &&
               (pack.IsPaidPack
                   ? !Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(packId)
                   : (pack.prevPackInfo != null && Singleton<PlayerProgressManager>.inst.LevelsCompletedInPack(pack.prevPackInfo).Count < pack.unlockRuleLevels));
    }
}

public class PackInfo
{
    public string packId;
    public string prevPack;
    public string nextPack;
    public int unlockRuleLevels;
    public int crystall;
    public List<LevelListItemInfo> levels;
    public int hintsReward;
    public string achievementId;

    /// <summary>
    /// Set by ParsePacks. These links and the localised title are not read from JSON.
    /// </summary>
    public PackInfo nextPackInfo;
    public PackInfo prevPackInfo;
    public string title;

    private int coinsPrice = -1;
    /// <summary>
    /// A pack with no config price gets -1, which is also the "not read yet" value, so its lookup
    /// repeats on each access. IsPaidPack is true only for packs with a config price.
    /// </summary>
    public int Price => (coinsPrice == -1) ? (coinsPrice = Singleton<ServerConfig>.inst.Config.Prices.PackPrices.FirstOrDefault(p => p.id == packId)?.value ?? -1) : coinsPrice;
    public bool IsPaidPack => Price != -1;
}
