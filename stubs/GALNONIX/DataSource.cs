// Stand-in for the Satmon display runtime's data-source contracts (GALNONIX.Satmon.CoreLib:
// IDataSource, IParameter, IProject, Project, ISatmonKernel). That runtime is outside code and on
// no registry. Members are the ones the editor's PlotPreviewDatasource and GeneratedParameter
// implement and the GRDPage stand-in calls.
using System;
using System.Collections.Generic;
using System.Xml;

namespace GALNONIX.Satmon.CoreLib
{
    /// <summary>
    /// The kernel (host serving live data and history). The editor uses no member of it.
    /// </summary>
    public interface ISatmonKernel
    {
    }

    /// <summary>
    /// A runtime project. The editor uses no member of it.
    /// </summary>
    public interface IProject
    {
    }

    /// <summary>
    /// Empty runtime project, as the preview data source creates it.
    /// </summary>
    public class Project : IProject
    {
    }

    /// <summary>
    /// Source of named parameters for a display page.
    /// </summary>
    public interface IDataSource
    {
        DateTime CurrentTime { get; }

        IParameter GetParameter(string name);

        IParameter[] GetParameters();

        void InitFromXML(Uri srcURI, XmlElement elem);

        IProject Project { get; }

        void ResumeRegistrations();

        ISatmonKernel SatmonKernel { get; set; }

        Uri SourceURI { get; }

        void SuspendRegistrations();

        void UpdateParameters();
    }

    /// <summary>
    /// A named parameter with its current sample, history and update events.
    /// </summary>
    public interface IParameter
    {
        event EventHandler FirstHandlerAdded;

        event EventHandler LastHandlerRemoved;

        event EventHandler FirstReceivedSampleSet;

        event HistoryUpdateEventHandler HistoryUpdate;

        event UpdateEventHandler Update;

        event UpdateEventHandler RealtimeUpdate;

        void AddHistoryUpdateEventHandler(HistoryUpdateEventHandler handler);

        void RemoveHistoryUpdateEventHandler(HistoryUpdateEventHandler handler);

        void AddUpdateEventHandler(UpdateEventHandler handler);

        void RemoveUpdateEventHandler(UpdateEventHandler handler);

        Sample CurrentSample { get; }

        Sample FirstReceivedSample { get; }

        Sample LatestRealtimeSample { get; }

        IDataSource DataSource { get; }

        object GetAttribute(string name);

        IEnumerable<string> GetAttributeNames();

        void SetAttribute(string name, object value);

        HistoryResponse GetHistory(TimePeriod period);

        HistoryResponse GetHistory(TimePeriod period, int id);

        int ListenerCount { get; }

        string Name { get; }

        object Value { get; }
    }
}
