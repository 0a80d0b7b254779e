/*
 * Repeats a probe at a fixed interval, between Start and Stop. A System.Timers.Timer, which raises
 * Elapsed repeatedly by default, calls Execute with the parameters given at construction. Ticks
 * that fall during a run are dropped by the base class's IsWorking check.
 */
using System;
using System.Timers;
using log4net;
using System.Collections;
using Due.Events;
using Due.Data;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Due_TimerBaseProbe : Due_BaseProbe, Due_IStartable, Due_IStoppable
    {
        protected Timer Timer { get; private set; }
        protected Hashtable Parameters { get; private set; }

        public Due_TimerBaseProbe(string id, Hashtable parameters, TimeSpan interval) 
            : base(id)
        {
            // The interval must be positive, since Timer rejects zero or negative milliseconds
            // with ArgumentException.
            this.Timer = new Timer(interval.TotalMilliseconds);
            this.Timer.Elapsed += this.OnTimer;
            this.Parameters = parameters;
        }

        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            this.Execute(this.Parameters);
        }

        #region Startable

        public void Start()
        {
            this.Timer.Start();
        }

        #endregion

        #region Stoppable

        public void Stop()
        {
            this.Timer.Stop();
        }

        #endregion
    }
}
