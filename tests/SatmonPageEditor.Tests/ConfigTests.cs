/*
 * Tests the editor's settings file. Load on a missing file must give defaults that the main window
 * and the page tree can use. Save then Load must keep each changed setting. A file naming only
 * some settings must keep the defaults for the rest. Each test works in its own temporary folder.
 */
using System;
using System.IO;
using SatmonPageEditor;
using SatmonPageEditor.PageType;
using Xunit;

namespace SatmonPageEditor.Tests
{
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh, unique folder,
        /// which Dispose deletes with all its contents.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "ConfigTests-" + Guid.NewGuid().ToString("N"));

        public ConfigTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void FirstRunWithoutFileGivesUsableDefaults()
        {
            // No file exists at this path; Load has to fall back to defaults instead of failing.
            Config config = Config.Load(Path.Combine(mDir, "SatmonPageEditor.config.xml"));

            // MainWindow's constructor throws on an undefined insert mode and compares these
            // strings with string.Empty; the page tree uses the pattern as a search pattern.
            Assert.True(Enum.IsDefined(typeof(InsertParamMode), config.DefaultInsertMode));
            Assert.Equal(string.Empty, config.DatabaseFilename);
            Assert.Equal(string.Empty, config.PageRoot);
            Assert.False(string.IsNullOrEmpty(config.DoNotIncludeInPageTreeFileName));
            Assert.True(config.PlotWidth > 0 && config.PlotHeight > 0);
            // New pages are saved with these types and must open again as the same kind.
            Assert.Equal(PageType.PageType.Alphanumeric, PageTypes.Instance.GetPageType(config.ANDPageType));
            Assert.Equal(PageType.PageType.Lineplot, PageTypes.Instance.GetPageType(config.PlotPageType));
        }

        [Fact]
        public void SavedSettingsLoadBack()
        {
            string file = Path.Combine(mDir, "SatmonPageEditor.config.xml");
            // Every value set below differs from a fresh Config, so any setting that is not
            // written or not read back fails the test.
            Config config = new Config();
            config.DefaultInsertMode = InsertParamMode.ParameterNameStateIndicator;
            config.DatabaseFilename = @"db\mission.lis";
            config.SaveRelativeDatabaseFilename = true;
            config.PageRoot = @"C:\pages";
            config.DatabasePassword = "secret";
            config.ANDPageCols = 132;
            config.ANDFontSize = 10.5;
            config.ANDTextColor = "#FF8000";
            config.Save(file);

            Config loaded = Config.Load(file);

            Assert.Equal(InsertParamMode.ParameterNameStateIndicator, loaded.DefaultInsertMode);
            Assert.Equal(@"db\mission.lis", loaded.DatabaseFilename);
            Assert.True(loaded.SaveRelativeDatabaseFilename);
            Assert.Equal(@"C:\pages", loaded.PageRoot);
            Assert.Equal("secret", loaded.DatabasePassword);
            Assert.Equal(132, loaded.ANDPageCols);
            Assert.Equal(10.5, loaded.ANDFontSize);
            Assert.Equal("#FF8000", loaded.ANDTextColor);
        }

        [Fact]
        public void SettingsMissingFromFileKeepDefaults()
        {
            string file = Path.Combine(mDir, "SatmonPageEditor.config.xml");
            // Only PageRoot is given; the missing elements must keep the constructor's values,
            // which the test checks against a new Config.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Config><PageRoot>pages</PageRoot></Config>");

            Config loaded = Config.Load(file);

            Assert.Equal("pages", loaded.PageRoot);
            Assert.Equal(new Config().ANDPageType, loaded.ANDPageType);
            Assert.Equal(string.Empty, loaded.DatabaseFilename);
        }
    }
}
