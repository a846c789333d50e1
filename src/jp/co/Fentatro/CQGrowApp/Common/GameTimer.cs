/*
 * Measures elapsed wall-clock seconds from a start time, and can freeze the count while suspended
 * and continue it later. Being serializable lets the start time be saved with play data.
 */
using System;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    [Serializable]
    public class GameTimer
    {
        private bool isSuspend;

        private double tmpTotalSeconds;

        public DateTime time { get; set; }

        public GameTimer()
        {
            ResetTimer();
        }

        public void ResetTimer()
        {
            time = DateTime.Now;
            isSuspend = false;
            tmpTotalSeconds = 0;
        }

        public void Suspend()
        {
            // Captures the elapsed time before flagging, so GetTotalSeconds returns this frozen
            // value while suspended.
            tmpTotalSeconds = GetTotalSeconds();
            isSuspend = true;
        }

        public bool IsSuspend()
        {
            return isSuspend;
        }

        public void Resume()
        {
            if(isSuspend)
            {
                isSuspend = false;
                time = DateTime.Now;
                // Shifts the start back by the frozen seconds so counting continues. For example,
                // if it was suspended at 30 s, the start becomes now minus 30 s.
                time = time.AddSeconds(-tmpTotalSeconds);
                tmpTotalSeconds = 0;
            }
        }

        public double GetTotalSeconds()
        {
            if(isSuspend)
            {
                return tmpTotalSeconds;
            }

            var sub = DateTime.Now - time;
            return sub.TotalSeconds;
        }

    }
}
