/*
 * Holds one PlayerController in a public field of a plain class.
 */
using UnityEngine;

public class PlayerReference
{
    public PlayerController player;

}
