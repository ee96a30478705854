/*
 * Holds a doctor's name, specialisation, available timings and email address, and saves them
 * through stored procedures. It either inserts a new record or updates the one keyed by prpRecID.
 * Callers fill the properties and then call SaveDrDetails with "i" to insert or with any other
 * value to update. The result is the procedure's output message or a fixed failure text, and it is
 * also kept in strMessage. The fields are public, so they can be set directly as well as through
 * the properties.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic
{
    public class DoctorDetails
    {
        #region DataMembers

        public string strDoctorName;
        public string strSpecialised ;
        public string strAvailableTime ;
        public string strEmailId;
        public string strMessage;
        /// <summary>
        /// Key of the record to change. Only the update branch sends it, and it is 0 if never set.
        /// </summary>
        public int strRecID;

        #endregion

        #region Properties

        
        public int prpRecID
        {
            set
            {
                strRecID = value;
            }
            get
            {
                return strRecID;
            }
        }
        public string prpDoctorName
        {
            set
            {
                strDoctorName = value;
            }
            get
            {
                return strDoctorName;
            }
        }

        public string prpSpecialised
        {
            set
            {
                strSpecialised = value;
            }
            get
            {
                return strSpecialised;
            }
        }

        public string prpAvailableTime
        {
            set
            {
                strAvailableTime = value;
            }
            get
            {
                return strAvailableTime;
            }
        }

        public string prpEmailId
        {
            set
            {
                strEmailId = value;
            }
            get
            {
                return strEmailId;
            }
        }

        #endregion Properites


        #region Methods

        /// <summary>
        /// The mode is trimmed, so " i " also inserts. Every other value, including "u" or an empty
        /// string, takes the update branch. A null param throws before any command exists.
        /// </summary>
        public string SaveDrDetails(string param)
        {
            if(param.Trim()=="i")
            {
                SqlCommand objSqlCmd = new SqlCommand("PrcInsertDoctorDetails", DatabaseEngine.DBConnection.OpenConnection());

                try
                {
                    // Each text field is trimmed before it is bound. If any of these fields is
                    // null, the call fails inside the try and returns "Save Operation Failed".
                    objSqlCmd.Parameters.Add("@DoctorName", SqlDbType.VarChar, 100).Value = strDoctorName.ToString().Trim();
                    objSqlCmd.Parameters.Add("@Specilisation", SqlDbType.VarChar, 100).Value = strSpecialised.ToString().Trim();
                    objSqlCmd.Parameters.Add("@AvailableTimings", SqlDbType.VarChar, 200).Value = strAvailableTime.ToString().Trim();
                    objSqlCmd.Parameters.Add("@EmailId", SqlDbType.VarChar, 100).Value = strEmailId.ToString().Trim();

                    // The procedure reports its outcome in this output parameter of up to 200
                    // characters. Its value can still be read after the connection is closed.
                    objSqlCmd.Parameters.Add("@Message", SqlDbType.VarChar, 200).Direction = ParameterDirection.Output;
                    objSqlCmd.CommandType = CommandType.StoredProcedure;

                    objSqlCmd.Connection.Open();
                    objSqlCmd.ExecuteNonQuery();
                    objSqlCmd.Connection.Close();
                    strMessage = objSqlCmd.Parameters["@Message"].Value.ToString();

                }
                catch (Exception)
                {
                    if (objSqlCmd.Connection.State == ConnectionState.Open)
                        objSqlCmd.Connection.Close();

                    strMessage = "Save Operation Failed";
                }
            }
            else 
            {
                SqlCommand objSqlCmd = new SqlCommand("PrcUpdateDoctorDetails", DatabaseEngine.DBConnection.OpenConnection());

                try
                {
                    // The key selects which row the procedure changes. It is bound as its text
                    // form, so 42 is sent as "42".
                    objSqlCmd.Parameters.Add("@RecId", SqlDbType.BigInt).Value = strRecID.ToString().Trim();
                    objSqlCmd.Parameters.Add("@DoctorName", SqlDbType.VarChar, 100).Value = strDoctorName.ToString().Trim();
                    objSqlCmd.Parameters.Add("@Specilisation", SqlDbType.VarChar, 100).Value = strSpecialised.ToString().Trim();
                    objSqlCmd.Parameters.Add("@AvailableTimings", SqlDbType.VarChar, 200).Value = strAvailableTime.ToString().Trim();
                    objSqlCmd.Parameters.Add("@EmailId", SqlDbType.VarChar, 100).Value = strEmailId.ToString().Trim();

                    objSqlCmd.Parameters.Add("@Message", SqlDbType.VarChar, 200).Direction = ParameterDirection.Output;
                    objSqlCmd.CommandType = CommandType.StoredProcedure;

                    objSqlCmd.Connection.Open();
                    objSqlCmd.ExecuteNonQuery();
                    objSqlCmd.Connection.Close();
                    strMessage = objSqlCmd.Parameters["@Message"].Value.ToString();

                }
                catch (Exception)
                {
                    // Closes the connection only if it reached the open state, so a failed Open is
                    // not followed by a second failing call here.
                    if (objSqlCmd.Connection.State == ConnectionState.Open)
                        objSqlCmd.Connection.Close();

                    strMessage = "Update Operation Failed";
                }
            }
            // The same text stays in strMessage for later reads.
            return strMessage;
        }

      
        #endregion Methods
    }
}
