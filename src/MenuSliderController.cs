/*
 * Menu button for a numeric slider: it holds the inspector-limited range (minValue 0–9, maxValue
 * 1–10, default 6), the Slider, and objects for displaying the value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuSliderController : MenuButtonController
{
    [Range(0, 9)]
    public int minValue;
    [Range(1, 10)]
    public int maxValue = 6;
    public GameObject box;
    public List<GameObject> dots;
    public LocalizedTextController valueText;

    [HideInInspector]
    public Slider slider;
}
