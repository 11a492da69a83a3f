/*
 * While any collider is inside this trigger, the first ElectricTorchOnOff found at Awake is
 * flagged as powered and its intensityLight is set to PowerIntensityLight; any exit clears the
 * flag.
 */
using UnityEngine;

public class BatteryPowerPickup : MonoBehaviour
{
  private ElectricTorchOnOff _torchOnOff;
  public float PowerIntensityLight;

  private void Awake()
  {
    _torchOnOff = FindObjectOfType<ElectricTorchOnOff>();
  }

  private void OnTriggerEnter(Collider other)
  {
    if (other)
    {
      _torchOnOff._PowerPickUp = true;
      _torchOnOff.intensityLight = PowerIntensityLight;
    }
  }

  private void OnTriggerExit(Collider other)
  {
    _torchOnOff._PowerPickUp = false;
  }
}
