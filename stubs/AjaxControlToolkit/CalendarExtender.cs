// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// CalendarExtender: no pop-up calendar. The user types the date into the
// target TextBox; while enabled, the TextBox shows the expected format as its
// placeholder, and clicking the PopupButtonID control focuses the TextBox
// instead of posting back.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CalendarExtender : ExtenderBase
    {
        private const string PlaceholderKey = "placeholder";

        // A .NET date format string, as in the real toolkit ("d" by default).
        [DefaultValue("d")]
        public string Format
        {
            get { return (string)ViewState["Format"] ?? "d"; }
            set { ViewState["Format"] = value; }
        }

        [IDReferenceProperty]
        [DefaultValue("")]
        public string PopupButtonID
        {
            get { return (string)ViewState["PopupButtonID"] ?? string.Empty; }
            set { ViewState["PopupButtonID"] = value; }
        }

        [DefaultValue("")]
        public string CssClass
        {
            get { return (string)ViewState["CssClass"] ?? string.Empty; }
            set { ViewState["CssClass"] = value; }
        }

        // The pattern the user is asked to type, e.g. "dd/MM/yyyy".
        public string FormatPattern
        {
            get
            {
                string format = string.IsNullOrEmpty(Format) ? "d" : Format;
                if (format.Length == 1)
                {
                    string[] patterns = CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(format[0]);
                    return patterns.Length > 0 ? patterns[0] : format;
                }
                return format;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            TextBox textBox = TargetControl as TextBox;
            if (textBox == null)
            {
                return;
            }

            string pattern = FormatPattern;
            string current = textBox.Attributes[PlaceholderKey];
            if (Enabled && string.IsNullOrEmpty(current))
            {
                textBox.Attributes[PlaceholderKey] = pattern;
            }
            else if (!Enabled && current == pattern)
            {
                textBox.Attributes.Remove(PlaceholderKey);
            }

            AttachPopupButton(textBox);
        }

        // While enabled, the popup button only focuses the TextBox; when disabled
        // again, the click is given back to the button. A button that has a
        // click script of its own is left alone.
        private void AttachPopupButton(TextBox textBox)
        {
            Control button = FindByID(PopupButtonID);
            if (button == null)
            {
                return;
            }

            string focusScript = "document.getElementById('" + textBox.ClientID + "').focus(); return false;";
            string current = GetClientClick(button);
            if (current == null || (current.Length > 0 && current != focusScript))
            {
                return;
            }
            SetClientClick(button, Enabled ? focusScript : string.Empty);
        }

        private static string GetClientClick(Control button)
        {
            if (button is Button)
            {
                return ((Button)button).OnClientClick ?? string.Empty;
            }
            if (button is ImageButton)
            {
                return ((ImageButton)button).OnClientClick ?? string.Empty;
            }
            if (button is LinkButton)
            {
                return ((LinkButton)button).OnClientClick ?? string.Empty;
            }
            if (button is WebControl)
            {
                return ((WebControl)button).Attributes["onclick"] ?? string.Empty;
            }
            if (button is HtmlControl)
            {
                return ((HtmlControl)button).Attributes["onclick"] ?? string.Empty;
            }
            return null;
        }

        private static void SetClientClick(Control button, string script)
        {
            if (button is Button)
            {
                ((Button)button).OnClientClick = script;
            }
            else if (button is ImageButton)
            {
                ((ImageButton)button).OnClientClick = script;
            }
            else if (button is LinkButton)
            {
                ((LinkButton)button).OnClientClick = script;
            }
            else if (button is WebControl)
            {
                ((WebControl)button).Attributes["onclick"] = script;
            }
            else if (button is HtmlControl)
            {
                ((HtmlControl)button).Attributes["onclick"] = script;
            }
        }
    }
}
