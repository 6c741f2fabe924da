// Does the loader's, the engine's and the game's part: loads the plugin, then runs both patched methods.
// Arguments: the base charge cost and the base crystal price.
using System;
using System.Reflection;
using Plugin = MoreEfficientChargingStation.MoreEfficientChargingStation;

const BindingFlags privateMethod = BindingFlags.Instance | BindingFlags.NonPublic;
typeof(Plugin).GetMethod("Awake", privateMethod).Invoke(new Plugin(), null);

var station = new ChargingStation { BatteryChargeCost = float.Parse(args[0]) };
typeof(ChargingStation).GetMethod("Start", privateMethod).Invoke(station, null);
Console.WriteLine($"Charge cost: {args[0]} -> {station.BatteryChargeCost}");

var shop = new ShopManager { CrystalValue = float.Parse(args[1]) };
Console.WriteLine($"Crystal price: {args[1]} -> {shop.CrystalValueGet()}");
