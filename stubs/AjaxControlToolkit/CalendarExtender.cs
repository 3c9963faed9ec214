// Part of the stand-in for AjaxControlToolkit (not the real toolkit): no pop-up calendar. The user types the date into
// the target TextBox, which shows the expected format while the extender is enabled.
using System;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CalendarExtender : ExtenderBase
    {
        public string Format
        {
            get { return (string)ViewState["Format"] ?? "d"; }
            set { ViewState["Format"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            TextBox textBox = FindByID(TargetControlID) as TextBox;
            if (textBox == null)
                return;
            if (Enabled)
                textBox.Attributes["placeholder"] = Format;
            else
                textBox.Attributes.Remove("placeholder");
        }
    }
}
