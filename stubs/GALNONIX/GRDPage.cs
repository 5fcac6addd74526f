// Stand-in for the Satmon display runtime's plot-page renderer (GALNONIX.Satmon.GRDPage).
// That runtime is outside code and on no registry. The real renderer draws the plots; this plain
// stand-in parses the page XML it is handed and lists, in its WinForms panel, each plot line's
// parameter with what the data source returns for it (history over the page's time span, and
// the latest sample as updates arrive).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GALNONIX.Satmon.CoreLib;

namespace GALNONIX.Satmon
{
    /// <summary>
    /// Shows a plot page (root "Page" with plot children and their lines) in a panel.
    /// </summary>
    public class GRDPage
    {
        /// <summary>
        /// The attributes of plot line elements that name a parameter.
        /// </summary>
        private static readonly string[] mMnemonicAttributes = { "mnemonic", "xmnemonic", "ymnemonic", "rmnemonic", "psimnemonic" };

        private Panel mPanel;
        private ListView mListView;
        private readonly Dictionary<IParameter, ListViewItem> mItems = new Dictionary<IParameter, ListViewItem>();

        /// <summary>
        /// The panel the page is shown in; set before SetSourceDoc.
        /// </summary>
        public Panel Panel
        {
            get { return mPanel; }
            set { mPanel = value; }
        }

        /// <summary>
        /// Parses the page and fills the panel with one row per plot line parameter.
        /// </summary>
        /// <param name="data">The page XML.</param>
        /// <param name="uri">The page's URI, shown as its source.</param>
        /// <param name="dataSource">Where the parameters come from.</param>
        public void SetSourceDoc(byte[] data, Uri uri, IDataSource dataSource)
        {
            XmlDocument doc = new XmlDocument();
            using (MemoryStream stream = new MemoryStream(data))
            {
                doc.Load(stream);
            }
            XmlElement root = doc.DocumentElement;

            TimeSpan duration = ParseDuration(root.GetAttribute("timeDuration"));
            DateTime end = dataSource.CurrentTime;
            TimePeriod period = new TimePeriod(end - duration, end);

            mListView = new ListView();
            mListView.View = View.Details;
            mListView.Dock = DockStyle.Fill;
            mListView.FullRowSelect = true;
            mListView.Columns.Add("Plot", 100);
            mListView.Columns.Add("Line", 120);
            mListView.Columns.Add("Parameter", 140);
            mListView.Columns.Add("History samples", 100);
            mListView.Columns.Add("Latest time", 160);
            mListView.Columns.Add("Latest value", 100);

            foreach (XmlNode plotNode in root.ChildNodes)
            {
                XmlElement plot = plotNode as XmlElement;
                if (plot == null)
                {
                    continue;
                }
                foreach (XmlNode lineNode in plot.ChildNodes)
                {
                    XmlElement line = lineNode as XmlElement;
                    if (line == null)
                    {
                        continue;
                    }
                    foreach (string attribute in mMnemonicAttributes)
                    {
                        string mnemonic = line.GetAttribute(attribute);
                        if (mnemonic.Length > 0)
                        {
                            AddLine(plot.Name, line.Name, dataSource.GetParameter(mnemonic), period);
                        }
                    }
                }
            }

            Label label = new Label();
            label.Dock = DockStyle.Top;
            label.Text = root.GetAttribute("title") + " (" + uri + "), time span " + duration;

            mPanel.Controls.Add(mListView);
            mPanel.Controls.Add(label);

            Form form = mPanel.FindForm();
            if (form != null)
            {
                form.FormClosed += Form_FormClosed;
            }
        }

        private void AddLine(string plotName, string lineName, IParameter parameter, TimePeriod period)
        {
            ListViewItem item = new ListViewItem(new string[] { plotName, lineName, parameter.Name, "", "", "" });
            mListView.Items.Add(item);

            int count = 0;
            Sample latest = null;
            HistoryResponse response = parameter.GetHistory(period);
            foreach (ParamHistoryBlock block in response.Blocks)
            {
                count += block.Count;
                if (block.Count > 0)
                {
                    latest = block[block.Count - 1];
                }
            }
            item.SubItems[3].Text = count.ToString(CultureInfo.InvariantCulture);
            ShowSample(item, latest);

            // A parameter named by several lines is subscribed once and updates its first row.
            if (!mItems.ContainsKey(parameter))
            {
                mItems.Add(parameter, item);
                parameter.AddUpdateEventHandler(Parameter_Update);
            }
        }

        private void Parameter_Update(object sender, ParamUpdateEventArgs e)
        {
            ListViewItem item;
            if (mItems.TryGetValue((IParameter)sender, out item))
            {
                ShowSample(item, e.Sample);
            }
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (IParameter parameter in mItems.Keys)
            {
                parameter.RemoveUpdateEventHandler(Parameter_Update);
            }
            mItems.Clear();
        }

        private static void ShowSample(ListViewItem item, Sample sample)
        {
            if (sample != null)
            {
                item.SubItems[4].Text = sample.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                item.SubItems[5].Text = sample.Value.ToString("G6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Reads a "days/hh:mm:ss" page time span; one hour when it is absent or not readable.
        /// </summary>
        private static TimeSpan ParseDuration(string text)
        {
            TimeSpan duration;
            if (TimeSpan.TryParse(text.Replace('/', '.'), CultureInfo.InvariantCulture, out duration))
            {
                return duration;
            }
            return new TimeSpan(1, 0, 0);
        }
    }
}
