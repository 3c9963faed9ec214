// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// TabPanel: one panel of a TabContainer. Renders a header (HeaderText, or
// HeaderTemplate) followed by its ContentTemplate. The content is created
// during Init, so controls inside it are reachable from the code-behind.
// A panel with Enabled=false is not rendered.
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl, INamingContainer
    {
        private ITemplate _contentTemplate;
        private ITemplate _headerTemplate;
        private PlaceHolder _header;
        private PlaceHolder _content;

        public TabPanel()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [DefaultValue("")]
        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? string.Empty; }
            set { ViewState["HeaderText"] = value; }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TabPanel))]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return _contentTemplate; }
            set { _contentTemplate = value; }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TabPanel))]
        public ITemplate HeaderTemplate
        {
            get { return _headerTemplate; }
            set { _headerTemplate = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            _header = new PlaceHolder();
            _content = new PlaceHolder();
            Controls.Add(_header);
            Controls.Add(_content);
            if (_headerTemplate != null)
            {
                _headerTemplate.InstantiateIn(_header);
            }
            if (_contentTemplate != null)
            {
                _contentTemplate.InstantiateIn(_content);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tab-panel");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Enabled)
            {
                base.Render(writer);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            EnsureChildControls();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tab-header");
            writer.RenderBeginTag(HtmlTextWriterTag.H3);
            if (_headerTemplate != null)
            {
                _header.RenderControl(writer);
            }
            else
            {
                writer.Write(HttpUtility.HtmlEncode(HeaderText));
            }
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tab-body");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            _content.RenderControl(writer);
            writer.RenderEndTag();
        }
    }
}
