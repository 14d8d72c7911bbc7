using System.Collections.Generic;
using UnityEngine;

namespace BrariZo
{
  /// <summary>
  /// Real-time timer in milliseconds. It ticks `repeat` times, one interval of `time` apart, calling
  /// tick at each interval, then calls action after the last tick. Callbacks always run on the main
  /// thread, from a hidden dispatcher's Update driven by unscaled time, so they still fire while
  /// Time.timeScale is 0.
  /// </summary>
  public class Timer
  {
    public delegate void TimerEvent();

    static readonly List<Timer> runningTimers = new List<Timer>();
    static TimerDispatcher dispatcher;

    float time;
    TimerEvent action;
    TimerEvent tick;
    int repeat;
    // destroyOnComplete: a one-shot timer that destroys itself after action, so it cannot be started again.
    bool destroyOnComplete;
    bool destroyed;
    double elapsed;
    int ticks;
    int startFrame;

    public bool isRunning { get; private set; }

    public Timer(float time, TimerEvent action = null, int repeat = 1, TimerEvent tick = null, bool destroyOnComplete = false)
    {
      this.time = time;
      this.action = action;
      this.repeat = repeat;
      this.tick = tick;
      this.destroyOnComplete = destroyOnComplete;
    }

    /// <summary>
    /// Starts the timer, or resumes it after stop(false). A finished timer starts over. Every callback
    /// runs on the main thread, so runOnMainThread is accepted for the callers and always holds.
    /// </summary>
    public void start(bool runOnMainThread = false)
    {
      if (destroyed || isRunning) {
        return;
      }
      if (ticks >= repeat) {
        rewind();
      }
      if (dispatcher == null) {
        GameObject dispatcherObject = new GameObject("BrariZo Timers");
        Object.DontDestroyOnLoad(dispatcherObject);
        dispatcher = dispatcherObject.AddComponent<TimerDispatcher>();
      }
      isRunning = true;
      startFrame = Time.frameCount;
      runningTimers.Add(this);
    }

    /// <summary>
    /// stop(true) also rewinds the timer, so the next start() runs the whole time again;
    /// stop(false) only pauses it, and the next start() carries on where it stopped.
    /// </summary>
    public void stop(bool reset)
    {
      isRunning = false;
      runningTimers.Remove(this);
      if (reset) {
        rewind();
      }
    }

    public void destroy()
    {
      stop(true);
      destroyed = true;
      action = null;
      tick = null;
    }

    void rewind()
    {
      elapsed = 0;
      ticks = 0;
    }

    void advance(double milliseconds)
    {
      // The frame that started the timer does not count towards it.
      if (startFrame == Time.frameCount) {
        return;
      }
      elapsed += milliseconds;
      // A small tolerance keeps frame-sized steps from missing an exact interval.
      while (isRunning && ticks < repeat && elapsed + 0.001 >= (double)time * (ticks + 1)) {
        ticks++;
        if (tick != null) {
          tick();
        }
      }
      if (isRunning && ticks >= repeat) {
        stop(false);
        TimerEvent completed = action;
        if (destroyOnComplete) {
          destroy();
        }
        if (completed != null) {
          completed();
        }
      }
    }

    class TimerDispatcher : MonoBehaviour
    {
      void Update()
      {
        double milliseconds = Time.unscaledDeltaTime * 1000.0;
        foreach (Timer timer in runningTimers.ToArray()) {
          if (timer.isRunning) {
            timer.advance(milliseconds);
          }
        }
      }

      void OnDestroy()
      {
        runningTimers.Clear();
      }
    }
  }
}
