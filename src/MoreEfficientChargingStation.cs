/*
 * Loads a BepInEx plugin that uses Harmony postfixes to scale how much energy a charging station
 * spends per charge and how much an energy crystal costs in the shop. Awake binds three config
 * entries and stores the logger in static fields, then applies every patch class in the assembly.
 * Both postfixes read those static fields each time they run, so the fields must be assigned
 * before patching. Neither patch changes the game's own methods; each only rewrites a value after
 * the original has run.
 */
using BepInEx;
using BepInEx.Logging;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using System.Reflection;  


namespace MoreEfficientChargingStation
{
    [BepInPlugin("zalleno.MoreEfficientChargingStation", "More Efficient ChargingStation", "1.0.2")]
    public class MoreEfficientChargingStation : BaseUnityPlugin
    {
        /// <summary>
        /// Uses the same ID as the plugin, so this plugin's patches are grouped under one Harmony
        /// owner.
        /// </summary>
        private readonly Harmony harmony = new Harmony("zalleno.MoreEfficientChargingStation");
        internal static ManualLogSource mls;

        /// <summary>
        /// Read at each station start rather than cached, so a value changed at runtime applies to
        /// stations started afterwards.
        /// </summary>
        public static ConfigEntry<float> ChargeCostMultiplier;
        public static ConfigEntry<float> CrystalPriceMultiplier;
        public static ConfigEntry<bool> EnableLogging;

        private void Awake()
        {
            ChargeCostMultiplier = Config.Bind(
                "Settings",
                "ChargeCost Multiplier",
                2.0f,
                "The higher the value, the longer the energy crystal lasts. Conversely, the lower the value, the shorter its duration. Negative values are not allowed."
            );

            CrystalPriceMultiplier = Config.Bind(
                "Settings",
                "CrystalPrice Multiplier",
                1.0f,
                "The higher the value, the more expensive the Energy Crystals become. Conversely, the lower the value, the cheaper they become. Negative values are not allowed."
            );

            EnableLogging = Config.Bind(
                "ConsoleLog",
                "EnableLogging",
                false,
                "Enables the output of debug logs."
            );

            // Assigned before PatchAll so the postfixes never log through a null source.
            mls = Logger;
            mls.LogInfo("Starting MoreEfficientChargingStation...");
            mls.LogInfo($"MoreEfficientChargingStation:ChargeCostMultiplier = {ChargeCostMultiplier.Value:F2}");
            mls.LogInfo($"MoreEfficientChargingStation:CrystalPriceMultiplier = {CrystalPriceMultiplier.Value:F2}");
            mls.LogInfo($"MoreEfficientChargingStation:EnableLogging = {EnableLogging.Value}");

            // Finds both classes below through their HarmonyPatch attributes and attaches their
            // Postfix methods.
            harmony.PatchAll();
        }
    }

    [HarmonyPatch(typeof(ChargingStation), "Start")]
    public class Patch_ChargingStation
    {

        /// <summary>
        /// Resolved once by reflection because the field is private; the cast in Postfix assumes it
        /// holds a float and would throw on unboxing otherwise.
        /// </summary>
        static readonly FieldInfo fieldBatteryChargeCost = AccessTools.Field(typeof(ChargingStation), "batteryChargeCost");
        static void Postfix(ChargingStation __instance)
        {
            // Config
            var multiplier = MoreEfficientChargingStation.ChargeCostMultiplier.Value;
            // A zero or negative setting becomes 0.01, which avoids division by zero but makes the
            // cost 100 times the base.
            multiplier = UnityEngine.Mathf.Max(multiplier, 0.01f);

            // private
            var baseChargeCost = (float)fieldBatteryChargeCost.GetValue(__instance);

            // updated chargeCost
            var chargeCost = baseChargeCost / multiplier;
            // Example: a base cost of 10 with multiplier 2 stores 5, so each charge drains half as
            // much.
            fieldBatteryChargeCost.SetValue(__instance, chargeCost);

            if (MoreEfficientChargingStation.EnableLogging.Value)
            {
                MoreEfficientChargingStation.mls.LogInfo($"MoreEfficientChargingStation config Multiplier:{multiplier:F2}");
                MoreEfficientChargingStation.mls.LogInfo($"MoreEfficientChargingStation chargeCost Original:{baseChargeCost},Result:{chargeCost}");
            }
        }
    }

    [HarmonyPatch(typeof(ShopManager), "CrystalValueGet")]
    public class CrystalValuePatch
    {
        static void Postfix(ref float __result)
        {
            var priceMultiplier = MoreEfficientChargingStation.CrystalPriceMultiplier.Value;

            // At exactly 1 the price is left untouched, skipping the rounding and the minimum
            // below.
            if (priceMultiplier != 1.0f)
            {
                // Config
                var multiplier = MoreEfficientChargingStation.CrystalPriceMultiplier.Value;
                // Negative or zero settings reach this branch and are clamped to 0.01.
                multiplier = UnityEngine.Mathf.Max(multiplier, 0.01f);

                // Original
                var originalResult = __result;

                // apply multiplier
                __result = __result * multiplier;
                // Rounds up to a whole price, e.g. 7.3 × 1.5 = 10.95 becomes 11.
                __result = UnityEngine.Mathf.Ceil(__result);

                // Minimum price
                __result = UnityEngine.Mathf.Max(__result, 1);

                if (MoreEfficientChargingStation.EnableLogging.Value)
                {
                    MoreEfficientChargingStation.mls.LogInfo($"MoreEfficientChargingStation config Multiplier:{multiplier:F2}");
                    MoreEfficientChargingStation.mls.LogInfo($"MoreEfficientChargingStation price Original:{originalResult},Result:{__result}");
                }
            }
            else
            {
                // Logged on every call of the patched method when logging is on, so it can repeat
                // often.
                if (MoreEfficientChargingStation.EnableLogging.Value)
                {
                    MoreEfficientChargingStation.mls.LogInfo($"MoreEfficientChargingStation CrystalValuePatch skip");
                }
            }
        }
    }
}
