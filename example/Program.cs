// The loader's and the game's part, played with the stand-ins of stubs/: the plugin is loaded
// as the loader does, then a player presses the configured keys. Argument: the game's language.
using System;
using System.Linq;
using TheForest.Items.Inventory;
using TheForest.Items.Special;
using TheForest.Utils;
using ThrowAnything;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

// The loader: the working folder is the game folder, with BepInEx/config below it.
new Plugin().Load();

// The game: its language, the HUD, a player in the world looking ahead with an axe in the right
// hand and a torch to come back to it.
LocalizationSettings.SelectedLocale = new Locale(args.Length > 0 ? args[0] : "en");
HudGui._instance = new HudGui();
LocalPlayer.MainCamTr = new GameObject("Camera").AddComponent<Transform>();
LocalPlayer.MainCamTr.forward = new Vector3(0f, 0f, 1f);
LocalPlayer.IsInWorld = true;
var inventory = new PlayerInventory
{
    RightHandItem = new InventoryItem { _itemID = 356 },
    PreviousRightHandItem = new InventoryItem { _itemID = 503 },
};
LocalPlayer.Inventory = inventory;

KeyCode throwKey = Plugin.ThrowKey!.Value, modifier = Plugin.ModifierKey!.Value;
int seen = 0;
Press($"{throwKey} alone", throwKey);
Press($"{modifier}+{throwKey} with the axe in the right hand", modifier, throwKey);

// Three logs in the arms, the right-hand item put away.
var logs = new GameObject("Logs").AddComponent<HeldOnlyItemController>();
logs._heldCount = 3;
logs._heldItemId = 78;
logs._logDropForce = 3f;
logs._logDropUpForce = 1.5f;
inventory.HeldOnlyItemController = logs;
inventory.RightHandItem = null;
Press($"{modifier}+{throwKey} carrying {logs._heldCount} logs (the game's push: {logs._logDropForce} forward, {logs._logDropUpForce} up)",
    modifier, throwKey);
Press($"{modifier}+{throwKey} carrying {logs._heldCount} log(s)", modifier, throwKey);

// The player puts down what is left by hand: nothing in the hands.
logs._heldCount = 0;
Press($"{modifier}+{throwKey} with empty hands", modifier, throwKey);

// One frame with the keys down, then a second of game time with the keys up; each new pickup is shown.
void Press(string what, params KeyCode[] keys)
{
    Console.WriteLine($"> {what}");
    Frame.Step(0.1f, keys);
    for (int frame = 0; frame < 10; frame++)
    {
        Frame.Step(0.1f);
    }
    var bodies = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
    foreach (var body in bodies.Skip(seen))
    {
        Console.WriteLine($"  {body.gameObject.name} flies at {body.velocity}, {body.velocity.magnitude:0.0} m/s");
    }
    seen = bodies.Length;
}
