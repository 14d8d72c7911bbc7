/*
 * Holds references to shared UI objects and controllers; Awake puts the last instance to wake in
 * the static instance fields.
 */
using UnityEngine;

public class CanvasAtlas : MonoBehaviour 
{
	public static CanvasAtlas instance;
	public static GameObject instanceObject;

	public GameObject shopObject;
	public ShopController shopController;

	public GameObject HUDObject;
	public HudController hud;

	public GameObject pauseScreenObject;

	public GameObject transitionObject;

    public MusicController musicController;

	private void Awake()
	{
		instanceObject = gameObject;
		instance = this;
	}
}
