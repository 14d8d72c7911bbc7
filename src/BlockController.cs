/*
 * Tags everything inside one level block with the block's GameObject name and tracks which block
 * the player and moving objects are in. During preprocessing, child bots and junk get the name
 * appended to their blockNames lists, while peepholes, widgets and drive spots have their single
 * blockName overwritten. getBlockStats builds a fresh BlockStats summary of the block's widgets
 * and collectables. At runtime, enter and exit events come from either the assigned activation
 * trigger or this object's own trigger and go through enterBlock and exitBlock. These broadcast
 * the player's presence and keep the junk and bot membership lists in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    /// <summary>
    /// Shared by every block; listeners receive true when the player enters a block, and false when
    /// the player leaves it or the block starts.
    /// </summary>
    public delegate void OnBlockActivation (bool value, string blockName);
    public static OnBlockActivation onBlockActivation;

    public TriggerController blockActivationTrigger;
    public bool preventExit;
    [HideInInspector] public BlockStats blockStats;
    /// <summary>
    /// Shared across all blocks and written only when a Player-tagged collider enters; exits leave
    /// it unchanged.
    /// </summary>
    public static string mostRecentlyEnteredBlock;

    // a public function that calculates the widgets and writes this information to BlockStats
    public void getBlockStats()
    {
        // Each call replaces the previous summary, so counts never accumulate across repeated
        // calls.
        blockStats = new BlockStats();
        blockStats.blockName = gameObject.name;

        // Unity's default overload skips inactive children but includes this object, so hidden
        // widgets are not counted.
        WidgetController[] arrayOfWidgetObjects = GetComponentsInChildren<WidgetController>();
        blockStats.widgetObjectCount = arrayOfWidgetObjects.Length;

        // write down the number of widgets by value
        foreach (WidgetController w in arrayOfWidgetObjects)
        {
            // by type
            if (w.widgetValue == WidgetValue.ONE)
            {
                blockStats.widgets01++;
            }
            if (w.widgetValue == WidgetValue.THREE)
            {
                blockStats.widgets03++;
            }
            if (w.widgetValue == WidgetValue.FIVE)
            {
                blockStats.widgets05++;
            }
            if (w.widgetValue == WidgetValue.TEN)
            {
                blockStats.widgets10++;
            }
            if (w.widgetValue == WidgetValue.TWENTY)
            {
                blockStats.widgets20++;
            }
            if (w.widgetValue == WidgetValue.FIFTY)
            {
                blockStats.widgets50++;
            }

            // Adds the enum's underlying integer, so the total depends on how WidgetValue is
            // numbered.
            blockStats.totalWidgetsValue += (int)w.widgetValue;
            // Set inside the loop, so a block with no active widgets keeps whatever siblingIndex a
            // new BlockStats starts with.
            blockStats.siblingIndex = transform.GetSiblingIndex();
        }

        // get all the socks and trinkets and write their positions
        TrinketController[] collectables = GetComponentsInChildren<TrinketController>();
        foreach (TrinketController t in collectables)
        {
            // Only Socks and Trinket types are recorded, each as its display name plus world x
            // position; any other type is skipped.
            if (t.trinketObject.type == LocalizedScriptableObjectType.Socks)
            {
                blockStats.socks.Add(new CollectableStat(t.trinketObject.displayName, t.transform.position.x));
                continue;
            }

            if (t.trinketObject.type == LocalizedScriptableObjectType.Trinket)
            {
                blockStats.trinkets.Add(new CollectableStat(t.trinketObject.displayName, t.transform.position.x));
                continue;
            }
        }

        TerminalController[] allTerminals = GetComponentsInChildren<TerminalController>();
        foreach (TerminalController t in allTerminals)
        {
            // Terminals are named by their modal content's display name, not by their own object.
            blockStats.terminals.Add(new CollectableStat(t.modalContent.displayName, t.transform.position.x));
        }
    }

    /// <summary>
    /// Bots and junk can belong to several blocks, so the name is appended to a list; there is no
    /// Contains check here as there is in enterBlock, so each call appends it again.
    /// </summary>
    public void preprocessHandler()
    {
        BotController[] bots = GetComponentsInChildren<BotController>();
        foreach (BotController b in bots)
        {
            b.blockNames.Add(gameObject.name);
        }

        JunkController[] allJunk = GetComponentsInChildren<JunkController>();
        foreach (JunkController j in allJunk)
        {
            j.blockNames.Add(gameObject.name);
        }

        // Peepholes, widgets and drive spots hold a single block name, so it is simply
        // overwritten.
        HideGeometry[] allPeepholes = GetComponentsInChildren<HideGeometry>();
        foreach (HideGeometry h in allPeepholes)
        {
            h.blockName = gameObject.name;
        }

        WidgetController[] allWidgets = GetComponentsInChildren<WidgetController>();
        foreach (WidgetController w in allWidgets)
        {
            w.blockName = gameObject.name;
        }

        ConsoleControllable[] driveEnterPoints = GetComponentsInChildren<ConsoleControllable>();
        foreach (ConsoleControllable driveSpot in driveEnterPoints)
        {
            driveSpot.blockName = gameObject.name;
        }
    }

    private void Awake()
    {
        // The activation trigger is optional; without it, only this object's own trigger events
        // reach enterBlock and exitBlock.
        if (blockActivationTrigger)
        {
            blockActivationTrigger.enter += enterBlock;
            blockActivationTrigger.exit += exitBlock;
        }
    }

    private void Start()
    {
        // Every block starts inactive; the delegate is invoked without a null check, so a listener
        // must be subscribed before any block's Start.
        onBlockActivation(false, gameObject.name);
    }

    private void enterBlock(Collider2D other)
    {
        // The player case returns early, so the player never reaches the junk or bot checks.
        if (other.tag == "Player")
        {
            onBlockActivation(true, gameObject.name);
            mostRecentlyEnteredBlock = gameObject.name;
            return;
        }

        if (other.tag == "Junk")
        {
            JunkController j = other.GetComponent<JunkController>();
            // Contains prevents duplicates when junk re-enters; if it is already listed, control
            // falls through to the bot check, which its tag fails.
            if (j && !j.blockNames.Contains(gameObject.name))
            {
                j.blockNames.Add(gameObject.name);
                return;
            }
        }

        if (other.tag == "Emeny")
        {
            BotController b = other.GetComponent<BotController>();

            if (b && !b.blockNames.Contains(gameObject.name))
            {
                b.blockNames.Add(gameObject.name);
            }
        }
    }

    private void exitBlock(Collider2D other)
    {
        if (other.tag == "Player")
        {
            onBlockActivation(false, gameObject.name);
            return;
        }

        if (other.tag == "Junk")
        {
            JunkController j = other.GetComponent<JunkController>();

            // Junk whose Rigidbody2D is not being simulated keeps this block in its list after
            // leaving.
            if (j && j.body.simulated == true)
            {
                j.blockNames.Remove(gameObject.name);
                return;
            }
        }

        if (other.tag == "Emeny")
        {
            BotController b = other.GetComponent<BotController>();

            // Likewise, a disabled bot keeps this block in its list.
            if (b && b.enabled)
            {
                b.blockNames.Remove(gameObject.name);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        enterBlock(other);
    }

    /// <summary>
    /// preventExit only blocks exits seen by this object's own trigger; exits from
    /// blockActivationTrigger still reach exitBlock through the Awake subscription.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (!preventExit)
        {
            exitBlock(other);
        }
    }
}
