/*
 * Pairs a document window with a view model that holds the summary it shows and a trace interval
 * for that summary. SetTraceIntervalAsync stores the value and completes at once, and nothing here
 * passes it on.
 */
using System;
using System.Threading.Tasks;
using ModalWindows;
using Seldevel.Model;

namespace App.Summaries
{
    public class SummaryWindowController : DocumentWindowController
    {
        public SummaryWindowController(ISummary summary)
        {
            ViewModel = new SummaryViewModel(summary);
        }

        public SummaryViewModel ViewModel { get; }
    }

    public class SummaryViewModel
    {
        public SummaryViewModel(ISummary summary)
        {
            Summary = summary;
        }

        public ISummary Summary { get; }

        /// <summary>
        /// Zero until SetTraceIntervalAsync is called; it is not taken from
        /// AppSettings.DefaultTraceInterval.
        /// </summary>
        public TimeSpan TraceInterval { get; private set; }

        /// <summary>
        /// Keeps the trace interval for this summary.
        /// </summary>
        public Task SetTraceIntervalAsync(TimeSpan traceInterval)
        {
            TraceInterval = traceInterval;
            return Task.CompletedTask;
        }
    }
}
