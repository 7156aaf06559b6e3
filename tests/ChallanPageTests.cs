/*
 * Checks the challan edit page end to end. Helpers write and read MariaDB directly with positional
 * @p0, @p1 parameters, while Browser loads and posts the page. Assertions then compare the
 * returned HTML and fields with database rows. Fresh challan numbers keep tests apart in the
 * shared tables.
 */
using MySqlConnector;

// Each test adds its own challan rows to MariaDB, then works the page over HTTP as a user does.
public class ChallanPageTests
{
    static object? Scalar(string sql, params object[] values)
    {
        using var db = new MySqlConnection(Environment.GetEnvironmentVariable("MARIADB") ?? "Server=127.0.0.1;User ID=lims;Password=lims;Database=lims");
        db.Open();
        var command = new MySqlCommand(sql, db);
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
        return command.ExecuteScalar();
    }

    /// <summary>
    /// Gives "T" plus the first ten hex digits of a new GUID, which is eleven characters.
    /// </summary>
    static string NewNumber() => "T" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>
    /// Stores a fixed description and fixed dates that the open test reads back. It adds one
    /// witness row with an empty Witness for each agency name, and none when no names are given.
    /// </summary>
    static int AddChallan(string number, int priority, params string[] agencies)
    {
        int id = Convert.ToInt32(Scalar("INSERT INTO tbChallanMaster (Cust_Challanno, Cust_ChallanDate, Challan_Description, ReportDeliveryDate, Priority) " +
            "VALUES (@p0, '2026-12-01', 'soil samples', '2026-12-20', @p1); SELECT LAST_INSERT_ID()", number, priority));
        foreach (var agency in agencies) Scalar("INSERT INTO tbWitness (ChallanID, AgencyNm, Witness) VALUES (@p0, @p1, '')", id, agency);
        return id;
    }

    /// <summary>
    /// The count is cast to long because MariaDB returns COUNT(*) as a 64-bit value.
    /// </summary>
    static long Agencies(int challan, string name) => (long)Scalar("SELECT COUNT(*) FROM tbWitness WHERE ChallanID = @p0 AND AgencyNm = @p1", challan, name)!;

    [Fact]
    public void OpenChallan_FillsFieldsPriorityAndAgencyGrid()
    {
        var number = NewNumber();
        var page = new Browser().Open("?ChallanID=" + AddChallan(number, 1, "City Police"));
        Assert.Equal(number, page.Fields["txteditCustChallanNo"]);
        // The page shows stored dates in day/month/year order.
        Assert.Equal("01/12/2026", page.Fields["txteditCustChallanDate"]);
        Assert.Equal("soil samples", page.Fields["txteditChallanDescription"]);
        Assert.Equal("20/12/2026", page.Fields["txteditReportDeliveryDate"]);
        // Priority 1 checks the High radio, and the next test shows that 0 checks Low.
        Assert.Equal("rdbtnedit_High", page.Fields["Priority"]);
        Assert.Contains(">City Police<", page.Html);
    }

    [Fact]
    public void OpenChallan_WithoutAgencyOrWithoutChallan_ShowsNoAgencyRow()
    {
        var page = new Browser().Open("?ChallanID=" + AddChallan(NewNumber(), 0));
        Assert.Equal("rdbtnedit_Low", page.Fields["Priority"]);
        Assert.Contains(">No Agency<", page.Html);

        // With no ChallanID no radio is checked, so Browser leaves Priority out of Fields.
        page = new Browser().Open("");
        Assert.Equal("", page.Fields["txteditCustChallanNo"]);
        Assert.False(page.Fields.ContainsKey("Priority"));
        Assert.Contains(">No Agency<", page.Html);
    }

    [Fact]
    public void SaveChallan_StoresFieldsAndWritesAudit()
    {
        var number = NewNumber();
        Scalar("ALTER TABLE tbWitness AUTO_INCREMENT = 40000"); // agency ids past a short's range
        int id = AddChallan(number, 1, "City Police");
        var page = new Browser().Open("?ChallanID=" + id);
        page.Fields["txteditCustChallanNo"] = number + "b";
        // The date is typed in day/month/year order; the query below checks that the same day was
        // stored.
        page.Fields["txteditCustChallanDate"] = "05/11/2026";
        page.Fields["Priority"] = "rdbtnedit_Low";
        page.Press("btneditchallan");
        Assert.Contains("Challan Updated Successfully.", page.Html);
        // The row matches only if the new number, the new date and Low priority (0) were all
        // saved.
        Assert.Equal(number + "b", Scalar("SELECT Cust_Challanno FROM tbChallanMaster WHERE ChallanID = @p0 AND Cust_ChallanDate = '2026-11-05' AND Priority = 0", id));
        // Exactly one audit row with the remark 'Updated' must exist for this challan.
        Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM tbAuditData WHERE KeyValue = @p0 AND Remark = 'Updated'", id));
    }

    [Fact]
    public void SaveChallan_WithAnotherChallansNumber_SaysRecordAlreadyExists()
    {
        var taken = NewNumber();
        AddChallan(taken, 1);
        var number = NewNumber();
        int id = AddChallan(number, 1);
        var page = new Browser().Open("?ChallanID=" + id);
        page.Fields["txteditCustChallanNo"] = taken;
        page.Press("btneditchallan");
        Assert.Contains("Record Already Exists.", page.Html);
        // The number is unchanged, which shows the save was refused.
        Assert.Equal(number, Scalar("SELECT Cust_Challanno FROM tbChallanMaster WHERE ChallanID = @p0", id));
    }

    [Fact]
    public void AddAgency_InsertsRowAndRefusesEmptyOrTakenName()
    {
        int id = AddChallan(NewNumber(), 1, "Forest Office");
        // btnAdd puts the grid in insert mode, with a txtagency box and an Insert link.
        var page = new Browser().Open("?ChallanID=" + id).Press("btnAdd");
        Assert.Contains(">Insert</a>", page.Html);
        // The box name has a grid prefix, so Field finds it by its ending.
        page.Fields[page.Field("txtagency")] = "";
        page.Click("Insert");
        Assert.Contains("Enter Agency Name", page.Html);
        page.Fields[page.Field("txtagency")] = "Forest Office";
        page.Click("Insert");
        Assert.Contains("Agency Name Already Exist", page.Html);
        page.Fields[page.Field("txtagency")] = "Water Board";
        page.Click("Insert");
        Assert.Equal(1L, Agencies(id, "Water Board"));
        Assert.Contains(">Water Board<", page.Html);
        // Once the insert succeeds the box is gone, so the grid has left insert mode.
        Assert.DoesNotContain("txtagency", page.Html);
    }

    [Fact]
    public void RenameAgency_KeepsNameInGridUntilSaveAndCancelLeavesEditMode()
    {
        int id = AddChallan(NewNumber(), 1, "Old Name");
        var page = new Browser().Open("?ChallanID=" + id).Click("Edit");
        page.Fields[page.Field("txtagency")] = "New Name";
        page.Click("Update");
        Assert.Contains(">New Name<", page.Html);
        // Update changes only the grid; the table keeps the old name until btneditchallan saves.
        Assert.Equal(1L, Agencies(id, "Old Name"));
        page.Press("btneditchallan");
        Assert.Equal(1L, Agencies(id, "New Name"));

        page.Click("Edit");
        Assert.Contains("txtagency", page.Html);
        page.Click("Cancel");
        Assert.DoesNotContain("txtagency", page.Html);

        // A challan with no agency shows only its "No Agency" row, and editing that row adds the
        // first agency.
        page = new Browser().Open("?ChallanID=" + AddChallan(NewNumber(), 1)).Click("Edit");
        page.Fields[page.Field("txtagency")] = "First Agency";
        page.Click("Update");
        Assert.Contains(">First Agency<", page.Html);
    }

    [Fact]
    public void DeleteAgency_RemovesItAndRefusesNoAgencyRowOrMissingAgency()
    {
        int id = AddChallan(NewNumber(), 1, "Gone Agency", "Kept Agency");
        var page = new Browser().Open("?ChallanID=" + id);
        // The row is deleted behind the page's back, so the first Delete link points at an agency
        // that no longer exists.
        Scalar("DELETE FROM tbWitness WHERE ChallanID = @p0 AND AgencyNm = 'Gone Agency'", id);
        page.Click("Delete");
        Assert.Contains("Agency Not Deleted Successfully.", page.Html);

        // nth = 1 clicks the second Delete link on the page.
        page.Click("Delete", 1);
        Assert.Contains("Agency Deleted Successfully.", page.Html);
        Assert.Equal(0L, Agencies(id, "Kept Agency"));
        Assert.Contains(">No Agency<", page.Html);

        page.Click("Delete");
        // Only the "No Agency" row is left, and the page refuses to delete it.
        Assert.Contains("You Can Not Delete This Row .", page.Html);
    }

    [Fact]
    public void CalendarButtonsAndCancel_AreWired()
    {
        var html = new Browser().Open("").Html;
        // Checks that the calendar extender wired the image's click, and that the picked date is
        // written into the target box in dd/MM/yyyy form.
        Assert.Contains("id=\"Image3\" onclick=\"document.getElementById(&#39;CalendarExtender3&#39;).showPicker()", html);
        Assert.Contains("document.getElementById('txteditReportDeliveryDate').value='dd/MM/yyyy'", html);
        Assert.Contains("onclick=\"window.close();return false;\" id=\"btncanceleditchallan\"", html);
    }
}
