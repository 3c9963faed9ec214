// Part of the stand-in for AjaxControlToolkit (not the real toolkit): what the extenders share, the target control
// and Enabled. Attributes of the real toolkit that markup may set and the stand-in does not use are accepted and ignored.
using System.Collections.Generic;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public abstract class ExtenderBase : Control, IAttributeAccessor
    {
        private Dictionary<string, string> _otherAttributes = new Dictionary<string, string>();

        public string TargetControlID
        {
            get { return (string)ViewState["TargetControlID"] ?? ""; }
            set { ViewState["TargetControlID"] = value; }
        }

        public bool Enabled
        {
            get { return (bool?)ViewState["Enabled"] ?? true; }
            set { ViewState["Enabled"] = value; }
        }

        protected Control FindByID(string id)
        {
            for (Control container = NamingContainer; container != null && id.Length > 0; container = container.NamingContainer)
            {
                Control found = container.FindControl(id);
                if (found != null)
                    return found;
            }
            return null;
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
