/*
 * Declares attributes that describe state machine classes and methods. State names a class, Enter
 * and Exit mark methods with a priority that defaults to 0, and One and Loop, both repeatable on
 * one method, carry timing data. Both timing kinds keep their data in Timing fields: reset time,
 * current time, start time, loop flag, priority, name, arguments and the target and method they
 * belong to.
 */
using System;
using System.Reflection;

namespace ZalmeNo.FSM
{
    /// <summary>
    /// Class-level marker giving a state its name; IncludeInheritedPrivate is kept exactly as
    /// passed and defaults to false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class State : Attribute
    {
        public string Name { get; protected set; }
        public bool IncludeInheritedPrivate { get; set; }

        public State(string name, bool includeInheritedPrivate = false )
        {
            this.Name = name;
            this.IncludeInheritedPrivate = includeInheritedPrivate;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class Enter : Attribute
    {
        public int Priority { get; protected set; }

        public Enter()
        {
            Priority = 0;
        }

        public Enter(int priority)
        {
            this.Priority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class Exit : Attribute
    {
        public int Priority { get; protected set; }

        public Exit()
        {
            Priority = 0;
        }

        public Exit(int priority)
        {
            this.Priority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class One : Timing
    {
        public One(float time) :
            this(time, null)
        { }

        public One(float time, string name) :
            this(time, name, 0)
        { }

        /// <summary>
        /// One passes its time as both reset and current time with looping off, so One(1.5) yields
        /// ResetTime, CurrentTime and StartTime all 1.5.
        /// </summary>
        public One(float time, string name, int priority) :
            base(time, time, false)
        {
            this.Name = name;
            this.Priority = priority;
        }

    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class Loop : Timing
    {
        public Loop(float time) :
            this(time, 0)
        { }

        public Loop(float time, float startTime) :
            this(time, startTime, null, 0)
        { }

        public Loop(float time, float startTime, string name) :
            this(time, startTime, name, 0)
        { }

        /// <summary>
        /// Loop keeps the period and the first countdown apart: Loop(2, 0.5) gives ResetTime 2 with
        /// CurrentTime and StartTime 0.5. The shorter overloads default startTime to 0, name to
        /// null and priority to 0.
        /// </summary>
        public Loop(float time, float startTime, string name, int priority) :
            base(time, startTime, true)
        {
            this.Name = name;
            this.Priority = priority;
        }

    }

    /// <summary>
    /// Time is another name for ResetTime, and StartTime keeps the CurrentTime that was set when
    /// the attribute was built.
    /// </summary>
    public class Timing : Attribute
    {
        public float CurrentTime { get; protected set; }
        public float ResetTime { get; protected set; }
        public float StartTime { get; protected set; }
        public float Time { get { return this.ResetTime; } }

        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public object[] Args = { };

        public bool Loop { get; protected set; }
        public bool Enable { get; protected set; }

        public int Priority = 0;

        public object Target { get; set; }
        public MethodInfo Method { get; set; }
        public string Name { get; set; }

        public Timing(float resetTime, float currentTime, bool loop)
        {
            this.ResetTime = resetTime;
            this.CurrentTime = currentTime;
            this.StartTime = currentTime;
            this.Loop = loop;
        }
    }
}
