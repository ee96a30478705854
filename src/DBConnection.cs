using System;
using System.Data.SqlClient;

namespace DatabaseEngine
{
    public class DBConnection
    {
        #region DataMembers

        private static string strConnectionString = Environment.GetEnvironmentVariable("BUSINESSLOGIC_CONNECTION")
            ?? "Data Source=127.0.0.1,1433;User ID=sa;Password=sa";

        #endregion DataMembers

        #region Methods

        public static SqlConnection OpenConnection()
        {
            return new SqlConnection(strConnectionString);
        }

        #endregion Methods
    }
}
