// Part of the stand-in for AjaxControlToolkit (not the real toolkit): shows or hides the target panel. ClientState
// ("true" = collapsed) decides when it is set, Collapsed otherwise; the expand and collapse controls toggle the panel in
// the browser, and the state comes back in a hidden field. No animation.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CollapsiblePanelExtender : ExtenderBase, IPostBackDataHandler
    {
        public bool Collapsed
        {
            get { return (bool?)ViewState["Collapsed"] ?? false; }
            set { ViewState["Collapsed"] = value; }
        }

        public string ClientState
        {
            get { return (string)ViewState["ClientState"] ?? ""; }
            set { ViewState["ClientState"] = value; }
        }

        public string ExpandControlID
        {
            get { return (string)ViewState["ExpandControlID"] ?? ""; }
            set { ViewState["ExpandControlID"] = value; }
        }

        public string CollapseControlID
        {
            get { return (string)ViewState["CollapseControlID"] ?? ""; }
            set { ViewState["CollapseControlID"] = value; }
        }

        public bool SuppressPostBack
        {
            get { return (bool?)ViewState["SuppressPostBack"] ?? false; }
            set { ViewState["SuppressPostBack"] = value; }
        }

        private bool IsCollapsed
        {
            get { return ClientState.Length > 0 ? ClientState == "true" : Collapsed; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            WebControl target = FindByID(TargetControlID) as WebControl;
            if (!Enabled || target == null)
                return;
            if (IsCollapsed)
                target.Style["display"] = "none";
            else
                target.Style.Remove("display");
            // Both controls toggle the panel here. In the toolkit, the expand control only expands
            // and the collapse control only collapses, unless both name the same control.
            foreach (string id in new string[] { ExpandControlID, CollapseControlID })
            {
                Control toggle = FindByID(id);
                if (toggle != null)
                    ScriptManager.RegisterStartupScript(this, GetType(), ClientID + id,
                        "document.getElementById('" + toggle.ClientID + "').onclick = function () { var p = document.getElementById('" + target.ClientID
                        + "'), s = document.getElementById('" + ClientID + "'); var c = p.style.display != 'none'; p.style.display = c ? 'none' : ''; s.value = c ? 'true' : 'false'; return "
                        + (SuppressPostBack ? "false" : "true") + "; };", true);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" id=\"" + ClientID + "\" value=\"" + (IsCollapsed ? "true" : "false") + "\" />");
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (postCollection[postDataKey] == "true" || postCollection[postDataKey] == "false")
                ClientState = postCollection[postDataKey];
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
