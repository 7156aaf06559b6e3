/*
 * Loads one challan into an edit form, keeps its list of agency rows in session, and writes
 * changes back through the `sp_tbChallanMaster` and `sp_tbWitness` stored procedures, which switch
 * action on `@flag` (3 reads, 4 updates, 1 inserts, 6 deletes). On first load `Page_Load` clears
 * the session table and `GetItemDetails` fills the text boxes, then stores the agency rows under
 * `Session["AgencyData"]`. Grid edits change only that session table. Grid inserts and deletes go
 * to the database at once and then reload the table. Saving the challan runs
 * `fnUpdateChallanMaster`, which updates the master row, writes an audit record and pushes every
 * session agency row back through `UpdateWitness`.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

public partial class MasterForms_frmEditChallamDetails : System.Web.UI.Page
{
    /// <summary>
    /// Most database calls here reuse this one helper in a fixed order: `Open`,
    /// `CreateParameters(n)`, `AddParameters` for slots 0 to n-1, then execute. Output values are
    /// read back afterwards from `Parameters` by the same slot index, so slot numbers and the count
    /// must stay in step.
    /// </summary>
    AccessDB dbobj = new AccessDB();


    DataTable dtItemInfo;
    DataTable dtagency;
    DataTable dtwitness = new DataTable();
    /// <summary>
    /// Rebuilt from the query string on every request, including postbacks, because a new page
    /// instance is created each time; event handlers rely on `Page_Load` having set it first.
    /// </summary>
    int challanid;
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing `ChallanID` yields null, which passes this test, and `Convert.ToInt32` turns
        // null into 0; the update path then does nothing because it requires a non-zero id.
        if (Convert.ToString(Request.QueryString["ChallanID"]) != "")
        {
            challanid = Convert.ToInt32(Request.QueryString["ChallanID"]);
        }

        // Session data is reset only on the first load, so agency edits held in session survive
        // the postbacks that follow.
        if (!(Page.IsPostBack))
        {
            Session["AgencyData"] = null;
            Session["dtWitness"] = null;
            GetItemDetails(challanid);    
        }

    }
    #region GetItemDetails/UpdateChallanMaster-----------------------------------
    /// <summary>
    /// Reads the challan header and its agency rows with flag 3. It queries by the `challanid`
    /// field, not the parameter.
    /// </summary>
    public void GetItemDetails(int Challanid)
    {
        
        DataSet ds = new DataSet();
        dbobj.dbManager.Open();
        // Fourteen slots must be declared because the procedure signature is shared with insert
        // and update; the unused inputs get filler values.
        dbobj.dbManager.CreateParameters(14);
        dbobj.dbManager.AddParameters(0, "@flag", 3, "Input", 0);
        dbobj.dbManager.AddParameters(1, "@ChallanID", challanid, "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ChallanDate", DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@CustID", "", "Input", 0);
        dbobj.dbManager.AddParameters(4, "@Cust_Challanno", "", "Input", 0);
        dbobj.dbManager.AddParameters(5, "@Cust_ChallanDate",DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(6, "@Challan_Description", "", "Input", 0);
        dbobj.dbManager.AddParameters(7, "@ReportDeliveryDate", DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(8, "@ReceivedBy",0, "Input", 0);
        dbobj.dbManager.AddParameters(9, "@ReviewedBy", 0, "Input", 0);
        dbobj.dbManager.AddParameters(10, "@Priority", "", "Input", 0);
        dbobj.dbManager.AddParameters(11, "@ResultId", 0, "Output", 0);
        // Output slots 12 and 13 are declared with size 150 so the procedure can return string key
        // data.
        dbobj.dbManager.AddParameters(12, "@OutParaID", "inoutparam", "Output", 150);
        dbobj.dbManager.AddParameters(13, "@OutParaTable", "inoutparam", "Output", 150);
        ds = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbChallanMaster");

        if (ds.Tables[0].Rows.Count > 0)
        {
            // Each row overwrites the same controls, so when several rows come back the last one
            // is what the form shows.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
               
                txteditCustChallanNo.Text = Convert.ToString(ds.Tables[0].Rows[i]["Cust_Challanno"]);
                txteditCustChallanDate.Text = Convert.ToString(ds.Tables[0].Rows[i]["Cust_ChallanDate"]);
                txteditChallanDescription.Text = Convert.ToString(ds.Tables[0].Rows[i]["Challan_Description"]);
                txteditReportDeliveryDate.Text = Convert.ToString(ds.Tables[0].Rows[i]["ReportDeliveryDate"]);
                // Priority is compared as text: only "1" selects High. Any other value, including
                // null or 0, selects Low.
                if (Convert.ToString(ds.Tables[0].Rows[i]["Priority"]) == "1")
                {
                    rdbtnedit_High.Checked = true;                    
                }
                else
                {
                    rdbtnedit_Low.Checked = true;                   
                }
            }
        }
        DataSet dts = new DataSet();
        dbobj.dbManager.Open();
        dbobj.dbManager.CreateParameters(8);
        dbobj.dbManager.AddParameters(0, "@flag", 3, "Input", 0);
        dbobj.dbManager.AddParameters(1, "@WitnessID","", "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@AgencyNm", "", "Input", 0);
        dbobj.dbManager.AddParameters(4, "@Witness", "", "Input", 0);       
        dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
        dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
        dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
        dts = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbWitness");

        // Both branches bind. When no rows come back the session was just nulled in `Page_Load`,
        // so `BindAgencyData` falls through to `fnInit` and shows the single "No Agency"
        // placeholder row.
        if (dts.Tables[0].Rows.Count > 0)
        {
            Session["AgencyData"] = dts.Tables[0];
            BindAgencyData();
        }
        else
        {
            BindAgencyData();           
        }
    }
    #region fnUpdateChallanMaster
    /// <summary>
    /// Saves the header with flag 4, then on success audits, writes the agency rows, and tells the
    /// browser to reload the opener window and close this one.
    /// </summary>
    public void fnUpdateChallanMaster()
    {
        string strn = string.Empty;
        string msg = string.Empty;

        DateTime dtchk = DateTime.Now;
        string timed;
        timed = dtchk.ToLongTimeString();
        string dated;
        // The entered date text gets the current time appended after a space, so the stored value
        // carries a time of day even though the form collects only a date.
        dated = txteditCustChallanDate.Text + " " + timed;

        string dated1;

        string timen;
        timen = DateTime.Now.ToLongTimeString();
        dated1 = txteditReportDeliveryDate.Text + " " + timen;

        int priority = 0;
        if (rdbtnedit_High.Checked)
            priority = 1;
        else if (rdbtnedit_Low.Checked)
            priority = 0;
        // An id of 0 (missing or unparsable query string) skips the whole save silently, with no
        // message.
        if (challanid != 0)
        {
            dtchk = DateTime.Now;
            string currentdatetime;
            // Two-digit year and 24-hour clock, in the same format used again for the audit
            // timestamp.
            currentdatetime = dtchk.ToString("MM/dd/yy HH:mm");

            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(14);
            dbobj.dbManager.AddParameters(0, "@flag", 4, "Input", 0);
            dbobj.dbManager.AddParameters(1, "@ChallanID", challanid, "Input", 0);
            dbobj.dbManager.AddParameters(2, "@ChallanDate", currentdatetime, "Input", 0);
            dbobj.dbManager.AddParameters(3, "@CustID", "0", "Input", 0);
            dbobj.dbManager.AddParameters(4, "@Cust_Challanno", txteditCustChallanNo.Text.Trim(), "Input", 0);
            dbobj.dbManager.AddParameters(5, "@Cust_ChallanDate", dated, "Input", 0);
            dbobj.dbManager.AddParameters(6, "@Challan_Description", txteditChallanDescription.Text.Trim(), "Input", 0);
            dbobj.dbManager.AddParameters(7, "@ReportDeliveryDate",dated1, "Input", 0);
            dbobj.dbManager.AddParameters(8, "@ReceivedBy", 0, "Input", 0);
            dbobj.dbManager.AddParameters(9, "@ReviewedBy", 0, "Input", 0);
            dbobj.dbManager.AddParameters(10, "@Priority", priority, "Input", 0);
            dbobj.dbManager.AddParameters(11, "@ResultId", 0, "Output", 0);
            dbobj.dbManager.AddParameters(12, "@OutParaID", "inoutparam", "Output", 150);
            dbobj.dbManager.AddParameters(13, "@OutParaTable", "inoutparam", "Output", 150);
            dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbChallanMaster");
            int keyvalue = 0;
            string Keytext = "";
            // ResultId 1 means updated and 2 means a duplicate; any other value leaves the page
            // with no message at all.
            if (Convert.ToUInt32(dbobj.dbManager.Parameters[11].Value) == 1)
            {
                if (dbobj.dbManager.Parameters[12].Value.ToString().Trim() != "")
                {
                    keyvalue = Convert.ToInt32(dbobj.dbManager.Parameters[12].Value.ToString().Trim());
                }
                if (dbobj.dbManager.Parameters[13].Value.ToString().Trim() != "")
                {
                    Keytext = dbobj.dbManager.Parameters[13].Value.ToString().Trim();
                }
                clsFunction cls_Audit = new clsFunction();
                dtchk = DateTime.Now;
                currentdatetime = dtchk.ToString("MM/dd/yy HH:mm");
                // A missing `UserId` session value converts to 0 here rather than failing. The key
                // id and text come from output slots 12 and 13 and stay 0 and empty when those are
                // blank.
                cls_Audit.Insert_AuditData(Convert.ToInt32(Session["UserId"]), currentdatetime
                , Convert.ToInt32(clsFunction.eActionCategory.Challan_Master), keyvalue,
            Keytext, Convert.ToInt32(clsFunction.eActionComment.Upd), "Updated");

                // Agency edits made in the grid reach the database only at this point, and only
                // after the header update succeeded.
                UpdateWitness(challanid);


                strn = "Challan Updated Successfully. ";
                // Passing false for the last argument means the script tags must be written into
                // the string by hand.
                msg = "<script language=\"javascript\">alert('" + strn + "');window.opener.location.reload();window.close();</script>";
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "UserMessageUpdated", msg, false);

            }
            else if (Convert.ToUInt32(dbobj.dbManager.Parameters[11].Value) == 2)
            {
                strn = "Record Already Exists. ";
                msg = "<script language=\"javascript\">alert('" + strn + "'); </script>";
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "UserMessage", msg, false);
            }
        }
    }
    #endregion
    #endregion--------------------------------------------

    /// <summary>
    /// Sends every row of the session agency table to `sp_tbWitness` with flag 4, one call per row.
    /// The placeholder row with WitnessID "0" is sent as well when it is present.
    /// </summary>
    public void UpdateWitness(int challanid)
    {
        DataTable dtagency = new DataTable();
        dtagency.Rows.Clear();

        // If the session value is null or not a table (for example the empty string set after
        // deleting the last agency), nothing is written.
        if (Session["AgencyData"] is DataTable)
        {
            dtagency = ((DataTable)Session["AgencyData"]);
            if (dtagency.Rows.Count > 0)
            {
                for (int i = 0; i < dtagency.Rows.Count; i++)
                {
                        dbobj.dbManager.Open();
                        dbobj.dbManager.CreateParameters(8);
                        dbobj.dbManager.AddParameters(0, "@flag", 4, "Input", 0);
                        dbobj.dbManager.AddParameters(1, "@WitnessID", Convert.ToInt32(dtagency.Rows[i]["WitnessID"]), "Input", 0);
                        dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
                        dbobj.dbManager.AddParameters(3, "@AgencyNm", Convert.ToString(dtagency.Rows[i]["AgencyNm"]), "Input", 0);
                        dbobj.dbManager.AddParameters(4, "@Witness", "", "Input", 0);
                        dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
                        dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
                        dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
                        dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbWitness");
                }
            }
        }
    }

   
    /// <summary>
    /// Appends a "No Agency" placeholder to the existing session table. It expects
    /// `Session["AgencyData"]` to already hold a `DataTable`, which `BindAgencyData` checks before
    /// calling it.
    /// </summary>
    private void FnAddNewRow()
    {
        DataTable dt = null;
        dt = (DataTable)Session["AgencyData"];
        DataRow dtNewdr = dt.NewRow();
        dtNewdr["ChallanID"] = "0";
        dtNewdr["WitnessID"] = "0";
        dtNewdr["AgencyNm"] = "No Agency";

        dt.Rows.Add(dtNewdr);
        Session["AgencyData"] = dt;

        // The grid is rebound only when it already shows rows, so an empty grid stays empty until
        // the next bind.
        if (grdeditagency.Rows.Count > 0)
        {
            grdeditagency.DataSource = dt;
            grdeditagency.DataBind();
        }
    }

    /// <summary>
    /// Builds a fresh three-column table of untyped (string) columns holding only the placeholder
    /// row, stores it in session and binds it; this is the fallback when session holds no table.
    /// </summary>
    private void fnInit()
    {
        DataTable dtStaticWitness = new DataTable();
        DataColumn c1 = new DataColumn();
        c1.ColumnName = "ChallanID";
        dtStaticWitness.Columns.Add(c1);
        c1 = new DataColumn();
        c1.ColumnName = "WitnessID";
        dtStaticWitness.Columns.Add(c1);
        c1 = new DataColumn();
        c1.ColumnName = "AgencyNm";
        dtStaticWitness.Columns.Add(c1);      

        DataRow drItems = dtStaticWitness.NewRow();
        drItems["ChallanID"] = "0";
        drItems["WitnessID"] = "0";
        drItems["AgencyNm"]="No Agency";
        
        dtStaticWitness.Rows.Add(drItems);
        Session["AgencyData"] = dtStaticWitness;

        if (dtStaticWitness.Rows.Count > 0)
        {
            grdeditagency.DataSource = dtStaticWitness;
            grdeditagency.DataBind();
        }
    }
    /// <summary>
    /// Binding always reads the grid from session. It picks between a direct bind, adding a
    /// placeholder to an empty table, or building a new one.
    /// </summary>
    private void BindAgencyData()
    {
        DataTable dt = new DataTable();
        if (Session["AgencyData"] is DataTable)
        {
            dt = ((DataTable)Session["AgencyData"]);
            if (dt.Rows.Count > 0)
            {
                grdeditagency.DataSource = dt;
                grdeditagency.DataBind();
            }
            else
            {
                FnAddNewRow();
            }
        }
        else
        {
            fnInit();
        }
    }
    /// <summary>
    /// Starts an insert. It reads the saved agencies straight from the table, puts a blank row at
    /// index 0 and opens it in edit mode. `SqlDataAdapter.Fill` opens and closes the connection
    /// itself. The session table is not touched.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dbLIMSConnString"].ConnectionString);

        SqlDataAdapter da1 = new SqlDataAdapter("SELECT * FROM tbWitness where ChallanID=@ChallanID", sqlcon);
        da1.SelectCommand.Parameters.AddWithValue("@ChallanID", challanid);
        DataTable dt = new DataTable();
        da1.Fill(dt);  //add empty row at Rows[0] 
        DataRow dr = dt.NewRow();
        dt.Rows.InsertAt(dr, 0);
        grdeditagency.EditIndex = 0;
        grdeditagency.DataSource = dt;
        grdeditagency.DataBind();
        ((LinkButton)grdeditagency.Rows[0].Cells[2].Controls[0]).Text = "Insert";  
        
    }
    protected void btneditchallan_Click(object sender, EventArgs e)
    {
        fnUpdateChallanMaster();
    }
    /// <summary>
    /// Deletes at once in the database with flag 6 and then reloads the list, unlike in-grid edits,
    /// which wait for the challan save.
    /// </summary>
    protected void grdeditagency_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        grdeditagency.Rows[e.RowIndex].Cells[3].Attributes.Add("onclick", "return confirm('Do You Really Want To Delete Agency Name');");
        int InID = 0;
        // A data key of 0 marks the placeholder row or an unsaved row, which is refused with a
        // message instead of being deleted.
        InID = Convert.ToInt32(grdeditagency.DataKeys[e.RowIndex].Value.ToString());

        if (InID != 0)
        {
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(8);
            dbobj.dbManager.AddParameters(0, "@flag", 6, "Input", 0);
            dbobj.dbManager.AddParameters(1, "@WitnessID", InID, "Input", 0);
            dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
            dbobj.dbManager.AddParameters(3, "@AgencyNm", "", "Input", 0);
            dbobj.dbManager.AddParameters(4, "@Witness", "", "Input", 0);
            dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
            dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
            dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
            dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbWitness");

            // ResultId comes back in slot 5 and is compared as text; "1" means the delete
            // succeeded.
            if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() == "1")
            {
                string message = "Agency Deleted Successfully.";
                string script = string.Format("alert('{0}');", message);
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "MyScript", script, true);
                DataSet dt = new DataSet();
                dbobj.dbManager.Open();
                dbobj.dbManager.CreateParameters(8);
                dbobj.dbManager.AddParameters(0, "@flag", 3, "Input", 0);
                dbobj.dbManager.AddParameters(1, "@WitnessID","", "Input", 0);
                dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
                dbobj.dbManager.AddParameters(3, "@AgencyNm", "", "Input", 0);
                dbobj.dbManager.AddParameters(4, "@Witness", "", "Input", 0);
                dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
                dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
                dt = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbWitness");

                if (dt.Tables[0].Rows.Count > 0)
                {
                    Session["AgencyData"] = dt.Tables[0];
                }
                else
                {
                    // Storing an empty string rather than a table makes `BindAgencyData` treat the
                    // session as empty and rebuild the "No Agency" placeholder through `fnInit`.
                    Session["AgencyData"] = "";
                }
                BindAgencyData();
            }
            else
            {
                string editmessage = "Agency Not Deleted Successfully.";
                string editscript = string.Format("alert('{0}');", editmessage);
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "MyScript", editscript, true);

            }
        }
        else
        {
            string message = "You Can Not Delete This Row .";
            string script = string.Format("alert('{0}');", message);
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "MyScript", script, true);
        }
    }
    /// <summary>
    /// Adds a browser confirm to the delete cell of each data row; returning false from it stops
    /// the postback, so `grdeditagency_RowDeleting` never runs when the user cancels.
    /// </summary>
    protected void grdeditagency_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
            e.Row.Cells[3].Attributes.Add("onclick", "return confirm('Do You Really Want To Delete Agency Name');");
    }
    /// <summary>
    /// Edit mode is re-rendered from the session table, so the row index chosen here must line up
    /// with that table's rows.
    /// </summary>
    protected void grdeditagency_RowEditing(object sender, GridViewEditEventArgs e)
    {
        GridView grd = (GridView)sender;
        grd.EditIndex = e.NewEditIndex;
        BindAgencyData();
    }

    /// <summary>
    /// Rejects only the exact empty string: a name of spaces passes. On failure it queues an alert
    /// and returns false so the caller skips its database or session write.
    /// </summary>
    public Boolean CheckAgencyValidation(String agency)
    {
        if (agency == "")
        {
            String strn = "Enter Agency Name ";
            String msg = "<script language=\"javascript\">alert('" + strn + "'); </script>";
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "ff", msg, false);

            return false;
        }

        return true;
    }

    protected void grdeditagency_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        // Checks row 0 only, because `btnAdd_Click` always puts the new row at index 0 with its
        // link relabelled "Insert".
        if (((LinkButton)grdeditagency.Rows[0].Cells[2].Controls[0]).Text == "Insert")
        {

            // The text box is taken by position, the second control in cell 1, so a change to the
            // grid template's layout would break this cast.
            TextBox txttextname = (TextBox)grdeditagency.Rows[0].Cells[1].Controls[1];

            if (CheckAgencyValidation(txttextname.Text))
            {
                dbobj.dbManager.Open();
                dbobj.dbManager.CreateParameters(8);
                // Flag 1 inserts the agency for this challan. ResultId "1" means success and any
                // other value is reported as a duplicate name.
                dbobj.dbManager.AddParameters(0, "@flag", 1, "Input", 0);
                dbobj.dbManager.AddParameters(1, "@WitnessID", "", "Input", 0);
                dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
                dbobj.dbManager.AddParameters(3, "@Witness", "", "Input", 0);
                dbobj.dbManager.AddParameters(4, "@AgencyNm", txttextname.Text, "Input", 0);
                dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
                dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
                dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbWitness");



                if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() == "1")
                {
                    DataSet ds = new DataSet();
                    dbobj.dbManager.Open();
                    dbobj.dbManager.CreateParameters(8);
                    dbobj.dbManager.AddParameters(0, "@flag", 3, "Input", 0);
                    dbobj.dbManager.AddParameters(1, "@WitnessID", "", "Input", 0);
                    dbobj.dbManager.AddParameters(2, "@ChallanID", challanid, "Input", 0);
                    dbobj.dbManager.AddParameters(3, "@AgencyNm", "", "Input", 0);
                    dbobj.dbManager.AddParameters(4, "@Witness", "", "Input", 0);
                    dbobj.dbManager.AddParameters(5, "@ResultId", 0, "Output", 0);
                    dbobj.dbManager.AddParameters(6, "@OutParaID", "inoutparam", "Output", 150);
                    dbobj.dbManager.AddParameters(7, "@OutParaTable", "inoutparam", "Output", 150);
                    ds = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbWitness");

                    // An empty reload leaves the previous session table in place, but edit mode
                    // still ends and the grid rebinds from it.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        Session["AgencyData"] = ds.Tables[0];
                    }
                    grdeditagency.EditIndex = -1;
                    BindAgencyData();
                }
                else
                {
                    string message = "Agency Name Already Exist ";
                    string script = string.Format("alert('{0}');", message);
                    ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "MyScript", script, true);
                }
            }
        }
        else
        {
            // Editing an existing row changes only the in-memory session table at the same index
            // as the grid row. The change is saved only when the challan itself is saved.
            dtagency = (DataTable)Session["AgencyData"];
            TextBox txtagency = (TextBox)grdeditagency.Rows[e.RowIndex].Cells[1].FindControl("txtagency");
            if (CheckAgencyValidation(txtagency.Text))
            {
                dtagency.Rows[e.RowIndex]["AgencyNm"] = txtagency.Text;
                Session["AgencyData"] = dtagency;
                grdeditagency.EditIndex = -1;
                BindAgencyData();
            }

        }



    }
    /// <summary>
    /// Leaves edit mode and rebinds from session, which also drops the blank row added by
    /// `btnAdd_Click`, since that row was never stored in session.
    /// </summary>
    protected void grdeditagency_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        grdeditagency.EditIndex = -1;
        BindAgencyData();
    }
}
