/*
 * Writes one audit record: it opens the connection, fills the seven parameters of the stored
 * procedure sp_tbAuditData in order and runs it, and ExecuteNonQuery then closes the connection.
 */
using System.Data;

public class clsFunction
{
    public enum eActionCategory { Challan_Master = 1 }
    public enum eActionComment { Ins = 1, Upd = 2 }

    AccessDB dbobj = new AccessDB();

    public void Insert_AuditData(int userId, string actionDate, int actionCategory, int keyValue, string keyText, int actionComment, string remark)
    {
        dbobj.dbManager.Open();
        // The count must match the indexes 0 to 6 filled below.
        dbobj.dbManager.CreateParameters(7);
        dbobj.dbManager.AddParameters(0, "@UserID", userId, "Input", 0);
        // The date goes in as a string, so its format is left to the procedure.
        dbobj.dbManager.AddParameters(1, "@ActionDate", actionDate, "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ActionCategory", actionCategory, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@KeyValue", keyValue, "Input", 0);
        dbobj.dbManager.AddParameters(4, "@KeyText", keyText, "Input", 0);
        dbobj.dbManager.AddParameters(5, "@ActionComment", actionComment, "Input", 0);
        dbobj.dbManager.AddParameters(6, "@Remark", remark, "Input", 0);
        dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbAuditData");
    }
}
