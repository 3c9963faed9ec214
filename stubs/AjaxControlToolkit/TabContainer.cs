// Part of the stand-in for AjaxControlToolkit (not the real toolkit): holds TabPanels and renders them all, one after
// another. There is no tab switching.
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

        protected override void AddParsedSubObject(object obj)
        {
            if (obj is TabPanel)
                base.AddParsedSubObject(obj);
        }
    }
}
