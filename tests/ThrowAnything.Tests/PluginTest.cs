using System;
using System.IO;
using System.Linq;
using TheForest.Items.Inventory;
using TheForest.Utils;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace ThrowAnything.Tests;

/// <summary>The loader's part, once per run: Harmony patches apply once per process.</summary>
public sealed class LoadedPlugin
{
    public const string CfgPath = "BepInEx/config/galteno.sotf.throwanything.cfg";
    public readonly StringWriter Console = new();
    public readonly string LoadLog;

    public LoadedPlugin()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(CfgPath)!);
        File.WriteAllText(CfgPath, "[Throw]\nThrowSpeed = 20\n");
        System.Console.SetOut(Console);
        new Plugin().Load();
        LoadLog = Console.ToString();
    }
}

[CollectionDefinition("Plugin")]
public class PluginCollection : ICollectionFixture<LoadedPlugin>
{
}

/// <summary>The game's part: a player in the world, looking ahead, an item in the right hand and
/// one to come back to it, a HUD; every setting at its default.</summary>
[Collection("Plugin")]
public abstract class PluginTest
{
    protected readonly LoadedPlugin Loaded;
    protected readonly HudGui Hud = new();
    protected readonly PlayerInventory Inventory = new()
    {
        RightHandItem = new InventoryItem { _itemID = 1 },
        PreviousRightHandItem = new InventoryItem { _itemID = 2 },
    };

    protected PluginTest(LoadedPlugin loaded)
    {
        Loaded = loaded;
        Plugin.Enabled!.Value = true;
        Plugin.ModifierKey!.Value = KeyCode.LeftAlt;
        Plugin.WholeStack!.Value = false;
        Plugin.HeldForceMultiplier!.Value = 2f;
        Plugin.EquipPrevious!.Value = true;
        Plugin.ThrownMessage!.Value = "";
        Plugin.MessageSeconds!.Value = 2f;
        Plugin.FullLogging!.Value = false;
        LocalizationSettings.SelectedLocale = new Locale("en");
        HudGui._instance = Hud;
        BoltNetwork.isClient = false;
        LocalPlayer.MainCamTr = new GameObject("Camera").AddComponent<Transform>();
        LocalPlayer.MainCamTr.forward = new Vector3(0f, 0f, 1f);
        LocalPlayer.IsInWorld = true;
        LocalPlayer.Inventory = Inventory;
    }

    protected static Rigidbody[] Pickups => UnityEngine.Object.FindObjectsOfType<Rigidbody>();

    /// <summary>One frame with <paramref name="keys"/> down (Alt+G when none are given), then
    /// <paramref name="wait"/> seconds with the keys up; returns the console of both frames.</summary>
    protected string Press(float wait = 1f, params KeyCode[] keys)
    {
        Loaded.Console.GetStringBuilder().Clear();
        Frame.Step(0.1f, keys.Length > 0 ? keys : new[] { KeyCode.LeftAlt, KeyCode.G });
        Frame.Step(wait);
        return Loaded.Console.ToString();
    }

    protected static int Count(string text, string part) => text.Split(part).Length - 1;
}
