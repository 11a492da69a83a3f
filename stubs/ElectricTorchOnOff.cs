// Plain stand-in for ElectricTorchOnOff, a flashlight script from a third-party package: only the
// two fields that BatteryPowerPickup sets.
using UnityEngine;

public class ElectricTorchOnOff : MonoBehaviour
{
    public bool _PowerPickUp;
    public float intensityLight;
}
