// Stand-in for AjaxControlToolkit's CalendarExtender (the toolkit is not served here): only the properties
// the page's markup sets. A click on PopupButtonID opens the browser's date picker, and the picked date is
// written into TargetControlID in Format (dd, MM and yyyy are replaced).
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupButtonID { get; set; }
        public string Format { get; set; } = "MM/dd/yyyy";

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            ((WebControl)NamingContainer.FindControl(PopupButtonID)).Attributes["onclick"] =
                "document.getElementById('" + ClientID + "').showPicker();return false;";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"date\" id=\"" + ClientID + "\" style=\"position:absolute;width:0;height:0;border:0;padding:0\"" +
                " onchange=\"var d=this.value.split('-');document.getElementById('" + NamingContainer.FindControl(TargetControlID).ClientID +
                "').value='" + Format + "'.replace('yyyy',d[0]).replace('MM',d[1]).replace('dd',d[2]);\" />");
        }
    }
}
