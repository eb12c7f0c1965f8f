/*
 * Static helpers over System.Data.SQLite that create, open, close, build and query a database
 * named without its extension; each method that takes a name adds ".db" itself. The device lookups
 * open a connection with ConnectToDatabase, read one text column with ReadInfo and release it with
 * CloseDatabase, in that order. The create, connect, close and table methods log failures and
 * report them through their return value. FillTable and ReadInfo let exceptions reach the caller.
 */
using System.Data.SQLite;

namespace GvLoader.CommonUtil
{
    public class SqliteUtil
    {
        public static bool CreateNewDatabase(string sDataBaseName)
        {
            try
            {
                SQLiteConnection.CreateFile(sDataBaseName + ".db");
                return true;
            }
            catch (System.Exception e)
            {
                LogUtil.Error("GvLoader", "SqliteUtil CreateNewDatabase fail:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// On failure the out connection is null and false is returned, so callers must test the
        /// result before using the connection.
        /// </summary>
        public static bool ConnectToDatabase(string sDataBaseName, out SQLiteConnection dbConnection)
        {
            try
            {
                dbConnection = new SQLiteConnection("Data Source=" + sDataBaseName + ".db;Version=3;");
                dbConnection.Open();
                return true;
            }
            catch (System.Exception e)
            {
                LogUtil.Error("GvLoader", "SqliteUtil ConnectToDatabase fail:" + e.Message);
                dbConnection = null;
                return false;
            }
        }

        public static void CloseDatabase(SQLiteConnection dbConnection)
        {
            try
            {
                dbConnection.Close();
            }
            catch (System.Exception e)
            {
                LogUtil.Error("GvLoader", "SqliteUtil CloseDatabase fail:" + e.Message);
                
            }
        }

        /// <summary>
        /// sColumnInfo is the column definition list placed inside the parentheses; "if not exists"
        /// makes a repeated call a no-op that still returns true.
        /// </summary>
        public static bool CreateTable(SQLiteConnection dbConnection, string sTableName, string sColumnInfo)
        {
            try
            {
                SQLiteCommand sqlite_cmd;

                string Createsql = "create table if not exists "+ sTableName + " (" + sColumnInfo + ")";
                sqlite_cmd = new SQLiteCommand(Createsql, dbConnection);
                sqlite_cmd.ExecuteNonQuery();
                return true;
            }
            catch (System.Exception e)
            {
                LogUtil.Error("GvLoader", "SqliteUtil CreateTable fail:" + e.Message);
                return false;
            }

        }

        /// <summary>
        /// Only the value is bound as a parameter; the table and column names go into the SQL text
        /// as given.
        /// </summary>
        public static void FillTable(SQLiteConnection dbConnection, string sTableName, string sColumnName, string sInfoText)
        {
            SQLiteCommand sqlite_cmd;
            string sCmdString = "insert into "+ sTableName+" ("+ sColumnName + ") values (@info)";
            sqlite_cmd = new SQLiteCommand(sCmdString, dbConnection);
            sqlite_cmd.Parameters.AddWithValue("@info", sInfoText);
            sqlite_cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads every row and keeps the column value of the last one, so a one-row table yields
        /// that row's value and an empty table yields "".
        /// </summary>
        public static string ReadInfo(SQLiteConnection dbConnection, string sTableName, string sColumnName)
        {
            string sql;
            SQLiteCommand command;
            SQLiteDataReader reader;
            string sDeviceInfo = "";


            sql = "select * from " + sTableName;
            command = new SQLiteCommand(sql, dbConnection);
            reader = command.ExecuteReader();

            while (reader.Read())
                sDeviceInfo = reader[sColumnName].ToString();

            reader.Close();
            command.Dispose();
            return sDeviceInfo;
        }
    }
}
