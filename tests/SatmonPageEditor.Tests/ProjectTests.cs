/*
 * Writes small databases of each supported kind next to the test assembly, into a temporary
 * folder, or behind a local HTTP listener. Each one is opened through ProjectFactory.CreateProject
 * and checked for its project type, parameter keys and lookups. The legacy page converters are
 * invoked by reflection on their static methods, and stylesheet processing must find a file
 * written beside the assembly. Dispose removes everything these tests create.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using SatmonPageEditor.Project;
using Xunit;
using ColumbusProject = SatmonPageEditor.Project.Columbus.Project;
using TDXProject = SatmonPageEditor.Project.TDX.Project;

namespace SatmonPageEditor.Tests
{
    /// <summary>
    /// Opening each database kind through ProjectFactory, and the legacy page conversions.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        /// <summary>
        /// Two telemetry points, a system block whose subsystem carries the first point's name in
        /// capitals, and a global variable. The expected keys are exactly GV1, TEMP01 and VOLT01,
        /// so the subsystem adds no key of its own and "Temp01" is stored upper-case.
        /// </summary>
        private const string Lis =
            "[TLM_POINT] TLM_MNEMONIC \"Temp01\" TLM_CONVERSION EU_FORMAT;\nfiller\nTLM_DESCRIPTION \"Battery temperature\"\n"
            + "TLM_TYPE ANALOG DATA_SIZE 16;\nTLM_UNITS \"degC\"\n"
            + "[SC_SYSTEM] NAME \"POWER\" DESCRIPTION \"Power\"\n[SYSTEM_VALUE]\n[SUBSYSTEM] NAME \"TEMP01\" TYPE TELEMETRY\n"
            // The record right after the subsystem block.
            + "[TLM_POINT] TLM_MNEMONIC \"VOLT01\" TLM_CONVERSION EU_FORMAT;\nALIAS_MNEMONIC \"V1\"\n"
            + "TLM_DESCRIPTION \"Bus voltage\"\nTLM_TYPE ANALOG DATA_SIZE 16;\nTLM_UNITS \"V\"\n"
            + "[GLOBAL_VAR] VAR_NAME \"GV1\" VAR_DESCRIPTION \"Global one\"\nPERIOD 10;\n";

        private readonly string mTemp = Path.Combine(Path.GetTempPath(), "satmon-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Directory of the assembly holding ProjectFactory; relative database names and plot14.xsl
        /// are looked up here, so tests write into it and Dispose cleans it.
        /// </summary>
        private static readonly string ExeDir = Path.GetDirectoryName(typeof(ProjectFactory).Assembly.Location);

        public ProjectTests()
        {
            Directory.CreateDirectory(mTemp);
        }

        public void Dispose()
        {
            Directory.Delete(mTemp, true);
            // File.Delete does not throw for an absent file, so this is harmless after tests that
            // never wrote the stylesheet.
            File.Delete(Path.Combine(ExeDir, "plot14.xsl"));
            if (Directory.Exists(Path.Combine(ExeDir, "testdb")))
                Directory.Delete(Path.Combine(ExeDir, "testdb"), true);
        }

        /// <summary>
        /// found._2 tells whether the mnemonic exists and found._1 is its definition; an unknown
        /// name still yields a definition carrying that name, with _2 false.
        /// </summary>
        private static void AssertLoaded(IProject project, string kind, string keys, string mnemonic, string description, string unit)
        {
            Assert.Equal("SatmonPageEditor.Project." + kind + ".Project", project.GetType().FullName);
            // The keys are compared as one comma-joined string, so their order is part of the
            // check.
            Assert.Equal(keys, string.Join(",", project.Database.ParamDefs.Keys));
            var found = project.Database.GetParamDef(mnemonic);
            Assert.True(found._2);
            Assert.Equal(description + "|" + unit, found._1.Description + "|" + found._1.Unit);
            var unknown = project.Database.GetParamDef("NOPE");
            Assert.False(unknown._2);
            Assert.Equal("NOPE", unknown._1.Mnemonic);
        }

        /// <summary>
        /// The extension picks the kind, whatever its case (.LIS opens as EPS). Lookups such as
        /// "t1" succeed against the upper-case key T1, so the lookup does not depend on case.
        /// </summary>
        [Theory]
        [InlineData("p.txt", "t1\tTemperature\tdegC\nT2\tPressure\tbar\n", "Default", "T1,T2", "t1", "Temperature", "degC")]
        [InlineData("p.columbus", "COL\t1\t2\tC1\tCabin temp\tdegC\t3\t0\tTrue\t8\tFalse\tfloat\n", "Columbus", "C1", "c1", "Cabin temp", "degC")]
        [InlineData("p.LIS", Lis, "EPS", "GV1,TEMP01,VOLT01", "volt01", "Bus voltage", "V")]
        [InlineData("p.msg", "M1\tShort\tLong text\tV\n", "MSG", "M1", "m1", "Short", "V")]
        [InlineData("p.ramses", "<Parameters><Parameter name='Rate' mnemonic='r1' description='Rate gyro' subsystem='AOCS' unit='deg/s'/></Parameters>",
            "RAMSES", "R1", "R1", "Rate gyro", "deg/s")]
        [InlineData("p.scos", "S1\tSun angle\tAOCS\tdeg\n", "Scos", "S1", "s1", "Sun angle", "deg")]
        [InlineData("p.tdx", "<ArrayOfParamDef><ParamDef><ID>1</ID><Mnemonic>X1</Mnemonic><Description>X axis</Description><Unit>m</Unit></ParamDef></ArrayOfParamDef>",
            "TDX", "X1", "x1", "X axis", "m")]
        public void DatabaseNamedRelativeToTheExeOpensAsItsKind(string fileName, string content, string kind, string keys, string mnemonic, string description, string unit)
        {
            Directory.CreateDirectory(Path.Combine(ExeDir, "testdb"));
            File.WriteAllText(Path.Combine(ExeDir, "testdb", fileName), content);

            // The relative path must resolve against ExeDir, not the process's current directory.
            AssertLoaded(ProjectFactory.Instance.CreateProject(Path.Combine("testdb", fileName)), kind, keys, mnemonic, description, unit);
        }

        [Theory]
        [InlineData("dup.lis", Lis + "[GLOBAL_VAR] VAR_NAME \"temp01\" VAR_DESCRIPTION \"again\"\nPERIOD 1;\n")]
        [InlineData("dup.scos", "S1\tSun angle\tAOCS\tdeg\ns1\tagain\tAOCS\tdeg\n")]
        public void RepeatedMnemonicFailsTheLoad(string fileName, string content)
        {
            string path = Path.Combine(mTemp, fileName);
            File.WriteAllText(path, content);

            Assert.Throws<ArgumentException>(() => ProjectFactory.Instance.CreateProject(path));
        }

        [Fact]
        public async Task DatabaseIsFetchedFromAnHttpUrl()
        {
            // Port 0 lets the OS choose a free port; the probe stops at once so that HttpListener
            // can claim the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string baseUrl = "http://127.0.0.1:" + port + "/";
            using HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // Serves exactly two requests, one for each CreateProject call below: the SCOS text
            // for its path and 404 for any other path.
            Task server = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    if (context.Request.Url.AbsolutePath == "/db/params.scos")
                    {
                        byte[] body = Encoding.UTF8.GetBytes("S1\tSun angle\tAOCS\tdeg\n");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });

            AssertLoaded(ProjectFactory.Instance.CreateProject(baseUrl + "db/params.scos"), "Scos", "S1", "s1", "Sun angle", "deg");
            // The 404 reaches the caller as HttpRequestException instead of an empty database.
            Assert.Throws<HttpRequestException>(() => ProjectFactory.Instance.CreateProject(baseUrl + "db/missing.lis"));
            // WaitAsync throws TimeoutException if the two requests have not both been served
            // within five seconds.
            await server.WaitAsync(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// EPS row: 3600 seconds becomes "000/01:00:00.000", Plot and Line become TimePlot and
        /// TimePlotLine, and cross becomes DiagonalCross. TDX AND row: PageID and Title join into
        /// the title, the style maps to Cyan, Alignment 6 to centre, and "0.00" to Float with
        /// precision 2. TDX GRD row: the title's prefix matches the old.xml path passed in, and hex
        /// moves from the line to the plot's yAxisFormat.
        /// </summary>
        [Theory]
        [InlineData("SatmonPageEditor.Project.EPS.GRDPageConverter", "Convert",
            "<Page type='HA.ORSF.GRDPage' title='T' width='400' height='300' timeDuration='3600'><Plot relheight='2' yMin='0' yMax='10'><Line mnemonic='A' pointSymbol='cross' legendText='a'/></Plot></Page>",
            "<Page type=\"HA.Satmon.GRDPage\" height=\"300\" width=\"400\" title=\"T\" timeDuration=\"000/01:00:00.000\"><TimePlot relHeight=\"2\" yMin=\"0\" yMax=\"10\">"
            + "<TimePlotLine mnemonic=\"A\" pointSymbol=\"DiagonalCross\" legendText=\"a\" /></TimePlot></Page>")]
        [InlineData("SatmonPageEditor.Project.TDX.Project", "ConvertANDPage",
            "<PageDef PageID='P1' Title='Power' Height='24' Width='80'><FixedAlpha row='1' col='2' text='Volt' StyleID='NormalFA'/>"
            + "<OutputAlpha row='1' col='10' Param='V1' Length='8' Alignment='6' FormatStr='0.00' showTail='1'/></PageDef>",
            "<Page title=\"P1 - Power\" type=\"HA.Satmon.ANDPage\" rows=\"24\" cols=\"80\"><FixedAlpha row=\"1\" col=\"2\" text=\"Volt\" foreColor=\"Cyan\" />"
            + "<OutputAlpha row=\"1\" col=\"10\" param=\"V1\" showTail=\"True\" len=\"8\" align=\"centre\" format=\"Float\" precision=\"2\" /></Page>")]
        [InlineData("SatmonPageEditor.Project.TDX.Project", "ConvertGRDPage",
            "<Page type='HA.Satmon.S2K.S2K_Client.GRDPage' title='Temps' height='300' width='400' timeDuration='000/00:10:00.000'>"
            + "<Lineplot yMin='0' yMax='5'><PlotLine mnemonic='T1' pointSymbol='Circle' lineColour='Red' stringFormat='hex'/></Lineplot></Page>",
            "<Page title=\"old - Temps\" type=\"HA.Satmon.GRDPage\" height=\"300\" width=\"400\" timeDuration=\"000/00:10:00.000\">"
            + "<TimePlot yMin=\"0\" yMax=\"5\" yAxisFormat=\"Hex\"><TimePlotLine mnemonic=\"T1\" pointSymbol=\"Circle\" lineColour=\"Red\" /></TimePlot></Page>")]
        public void LegacyPageIsConvertedToTheSatmon2Format(string typeName, string method, string source, string expected)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(source);
            // Both Public and NonPublic are asked for so that non-public converters are found;
            // Static is needed because Invoke gets a null target.
            MethodInfo convert = typeof(ProjectFactory).Assembly.GetType(typeName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // One-parameter converters get only the document; two-parameter ones also get a source
            // path.
            object[] args = convert.GetParameters().Length == 1 ? new object[] { doc } : new object[] { doc, Path.Combine(mTemp, "old.xml") };

            Assert.Equal(expected, ((XmlDocument)convert.Invoke(null, args)).OuterXml);
        }

        [Theory]
        [InlineData("TDX", "'plot14.xsl'")]
        [InlineData("Columbus", "'xsl/plot14.xsl'")]
        [InlineData("TDX", "\"plot14.xsl\"")]
        [InlineData("Columbus", "\"xsl/plot14.xsl\"")]
        public void Satmon14PlotPageGoesThroughTheStylesheetNextToTheExe(string kind, string href)
        {
            File.WriteAllText(Path.Combine(ExeDir, "plot14.xsl"),
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:template match='/PageDef'>"
                + "<Page type='HA.Satmon.GRDPage' title='{@Title}'><TimePlot><xsl:for-each select='Param'><TimePlotLine mnemonic='{@name}'/>"
                + "</xsl:for-each></TimePlot></Page></xsl:template></xsl:stylesheet>");
            string path = Path.Combine(mTemp, "old.xml");
            File.WriteAllText(path, "<?xml-stylesheet type=\"text/xsl\" href=" + href + "?><PageDef PageType='lineplot' Title='Old'><Param name='A'/></PageDef>");
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // The document's own location is passed as a Uri alongside its parsed content.
            Uri uri = new Uri(path);

            XmlDocument page = kind == "TDX" ? new TDXProject().ProcessStyleSheet(doc, uri) : new ColumbusProject().ProcessStyleSheet(doc, uri);

            // Only the root element is compared, so whatever precedes it in the result does not
            // matter.
            Assert.Equal("<Page type=\"HA.Satmon.GRDPage\" title=\"Old\"><TimePlot><TimePlotLine mnemonic=\"A\" /></TimePlot></Page>", page.DocumentElement.OuterXml);
        }
    }
}
