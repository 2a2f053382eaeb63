using System.Collections.Generic;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BelneTro.SotfCommon;

/// <summary>
/// Calmed logging: the log file must stay reasonably light. Full diagnostics only appear when the
/// player turns the "full" flag on; otherwise the log keeps startup, version, one line per event and the
/// real problems (errors, warnings).
/// </summary>
/// <remarks>
/// Shared source file: each mod compiles its own copy inside its own plugin assembly (internal scope),
/// so two mods in the same Il2Cpp domain never clash over the same type name.
/// </remarks>
internal static class ModLog
{
    private static ManualLogSource? _log;
    private static ConfigEntry<bool>? _full;

    private static readonly HashSet<string> _once = new();
    private static readonly Dictionary<(int Id, string What), int> _state = new();

    /// <summary>
    /// Must run before any other member here: Full, Trace and Changed dereference _full, and Trace
    /// and Once dereference _log, without a null check.
    /// </summary>
    internal static void Init(ManualLogSource log, ConfigEntry<bool> full)
    {
        _log = log;
        _full = full;
    }

    /// <summary>Full diagnostics wanted. Lines guarded with it cost nothing when it is off.</summary>
    internal static bool Full => _full!.Value;

    /// <summary>Diagnostic info line: written only when full mode is on.</summary>
    internal static void Trace(string message)
    {
        if (_full!.Value)
        {
            _log!.LogInfo(message);
        }
    }

    /// <summary>True once per change of state for (<paramref name="id"/>, <paramref name="what"/>) while
    /// the diagnostics flag is on; states are only tracked while the flag is on.</summary>
    internal static bool Changed(int id, string what, int state)
    {
        // Once the flag is off this returns false without touching _state, so stored states stay
        // as they were and the next change seen after the flag comes back is compared with the
        // last state recorded while it was on.
        if (!_full!.Value || (_state.TryGetValue((id, what), out int previous) && previous == state))
        {
            return false;
        }
        // A new (id, what) pair counts as a change on its first call, so the first report for any
        // key is always true.
        _state[(id, what)] = state;
        return true;
    }

    /// <summary>Always-on message printed at most once per run (config fallbacks, missing game objects).</summary>
    internal static void Once(string key, string message, LogLevel level = LogLevel.Info)
    {
        // HashSet.Add returns false for a key already seen, so a repeated key is silent for the
        // rest of the run, whatever the level.
        if (_once.Add(key))
        {
            _log!.Log(level, message);
        }
    }
}
