/*
 * Component type with no members beyond those of MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBackButtonController : MonoBehaviour
{

}
