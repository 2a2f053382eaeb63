/*
 * Polls input every frame. When ThrowKey goes down with ModifierKey held (or ModifierKey is None)
 * and the mod is enabled, it calls Thrower.Throw and logs any exception it raises as an error.
 */
using BelneTro.SotfCommon;
using UnityEngine;

namespace ThrowAnything.Patches;

public class KeyWatcher : MonoBehaviour
{
    /// <summary>
    /// Il2CppInterop builds the managed wrapper through this pointer constructor; Plugin.Load
    /// registers the type before adding it.
    /// </summary>
    public KeyWatcher(System.IntPtr ptr) : base(ptr)
    {
    }

    private void Update()
    {
        if (!Input.GetKeyDown(Plugin.ThrowKey!.Value))
        {
            return;
        }
        var modifier = Plugin.ModifierKey!.Value;
        if (modifier != KeyCode.None && !Input.GetKey(modifier))
        {
            ModLog.Trace($"{Plugin.ThrowKey!.Value} pressed without {modifier}: not a throw.");
            return; // the bare key belongs to the game and the player
        }
        if (!Plugin.Enabled!.Value)
        {
            ModLog.Trace($"{Plugin.ThrowKey!.Value} pressed: mod turned off (General/Enabled), nothing thrown.");
            return;
        }
        try
        {
            Thrower.Throw();
        }
        catch (System.Exception ex)
        {
            Plugin.Logger!.LogError($"Throw failed: {ex}"); // errors stay whatever the flag says
        }
    }
}
