/*
 * A doohickey variant whose id comes from the junk type's enum name, with the prefix "Junk - ".
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Junk", menuName = "Widget Satchel/Fabricatable Junk")]
public class FabricatableJunkObject : DoohickeyObject
{
    public FabricatableJunkType junkType;

    public override void setID()
    {
        id = junkType.ToString();
        classString = "Junk - ";
    }
}
