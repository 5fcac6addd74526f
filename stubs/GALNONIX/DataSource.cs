// Stand-in for the Satmon display runtime's data-source contracts (GALNONIX.Satmon.CoreLib:
// IDataSource, IParameter, IProject, Project, ISatmonKernel). That runtime is outside code and on
// no registry. The editor's PlotPreviewDatasource and GeneratedParameter implement IDataSource and
// IParameter, whose members here are the ones the GRDPage stand-in calls; ISatmonKernel, IProject
// and Project are here because PlotPreviewDatasource names them.
using System;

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
    }

    /// <summary>
    /// A named parameter with its history and update events.
    /// </summary>
    public interface IParameter
    {
        void AddUpdateEventHandler(UpdateEventHandler handler);

        void RemoveUpdateEventHandler(UpdateEventHandler handler);

        HistoryResponse GetHistory(TimePeriod period);

        string Name { get; }
    }
}
