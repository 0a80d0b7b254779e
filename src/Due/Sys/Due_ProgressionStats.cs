/*
 * Derives progress figures from Processed, Total, StartTime and ProcessedOffset, and recomputes
 * each one on every read against the current clock. ProcessedOffset counts work done before
 * StartTime, so rates and time estimates use only the work done since then, while CompletionPerc
 * counts all of it. The estimates return TimeSpan.MaxValue when no progress is made past the
 * offset or when the arithmetic throws.
 */
using System;
using System.Runtime.InteropServices;
using Due.Utils;
using log4net;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_ProgressionStats : Due_ProgressionState {
        public DateTime StartTime { get; set; }
        public double ProcessedOffset { get; set; }
        public double ProcessedMinusOffset { get { return Processed - ProcessedOffset; } }
        public TimeSpan ElapsedTime { get { return DateTime.Now - StartTime; } }
        /// <summary>
        /// Processed 30 with Total 120 gives 25. A zero Total gives 0 instead of NaN or infinity.
        /// </summary>
        public double CompletionPerc { get { if (Total == 0) { return 0; } return Processed / Total * 100; } }
        public double CompletionOffsetPerc { get { if (Total == 0) { return 0; } return ProcessedMinusOffset / Total * 100; } }

        public double ProcessedBySecond {
            get {
                if (ElapsedTime.TotalSeconds == 0) { return 0; }
                return ProcessedMinusOffset / ElapsedTime.TotalSeconds;
            }
        }

        public double ProcessedByMinute { get { return ProcessedBySecond * 60; } }
        public double ProcessedByHour { get { return ProcessedBySecond * 3600; } }

        public TimeSpan ExpectedTotalTime {
            get {
                try {
                    // Progress that IsSimilar treats as zero counts as none, which avoids dividing
                    // by zero and returns an unbounded estimate.
                    if (ProcessedMinusOffset.IsSimilar(0)) { return TimeSpan.MaxValue; }
                    // Scales the time per unit by the work of this run, Total minus the offset, so
                    // the rate comes only from work done in this run.
                    return TimeSpan.FromSeconds((ElapsedTime.TotalSeconds / ProcessedMinusOffset) * (Total - ProcessedOffset));
                }  catch (Exception ex) {
                    _log.Error("ExpectedTotalTime", ex);
                    return TimeSpan.MaxValue;
                }
            }
        }

        public TimeSpan ExpectedRemainingTime {
            get {
                try {
                    // With 60 s elapsed, Processed 30, ProcessedOffset 10 and Total 110, the total
                    // is 60 / 20 * 100 = 300 s, leaving 240 s.
                    return ExpectedTotalTime - ElapsedTime;
                } catch (Exception ex) {
                    _log.Error("ExpectedRemainingTime", ex);
                    return TimeSpan.MaxValue;
                }
            }
        }

        public string Message { get; set; }

        private static ILog _log = LogManager.GetLogger(typeof(Due_ProgressionStats));
    }
}
