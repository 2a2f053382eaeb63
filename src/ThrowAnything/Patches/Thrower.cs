using BelneTro.SotfCommon;
using BepInEx.Logging;
using HarmonyLib;
using TheForest.Items.Inventory;
using TheForest.Items.Special;
using TheForest.Items.Utils;
using TheForest.Utils;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace ThrowAnything.Patches;

internal static class Thrower
{
    /// <summary>True only inside the single call where the right hand is thrown: the patches below
    /// must not touch any other drop.</summary>
    private static bool _throwingHand;

    /// <summary>
    /// The launch vector for the right-hand item of the current throw. Set before the drop and
    /// applied in <see cref="AimVelocity"/> and <see cref="LaunchSpawned"/>.
    /// </summary>
    private static Vector3 _velocity;

    /// <summary>
    /// Carried-stack spawns left to answer: the held pile is spawned through
    /// HeldOnlyItemController.SpawnHeldItemDrop, once per item of the drop, and the patch below
    /// catches each spawn.
    /// </summary>
    private static int _pendingHeld;

    /// <summary>
    /// Game clock time after which <see cref="_pendingHeld"/> is dropped.
    /// </summary>
    private static float _pendingUntil;

    internal static void Throw()
    {
        var inventory = LocalPlayer.Inventory;
        if (inventory == null || !LocalPlayer.IsInWorld)
        {
            ModLog.Trace("Throw key: " + (inventory == null ? "not in a game" : "not in the plain world view (backpack, menu, sleep)") + ": nothing thrown.");
            return;
        }

        var carried = inventory.HeldOnlyItemController?.TryCast<HeldOnlyItemController>();
        int thrown = 0;
        string outcome = "";
        if (carried != null && carried._heldCount > 0)
        {
            // Carried: the game's own drop does the whole handling. One press = one item...
            // or the whole stack with ThrowWholeCarriedStack.
            thrown = Plugin.WholeStack!.Value ? carried._heldCount : 1;
            // The count is set before DropAll or PutDown, because the spawns it lets through can
            // arrive later, after an animation; each spawn consumes one.
            _pendingHeld = thrown;
            // Example: with the 3 s wait, a press at game time 100.0 lets spawns stronger until
            // 103.0; later spawns keep the game's push.
            _pendingUntil = Time.time + Plugin.HeldSpawnWaitSeconds;
            ModLog.Trace($"Throw: {thrown} of {carried._heldCount} carried item(s) id {carried._heldItemId}, "
                         + $"game forces {carried._logDropForce:0.0} / up {carried._logDropUpForce:0.0}.");
            if (Plugin.WholeStack.Value)
            {
                carried.DropAll();
            }
            else
            {
                carried.PutDown();
            }
        }
        else if (!inventory.IsRightHandEmpty() && !inventory.BlockDrop)
        {
            // One item of the right hand: the game does the drop, the push is our launch velocity.
            var wasInHand = inventory.RightHandItem;
            // Speed is applied along the camera's forward, so 12 m/s looking straight down throws
            // straight down; 0 gives a zero vector.
            _velocity = LocalPlayer.MainCamTr.forward * Plugin.ThrowSpeed!.Value;
            // Set only around DropRightHandItem; finally clears it even when the call throws, so
            // no later drop is aimed or pushed.
            _throwingHand = true;
            try
            {
                inventory.DropRightHandItem(Plugin.EquipPrevious!.Value);
            }
            finally
            {
                _throwingHand = false;
            }
            // Success is judged by whether the hand item changed; with EquipPrevious the previous
            // item replaces it, which still counts as one thrown.
            thrown = inventory.RightHandItem != wasInHand ? 1 : 0;
            if (thrown == 0)
            {
                // DropRightHandItem does nothing on items it cannot drop.
                Plugin.Logger!.LogWarning($"Throw: the game kept item {wasInHand?._itemID} in the hand (it cannot be dropped).");
            }
        }
        else
        {
            outcome = inventory.IsRightHandEmpty() ? ": nothing carried and nothing in the right hand" : ": the game blocks dropping right now";
        }
        // One line per press, on purpose, even in quiet mode: it is the whole trace needed to tell
        // apart "the key was never seen" from "the game refused the drop".
        Plugin.Logger!.LogInfo($"Throw: {thrown} item(s) thrown{outcome}{(BoltNetwork.isClient ? " (multiplayer guest: sent to the host as the game's own drop)" : "")}.");
        Show(thrown);
    }

    /// <summary>
    /// The on-screen line at the bottom of the screen, through HudGui.DisplayGeneralMessage. The
    /// string is built by the mod, never read from the game.
    /// </summary>
    private static void Show(int thrown)
    {
        if (Plugin.MessageSeconds!.Value <= 0f)
        {
            ModLog.Trace("Throw: no on-screen message (Texts/MessageSeconds is 0 or less).");
            return;
        }
        // A thrown count of 0 picks the "nothing" text, even when the right hand held an item the
        // game would not drop.
        string message = thrown > 0 ? Plugin.ThrownMessage!.Value : Plugin.NothingMessage!.Value;
        if (string.IsNullOrEmpty(message))
        {
            message = Logic.Texts.Get(
                LocalizationSettings.SelectedLocale?.Identifier.Code,
                thrown > 0 ? Logic.Texts.Thrown : Logic.Texts.NothingHeld);
        }
        var hud = HudGui._instance;
        if (hud == null)
        {
            ModLog.Once("nohud", "Throw: the game's message line (HudGui) was not found: no on-screen message.", LogLevel.Warning);
            return;
        }
        try
        {
            // Only the literal "{0}" is replaced; a custom message without it shows no count, and
            // other braces are left as typed.
            hud.DisplayGeneralMessage(message.Replace("{0}", thrown.ToString()), Plugin.MessageSeconds.Value);
        }
        catch (System.Exception ex)
        {
            Plugin.Logger!.LogWarning($"Throw: game message line failed: {ex.Message}");
        }
    }

    /// <summary>
    /// The drop velocity the game computes is replaced by the launch velocity, only while
    /// <see cref="_throwingHand"/> is set.
    /// </summary>
    [HarmonyPatch(typeof(ItemUtils), nameof(ItemUtils.CalculateDropPositionAndRotation))]
    private static class AimVelocity
    {
        /// <summary>
        /// Velocity is replaced after the game computed it, so the game's own drop position and
        /// rotation are kept.
        /// </summary>
        private static void Postfix(ref Vector3 mpVelocity)
        {
            if (_throwingHand)
            {
                mpVelocity = _velocity;
            }
        }
    }

    /// <summary>
    /// The dropped pickup, pushed once the game has spawned it. Local only: on a guest there is no
    /// local pickup and the host spawns it with the velocity sent.
    /// </summary>
    [HarmonyPatch(typeof(PlayerInventory), nameof(PlayerInventory.DropItemInternal))]
    private static class LaunchSpawned
    {
        private static void Postfix(ref GameObject resultingItem)
        {
            if (!_throwingHand)
            {
                return;
            }
            var body = resultingItem == null ? null : resultingItem.GetComponentInChildren<Rigidbody>();
            if (body == null)
            {
                ModLog.Trace("Throw: no local pickup to push (guest: the host spawns it with the velocity sent).");
                return;
            }
            // The pickup is made non-kinematic first, because Unity ignores velocity on a
            // kinematic body.
            body.isKinematic = false;
            body.velocity = _velocity;
            ModLog.Trace($"Throw: pickup {resultingItem.name} pushed at {_velocity.magnitude:0.0} m/s.");
        }
    }

    /// <summary>
    /// The pile being spawned (logs, planks or stone) via HeldOnlyItemController.SpawnHeldItemDrop.
    /// Multiplies the game's own push forces of the controller for that spawn, then restores them.
    /// </summary>
    [HarmonyPatch(typeof(HeldOnlyItemController), nameof(HeldOnlyItemController.SpawnHeldItemDrop))]
    private static class StrongerHeldDrop
    {
        private static void Prefix(HeldOnlyItemController __instance, out (bool Done, float Force, float Up) __state)
        {
            __state = default;
            if (_pendingHeld <= 0)
            {
                return;
            }
            // A stale count is cleared on the first late spawn, so that spawn and every later one
            // use the game's forces.
            if (Time.time > _pendingUntil)
            {
                // The game refused or delayed the drop past the wait: this spawn keeps the game's own push.
                ModLog.Trace($"Throw: {_pendingHeld} carried item(s) never spawned by the game within {Plugin.HeldSpawnWaitSeconds} s: "
                             + "this drop keeps the game's push.");
                _pendingHeld = 0;
                return;
            }
            // Consumed even when the multiplier turns out to be 0 or less, so the count still
            // tracks the spawns of this throw.
            _pendingHeld--;
            float multiplier = Plugin.HeldForceMultiplier!.Value;
            if (multiplier <= 0f)
            {
                ModLog.Trace("Throw: carried item dropped with the game's push (CarriedForceMultiplier is 0 or less).");
                return;
            }
            // Originals go into __state so the Postfix can put them back; the controller's forces
            // are changed only for the length of this one spawn.
            __state = (true, __instance._logDropForce, __instance._logDropUpForce);
            __instance._logDropForce = __state.Force * multiplier;
            __instance._logDropUpForce = __state.Up * multiplier;
            ModLog.Trace($"Throw: carried item pushed x{multiplier}: force {__state.Force:0.0} -> {__instance._logDropForce:0.0}, "
                         + $"up {__state.Up:0.0} -> {__instance._logDropUpForce:0.0}.");
        }

        private static void Postfix(HeldOnlyItemController __instance, (bool Done, float Force, float Up) __state)
        {
            // Done is false for every spawn the Prefix left alone, so those keep the forces the
            // game has.
            if (!__state.Done)
            {
                return;
            }
            __instance._logDropForce = __state.Force;
            __instance._logDropUpForce = __state.Up;
        }
    }
}
