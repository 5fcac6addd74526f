// Stand-in for the Satmon display runtime's sample and history types (GALNONIX.Satmon.CoreLib:
// Sample, TimePeriod, ParamHistoryBlock, HistoryResponse, ParamUpdateEventArgs,
// UpdateEventHandler, HistoryUpdateEventHandler). That runtime is outside code and on no
// registry. Members are the ones the editor's plot preview and the GRDPage stand-in use.
using System;
using System.Collections.Generic;

namespace GALNONIX.Satmon.CoreLib
{
    /// <summary>
    /// Raised when a parameter gets a new sample.
    /// </summary>
    public delegate void UpdateEventHandler(object sender, ParamUpdateEventArgs e);

    /// <summary>
    /// Raised when a parameter's history changes (never raised by the editor).
    /// </summary>
    public delegate void HistoryUpdateEventHandler(object sender, EventArgs e);

    /// <summary>
    /// One timestamped value of a parameter.
    /// </summary>
    public class Sample
    {
        private readonly DateTime mTime;
        private readonly double mValue;

        public Sample(DateTime time, double value)
        {
            mTime = time;
            mValue = value;
        }

        public DateTime Time
        {
            get { return mTime; }
        }

        public double Value
        {
            get { return mValue; }
        }
    }

    /// <summary>
    /// A span of time from StartTime to EndTime.
    /// </summary>
    public class TimePeriod
    {
        private readonly DateTime mStartTime;
        private readonly DateTime mEndTime;

        public TimePeriod(DateTime startTime, DateTime endTime)
        {
            mStartTime = startTime;
            mEndTime = endTime;
        }

        public DateTime StartTime
        {
            get { return mStartTime; }
        }

        public DateTime EndTime
        {
            get { return mEndTime; }
        }

        public TimeSpan Duration
        {
            get { return mEndTime - mStartTime; }
        }
    }

    /// <summary>
    /// The samples of one parameter over a period, in the order added.
    /// </summary>
    public class ParamHistoryBlock
    {
        private readonly List<Sample> mSamples = new List<Sample>();

        public ParamHistoryBlock(TimePeriod period)
        {
        }

        public int Count
        {
            get { return mSamples.Count; }
        }

        public Sample this[int index]
        {
            get { return mSamples[index]; }
        }

        public void AddSamples(List<Sample> samples)
        {
            mSamples.AddRange(samples);
        }
    }

    /// <summary>
    /// The answer to a history request: its blocks of samples. The editor passes 0 for the three
    /// integers; their meaning is not known from the callers, so the stand-in keeps only what it
    /// reads.
    /// </summary>
    public class HistoryResponse
    {
        private readonly ParamHistoryBlock[] mBlocks;

        public HistoryResponse(int requestId, TimePeriod period, ParamHistoryBlock[] blocks, int value1, int value2, TimeSpan span)
        {
            mBlocks = blocks;
        }

        public ParamHistoryBlock[] Blocks
        {
            get { return mBlocks; }
        }
    }

    /// <summary>
    /// Carries the new sample of an update.
    /// </summary>
    public class ParamUpdateEventArgs : EventArgs
    {
        private readonly Sample mSample;

        public ParamUpdateEventArgs(Sample sample)
        {
            mSample = sample;
        }

        public Sample Sample
        {
            get { return mSample; }
        }
    }
}
