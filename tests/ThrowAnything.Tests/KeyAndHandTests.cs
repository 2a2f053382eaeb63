/*
 * Tests throwing the right-hand item: the key and its modifier, the on/off setting, a throw that
 * fails, equipping the previous item, items the game keeps or blocks, and a multiplayer guest.
 * Each test checks the inventory, the newest pickup, the HUD line and the console text that Press
 * returns.
 */
using TheForest.Utils;
using UnityEngine;
using Xunit;

namespace ThrowAnything.Tests;

public class KeyAndHandTests : PluginTest
{
    public KeyAndHandTests(LoadedPlugin loaded) : base(loaded)
    {
    }

    [Fact]
    public void AltG_ThrowsTheRightHandItemWhereThePlayerLooks()
    {
        string log = Press();

        var pickup = Pickups[^1];
        Assert.Equal("Pickup 1", pickup.gameObject.name);
        Assert.False(pickup.isKinematic);
        // ThrowSpeed is 20 from the fixture's file, and the camera faces (0, 0, 1), so the pickup
        // flies at (0, 0, 20). Unlike the game's own drop, it is not kinematic.
        Assert.Equal(new Vector3(0f, 0f, 20f), pickup.velocity);
        // The previous item 2 comes back to the hand.
        Assert.Equal(2, Inventory.RightHandItem?._itemID);
        Assert.Contains("Throw: 1 item(s) thrown.", log);
        Assert.Equal(("1 item(s) thrown", 2f), Hud.Shown);
    }

    [Fact]
    public void ThrowKey_NeedsTheModifierUnlessItIsNone()
    {
        // With LeftAlt as the modifier, G alone throws nothing.
        Press(1f, KeyCode.G);
        Assert.Equal(1, Inventory.RightHandItem?._itemID);

        Plugin.ModifierKey!.Value = KeyCode.None;
        Press(1f, KeyCode.G);
        Assert.Equal(2, Inventory.RightHandItem?._itemID);
    }

    [Fact]
    public void ThrowKey_DoesNothingWhenTheModIsOff()
    {
        Plugin.Enabled!.Value = false;
        Press();
        Assert.Equal(1, Inventory.RightHandItem?._itemID);
        Assert.Null(Hud.Shown);
    }

    [Fact]
    public void FailedThrow_IsLoggedAsAnErrorAndTheNextPressStillThrows()
    {
        var camera = LocalPlayer.MainCamTr;
        // Without a camera the throw fails. The error is logged, and restoring the camera lets the
        // next press throw.
        LocalPlayer.MainCamTr = null!;
        Assert.Contains("[Error  :ThrowAnything] Throw failed: System.NullReferenceException", Press());

        LocalPlayer.MainCamTr = camera;
        Press();
        Assert.Equal(2, Inventory.RightHandItem?._itemID);
    }

    [Fact]
    public void RightHand_EmptyWithoutEquipPrevious_AndTheGamesOwnDropKeepsItsVelocity()
    {
        Plugin.EquipPrevious!.Value = false;
        Press();
        Assert.Null(Inventory.RightHandItem);

        Inventory.RightHandItem = new() { _itemID = 3 };
        Inventory.DropRightHandItem(false);
        // The game's own drop still spawns a kinematic pickup with no push.
        Assert.True(Pickups[^1].isKinematic);
        Assert.Equal(default, Pickups[^1].velocity);
    }

    [Fact]
    public void RightHand_ItemTheGameKeepsOrABlockedDropThrowsNothing()
    {
        // The game's DropRightHandItem returns early for an item that cannot be dropped, so item 1
        // stays in the hand.
        Inventory.RightHandItem!._droppable = false;
        Assert.Contains("[Warning:ThrowAnything] Throw: the game kept item 1 in the hand", Press());
        Assert.Equal(("Nothing in your hands to throw", 2f), Hud.Shown);

        Inventory.RightHandItem._droppable = true;
        Inventory.BlockDrop = true;
        Assert.Contains("Throw: 0 item(s) thrown: the game blocks dropping right now.", Press());
        Assert.Equal(1, Inventory.RightHandItem._itemID);
    }

    [Fact]
    public void RightHand_OnAGuestNoLocalPickupIsPushed()
    {
        // A guest's DropItemInternal spawns nothing, so the pickup count is unchanged and no error
        // is logged.
        BoltNetwork.isClient = true;
        int before = Pickups.Length;

        string log = Press();

        Assert.Equal(before, Pickups.Length);
        Assert.Contains("Throw: 1 item(s) thrown (multiplayer guest", log);
        Assert.DoesNotContain("Error", log);
    }
}
