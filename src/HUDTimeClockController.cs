using UnityEngine;
/// <summary>
/// <para>This class controls the time clock</para>
/// </summary>
public class HUDTimeClockController : MonoBehaviour
{
    //no current functionality
}
