/*
 * Tests for the static GameManager's widget counter: increments are clamped to 0–1000, only the
 * amount actually applied is credited to each kind's tally, and the change event reports (new
 * value, previous value). The satchel weight tier for a widget count differs depending on whether
 * the Satchel doohickey is owned.
 */
using System.Collections.Generic;
using Xunit;

public class WidgetTests : GameTest
{
    [Fact]
    public void widgetIncrementClampsAndCountsEachKind()
    {
        List<(int, int)> values = new List<(int, int)>();
        // The listener is attached to a static event, so the finally block removes it to keep it
        // from recording calls made by other tests.
        GameManager.OnSetWidgetsValue listener = (value, previous) => values.Add((value, previous));
        GameManager.onSetWidgetsValue += listener;
        try {
            GameManager.widgetIncrement(995, WidgetIncrementType.COLLECTED);
            // 995 + 10 exceeds the cap of 1000, so only 5 are applied and widgetsCollected records
            // 1000, not 1005.
            GameManager.widgetIncrement(10, WidgetIncrementType.COLLECTED);
            Assert.Equal(1000, GameManager.currentGameData.widgets);
            Assert.Equal(1000, GameManager.currentGameData.widgetsCollected);

            // Only 1000 widgets are available, so the count stops at 0 and widgetsLost gains 1000
            // rather than 1004.
            GameManager.widgetIncrement(-1004, WidgetIncrementType.LOST_TO_BOT);
            Assert.Equal(0, GameManager.currentGameData.widgets);
            Assert.Equal(1000, GameManager.currentGameData.widgetsLost);

            GameManager.widgetIncrement(7, WidgetIncrementType.RECOVERED_FROM_BOT);
            GameManager.widgetIncrement(-3, WidgetIncrementType.FED_TO_FABRICATOR);
            Assert.Equal(4, GameManager.currentGameData.widgets);
            Assert.Equal(7, GameManager.currentGameData.widgetsRecovered);
            Assert.Equal(3, GameManager.currentGameData.widgetsFedToFabricators);
            // The last event comes from feeding 3 of 7 widgets, so it reports 4 as the new value
            // and 7 as the previous one.
            Assert.Equal((4, 7), values[values.Count - 1]);
        } finally {
            GameManager.onSetWidgetsValue -= listener;
        }
    }

    [Fact]
    public void satchelWeightTiersDependOnOwningTheSatchel()
    {
        List<SatchelWeight> changes = new List<SatchelWeight>();
        GameManager.OnSatcheWeightChange listener = weight => changes.Add(weight);
        GameManager.onSatcheWeightChange += listener;
        try {
            GameManager.currentGameData.widgets = 0;
            // With no satchel owned, 30 widgets is AMPLE.
            GameManager.currentGameData.widgets = 30;
            Assert.Equal(SatchelWeight.AMPLE, GameManager.satchelWeight);
            GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Satchel);
            // Reassigning 30 after adding the satchel gives WEIGHTED for the same count.
            GameManager.currentGameData.widgets = 30;
            Assert.Equal(SatchelWeight.WEIGHTED, GameManager.satchelWeight);
            GameManager.currentGameData.widgets = 30;
            GameManager.currentGameData.widgets = 95;
            Assert.Equal(SatchelWeight.SOO_HVVVVY, GameManager.satchelWeight);
            // The repeated assignment of 30 must not add a second WEIGHTED entry, or these would
            // not be the last three changes.
            Assert.Equal(new[] { SatchelWeight.AMPLE, SatchelWeight.WEIGHTED, SatchelWeight.SOO_HVVVVY }, changes.GetRange(changes.Count - 3, 3));
        } finally {
            GameManager.onSatcheWeightChange -= listener;
        }
    }
}
