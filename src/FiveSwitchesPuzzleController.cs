/*
 * When a collider tagged Enemy enters, calls toggleOn on all four assigned doors; other tags are
 * ignored.
 */
using UnityEngine;

public class FiveSwitchesPuzzleController : MonoBehaviour
{
    public DoorController door1;
    public DoorController door2;
    public DoorController door3;
    public DoorController door4;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            door1.toggleOn();
            door2.toggleOn();
            door3.toggleOn();
            door4.toggleOn();
        }
    }
}
