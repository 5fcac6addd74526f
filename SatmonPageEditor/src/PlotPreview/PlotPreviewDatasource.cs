using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GALNONIX.Satmon.CoreLib;
using System.Windows.Forms;

namespace SatmonPageEditor.PlotPreview
{
	/// <summary>
	/// PlotPreviewDatasource
	/// </summary>
	class PlotPreviewDatasource : IDataSource
	{
		/// <summary>
		/// mDicParameters
		/// </summary>
        readonly Dictionary<string, IParameter> mDicParameters = new Dictionary<string, IParameter>();

		/// <summary>
		/// mParameterCount
		/// </summary>
		private int mParameterCount = 0;

		/// <summary>
		/// mProject
		/// </summary>
		private GALNONIX.Satmon.CoreLib.Project mProject = new GALNONIX.Satmon.CoreLib.Project();

		/// <summary>
		/// CurrentTime
		/// </summary>
		/// <value>The current time.</value>
		public DateTime CurrentTime
		{
			// Always the current wall-clock time in UTC; the preview has no simulated clock.
			get { return DateTime.UtcNow; }
		}

		/// <summary>
		/// Gets the parameter.
		/// </summary>
		/// <returns>The parameter.</returns>
		/// <param name="name">Name.</param>
		public IParameter GetParameter(string name)
		{
			// A repeated name returns the cached object, with its running timer, instead of
			// creating a new one.
			IParameter p;
			if (mDicParameters.TryGetValue(name, out p))
			{
				return p;
			}

			// The ID is the count of parameters created so far, so the first name gets 0 and the
			// second gets 1. GetValue uses it to shift each curve's phase.
			p = new GeneratedParameter(name, this, mParameterCount);
			mDicParameters.Add(name, p);

			mParameterCount++;
			return p;
		}
		/// <summary>
		/// Gets the parameters.
		/// </summary>
		/// <returns>The parameters.</returns>
		public IParameter[] GetParameters()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Inits from xml.
		/// </summary>
		/// <param name="srcURI">Source uri.</param>
		/// <param name="elem">Element.</param>
		public void InitFromXML(Uri srcURI, XmlElement elem)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Gets the project.
		/// </summary>
		/// <value>The project.</value>
		public IProject Project
		{
			get { return mProject; }
		}

		/// <summary>
		/// Resumes the registrations.
		/// </summary>
		public void ResumeRegistrations()
		{
		}

		/// <summary>
		/// Gets or sets the satmon kernel.
		/// </summary>
		/// <value>The satmon kernel.</value>
		public ISatmonKernel SatmonKernel
		{
			get
			{
				// Every get returns the same PlotPreview.SatmonKernel.Instance.
				return PlotPreview.SatmonKernel.Instance;
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		/// <summary>
		/// Gets the source URI.
		/// </summary>
		/// <value>The source URI.</value>
		public Uri SourceURI
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Suspends the registrations.
		/// </summary>
		public void SuspendRegistrations()
		{
		}

        public void UpdateParameters()
        {
        }
	}

	/// <summary>
	/// Synthetic parameter whose value is a sine of time. A Windows Forms timer delivers a new
	/// sample every second to handlers added through AddUpdateEventHandler. GetHistory computes
	/// past samples from the same formula. The first sample produced by either path is kept as the
	/// first received sample.
	/// </summary>
	class GeneratedParameter : IParameter
	{
		private IDataSource mDatasource;
		private int mID;
        /// <summary>
        /// The handlers that the timer invokes; they are registered through AddUpdateEventHandler,
        /// separately from the declared Update event.
        /// </summary>
        private UpdateEventHandler mDelegate;
		private HistoryUpdateEventHandler mHistoryDelegate;
		readonly Random mRandom = new Random();
        readonly string mName = string.Empty;
        readonly IList<string> mEmptyList = new List<string>();
        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the thread that runs the message loop. It is
        /// enabled in the constructor, so it ticks from creation onward, even while no handler is
        /// registered.
        /// </summary>
        readonly Timer mTimer = new Timer();
        private Sample mCurrentSample;

		public event EventHandler FirstHandlerAdded;

		public event EventHandler LastHandlerRemoved;

		public event HistoryUpdateEventHandler HistoryUpdate;

		public event UpdateEventHandler Update;

		public GeneratedParameter(string name, IDataSource datasource, int id)
		{
			mName = name;
			mDatasource = datasource;
			mID = id;

			mTimer.Interval = 1000;
			mTimer.Enabled = true;
			mTimer.Tick += mTimer_Tick;

		}

		/// <summary>
		/// Samples are produced only while at least one update handler is registered; otherwise the
		/// tick does nothing.
		/// </summary>
		private void mTimer_Tick(object sender, EventArgs e)
		{
			if (mDelegate != null)
			{
				long now = DateTime.UtcNow.Ticks;
				mCurrentSample = new Sample(new DateTime(now), GetValue(now));
				UpdateFirstReceivedSample(mCurrentSample);
                mDelegate(this, new ParamUpdateEventArgs(mCurrentSample));
			}
		}

		/// <summary>
		/// t is in ticks of 100 ns. Dividing by 3.6e9 ticks, which is 360 s, makes the sine
		/// argument grow by one radian every six minutes, so one full cycle takes about 37.7
		/// minutes. The result stays within 0 to 1, and each ID shifts the phase by pi/6, so ID 6
		/// runs exactly inverted against ID 0.
		/// </summary>
		private double GetValue(long t)
		{
            double value = 0.5 * (1 + Math.Sin(t / (3600.0 * 1000.0 * 1000.0) + Math.PI * mID / 6));
			return value;
		}

		public void AddHistoryUpdateEventHandler(HistoryUpdateEventHandler handler)
		{
            mHistoryDelegate += handler;
        }

		/// <summary>
		/// FirstHandlerAdded fires only when the count reaches one. Adding the same handler twice
		/// counts twice in the invocation list.
		/// </summary>
		public void AddUpdateEventHandler(UpdateEventHandler handler)
		{
            mDelegate += handler;
            if (ListenerCount == 1 && FirstHandlerAdded != null)
            {
                FirstHandlerAdded(this, EventArgs.Empty);
            }
        }

		public Sample CurrentSample
		{
            get { return mCurrentSample; }
		}

		public IDataSource DataSource
		{
            get { return mDatasource; }
        }

		public object GetAttribute(string name)
		{
			return null;
		}

		public IEnumerable<string> GetAttributeNames()
		{
            return mEmptyList;
		}
		#region HistoryUpdates

		public HistoryResponse GetHistory(TimePeriod period)
		{
            return GetHistory(period, 0);
		}

		/// <summary>
		/// Samples run from the period start up to the earlier of its end and now, so any future
		/// part of the period yields nothing. A period that starts after now yields an empty block.
		/// </summary>
		public HistoryResponse GetHistory(TimePeriod period, int id)
		{
            ParamHistoryBlock history = new ParamHistoryBlock(period);

            List<Sample> samples = new List<Sample>();
            long delta, prev;
            // Spreads about a thousand samples over the requested period; for a one-hour period
            // that is one sample every 3.6 s. The step is at least one tick, so a period under
            // 1000 ticks still ends the loop.
            delta = Math.Max(period.Duration.Ticks / 1000, 1);
            prev = DateTime.MinValue.Ticks;

            // Because delta is at least one, t grows on every pass.
            for (long t = period.StartTime.Ticks; t <= Math.Min(period.EndTime.Ticks, DateTime.UtcNow.Ticks); t += delta)
            {
                if (t != prev)
                {
                    samples.Add(new Sample(new DateTime(t), GetValue(t)));
                }
                prev = t;
            }

            history.AddSamples(samples);
            // The earliest history sample can become the first received sample if no live tick has
            // set one yet.
            if (history.Count > 0)
            {
                UpdateFirstReceivedSample(history[0]);
            }

            return new HistoryResponse(0, period, new ParamHistoryBlock[] { history }, 0, 0, period.Duration);
		}
		#endregion HistoryUpdates

		public int ListenerCount
		{
            // Counts entries in the invocation list, so a handler that was added twice counts
            // twice.
            get { return (mDelegate != null) ? mDelegate.GetInvocationList().Length : 0; }
        }

		public string Name
		{
			get { return mName; }
		}

		public void RemoveHistoryUpdateEventHandler(HistoryUpdateEventHandler handler)
		{
            mHistoryDelegate -= handler;
		}

		/// <summary>
		/// LastHandlerRemoved fires whenever the count is zero after a removal. That includes
		/// removing a handler that was never added when none remain.
		/// </summary>
		public void RemoveUpdateEventHandler(UpdateEventHandler handler)
		{
			mDelegate -= handler;
            if (ListenerCount == 0 && LastHandlerRemoved != null)
            {
                LastHandlerRemoved(this, EventArgs.Empty);
            }
        }

		public void SetAttribute(string name, object value)
		{
		}

		public object Value
		{
			get { return null; }
		}

		public event UpdateEventHandler RealtimeUpdate;

		#region unused variables
		/// <summary>
		/// Set once by UpdateFirstReceivedSample and never reset afterwards.
		/// </summary>
		private Sample mFirstReceivedSample;

		public event EventHandler FirstReceivedSampleSet;

		#endregion unused variables
		#region unused properties
		public Sample FirstReceivedSample
		{
			get { return mFirstReceivedSample; }
		}

		/// <summary>
		/// Returns false only for a null sample when nothing has been recorded yet. Otherwise it
		/// returns true, either because a sample is already recorded (which is kept) or because
		/// this one was just recorded.
		/// </summary>
		private bool UpdateFirstReceivedSample(Sample sample)
		{
			// already set
			if (mFirstReceivedSample != null)
				return true;

			// can't update at this time
			if (sample == null)
				return false;

			mFirstReceivedSample = sample;

			return true;
		}

		public Sample LatestRealtimeSample
		{
			get { return null; }
		}

		#endregion unused properties
	}
}
