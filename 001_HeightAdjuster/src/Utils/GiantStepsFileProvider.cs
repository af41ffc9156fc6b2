/*
 * Builds a dictionary from game resource paths to files under the plugin's Resources/GiantSteps
 * folder, taking only files that exist on disk. Fixed VFX and sound entries come first, then
 * footstep paths redirected to two replacement sounds, then two shared movement animations, and
 * last a race- and gender-specific pair of movement animations. Entries are written with the
 * indexer, so a later entry for the same key replaces an earlier one.
 */
using System.Collections.Generic;
using System.IO;
using Dalamud.Plugin;

namespace HeightAdjuster.Utils;

internal static class GiantStepsFileProvider
{
    /// <summary>
    /// Each of these 16 paths is pointed at steps.scd.
    /// </summary>
    private static readonly string[] StepsGamePaths =
    {
        "sound/foot/foot/fs_sand_f_f_shoes.scd",
        "sound/foot/foot/fs_grass_f_f_shoes.scd",
        "sound/foot/foot/fs_wood_f_f_shoes.scd",
        "sound/foot/foot/fs_metal_f_f_shoes.scd",
        "sound/foot/foot/fs_stone_f_f_shoes.scd",
        "sound/foot/foot/fs_snow_f_f_shoes.scd",
        "sound/foot/foot/fs_gravel_f_f_shoes.scd",
        "sound/foot/foot/fs_wood_m_f_shoes.scd",
        "sound/foot/foot/fs_stone_m_f_shoes.scd",
        "sound/foot/foot/fs_grass_m_f_shoes.scd",
        "sound/foot/foot/fs_gravel_m_f_shoes.scd",
        "sound/foot/foot/fs_snow_m_f_shoes.scd",
        "sound/foot/foot/fs_metal_m_f_shoes.scd",
        "sound/foot/foot/fs_sand_m_f_shoes.scd",
        "sound/foot/foot/fs_powder_f_f_shoes.scd",
        "sound/foot/foot/fs_powder_m_f_shoes.scd",
    };

    /// <summary>
    /// Each of these 20 paths is pointed at stepbass.scd.
    /// </summary>
    private static readonly string[] StepbassGamePaths =
    {
        "sound/foot/foot/fs_water_f_f_shoes.scd",
        "sound/foot/foot/fs_water_m_f_shoes.scd",
        "sound/foot/foot/fs_stone_f_r_shoes.scd",
        "sound/foot/foot/fs_stone_m_r_shoes.scd",
        "sound/foot/foot/fs_grass_f_r_shoes.scd",
        "sound/foot/foot/fs_grass_m_r_shoes.scd",
        "sound/foot/foot/fs_metal_f_r_shoes.scd",
        "sound/foot/foot/fs_powder_f_r_shoes.scd",
        "sound/foot/foot/fs_snow_f_r_shoes.scd",
        "sound/foot/foot/fs_sand_f_r_shoes.scd",
        "sound/foot/foot/fs_wood_f_r_shoes.scd",
        "sound/foot/foot/fs_gravel_f_r_shoes.scd",
        "sound/foot/foot/fs_water_f_r_shoes.scd",
        "sound/foot/foot/fs_metal_m_r_shoes.scd",
        "sound/foot/foot/fs_powder_m_r_shoes.scd",
        "sound/foot/foot/fs_snow_m_r_shoes.scd",
        "sound/foot/foot/fs_sand_m_r_shoes.scd",
        "sound/foot/foot/fs_wood_m_r_shoes.scd",
        "sound/foot/foot/fs_gravel_m_r_shoes.scd",
        "sound/foot/foot/fs_water_m_r_shoes.scd",
    };

    // Game path pattern for resident bt_common animations
    private const string AnimGamePath = "chara/human/{0}/animation/a0001/bt_common/resident/{1}";

    /// <summary>
    /// Build the complete path mapping for the GS simulation, including the
    /// sub-race-specific movement PAPs.
    /// </summary>
    public static Dictionary<string, string> BuildFileMap(IDalamudPluginInterface pluginInterface,
        string subRace, bool isMale)
    {
        // Resources are resolved relative to the folder holding the plugin assembly; the
        // null-forgiving operator means a missing directory throws here.
        string resDir = Path.Combine(pluginInterface.AssemblyLocation.Directory!.FullName,
            "Resources", "GiantSteps");

        var map = new Dictionary<string, string>();

        // Each fixed entry is added only if its local file exists; a missing file just leaves the
        // key out.
        Add(map, "vfx/dust.avfx",    Path.Combine(resDir, "vfx", "dust.avfx"));
        Add(map, "vfx/landing.avfx", Path.Combine(resDir, "vfx", "landing.avfx"));
        Add(map, "vfx/jump.avfx",    Path.Combine(resDir, "vfx", "jump.avfx"));
        Add(map, "vfx/plume.avfx",   Path.Combine(resDir, "vfx", "plume.avfx"));

        string sndDir = Path.Combine(resDir, "sounds");
        Add(map, "sounds/landing.scd",     Path.Combine(sndDir, "landing.scd"));
        Add(map, "sounds/stepenhance.scd", Path.Combine(sndDir, "stepenhance.scd"));
        Add(map, "sounds/jump.scd",        Path.Combine(sndDir, "jump.scd"));
        Add(map, "sounds/steps.scd",       Path.Combine(sndDir, "steps.scd"));
        Add(map, "sounds/stepbass.scd",    Path.Combine(sndDir, "stepbass.scd"));

        // Redirect all terrain surface-type footstep SCDs to the replacement sounds
        string stepsF      = Path.Combine(sndDir, "steps.scd");
        string stepbassF   = Path.Combine(sndDir, "stepbass.scd");
        // Both replacement sounds must exist, otherwise none of the 36 footstep paths are
        // redirected; the files are still mapped under their own sounds/ keys above if present.
        if (File.Exists(stepsF) && File.Exists(stepbassF))
        {
            foreach (var p in StepsGamePaths)   map[p] = stepsF;
            foreach (var p in StepbassGamePaths) map[p] = stepbassF;
        }

        // Yields keys such as chara/human/c0801/animation/a0001/bt_common/resident/move_b.pap
        // mapped to anim/shared_c0801_move_b.pap.
        AddAnim(map, resDir, "c0801", "move_b", "anim", "shared_c0801_move_b.pap");
        AddAnim(map, resDir, "c0101", "move_b", "anim", "shared_c0101_move_b.pap");

        // Sub-race movement PAPs — each overrides the shared c0801/c0101 file for their own model
        string? raceCode = GetRaceCode(subRace, isMale);
        // Unknown sub-races get no specific pair and keep only the shared entries.
        if (raceCode != null)
        {
            // Example: "Raen" with isMale false gives c1401 and reads anim/female/c1401_move_a.pap
            // and c1401_move_b.pap; male Midlander gives c0101, whose move_b replaces the shared
            // c0101 entry when the file exists.
            string subdir = IsLalafell(subRace) ? "lalafell" : (isMale ? "male" : "female");
            AddAnim(map, resDir, raceCode, "move_a", Path.Combine("anim", subdir), $"{raceCode}_move_a.pap");
            AddAnim(map, resDir, raceCode, "move_b", Path.Combine("anim", subdir), $"{raceCode}_move_b.pap");
        }

        return map;
    }

    private static void Add(Dictionary<string, string> dict, string gamePath, string localPath)
    {
        // Skips missing files silently, so callers cannot tell which entries were dropped.
        if (File.Exists(localPath)) dict[gamePath] = localPath;
    }

    private static void AddAnim(Dictionary<string, string> dict, string resDir,
        string code, string animName, string subDir, string filename)
    {
        string localPath = Path.Combine(resDir, subDir, filename);
        // Format fills {0} with the race code and {1} with the animation name plus ".pap".
        if (File.Exists(localPath))
            dict[string.Format(AnimGamePath, code, animName + ".pap")] = localPath;
    }

    /// <summary>
    /// Both Lalafell sub-races read their files from the "lalafell" folder whatever the gender.
    /// </summary>
    private static bool IsLalafell(string subRace) =>
        subRace is "Plainsfolk" or "Dunesfolk";

    /// <summary>
    /// Map subRace + gender to the race code used in bt_common/resident/ filenames.
    /// Returns null for races without a movement PAP (shared c0801/c0101 is used as fallback).
    /// </summary>
    private static string? GetRaceCode(string subRace, bool isMale) => subRace switch
    {
        "Midlander"      => isMale ? "c0101" : "c0201",
        "Highlander"     => isMale ? "c0301" : "c0401",
        "Duskwight"      => isMale ? "c0501" : "c0601",
        "Wildwood"       => isMale ? "c0501" : "c0601",
        "Dunesfolk"      => "c1101",
        "Plainsfolk"     => "c1101",
        "SeekerOfTheSun" => isMale ? "c0701" : "c0801",
        "KeeperOfTheMoon"=> isMale ? "c0701" : "c0801",
        "Hellsguard"     => isMale ? "c0901" : "c1001",
        "Seawolf"        => isMale ? "c0901" : "c1001",
        "Raen"           => isMale ? "c1301" : "c1401",
        "Xaela"          => isMale ? "c1301" : "c1401",
        "Lost"           => isMale ? "c1501" : "c1601",
        "Helion"         => isMale ? "c1501" : "c1601",
        "Rava"           => isMale ? "c1701" : "c1801",
        "Veena"          => isMale ? "c1701" : "c1801",
        _ => null,
    };
}
