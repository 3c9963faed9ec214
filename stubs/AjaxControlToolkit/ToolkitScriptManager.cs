// Part of the stand-in for AjaxControlToolkit (not the real toolkit): the master page's script manager, a plain
// System.Web.UI.ScriptManager.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }
}
