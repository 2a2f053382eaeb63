/*
 * Tests the HUD line and the console log of a throw: the language taken from the selected locale,
 * a configured text, zero seconds, a missing HUD and how many log lines one press writes.
 */
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace ThrowAnything.Tests;

public class MessageAndLogTests : PluginTest
{
    public MessageAndLogTests(LoadedPlugin loaded) : base(loaded)
    {
    }

    [Theory]
    [InlineData("fr-FR", "1 objet(s) jeté(s)")]
    [InlineData("zh-Hant", "已投擲 1 件物品")]
    [InlineData("xx", "1 item(s) thrown")]
    public void Line_InTheGamesLanguage(string code, string line)
    {
        LocalizationSettings.SelectedLocale = new Locale(code);
        Press();
        Assert.Equal((line, 2f), Hud.Shown);
    }

    [Fact]
    public void Line_ConfiguredTextGetsTheCount_AndZeroSecondsShowsNothing()
    {
        // {0} receives the count, so 1 gives "1 gone".
        Plugin.ThrownMessage!.Value = "{0} gone";
        Press();
        Assert.Equal(("1 gone", 2f), Hud.Shown);

        Hud.Shown = null;
        Plugin.MessageSeconds!.Value = 0f;
        Press();
        Assert.Null(Hud.Shown);
    }

    [Fact]
    public void Line_WithoutAHudOneWarningHoweverManyPresses()
    {
        HudGui._instance = null;
        // Two presses without a HUD still write the warning only once.
        string log = Press() + Press();
        Assert.Equal(1, Count(log, "[Warning:ThrowAnything] Throw: the game's message line (HudGui) was not found"));
    }

    [Fact]
    public void Log_OneLineAPress_DiagnosticsOnlyWithFullLogging()
    {
        string quiet = Press();
        // Without full logging, a press writes exactly one Info line.
        Assert.Equal(1, Count(quiet, "[Info   :ThrowAnything]"));

        Plugin.FullLogging!.Value = true;
        string full = Press();
        Assert.Equal(1, Count(full, "Throw: 1 item(s) thrown."));
        // The first press throws item 1 and brings back item 2, so the second press throws "Pickup
        // 2".
        Assert.Contains("Throw: pickup Pickup 2 pushed at 20.0 m/s.", full);
    }
}
