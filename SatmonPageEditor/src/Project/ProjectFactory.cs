using System;
using System.IO;
using System.Net.Http;
using System.Reflection;

namespace SatmonPageEditor.Project
{
    /// <summary>
    /// Creates the project kind that fits a database and loads the database into it. The file
    /// extension picks the kind: .lis is EPS; .columbus, .msg, .ramses, .scos and .tdx name their
    /// kind; any other extension is Default.
    /// </summary>
    public class ProjectFactory
    {
        #region Singleton

        private static ProjectFactory mProjectFactory;

        /// <summary>
        /// Lazily created without locking, so it assumes single-threaded first use.
        /// </summary>
        public static ProjectFactory Instance
        {
            get
            {
                if (mProjectFactory == null)
                {
                    mProjectFactory = new ProjectFactory();
                }
                return mProjectFactory;
            }
        }

        #endregion

        private readonly HttpClient mHttpClient = new HttpClient();

        private ProjectFactory()
        {
        }

        /// <summary>
        /// Takes an absolute path, a path relative to the exe folder or an http(s) URL. An empty
        /// name (no database configured yet) gives a Default project without loading anything.
        /// </summary>
        public IProject CreateProject(string fileOrUrl)
        {
            if (string.IsNullOrEmpty(fileOrUrl))
            {
                return ProjectPluginLoader.Instance.CreateProject(GetProjectTypeName(string.Empty));
            }

            Uri uri;
            bool isUrl = Uri.TryCreate(fileOrUrl, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

            IProject project = ProjectPluginLoader.Instance.CreateProject(GetProjectTypeName(isUrl ? uri.AbsolutePath : fileOrUrl));

            using (Stream database = isUrl ? OpenUrl(uri) : File.OpenRead(GetFullPath(fileOrUrl)))
            {
                project.Database.Load(database, fileOrUrl);
            }

            return project;
        }

        private static string GetProjectTypeName(string path)
        {
            string kind;
            switch (Path.GetExtension(path).ToLower())
            {
                case ".lis": kind = "EPS"; break;
                case ".columbus": kind = "Columbus"; break;
                case ".msg": kind = "MSG"; break;
                case ".ramses": kind = "RAMSES"; break;
                case ".scos": kind = "Scos"; break;
                case ".tdx": kind = "TDX"; break;
                default: kind = "Default"; break;
            }

            return "SatmonPageEditor.Project." + kind + ".Project";
        }

        /// <summary>
        /// A relative path is taken from the exe folder, as Open Database stores it.
        /// </summary>
        private static string GetFullPath(string filename)
        {
            if (Path.IsPathRooted(filename))
            {
                return filename;
            }

            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), filename);
        }

        /// <summary>
        /// Fetches the whole database; a status other than success throws.
        /// </summary>
        private Stream OpenUrl(Uri uri)
        {
            using (HttpResponseMessage response = mHttpClient.Send(new HttpRequestMessage(HttpMethod.Get, uri)))
            {
                response.EnsureSuccessStatusCode();

                MemoryStream database = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(database);
                database.Position = 0;
                return database;
            }
        }
    }
}
