/*
 * Declares a Unity MonoBehaviour component that defines no fields or methods of its own.
 */
using UnityEngine;
using MelsaVex.VRSystem;

public class AdsHandler : MonoBehaviour { }
