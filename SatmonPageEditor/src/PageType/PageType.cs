/*
 * Kinds of page, which IProject.GetPageType returns for a path.
 */
namespace SatmonPageEditor.PageType {
    public enum PageType {
        Alphanumeric,
        Procedure,
        Lineplot,
        Synoptic,
        Orbit,
        PageTree,
        Other,
        None
    }
}
