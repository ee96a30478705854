/*
 * Changes a user's password by sending the username and password held in its properties to the
 * PrcChangePassword stored procedure and returning the message that the procedure writes back.
 * Callers set both properties first and then call Save with "u".
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DatabaseEngine;
using BusinessLogic;

namespace BusinessLogic
{
    public class ChangePwd
    {

        #region DataMembers

        private string strUsername;
        private string strPassword;
        /// <summary>
        /// Holds the last result text and keeps it between calls; it is null until Save runs the
        /// update.
        /// </summary>
        private string strMessage;

        #endregion DataMembers

        #region Properties

        public string prpUsername
        {
            set
            {
                strUsername = value;
            }
            get
            {
                return strUsername;
            }
        }

        public string prpPassword
        {
            set
            {
                strPassword = value;
            }
            get
            {
                return strPassword;
            }
        }

        #endregion Properties

        #region Methods


        /// <summary>
        /// Only "u", after trimming, runs the update. Any other value returns the previous message
        /// unchanged. A null Param throws before any command is built.
        /// </summary>
        public string Save(string Param)
        {
            if (Param.Trim() == "u")
            {
                SqlCommand cmdUpdate = new SqlCommand("PrcChangePassword", DBConnection.OpenConnection());
                try
                {
                    cmdUpdate.Parameters.Add("@UserName", SqlDbType.VarChar, 100).Value = strUsername;
                    cmdUpdate.Parameters.Add("@Password", SqlDbType.VarChar, 50).Value = strPassword;
                    cmdUpdate.Parameters.Add("@Message", SqlDbType.VarChar, 200).Direction = ParameterDirection.Output;

                    cmdUpdate.CommandType = CommandType.StoredProcedure;
                    cmdUpdate.Connection.Open();
                    cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Connection.Close();
                    strMessage = cmdUpdate.Parameters["@Message"].Value.ToString();
                }
                catch (Exception)
                {
                    // Any failure while opening, executing or reading the message ends here. The
                    // connection is closed only if it was opened, and the caller gets fixed text
                    // instead of the exception.
                    if (cmdUpdate.Connection.State == ConnectionState.Open)
                        cmdUpdate.Connection.Close();

                    strMessage = "Update Operation Failed";
                }
            }
            return strMessage;
        }
        #endregion Methods
    }
}
