using UnityEngine;

/// <summary>
/// 0 = PC
/// 1 = XBOX
/// 2 = PS4
/// </summary>
public enum ControllerDetected
{
    PC,
    XBOX,
    PS4
}
