// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// TabContainer: holds TabPanels and renders them all, one after another, each
// under its header. There is no tab switching; ActiveTabIndex is only kept.
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(typeof(TabPanel))]
    [PersistChildren(true)]
    public class TabContainer : WebControl, INamingContainer
    {
        public TabContainer()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [DefaultValue(0)]
        public int ActiveTabIndex
        {
            get { return (int?)ViewState["ActiveTabIndex"] ?? 0; }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        [Browsable(false)]
        public IList<TabPanel> Tabs
        {
            get
            {
                List<TabPanel> tabs = new List<TabPanel>();
                foreach (Control child in Controls)
                {
                    if (child is TabPanel)
                    {
                        tabs.Add((TabPanel)child);
                    }
                }
                return tabs;
            }
        }

        [Browsable(false)]
        public TabPanel ActiveTab
        {
            get
            {
                IList<TabPanel> tabs = Tabs;
                int index = ActiveTabIndex;
                return index >= 0 && index < tabs.Count ? tabs[index] : null;
            }
        }

        // Accepted from markup; the stand-in has no scrolling, tab events or tab postbacks.
        public string ScrollBars
        {
            get { return (string)ViewState["ScrollBars"] ?? string.Empty; }
            set { ViewState["ScrollBars"] = value; }
        }

        public string OnClientActiveTabChanged
        {
            get { return (string)ViewState["OnClientActiveTabChanged"] ?? string.Empty; }
            set { ViewState["OnClientActiveTabChanged"] = value; }
        }

        [DefaultValue(false)]
        public bool AutoPostBack
        {
            get { return (bool?)ViewState["AutoPostBack"] ?? false; }
            set { ViewState["AutoPostBack"] = value; }
        }

        protected override void AddParsedSubObject(object obj)
        {
            if (obj is TabPanel)
            {
                base.AddParsedSubObject(obj);
                return;
            }

            // Whitespace and HTML comments between the panels are dropped. Anything
            // else is most likely a TabPanel tag missing runat="server", which the
            // parser hands over as plain text.
            LiteralControl literal = obj as LiteralControl;
            string text = literal == null ? string.Empty : literal.Text.Trim();
            if (obj is LiteralControl && (text.Length == 0 || (text.StartsWith("<!--") && text.EndsWith("-->"))))
            {
                return;
            }
            throw new HttpException("TabContainer '" + ID + "' accepts only <ajaxToolkit:TabPanel runat=\"server\"> children; found: "
                + (literal == null ? obj.GetType().Name : text));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tab-container");
            }
            base.AddAttributesToRender(writer);
        }
    }
}
