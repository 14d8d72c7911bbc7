/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using Rewired;

public class PlayerInput : MonoBehaviour
{
}
