/*
 * Runs SQL Server commands over one connection and one shared parameter array. A caller calls
 * Open, then CreateParameters, then AddParameters for each index, then one Execute method, which
 * builds the command and closes the connection even when it fails.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

public class AccessDB
{
    public DBManager dbManager = new DBManager();
}

public class DBManager
{
    SqlConnection connection;
    public SqlParameter[] Parameters;

    public void Open()
    {
        connection = new SqlConnection(ConfigurationManager.ConnectionStrings["dbLIMSConnString"].ConnectionString);
        connection.Open();
    }

    public void CreateParameters(int count)
    {
        Parameters = new SqlParameter[count];
    }

    public void AddParameters(int index, string name, object value, string direction, int size)
    {
        Parameters[index] = new SqlParameter(name, value);
        // Only the exact string "Output" gives an output parameter; "output" or any other text
        // gives Input.
        Parameters[index].Direction = direction == "Output" ? ParameterDirection.Output : ParameterDirection.Input;
        // A size of zero or less leaves Size unset.
        if (size > 0)
            Parameters[index].Size = size;
    }

    SqlCommand Command(CommandType commandType, string commandText)
    {
        SqlCommand command = new SqlCommand(commandText, connection);
        command.CommandType = commandType;
        command.Parameters.AddRange(Parameters);
        return command;
    }

    public DataSet ExecuteDataSet(CommandType commandType, string commandText)
    {
        DataSet ds = new DataSet();
        try
        {
            new SqlDataAdapter(Command(commandType, commandText)).Fill(ds);
        }
        finally
        {
            // The connection closes after every call, so Open must run again before the next
            // command.
            connection.Close();
        }
        return ds;
    }

    public int ExecuteNonQuery(CommandType commandType, string commandText)
    {
        try
        {
            return Command(commandType, commandText).ExecuteNonQuery();
        }
        finally
        {
            connection.Close();
        }
    }
}
