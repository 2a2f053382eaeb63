// Stand-in for the game: the local player, their inventory and right-hand item, the carried
// pile (logs, planks, stones), the drop maths, the HUD message line and the multiplayer flag.
// Joined as the game is, so that the plugin's patches act on the game's own calls.
using System;
using System.Runtime.CompilerServices;
using TheForest.Items.Inventory;
using TheForest.Items.Special;
using TheForest.Items.Utils;
using TheForest.Utils;
using UnityEngine;

/// <summary>The message line at the bottom of the screen; the console is this stand-in's screen.</summary>
public class HudGui
{
    public static HudGui? _instance;

    /// <summary>The last line shown, with its seconds, for the host's part to read.</summary>
    public (string Text, float Seconds)? Shown { get; set; }

    public void DisplayGeneralMessage(string message, float seconds)
    {
        Shown = (message, seconds);
        Console.WriteLine($"[screen, {seconds} s] {message}");
    }
}

public static class BoltNetwork
{
    /// <summary>True on a multiplayer guest: its drops are sent to the host, which spawns them.</summary>
    public static bool isClient;
}

namespace TheForest.Utils
{
    public static class LocalPlayer
    {
        public static PlayerInventory? Inventory;
        public static bool IsInWorld;
        public static Transform MainCamTr = null!;
    }
}

namespace TheForest.Items.Inventory
{
    public class InventoryItem
    {
        public int _itemID;
        public bool _droppable = true;
    }

    public class PlayerInventory
    {
        public HeldOnlyItemController? HeldOnlyItemController;
        public bool BlockDrop;
        public InventoryItem? RightHandItem;
        /// <summary>The item held before the right-hand one: it comes back when that one is dropped.</summary>
        public InventoryItem? PreviousRightHandItem;

        public bool IsRightHandEmpty() => RightHandItem == null;

        /// <summary>Does nothing for an empty hand or an item that cannot be dropped; else drops it
        /// with the game's drop velocity and puts the previous item in the hand, or leaves it empty.</summary>
        public void DropRightHandItem(bool equipPrevious)
        {
            var item = RightHandItem;
            if (item == null || !item._droppable)
            {
                return;
            }
            ItemUtils.CalculateDropPositionAndRotation(out Vector3 velocity);
            DropItemInternal(item, velocity, out _);
            RightHandItem = equipPrevious ? PreviousRightHandItem : null;
            PreviousRightHandItem = null;
        }

        /// <summary>Spawns the pickup, kinematic, with <paramref name="velocity"/>; a guest spawns
        /// nothing, the host does.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DropItemInternal(InventoryItem item, Vector3 velocity, out GameObject? resultingItem)
        {
            resultingItem = null;
            if (BoltNetwork.isClient)
            {
                return;
            }
            resultingItem = new GameObject($"Pickup {item._itemID}");
            var body = resultingItem.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.velocity = velocity;
        }
    }
}

namespace TheForest.Items.Utils
{
    public static class ItemUtils
    {
        /// <summary>The game lets a dropped item fall at the player's feet: no push.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalculateDropPositionAndRotation(out Vector3 mpVelocity)
        {
            mpVelocity = default;
        }
    }
}

namespace TheForest.Items.Special
{
    /// <summary>The pile carried in the arms. A drop plays an animation first; then each item is
    /// spawned through SpawnHeldItemDrop.</summary>
    public class HeldOnlyItemController : MonoBehaviour
    {
        public const float DropAnimationSeconds = 0.5f;

        public int _heldCount;
        public int _heldItemId;
        public float _logDropForce;
        public float _logDropUpForce;

        private int _toDrop;
        private float _dropAt;

        public HeldOnlyItemController(IntPtr pointer) : base(pointer)
        {
        }

        public void PutDown() => StartDrop(1);

        public void DropAll() => StartDrop(_heldCount);

        /// <summary>One carried item spawned, pushed along the camera forward by _logDropForce and
        /// up by _logDropUpForce.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnHeldItemDrop()
        {
            _heldCount--;
            var body = new GameObject($"Pickup {_heldItemId}").AddComponent<Rigidbody>();
            body.velocity = LocalPlayer.MainCamTr.forward * _logDropForce + Vector3.up * _logDropUpForce;
        }

        private void StartDrop(int count)
        {
            _toDrop = count;
            _dropAt = Time.time + DropAnimationSeconds;
        }

        private void Update()
        {
            for (; _toDrop > 0 && Time.time >= _dropAt; _toDrop--)
            {
                SpawnHeldItemDrop();
            }
        }
    }
}
