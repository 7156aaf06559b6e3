public partial class MasterForms_frmEditChallamDetails
{
    protected global::System.Web.UI.ScriptManager sds;
    protected global::System.Web.UI.WebControls.Label Label20;
    protected global::System.Web.UI.WebControls.Label Label21;
    protected global::System.Web.UI.WebControls.TextBox txteditCustChallanNo;
    protected global::System.Web.UI.WebControls.Label Label22;
    protected global::System.Web.UI.WebControls.TextBox txteditCustChallanDate;
    protected global::System.Web.UI.WebControls.Image Image3;
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender3;
    protected global::System.Web.UI.WebControls.Label Label23;
    protected global::System.Web.UI.WebControls.TextBox txteditChallanDescription;
    protected global::System.Web.UI.WebControls.Label Label24;
    protected global::System.Web.UI.WebControls.TextBox txteditReportDeliveryDate;
    protected global::System.Web.UI.WebControls.Image Image4;
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender4;
    protected global::System.Web.UI.WebControls.Label Label25;
    protected global::System.Web.UI.WebControls.RadioButton rdbtnedit_Low;
    protected global::System.Web.UI.WebControls.RadioButton rdbtnedit_High;
    protected global::System.Web.UI.WebControls.Label Label27;
    protected global::System.Web.UI.WebControls.Button btnAdd;
    protected global::System.Web.UI.WebControls.GridView grdeditagency;
    protected global::System.Web.UI.UpdatePanel upchallanupdate;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow troldAgency;
    protected global::System.Web.UI.WebControls.Button btneditchallan;
    protected global::System.Web.UI.WebControls.Button btncanceleditchallan;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
