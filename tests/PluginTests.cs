/*
 * Runs the plugin against the stubs and checks its results and log lines. The static constructor
 * writes a user config file, calls the private Awake once and keeps what it printed. Each test
 * then sets the plugin's static config entries and calls the game methods, the Start method by
 * reflection, reading results or the console text caught by Capture.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;
using Plugin = MoreEfficientChargingStation.MoreEfficientChargingStation;

// One class, so that tests sharing the settings and Harmony's process-wide patches never run in parallel.
public class PluginTests
{
    const BindingFlags PrivateMethod = BindingFlags.Instance | BindingFlags.NonPublic;
    static readonly string startup;

    // The loader, once a run: a user's config file, the plugin, and its Awake.
    static PluginTests()
    {
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/zalleno.MoreEfficientChargingStation.cfg",
            "[Settings]\nChargeCost Multiplier = 4\nCrystalPrice Multiplier = 1.5\n[ConsoleLog]\nEnableLogging = true");
        // Awake runs inside Capture, so the settings it prints at startup stay in startup for the
        // binding test.
        startup = Capture(() => typeof(Plugin).GetMethod("Awake", PrivateMethod).Invoke(new Plugin(), null));
    }

    /// <summary>
    /// Console.Out is never restored, so each Capture sees only what was written during its own
    /// action.
    /// </summary>
    static string Capture(Action action)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        return output.ToString();
    }

    /// <summary>
    /// The station begins at a cost of 10, so a multiplier of 2 must leave 5; Start is private, so
    /// it is reached through reflection.
    /// </summary>
    static float StartStation()
    {
        var station = new ChargingStation { BatteryChargeCost = 10f };
        typeof(ChargingStation).GetMethod("Start", PrivateMethod).Invoke(station, null);
        return station.BatteryChargeCost;
    }

    static float CrystalPrice(float basePrice) => new ShopManager { CrystalValue = basePrice }.CrystalValueGet();

    [Fact]
    public void Awake_BindsTheSettingsFromTheConfigFile()
    {
        Assert.Contains("ChargeCostMultiplier = 4.00", startup);
        Assert.Contains("CrystalPriceMultiplier = 1.50", startup);
        Assert.Contains("EnableLogging = True", startup);
    }

    [Theory]
    [InlineData(2f, 5f)]
    [InlineData(0f, 1000f)]
    public void ChargingStationStart_DividesTheChargeCost(float multiplier, float expected)
    {
        // Each test sets every entry it depends on, since the static values carry over from
        // whichever test ran before.
        Plugin.ChargeCostMultiplier.Value = multiplier;
        Assert.Equal(expected, StartStation());
    }

    [Theory]
    [InlineData(7f, 1.5f, 11f)]
    [InlineData(0f, 1.5f, 1f)]
    [InlineData(700f, -1f, 7f)]
    [InlineData(7.5f, 1f, 7.5f)]
    public void CrystalValueGet_MultipliesThePrice(float basePrice, float multiplier, float expected)
    {
        Plugin.CrystalPriceMultiplier.Value = multiplier;
        Assert.Equal(expected, CrystalPrice(basePrice));
    }

    [Fact]
    public void EnableLogging_AddsTheDebugLines()
    {
        Plugin.ChargeCostMultiplier.Value = 2f;
        Plugin.CrystalPriceMultiplier.Value = 1.5f;
        Action bothPatches = () => { StartStation(); CrystalPrice(7f); };
        Plugin.EnableLogging.Value = false;
        // With logging off, neither call may print anything; with it on, each line gives the
        // original value and the result.
        Assert.Empty(Capture(bothPatches));
        Plugin.EnableLogging.Value = true;
        var output = Capture(bothPatches);
        Assert.Contains("chargeCost Original:10,Result:5", output);
        Assert.Contains("price Original:7,Result:11", output);
        // A multiplier of 1 makes the crystal price call log that it skipped.
        Plugin.CrystalPriceMultiplier.Value = 1f;
        Assert.Contains("CrystalValuePatch skip", Capture(() => CrystalPrice(7f)));
    }
}
