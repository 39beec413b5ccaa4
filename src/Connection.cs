/*
 * Keeps one shared static SqlConnection and runs raw SQL text through it as scalar, table or
 * non-query commands. Each helper checks conObject.State and calls open() when needed, so open()
 * must have created conObject once, with connectionString set, before any other helper runs.
 * executeNonQuery scans the SQL text for dates and skips the statement when any of them falls on
 * or before the latest closingEntry date. executeQueryWithoutDateCheck runs the same kind of
 * statement without that scan. getPermission resolves a role's permission for the current group
 * and user.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Data;

namespace ProcurementManagment
{
    class Connection
    {
        /// <summary>
        /// Created by open() and shared by every helper; it is only closed when open() reconnects.
        /// </summary>
        public static SqlConnection conObject;
        /// <summary>
        /// Read on each open() call, so a change takes effect at the next reconnect.
        /// </summary>
        public static string connectionString;

        internal static string executeScalarQuery(string strSql)
        {

            if (!(conObject.State == ConnectionState.Open))
                open();

            SqlCommand cmdObj = new SqlCommand(strSql, conObject);
            // ExecuteScalar yields the first column of the first row, or null when there are no
            // rows; a database NULL comes back as DBNull, whose ToString is "".
            object val = cmdObj.ExecuteScalar();
            if (val != null)
            {
                return val.ToString();
            }
            else
                return null;
        }
        /// <summary>
        /// Always reconnects: an open connection is closed and reopened with the current
        /// connectionString.
        /// </summary>
        internal static void open()
        {
            if (conObject == null)
            {
                conObject = new SqlConnection();
                conObject.ConnectionString = connectionString;
            }

            // ConnectionString can only be assigned while the connection is closed, hence the
            // Close first.
            if (conObject.State == ConnectionState.Open)
                conObject.Close();
            conObject.ConnectionString = connectionString;
            conObject.Open();

        }
        /// <summary>
        /// Returns the affected row count, or -1 when the date check blocks the statement or any
        /// exception is thrown; the exception message goes to the console.
        /// </summary>
        internal static int executeNonQuery(string strSql)
        {
            int retVal = -1;
            try
            {
                // The date check runs first and itself queries closingEntry through
                // executeScalarQuery, which opens the connection if needed.
                if (!checkClosingDate(strSql))
                {

                    if (!(conObject.State == ConnectionState.Open))
                       open();

                    SqlCommand cmdObject = new SqlCommand(strSql, conObject);
                    retVal = cmdObject.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// True when any date found in the text is on or before the last closing date; with no
        /// closing entry that date is DateTime.MinValue, so nothing is blocked.
        /// </summary>
        internal static bool checkClosingDate(string strSql)
        {
            bool failDate = false;
            // Matches one or two digits, a dot, hyphen or slash, a word such as a month name or
            // number, another separator, then four digits.
            string datePattern = "\\d{1,2}[\\.\\-\\/]\\w+[\\.\\-\\/]\\d{4}";
            DateTime closingDate = lastClosingDate();
            foreach (Match m in Regex.Matches(strSql.ToLower(), datePattern))
            {
                DateTime parsedDate;
                // Matches that TryParse rejects under the current culture are ignored.
                if (DateTime.TryParse(m.ToString(), out parsedDate))
                {
                    if (parsedDate <= closingDate)
                         failDate = true;
                }
            }
          
            return failDate;
        }

        /// <summary>
        /// Both a null scalar (no rows) and "" (a NULL max) map to DateTime.MinValue.
        /// </summary>
        private static DateTime lastClosingDate()
        {

            string lastClosingDate = executeScalarQuery("Select max(closingDate) from closingEntry");
            if (lastClosingDate == null)
            {
                return DateTime.MinValue;
            }
            else if (lastClosingDate == "")
            {
                return DateTime.MinValue;
            }
            else
            {
                // Uses current-culture parsing; a throw here is caught by executeNonQuery, which
                // then returns -1.
                return DateTime.Parse(lastClosingDate);
            }
        }
       internal static DataTable executeQuery(string strSql)
        {
            DataTable dataTable = new DataTable();

            if (!(conObject.State == ConnectionState.Open))
                open();

            SqlCommand cmdObj = new SqlCommand(strSql, conObject);
            SqlDataAdapter sqlAdaptObj = new SqlDataAdapter(cmdObj);
            sqlAdaptObj.Fill(dataTable);
            return dataTable;
        }

       internal static string getUpdatePass()
       {
           return "nopass";
       }

       /// <summary>
       /// Same as executeNonQuery but without checkClosingDate, so it also writes statements dated
       /// inside a closed period.
       /// </summary>
       internal static int executeQueryWithoutDateCheck(string strSql)
        {
            int retVal = -1;

            try
            {
                if (!(conObject.State == ConnectionState.Open))
                    open();

                SqlCommand cmdObject = new SqlCommand(strSql, conObject);
                retVal = cmdObject.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return retVal;
        }

       /// <summary>
       /// Group row is read first and a matching user row overrides it: group Read plus user Write
       /// gives Write; neither row gives Deny.
       /// </summary>
       internal static string getPermission(string RoleName)
       {

           string permission = "";
            string strSql = "Select * from userRights where Role=@role";
            if (!(conObject.State == ConnectionState.Open))
                open();
            SqlCommand cmdObj = new SqlCommand(strSql, conObject);
            // A null role is sent as an empty string.
            cmdObj.Parameters.AddWithValue("@role", RoleName ?? "");
            DataTable dt = new DataTable();
            SqlDataAdapter sqlAdaptObj = new SqlDataAdapter(cmdObj);
            sqlAdaptObj.Fill(dt);
            // DataTable.Select filters use single-quoted literals, so escapeFilterValue doubles
            // quotes to keep names containing ' intact.
            DataRow[] drr = dt.Select("nameType='Group' and name='" + escapeFilterValue(frmFrontClass.group) + "'");
            if (drr.Length != 0)
            {
                permission = drr[0]["permission"].ToString();
            }
            drr = dt.Select("nameType='User' and name='" + escapeFilterValue(frmFrontClass.user) + "'");
            if (drr.Length != 0)
            {
                permission = drr[0]["permission"].ToString();
            }
            // Also applies when the matching row's permission column is empty.
            if (permission == "")
                permission = "Deny";
            return permission;
       }

       private static string escapeFilterValue(object value)
       {
           return value == null ? "" : value.ToString().Replace("'", "''");
       }
    }
}
