// Stand-in for the Satmon display runtime's edition switch (GALNONIX.Satmon.CoreLib.CoreLib).
// That runtime is outside code and on no registry. The editor only reads IsDaltevanBuild
// (Views/Alphanumeric/DragCanvas.cs), to pick the "!units" suffix of another edition over the
// plain "!unit". The stand-in answers as the plain edition.
namespace GALNONIX.Satmon.CoreLib
{
    /// <summary>
    /// Build/edition information of the runtime.
    /// </summary>
    public static class CoreLib
    {
        /// <summary>
        /// True only in the Daltevan edition of the runtime; this stand-in is not that edition.
        /// </summary>
        public static bool IsDaltevanBuild
        {
            get { return false; }
        }
    }
}
