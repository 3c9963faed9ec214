// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// CollapsiblePanelExtender: a collapsed target is sent with display:none, an
// expanded one is shown. If ExpandControlID/CollapseControlID name controls, a
// small script lets them toggle the target in the browser; the state travels
// back in a hidden field so the server keeps it on the next postback. The
// code-behind can always set Collapsed itself. No animation, no sizes.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CollapsiblePanelExtender : ExtenderBase, IPostBackDataHandler
    {
        [DefaultValue(false)]
        public bool Collapsed
        {
            get { return (bool?)ViewState["Collapsed"] ?? false; }
            set { ViewState["Collapsed"] = value; }
        }

        // Kept only because the code-behind sets it; the stand-in does not read it
        // (Collapsed decides what is shown).
        [DefaultValue("")]
        public string ClientState
        {
            get { return GetString("ClientState"); }
            set { ViewState["ClientState"] = value; }
        }

        [IDReferenceProperty]
        public string ExpandControlID
        {
            get { return GetString("ExpandControlID"); }
            set { ViewState["ExpandControlID"] = value; }
        }

        [IDReferenceProperty]
        public string CollapseControlID
        {
            get { return GetString("CollapseControlID"); }
            set { ViewState["CollapseControlID"] = value; }
        }

        // When true, clicking the expand/collapse controls does not post back.
        [DefaultValue(false)]
        public bool SuppressPostBack
        {
            get { return (bool?)ViewState["SuppressPostBack"] ?? false; }
            set { ViewState["SuppressPostBack"] = value; }
        }

        [IDReferenceProperty]
        public string TextLabelID
        {
            get { return GetString("TextLabelID"); }
            set { ViewState["TextLabelID"] = value; }
        }

        public string CollapsedText
        {
            get { return GetString("CollapsedText"); }
            set { ViewState["CollapsedText"] = value; }
        }

        public string ExpandedText
        {
            get { return GetString("ExpandedText"); }
            set { ViewState["ExpandedText"] = value; }
        }

        [IDReferenceProperty]
        public string ImageControlID
        {
            get { return GetString("ImageControlID"); }
            set { ViewState["ImageControlID"] = value; }
        }

        public string CollapsedImage
        {
            get { return GetString("CollapsedImage"); }
            set { ViewState["CollapsedImage"] = value; }
        }

        public string ExpandedImage
        {
            get { return GetString("ExpandedImage"); }
            set { ViewState["ExpandedImage"] = value; }
        }

        // "Vertical" or "Horizontal"; accepted from markup, no effect.
        public string ExpandDirection
        {
            get { return GetString("ExpandDirection"); }
            set { ViewState["ExpandDirection"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = TargetControl;
            if (!Enabled || target == null)
            {
                return;
            }

            ShowTarget(target, !Collapsed);

            ITextControl label = FindByID(TextLabelID) as ITextControl;
            string text = Collapsed ? CollapsedText : ExpandedText;
            if (label != null && text.Length > 0)
            {
                label.Text = text;
            }
            Image image = FindByID(ImageControlID) as Image;
            string imageUrl = Collapsed ? CollapsedImage : ExpandedImage;
            if (image != null && imageUrl.Length > 0)
            {
                image.ImageUrl = imageUrl;
            }

            Control expand = FindByID(ExpandControlID);
            Control collapse = FindByID(CollapseControlID);
            if (expand != null || collapse != null)
            {
                RegisterStartupScript(ClientID, BuildToggleScript(target, expand, collapse));
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!Enabled || TargetControl == null)
            {
                return;
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Collapsed ? "true" : "false");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == "true" || posted == "false")
            {
                Collapsed = posted == "true";
            }
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        private static void ShowTarget(Control target, bool show)
        {
            CssStyleCollection style = null;
            if (target is WebControl)
            {
                WebControl webControl = (WebControl)target;
                style = webControl.Style;
                // A zero height (the real toolkit's usual starting size) would keep it hidden.
                if (!webControl.Height.IsEmpty && webControl.Height.Value == 0)
                {
                    webControl.Height = Unit.Empty;
                }
            }
            else if (target is HtmlControl)
            {
                style = ((HtmlControl)target).Style;
            }

            if (style == null)
            {
                target.Visible = show;
            }
            else if (!show)
            {
                style["display"] = "none";
            }
            else if (style["display"] == "none")
            {
                style.Remove("display");
            }
        }

        private string BuildToggleScript(Control target, Control expand, Control collapse)
        {
            Control label = FindByID(TextLabelID);
            Control image = FindByID(ImageControlID);
            StringBuilder script = new StringBuilder();
            script.Append("(function () {");
            script.Append(" var panel = document.getElementById(").Append(Quote(target.ClientID)).Append(");");
            script.Append(" var state = document.getElementById(").Append(Quote(ClientID)).Append(");");
            script.Append(" var label = ").Append(label == null ? "null" : "document.getElementById(" + Quote(label.ClientID) + ")").Append(";");
            script.Append(" var image = ").Append(image == null ? "null" : "document.getElementById(" + Quote(image.ClientID) + ")").Append(";");
            script.Append(" if (!panel || !state) { return; }");
            script.Append(" function show(collapsed) {");
            script.Append(" panel.style.display = collapsed ? 'none' : '';");
            script.Append(" state.value = collapsed ? 'true' : 'false';");
            if (CollapsedText.Length > 0 && ExpandedText.Length > 0)
            {
                script.Append(" if (label) { label.innerHTML = collapsed ? ").Append(Quote(HttpUtility.HtmlEncode(CollapsedText)))
                    .Append(" : ").Append(Quote(HttpUtility.HtmlEncode(ExpandedText))).Append("; }");
            }
            if (CollapsedImage.Length > 0 && ExpandedImage.Length > 0)
            {
                script.Append(" if (image) { image.src = collapsed ? ").Append(Quote(ResolveClientUrl(CollapsedImage)))
                    .Append(" : ").Append(Quote(ResolveClientUrl(ExpandedImage))).Append("; }");
            }
            script.Append(" }");
            script.Append(" function hook(id, collapsed) {");
            script.Append(" var el = document.getElementById(id); if (!el) { return; }");
            script.Append(" el.onclick = function () { show(collapsed === null ? state.value !== 'true' : collapsed); return ")
                .Append(SuppressPostBack ? "false" : "true").Append("; };");
            script.Append(" }");
            if (expand != null && collapse != null && expand != collapse)
            {
                script.Append(" hook(").Append(Quote(expand.ClientID)).Append(", false);");
                script.Append(" hook(").Append(Quote(collapse.ClientID)).Append(", true);");
            }
            else
            {
                script.Append(" hook(").Append(Quote((expand ?? collapse).ClientID)).Append(", null);");
            }
            script.Append(" })();");
            return script.ToString();
        }

        private static string Quote(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value, true);
        }
    }
}
