// Stand-in for the vehicle physics asset's VehicleControl: no driving physics, only a behaviour
// that trigger switches on and off.
using UnityEngine;

public class VehicleControl : MonoBehaviour { }
