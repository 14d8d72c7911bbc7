/*
 * A doohickey variant whose id is the shuttle class's enum name, with the prefix "Shuttle - ".
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Doohickey", menuName = "Widget Satchel/Shuttle")]
public class ShuttleObject : DoohickeyObject
{
    public ShuttleClass shuttleClass;

    public override void setID()
    {
        id = shuttleClass.ToString();
        classString = "Shuttle - ";
    }
}
