/*
 * Loads the mod. It checks the language table, binds every config entry, hands the logger and
 * FullLogging flag to ModLog, and applies the Harmony patches in this assembly. It then creates a
 * hidden, persistent GameObject carrying the KeyWatcher that starts each throw. The config entries
 * are static, so KeyWatcher, Thrower and its patches read the live values on each press. They stay
 * null until Load runs, and the callers' null-forgiving reads rely on that order.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Il2CppInterop.Runtime.Injection;
using ThrowAnything.Patches;
using UnityEngine;

namespace ThrowAnything;

[BepInPlugin("galteno.sotf.throwanything", "ThrowAnything", Version)]
public class Plugin : BasePlugin
{
    internal const string Version = "0.1.3";

    /// How long the throw keeps waiting for the game to answer (the logs spawn after an animation).
    internal const float HeldSpawnWaitSeconds = 3f;

    internal static ManualLogSource? Logger;
    internal static ConfigEntry<bool>? Enabled;
    internal static ConfigEntry<bool>? WholeStack;
    internal static ConfigEntry<float>? HeldForceMultiplier;
    internal static ConfigEntry<bool>? EquipPrevious;
    internal static ConfigEntry<float>? ThrowSpeed;
    internal static ConfigEntry<bool>? FullLogging;

    // Key binding and on-screen wording.
    internal static ConfigEntry<KeyCode>? ThrowKey;
    internal static ConfigEntry<KeyCode>? ModifierKey;
    internal static ConfigEntry<float>? MessageSeconds;
    internal static ConfigEntry<string>? ThrownMessage;
    internal static ConfigEntry<string>? NothingMessage;

    public override void Load()
    {
        Logger = Log;

        // This runs before any config binding or patching, so a wrong lookup throws and stops
        // loading with nothing patched.
        ThrowAnything.Logic.Texts.SelfCheck(); // the language lookup must answer as expected

        Enabled = Config.Bind("General", "Enabled", true,
            "True = the throw key throws what you hold. False = the key does nothing.");
        ThrowKey = Config.Bind("Throw", "ThrowKey", KeyCode.G,
            "Key that throws what you hold in your hands. Default G (with Alt, see ModifierKey).");
        ModifierKey = Config.Bind("Throw", "ModifierKey", KeyCode.LeftAlt,
            "Key to hold together with ThrowKey. Default LeftAlt (Alt+G). None = ThrowKey alone.");
        // Thrower multiplies the camera's forward unit vector by this value: with 12, the
        // right-hand item leaves at 12 m/s where the player looks, and 0 gives a zero velocity.
        ThrowSpeed = Config.Bind("Throw", "ThrowSpeed", 12f,
            "Speed of an item thrown from the right hand (axe, stone, bottle...), in metres per second, where you look. "
            + "Default 12. Advised: 5 to 25. 0 = dropped at your feet, as the game drops it.");
        // StrongerHeldDrop scales the controller's log drop force and up force by this value for
        // each pending spawn. A value of 0 or less leaves the game's forces as they are, and 1
        // reproduces them.
        HeldForceMultiplier = Config.Bind("Throw", "CarriedForceMultiplier", 2f,
            "Logs, planks and stones carried in your arms: how hard they are thrown, times the game's own drop push. "
            + "Default 2. Advised: 1 to 4. 1 or less than 0 = the game's drop.");
        WholeStack = Config.Bind("Throw", "ThrowWholeCarriedStack", false,
            "True = one press throws everything carried in your arms (all the logs, planks or stones). "
            + "False = one item per press. Default false. An item in the right hand is always thrown alone.");
        EquipPrevious = Config.Bind("Throw", "EquipPreviousItem", true,
            "True = after throwing the item in your right hand, the item you held before comes back to your hand, "
            + "as when the game drops it. False = empty hand. Default true.");
        // If this is left empty, Thrower falls back to Texts.Get with the selected locale; either
        // way, any {0} is replaced by the thrown count.
        ThrownMessage = Config.Bind("Texts", "ThrownMessage", "",
            "On-screen message after a throw; {0} = how many items. Empty = automatic, in the game's language.");
        NothingMessage = Config.Bind("Texts", "NothingToThrowMessage", "",
            "On-screen message when the key is pressed with nothing to throw. Empty = automatic, in the game's language.");
        MessageSeconds = Config.Bind("Texts", "MessageSeconds", 2f,
            "Seconds the on-screen message stays. Default 2. Advised: 1 to 6. 0 or less = no message.");
        FullLogging = Config.Bind("Debug", "FullLogging", false,
            "True = the BepInEx log gets every step useful to diagnose a problem (what was held, the game's drop forces, "
            + "the speed given to the item). False = only loading, version, one line per throw and errors.");
        // This must come before the patches and the watcher, because ModLog.Trace reads the flag
        // without a null check.
        BelneTro.SotfCommon.ModLog.Init(Logger!, FullLogging);

        new Harmony("galteno.sotf.throwanything")
            .PatchAll(typeof(Thrower).Assembly);

        // The key loop: one raw-engine watcher.
        ClassInjector.RegisterTypeInIl2Cpp<KeyWatcher>();
        // The type registration above must come first. The object survives scene loads and is
        // hidden and never saved, so the watcher's Update runs for the whole session.
        var go = new GameObject("ThrowAnything");
        Object.DontDestroyOnLoad(go);
        go.hideFlags = HideFlags.HideAndDontSave;
        go.AddComponent<KeyWatcher>();

        Logger.LogInfo($"ThrowAnything {Version} loaded.");
    }
}
