// Stand-ins for the two game classes that the plugin patches; NoInlining keeps Harmony's patches on.
using System.Runtime.CompilerServices;

public class ChargingStation : UnityEngine.MonoBehaviour
{
    private float batteryChargeCost;

    public float BatteryChargeCost { get => batteryChargeCost; set => batteryChargeCost = value; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() { }
}

public class ShopManager
{
    public float CrystalValue { get; set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float CrystalValueGet() => CrystalValue;
}
