/*
 * Holds a lab test's name, sample type, special information, turnaround time and price, and saves
 * them through stored procedures. It either inserts a new record or updates the one keyed by
 * prpRecID. SaveTestDetails chooses the procedure from its argument, binds each field as a
 * parameter and runs the command. It returns the procedure's output message, or a fixed failure
 * text if anything throws, and keeps that result in strMessage. The fields are public and can be
 * set without the properties.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace BusinessLogic
{
    public class TestDetails
    {

        #region DataMembers

        public string strNameOfTest;
        public string strSampleType;
        public string strSpecialInfo;
        public string strTurnAroundTime;
        /// <summary>
        /// Held as a decimal despite its prefix, and 0 if never set.
        /// </summary>
        public decimal strPrice;
        public string strMessage;
        /// <summary>
        /// Record key, used only by the update branch and 0 if never set.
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
        public string prpNameOfTest
        {
            set
            {
                strNameOfTest = value;
            }
            get
            {
                return strNameOfTest;
            }
        }

        public string prpSampleType
        {
            set
            {
                strSampleType = value;
            }
            get
            {
                return strSampleType;
            }
        }

        public string prpSpecialInfo
        {
            set
            {
                strSpecialInfo = value;
            }
            get
            {
                return strSpecialInfo;
            }
        }

        public string prpTurnAroundTime
        {
            set
            {
                strTurnAroundTime = value;
            }
            get
            {
                return strTurnAroundTime;
            }
        }

        public decimal prpPrice
        {
            set
            {
                strPrice = value;
            }
            get
            {
                return strPrice;
            }
        }

        #endregion Properites


        /// <summary>
        /// "i", after trimming, inserts. Any other value, such as "u" or "", updates the record
        /// keyed by strRecID. A null param throws a NullReferenceException before the try is
        /// reached.
        /// </summary>
        public string SaveTestDetails(string param)
        {
            if (param.Trim() == "i")
            {
                SqlCommand objSqlCmd = new SqlCommand("PrcInsertTestDetails", DatabaseEngine.DBConnection.OpenConnection());

                try
                {
                    objSqlCmd.Parameters.Add("@NameOfTest", SqlDbType.VarChar, 100).Value = strNameOfTest.ToString().Trim();
                    objSqlCmd.Parameters.Add("@SampleType", SqlDbType.VarChar, 100).Value = strSampleType.ToString().Trim();
                    // Special information allows up to 500 characters, more than the other text
                    // fields. If any of these fields is null, the call fails inside the try and
                    // yields "Save Operation Failed".
                    objSqlCmd.Parameters.Add("@SpecialInfo", SqlDbType.VarChar, 500).Value = strSpecialInfo.ToString().Trim();
                    objSqlCmd.Parameters.Add("@TurnAroundTime", SqlDbType.VarChar, 100).Value = strTurnAroundTime.ToString().Trim();
                    objSqlCmd.Parameters.Add("@Price", SqlDbType.Decimal).Value = strPrice.ToString().Trim();

                    objSqlCmd.Parameters.Add("@Message", SqlDbType.VarChar, 200).Direction = ParameterDirection.Output;
                    objSqlCmd.CommandType = CommandType.StoredProcedure;

                    objSqlCmd.Connection.Open();
                    objSqlCmd.ExecuteNonQuery();
                    objSqlCmd.Connection.Close();
                    // Output parameter values stay available after Close, so the message is read
                    // last.
                    strMessage = objSqlCmd.Parameters["@Message"].Value.ToString();

                }
                catch (Exception)
                {
                    // Reached by any failure in building, opening or executing the command. The
                    // connection is closed only if it is still open, and the exception itself is
                    // discarded.
                    if (objSqlCmd.Connection.State == ConnectionState.Open)
                        objSqlCmd.Connection.Close();

                    strMessage = "Save Operation Failed";
                }
            }
            else
            {
                SqlCommand objSqlCmd = new SqlCommand("PrcUpdateTestDetails", DatabaseEngine.DBConnection.OpenConnection());

                try
                {
                    // Unlike the other fields, the key is bound as the int value itself.
                    objSqlCmd.Parameters.Add("@RecId", SqlDbType.BigInt).Value = strRecID;
                    objSqlCmd.Parameters.Add("@NameOfTest", SqlDbType.VarChar, 100).Value = strNameOfTest.ToString().Trim();
                    objSqlCmd.Parameters.Add("@SampleType", SqlDbType.VarChar, 100).Value = strSampleType.ToString().Trim();
                    objSqlCmd.Parameters.Add("@SpecialInfo", SqlDbType.VarChar, 500).Value = strSpecialInfo.ToString().Trim();
                    objSqlCmd.Parameters.Add("@TurnAroundTime", SqlDbType.VarChar, 100).Value = strTurnAroundTime.ToString().Trim();
                    objSqlCmd.Parameters.Add("@Price", SqlDbType.Decimal).Value = strPrice.ToString().Trim();

                    objSqlCmd.Parameters.Add("@Message", SqlDbType.VarChar, 200).Direction = ParameterDirection.Output;
                    objSqlCmd.CommandType = CommandType.StoredProcedure;

                    objSqlCmd.Connection.Open();
                    objSqlCmd.ExecuteNonQuery();
                    objSqlCmd.Connection.Close();
                    // A successful update returns whatever text the procedure wrote into @Message.
                    strMessage = objSqlCmd.Parameters["@Message"].Value.ToString();

                }
                catch (Exception)
                {
                    if (objSqlCmd.Connection.State == ConnectionState.Open)
                        objSqlCmd.Connection.Close();

                    // The update branch reports "Update Operation Failed", so callers can tell
                    // which branch failed.
                    strMessage = "Update Operation Failed";
                }
            }
            // The result also stays in strMessage for later reads.
            return strMessage;
        }
    }
}
