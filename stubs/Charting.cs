// Stand-in for the chart control (System.Web.UI.DataVisualization.Charting), which Mono lacks and
// no package serves. A plain stand-in for a renderer: it writes HTML, not an image - each title,
// then for each series a table row per point with its legend text (or axis label), its Y value and
// its label, tooltips as title attributes.
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.DataVisualization.Charting
{
    [ParseChildren(true)]
    public class Chart : WebControl
    {
        private readonly SeriesCollection series = new SeriesCollection();
        private readonly Collection<Title> titles = new Collection<Title>();

        public Chart() : base(HtmlTextWriterTag.Div)
        {
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SeriesCollection Series
        {
            get { return series; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Collection<Title> Titles
        {
            get { return titles; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (Title title in titles)
            {
                writer.Write("<div>{0}</div>", HttpUtility.HtmlEncode(title.Text));
            }
            foreach (Series item in series)
            {
                writer.Write("<table>");
                foreach (DataPoint point in item.Points)
                {
                    writer.Write("<tr title=\"{0}\"><td title=\"{1}\">{2}</td><td>{3}</td><td title=\"{4}\">{5}</td></tr>",
                        HttpUtility.HtmlAttributeEncode(point.ToolTip), HttpUtility.HtmlAttributeEncode(point.LegendToolTip),
                        HttpUtility.HtmlEncode(point.LegendText ?? point.AxisLabel), point.YValue,
                        HttpUtility.HtmlAttributeEncode(point.LabelToolTip), HttpUtility.HtmlEncode(point.Label));
                }
                writer.Write("</table>");
            }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        public Series this[string name]
        {
            get { return this.First(item => item.Name == name); }
        }
    }

    public class Series
    {
        private readonly Collection<DataPoint> points = new Collection<DataPoint>();

        public string Name { get; set; }

        public Collection<DataPoint> Points
        {
            get { return points; }
        }
    }

    public class Title
    {
        public string Text { get; set; }
    }

    public class DataPoint
    {
        /// <summary>
        /// The x value is dropped and only one Y value is kept, unlike the library's DataPoint,
        /// which stores XValue and holds its Y values in the YValues array; so nothing rendered
        /// here depends on the x value.
        /// </summary>
        public DataPoint(double xValue, double yValue)
        {
            YValue = yValue;
        }

        internal double YValue { get; private set; }

        public string Label { get; set; }

        public string LegendText { get; set; }

        public string LegendToolTip { get; set; }

        public string AxisLabel { get; set; }

        public string ToolTip { get; set; }

        public string LabelToolTip { get; set; }
    }
}
