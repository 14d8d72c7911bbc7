/*
 * Extends the multiple-string asset with per-line speakers, trigger flags and delays, and reads
 * from the Cutscenes worksheet. Its sheet update returns true without populating anything, so the
 * update callback logs it as processed and renamed.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "CutsceneObject", menuName = "Widget Satchel/Cutscene Object")]
public class CutsceneObject : MultipleLocalizedStrings
{
    public List<CutsceneDialogBoxSpeaker> speaker;
    public List<bool> triggers;
    public List<int> delays;

    public override void setWorksheetName() { worksheetName = "Cutscenes"; }

    public override bool updateData(bool batchUpdate = false)
    {
        return true;
    }
}
