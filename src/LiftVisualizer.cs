/*
 * Empty edit-mode component that requires a LiftController on the same object.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (LiftController))]
public class LiftVisualizer : MonoBehaviour
{
}
