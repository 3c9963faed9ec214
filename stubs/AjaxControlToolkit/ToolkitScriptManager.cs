// Part of the stand-in for AjaxControlToolkit (not the real toolkit).
// ToolkitScriptManager: the master page's script manager. It is a plain
// System.Web.UI.ScriptManager; the toolkit's script combining is not done.
using System.ComponentModel;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
        // Accepted from markup so pages that set it still parse; it has no effect.
        [DefaultValue(true)]
        public bool CombineScripts
        {
            get { return (bool?)ViewState["CombineScripts"] ?? true; }
            set { ViewState["CombineScripts"] = value; }
        }
    }
}
