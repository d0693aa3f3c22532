/*
 * Records named laps: each lap runs from the end of the previous lap, or from construction, up to
 * the current time. Markers add lines that have a name only. A shared lock guards the entry list
 * and FinishTime. ToString lists every entry and ends with the total time from construction to the
 * last lap.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MeldaZa.CoreAssets.Infrastructure.Helpers
{
    public sealed class Benchmark
    {
        /// <summary>
        /// The colons and dot are escaped as TimeSpan format literals. hh shows only the hours
        /// component, so whole days are not shown.
        /// </summary>
        private const string TimeFormat = "hh\\:mm\\:ss\\.fff";

        public Benchmark()
            : this("Benchmark") { }

        public Benchmark(string name)
        {
            Name = name;
            StartUpTime = DateTime.Now;
            // Makes the first lap measure from construction and keeps Duration at zero until a lap
            // is recorded.
            FinishTime = StartUpTime;
        }

        private readonly object _lock = new object();

        private readonly List<TimingEntry> _items = new List<TimingEntry>();

        private sealed class TimingEntry
        {
            public DateTime? BenchmarkStart { get; set; }
            public DateTime? Start { get; set; }
            public DateTime? End { get; set; }
            public string Name { get; set; }

            private TimeSpan? Duration
            {
                get
                {
                    // This is null for markers, because they have no Start or End.
                    return End - Start;
                }
            }
            public override string ToString()
            {
                if (!Duration.HasValue)
                    return Name;

                // Shows the elapsed time since the benchmark started, then the lap length. A lap
                // that ends 2.5 s after start and lasts 0.5 s prints "00:00:02.500 [00:00:00.500]
                // - name".
                return string.Format("{0} [{1}] - {2}", (End - BenchmarkStart)?.ToString(TimeFormat), Duration?.ToString(TimeFormat), Name);
            }
        }

        public string Name { get; set; }
        public DateTime StartUpTime { get; }
        public DateTime FinishTime { get; private set; }
        public TimeSpan Duration => FinishTime - StartUpTime;

        public void RecordLap(string name)
        {
            // Reading FinishTime, adding the entry and moving FinishTime happen together, so
            // concurrent laps cannot share a start time.
            lock (_lock)
            {
                var finish2 = DateTime.Now;
                _items.Add(new TimingEntry { Name = name, Start = FinishTime, End = finish2, BenchmarkStart = StartUpTime });
                FinishTime = finish2;
            }
        }

        public void AddMarker(string narrative)
        {
            lock (_lock)
            {
                _items.Add(new TimingEntry { Name = narrative });
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("Benchmark: {0}", Name));

            lock (_lock)
            {
                _items.ForEach(i => sb.AppendLine(i.ToString()));
            }

            sb.AppendLine(string.Format("Total duration: {0}", Duration.ToString(TimeFormat)));
            return sb.ToString();
        }
    }
}
