/*
 * Tests throwing from the pile carried in the arms. Each test starts with three logs that the
 * game's drop pushes 3 forward and 1.5 up, presses Alt+G through the shared PluginTest setup, then
 * reads the newest pickups and the pile's count and forces.
 */
using System.Linq;
using TheForest.Items.Special;
using UnityEngine;
using Xunit;

namespace ThrowAnything.Tests;

public class CarriedTests : PluginTest
{
    private readonly HeldOnlyItemController _logs;

    /// <summary>Three logs in the arms; the game pushes a dropped one 3 forward and 1.5 up.</summary>
    public CarriedTests(LoadedPlugin loaded) : base(loaded)
    {
        _logs = new GameObject("Logs").AddComponent<HeldOnlyItemController>();
        _logs._heldCount = 3;
        _logs._logDropForce = 3f;
        _logs._logDropUpForce = 1.5f;
        Inventory.HeldOnlyItemController = _logs;
    }

    /// <summary>
    /// With the camera facing (0, 0, 1), the game's push is forward*3 + up*1.5 = (0, 1.5, 3), so
    /// the default multiplier of 2 gives (0, 3, 6).
    /// </summary>
    private static readonly Vector3 GamePush = new(0f, 1.5f, 3f);

    [Fact]
    public void AltG_ThrowsOneCarriedLogHarderAndRestoresTheGamesForces()
    {
        int before = Pickups.Length;
        Press();

        Assert.Equal(before + 1, Pickups.Length);
        // Pickups[^1] is the newest pickup, because the engine keeps components in the order they
        // were created.
        Assert.Equal(GamePush * 2f, Pickups[^1].velocity);
        Assert.Equal(2, _logs._heldCount);
        // After the press the pile's forces are back at the game's values.
        Assert.Equal((3f, 1.5f), (_logs._logDropForce, _logs._logDropUpForce));
        // Throwing a carried log leaves the right-hand item 1 in place.
        Assert.Equal(1, Inventory.RightHandItem?._itemID);
    }

    [Fact]
    public void WholeStack_ThrowsEveryLogInOnePress()
    {
        Plugin.WholeStack!.Value = true;
        int before = Pickups.Length;
        Press();

        Assert.Equal(0, _logs._heldCount);
        // Skip(before) keeps only the pickups this press spawned.
        Assert.All(Pickups.Skip(before), pickup => Assert.Equal(GamePush * 2f, pickup.velocity));
        Assert.Equal(("3 item(s) thrown", 2f), Hud.Shown);
    }

    [Fact]
    public void GamesPush_KeptForAMultiplierOfZeroAndForASpawnAfterTheWait()
    {
        Plugin.HeldForceMultiplier!.Value = 0f;
        Press();
        Assert.Equal(GamePush, Pickups[^1].velocity);

        Plugin.HeldForceMultiplier.Value = 2f;
        // The keys-up frame comes HeldSpawnWaitSeconds plus one second after the press.
        Press(Plugin.HeldSpawnWaitSeconds + 1f);
        Assert.Equal(GamePush, Pickups[^1].velocity);
        // One log per press: 3, then 2, then 1.
        Assert.Equal(1, _logs._heldCount);
    }
}
