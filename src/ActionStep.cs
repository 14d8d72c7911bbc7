/*
 * Holds one timed callback for ActionSequencer: the delegate, when it fires, the argument passed
 * to it, and whether it has already run.
 */
using System;

public class ActionStep
{

    public Action<object> action;
    public float time;
    public object executingScript;
    public object argument;
    public bool done;

    public ActionStep(Action<object> action, float time, object executingScript, object argument = null)
    {
        this.action = action;
        this.time = time;
        this.executingScript = executingScript;
        this.argument = argument;
    }

}
