using System;
using System.Collections.Generic;

namespace ThrowAnything.Logic;

/// <summary>
/// The two messages this mod shows (config Texts/ThrownMessage, Texts/NothingToThrowMessage override
/// both), in the game's own language: a few language codes, with their regions, everything else English.
/// </summary>
public static class Texts
{
    /// <summary>Keys of <see cref="ByLanguage"/>: "{0}" is the item count.</summary>
    public const string Thrown = "Thrown";
    public const string NothingHeld = "NothingHeld";

    private static readonly Dictionary<string, Dictionary<string, string>> ByLanguage = new()
    {
        ["en"] = new()
        {
            [Thrown] = "{0} item(s) thrown",
            [NothingHeld] = "Nothing in your hands to throw",
        },
        ["fr"] = new()
        {
            [Thrown] = "{0} objet(s) jeté(s)",
            [NothingHeld] = "Rien en main à jeter",
        },
        ["zh"] = new()
        {
            [Thrown] = "已投掷 {0} 件物品",
            [NothingHeld] = "手中没有可投掷的物品",
        },
        ["zh-hant"] = new()
        {
            [Thrown] = "已投擲 {0} 件物品",
            [NothingHeld] = "手中沒有可投擲的物品",
        },
        ["cs"] = new()
        {
            [Thrown] = "Vyhozeno předmětů: {0}",
            [NothingHeld] = "V rukou nemáte nic k hození",
        },
        ["fi"] = new()
        {
            [Thrown] = "{0} esine(ttä) heitetty",
            [NothingHeld] = "Käsissäsi ei ole mitään heitettävää",
        },
        ["de"] = new()
        {
            [Thrown] = "{0} Gegenstand/Gegenstände geworfen",
            [NothingHeld] = "Nichts zum Werfen in den Händen",
        },
        ["it"] = new()
        {
            [Thrown] = "{0} oggetto/i lanciato/i",
            [NothingHeld] = "Niente da lanciare tra le mani",
        },
        ["ja"] = new()
        {
            [Thrown] = "アイテムを {0} 個投げた",
            [NothingHeld] = "投げるものを手に持っていません",
        },
        ["ko"] = new()
        {
            [Thrown] = "아이템 {0}개 투척됨",
            [NothingHeld] = "손에 던질 물건이 없습니다",
        },
        ["pl"] = new()
        {
            [Thrown] = "Rzucono przedmiotów: {0}",
            [NothingHeld] = "Nie masz w dłoniach nic do rzucenia",
        },
        ["pt"] = new()
        {
            [Thrown] = "{0} item(ns) arremessado(s)",
            [NothingHeld] = "Nada para arremessar nas mãos",
        },
        ["ru"] = new()
        {
            [Thrown] = "Брошено предметов: {0}",
            [NothingHeld] = "В руках нет ничего подходящего для броска",
        },
        ["es"] = new()
        {
            [Thrown] = "{0} objeto(s) lanzado(s)",
            [NothingHeld] = "No tienes nada que lanzar en las manos",
        },
        ["sv"] = new()
        {
            [Thrown] = "{0} föremål kastat/kastade",
            [NothingHeld] = "Inget i händerna att kasta",
        },
        ["tr"] = new()
        {
            [Thrown] = "{0} eşya fırlatıldı",
            [NothingHeld] = "Ellerinde fırlatacak bir şey yok",
        },
    };

    /// <summary>The line for <paramref name="key"/> (<see cref="Thrown"/> or <see cref="NothingHeld"/>),
    /// in the game's language; any unknown code falls back to English.</summary>
    public static string Get(string? localeCode, string key)
    {
        // Codes are lowercased, so "zh-Hant" reaches the "zh-hant" entry; a null code is read as
        // English.
        string code = (localeCode ?? "en").ToLowerInvariant();
        // The full code is tried first, then only its part before the first '-'; for example
        // "fr-FR" becomes "fr", "pt-BR" becomes "pt", and "zh-Hant" matches whole.
        string language = ByLanguage.ContainsKey(code) ? code : code.Split('-')[0];
        // An unknown language, or a key missing from it, falls back to the English line; a key
        // missing from English throws KeyNotFoundException.
        return ByLanguage.TryGetValue(language, out var lines) && lines.TryGetValue(key, out string? text)
            ? text
            : ByLanguage["en"][key];
    }

    /// <summary>Stops the plugin when the language lookup does not answer as expected (region code,
    /// unknown code, no code).</summary>
    public static void SelfCheck()
    {
        // Covers the three paths of Get: a region stripped to its language, an unknown code
        // falling to English, and a null code.
        if (Get("fr-FR", Thrown) != ByLanguage["fr"][Thrown]
            || Get("xx", NothingHeld) != ByLanguage["en"][NothingHeld]
            || Get(null, Thrown) != ByLanguage["en"][Thrown])
        {
            throw new InvalidOperationException("Texts lookup is wrong.");
        }
    }
}
