/*
 * A project gives access to its database, loads a page from a URI, and returns the page type for a
 * path.
 */
using SatmonPageEditor.Models;
using SatmonPageEditor.PageType;
using System;

namespace SatmonPageEditor.Project {
    public interface IProject {
        IDatabase Database {
            get;
        }
        PageBase LoadPage(Uri uri);
        PageType.PageType GetPageType(string path);
    }
}
