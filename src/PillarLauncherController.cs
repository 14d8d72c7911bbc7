/*
 * Links a pillar and its sensor to each other during widget preprocessing.
 */
using UnityEngine;

public class PillarLauncherController: MonoBehaviour, IWidgetSatchelPreprocessable
{
    public PillarController pillar;
    public SensorController sensor;

    public void preprocessHandler()
    {
        pillar.sensor = sensor;
        sensor.pillar = pillar;
    }
}
