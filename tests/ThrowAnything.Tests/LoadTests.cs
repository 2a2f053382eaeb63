/*
 * Tests what loading the plugin once per run leaves behind: every setting in the config file, the
 * value read from the fixture's file, one KeyWatcher and the load line.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace ThrowAnything.Tests;

public class LoadTests : PluginTest
{
    public LoadTests(LoadedPlugin loaded) : base(loaded)
    {
    }

    [Fact]
    public void Load_WritesEverySettingReadsTheFileAndStartsTheWatcher()
    {
        // The fixture wrote only ThrowSpeed = 20. Binding writes every other setting back with its
        // default.
        string cfg = File.ReadAllText(LoadedPlugin.CfgPath);
        foreach (string line in new[]
                 {
                     "Enabled = True", "ThrowKey = G", "ModifierKey = LeftAlt", "ThrowSpeed = 20", "CarriedForceMultiplier = 2",
                     "ThrowWholeCarriedStack = False", "EquipPreviousItem = True", "ThrownMessage =", "NothingToThrowMessage =",
                     "MessageSeconds = 2", "FullLogging = False",
                 })
        {
            Assert.Contains(line, cfg);
        }
        Assert.Equal(20f, Plugin.ThrowSpeed!.Value);
        // There is only one watcher, because the plugin loads once for all tests.
        var watcher = Assert.Single(Object.FindObjectsOfType<Patches.KeyWatcher>());
        Assert.Equal("ThrowAnything", watcher.gameObject.name);
        Assert.Contains("ThrowAnything 0.1.3 loaded.", Loaded.LoadLog);
    }
}
