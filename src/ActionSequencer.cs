/*
 * Runs a list of callbacks on a timeline. While isActive, UpdateTime advances the timer by the
 * frame delta and fires each pending step whose time has been passed, once per run. duration
 * tracks the latest step time so Progress can report a 0–1 fraction. EndSequence stops the run,
 * rewinds the timer and re-arms every step so the same list can play again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DigitalRuby.Tween;
using UnityEngine.UI;

public class ActionSequencer
{

    public bool isActive;
    /// <summary>
    /// Largest step time added through the constructor or AddStep; Progress divides by it.
    /// </summary>
    float duration;
    float timer;
    /// <summary>
    /// Ownership stays with callers: steps are added by reference, so RefreshSteps and UpdateTime
    /// change the callers' ActionStep objects.
    /// </summary>
    List<ActionStep> steps = new List<ActionStep>(); //Contains the actions we need to perform

    public ActionSequencer(List<ActionStep> startingSteps = null)
    {
        if (startingSteps != null)
        {
            for (int a = 0; a < startingSteps.Count; a++)
            {
                steps.Add(startingSteps[a]);
                if (startingSteps[a].time > duration)
                {
                    duration = startingSteps[a].time;
                }
            }
        }
    }

    public void ResetTimer()
    {
        timer = 0;
    }

    public void AddStep(ActionStep step)
    {
        steps.Add(step);
        if (step.time > duration)
        {
            duration = step.time;
        }
    }

    public void ClearSteps()
    {
        steps.Clear();
    }

    public void RefreshSteps()
    {
        for (int a = 0; a < steps.Count; a++)
        {
            steps[a].done = false;
        }
    }

    public void UpdateTime(float deltaTime)
    {
        if (isActive == true)
        {
            timer += deltaTime;
            for (int a = 0; a < steps.Count; a++)
            {
                // checking for steps that need to be executed at a specified time, and then calling them
                if (steps[a].done == false && timer > steps[a].time && steps[a].executingScript != null)
                {
                    steps[a].done = true;
                    steps[a].action(steps[a].argument);
                }
            }
        }
    }

    /// <summary>
    /// Its object parameter gives it the Action&lt;object&gt; shape, so it can itself be added as a
    /// step.
    /// </summary>
    public void EndSequence(object obj = null)
    {
        isActive = false;
        ResetTimer();
        RefreshSteps();
    }

    /// <summary>
    /// Uses the first step whose delegate equals stepAction and returns how far the timer has moved
    /// past that step's time, as a fraction of the denominator. For example, a step at 2, timer 2.5
    /// and denominator 2 give 0.25. Before the step time the value is negative and clamps to 0. An
    /// unmatched action also returns 0.
    /// </summary>
    public float StepProgress(Action<object> stepAction, float progressDenominator)
    {
        if (progressDenominator <= 0)
        {
            Debug.LogWarning("StepProgress called with <= 0 denominator");
            return 0;
        }
        for (int i = 0; i < steps.Count; i++)
        {
            if (stepAction == steps[i].action)
            {
                return Mathf.Clamp01((timer - steps[i].time) / progressDenominator);
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when no step has a positive time. Otherwise, for example, timer 3 and duration 4
    /// give 0.75, and anything past the end clamps to 1.
    /// </summary>
    public float Progress()
    {
        if (duration == 0)
            return 0;
        return Mathf.Clamp01(timer / duration);
    }
}
