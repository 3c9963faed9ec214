// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// ExtenderBase: what the stand-in extenders share: TargetControlID, Enabled,
// BehaviorID, finding the target control, and accepting (and ignoring) any
// other attribute of the real toolkit that markup may set.
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace AjaxControlToolkit
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public abstract class ExtenderBase : Control, IAttributeAccessor
    {
        private readonly Dictionary<string, string> _otherAttributes = new Dictionary<string, string>();

        [IDReferenceProperty]
        [DefaultValue("")]
        public string TargetControlID
        {
            get { return (string)ViewState["TargetControlID"] ?? string.Empty; }
            set { ViewState["TargetControlID"] = value; }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return (bool?)ViewState["Enabled"] ?? true; }
            set { ViewState["Enabled"] = value; }
        }

        [DefaultValue("")]
        public string BehaviorID
        {
            get { return (string)ViewState["BehaviorID"] ?? string.Empty; }
            set { ViewState["BehaviorID"] = value; }
        }

        // The target control, or null when TargetControlID names nothing.
        protected Control TargetControl
        {
            get { return FindByID(TargetControlID); }
        }

        // Looks for the id in this control's naming container, then in each
        // naming container above it.
        protected Control FindByID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            for (Control container = NamingContainer; container != null; container = container.NamingContainer)
            {
                Control found = container.FindControl(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected string GetString(string key)
        {
            return (string)ViewState[key] ?? string.Empty;
        }

        protected void RegisterStartupScript(string key, string script)
        {
            if (ScriptManager.GetCurrent(Page) != null)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), key, script, true);
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(GetType(), key, script, true);
            }
        }

        string IAttributeAccessor.GetAttribute(string key)
        {
            string value;
            return _otherAttributes.TryGetValue(key, out value) ? value : null;
        }

        void IAttributeAccessor.SetAttribute(string key, string value)
        {
            _otherAttributes[key] = value;
        }
    }
}
