/*
 * Writes one row per handled request into the Paring table and serves paged, filtered searches
 * over Paring and Liiklus_Log. Save inserts a ProcessInfo with typed parameters. Otsi and
 * OtsiLogisid build a WHERE clause from the non-blank filters through AppendAnd, bind the filter
 * values by name through AddParameters, and run two queries. A ROW_NUMBER paging query returns one
 * page, and a count query over the same filter fills total. The connection string is set by the
 * constructor or by Initialize and is shared by all calls; while it is empty, Save does nothing.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace Xtee.Core.Adapter.Gateway
{
    public class Dao : IDao
    {
        /// <summary>
        /// The column list and the value placeholders line up one to one. Save binds every
        /// placeholder, so a new column needs a placeholder here and a parameter in Save.
        /// </summary>
        const string query = @"INSERT INTO  [dbo].[Paring]
                       ([Id]
                       ,[StartTime]
                       ,[Duration]
                       ,[Operation]
                       ,[Destination]
                       ,[Client]
                       ,[Request]
                       ,[Response]
                       ,[Successful],[Actor])
                 VALUES
                       (@id
                       ,@StartTime
                       ,@Duration
                       ,@Operation
                       ,@Destination
                       ,@Client
                       ,@Request
                       ,@Response
                       ,@Successful,
                        @Actor)";

        /// <summary>
        /// Set by the constructor or by Initialize. When it is null or empty Save returns at once,
        /// while the search methods open connections with it as it is.
        /// </summary>
        private string dbConnectionString;

        public Dao(string dbConnectionString)
        {
            Initialize(dbConnectionString);
        }

        /// <summary>
        /// Leaves the connection string unset, so nothing is saved until Initialize is given a
        /// non-empty one.
        /// </summary>
        public Dao() {
        }

        public void Initialize(string connectionString)
        {
            this.dbConnectionString = connectionString;
        }

        public void Save(ProcessInfo processInfo)
        {
            // With no connection string, logging is off: the request is not recorded and no error
            // is raised.
            if (string.IsNullOrEmpty(this.dbConnectionString)) return;

            using (SqlConnection connection = new SqlConnection(dbConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(query, connection))
                {
                    connection.Open();
                    
                    cmd.Parameters.Add(new SqlParameter("Id", SqlDbType.UniqueIdentifier) { Value = processInfo.RequestId });
                    cmd.Parameters.Add(new SqlParameter("StartTime", SqlDbType.DateTime2) { Value = processInfo.StartTime });
                    cmd.Parameters.Add(new SqlParameter("Duration", SqlDbType.Time) { Value = processInfo.Duration });
                    cmd.Parameters.Add(new SqlParameter("Operation", SqlDbType.NVarChar) { Value = processInfo.Operation });
                    cmd.Parameters.Add(new SqlParameter("Destination", SqlDbType.VarChar) { Value = processInfo.Destination});
                    cmd.Parameters.Add(new SqlParameter("Client", SqlDbType.VarChar) { Value = processInfo.Client });
                    // Request and Response are stored as the files' path text via
                    // FileInfo.ToString; Otsi turns that text back into FileInfo objects.
                    cmd.Parameters.Add(new SqlParameter("Request", SqlDbType.VarChar) { Value = processInfo.Request == null ? null : processInfo.Request.ToString() });
                    cmd.Parameters.Add(new SqlParameter("Response", SqlDbType.VarChar) { Value = processInfo.Response == null ? null : processInfo.Response.ToString() });
                    // The Bit column stores true as 1 and false as 0.
                    cmd.Parameters.Add(new SqlParameter("Successful", SqlDbType.Bit) { Value = processInfo.Successful ? 1 : 0 });
                    cmd.Parameters.Add(new SqlParameter("Actor", SqlDbType.VarChar) { Value = processInfo.Actor });

                    // ADO.NET treats a parameter whose Value is null as not supplied, and the
                    // command then fails. Every null, such as a missing Operation, Client, Request
                    // or Actor, is therefore replaced with DBNull so the column stores SQL NULL.
                    foreach (SqlParameter p in cmd.Parameters)
                    {
                        if (p.Value == null)
                        {
                            p.Value = DBNull.Value;
                        }
                    }

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Logi search
        /// </summary>
        public List<Log> OtsiLogisid(string requestId, string algus, string lopp,
             string client, string level, string message,
            int pageSize, int pageNr, string sortField, string sortSuund, out int total)
        {
            // The default order is Id descending. A caller's sort is used only when IsValidSort
            // accepts both parts, because the sort text is placed straight into the SQL.
            String sortOrder = "Id desc";
            if (!String.IsNullOrEmpty(sortField) && IsValidSort(sortField, sortSuund))
            {
                sortOrder = sortField + " " + sortSuund;
            }

            // Column 0 of each row is the row number JNR, so the reader below reads the data
            // fields from index 1 onward.
            String topString = @"  select  ROW_NUMBER() OVER(ORDER BY  " + sortOrder + @") as JNR,
					                              Date,
                                                  RequestId,
                                                  [Message],
                                                  Client,
                                                 [Level],
                                                   Logger,
                                                 Exception ";
            // Keeps the rows numbered from (pageNr - 1) * pageSize + 1 up to pageNr * pageSize.
            // For pageNr 3 and pageSize 20 that is rows 41 to 60. Both values are ints, so only
            // numbers enter the SQL text.
            String bottomString = @" )
                 select    av.* 
                FROM Paging av  WHERE JNR BETWEEN (" + pageNr + @" - 1) * " + pageSize + @" + 1  AND " + pageNr + @"  * " + pageSize + @"  ";

            StringBuilder ands = new StringBuilder();
            Dictionary<String, String> parameters = new Dictionary<String, String>();
            // Blank or whitespace-only filters are left out. Each filter that is present adds an
            // AND on its own named parameter.
            AppendAnd("RequestId", requestId, ands, parameters);
            AppendAnd("Client", client, ands, parameters);
            AppendAnd("[Level]", level, ands, parameters);
            AppendAnd("Message", message, ands, parameters);
            // Dates are bound as text and converted in SQL with style 103 (dd/mm/yyyy). With both
            // bounds, BETWEEN includes both ends; with only lopp, the upper bound is exclusive.
            if (algus != null) parameters.Add("@algus", algus);
            if (lopp != null) parameters.Add("@lopp", lopp);
            if (algus != null && lopp != null)
            {
                ands.Append(" and  Date between CONVERT(datetime,@algus,103) and CONVERT(datetime,@lopp,103) ");
            }
            if (algus != null && lopp == null)
            {
                ands.Append(" and  Date >= CONVERT(datetime,@algus,103)  ");
            }
            if (algus == null && lopp != null)
            {
                ands.Append(" and  Date < CONVERT(datetime,@lopp,103)  ");
            }

            // Uses the same ands text and parameters as the page query, so total counts every
            // matching row, not only the rows on the page.
            String totalQuery =
                @" select count(*) 
                 from Liiklus_Log where 1=1 " + ands;

            // The CTE numbers every matching row in the chosen order, and bottomString then
            // selects a single page from it.
            String topQuery = @";WITH Paging AS  ( " + topString + @"
                 from Liiklus_Log where 1=1 " + ands + bottomString;

            List<Log> logs = new List<Log>();

            using (SqlConnection connection = new SqlConnection(dbConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(topQuery, connection))
                {
                    AddParameters(cmd, parameters);
                    connection.Open();

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        Log log = new Log();
                        // Date and RequestId are read without a null check; the remaining columns
                        // map a database NULL to null.
                        log.Date = reader.GetDateTime(1);
                        log.RequestId = reader.GetGuid(2); 
                        log.Message = reader.IsDBNull(3) ? null : reader.GetString(3);
                        log.Client = reader.IsDBNull(4) ? null : reader.GetString(4);
                        log.Level = reader.IsDBNull(5) ? null : reader.GetString(5);
                        log.Logger = reader.IsDBNull(6) ? null : reader.GetString(6);
                        log.Exception = reader.IsDBNull(7) ? null : reader.GetString(7);

                        logs.Add(log);
                    }
                }
            }

            // The count runs on a second connection after the page has been read. Total is
            // assigned here, so it is set only when both queries succeed.
            using (SqlConnection conn = new SqlConnection(dbConnectionString))
            {
                using (SqlCommand command = new SqlCommand(totalQuery, conn))
                {
                    AddParameters(command, parameters);
                    conn.Open();
                    total = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            return logs;
        }

        private void AppendAnd(String field, String value, StringBuilder ands, Dictionary<String, String> parameters)
        {
            if (!IsNullOrEmpty(value))
            {
                // The name comes from the dictionary's current size, so successive filters get
                // @p0, @p1 and so on, and no name repeats within one search.
                String name = "@p" + parameters.Count;
                parameters.Add(name, value);
                if (ContainsMetaChars(value))
                {
                    ands.Append(" and " + field + " like " + name);
                }
                else
                {
                    ands.Append(" and " + field + " = " + name);
                }
            }
        }

        /// <summary>
        /// Every value is bound as a string. SQL Server converts it when it is compared with the
        /// column, as when Id is compared with the uniqueidentifier column.
        /// </summary>
        private void AddParameters(SqlCommand cmd, Dictionary<String, String> parameters)
        {
            foreach (KeyValuePair<String, String> parameter in parameters)
            {
                cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// Accepts a sort field made of one word of letters, digits or underscores, optionally in
        /// square brackets, such as StartTime or [Level]. The direction may be blank, asc or desc,
        /// in any letter case. Anything else makes the caller keep its default order.
        /// </summary>
        private bool IsValidSort(String sortField, String sortSuund)
        {
            if (!Regex.IsMatch(sortField, @"^\[?\w+\]?$"))
            {
                return false;
            }
            // A missing direction is accepted. The ORDER BY then ends with the field alone, which
            // SQL Server sorts ascending.
            if (String.IsNullOrEmpty(sortSuund) || sortSuund.Trim().Length == 0)
            {
                return true;
            }
            String direction = sortSuund.Trim();
            return direction.Equals("asc", StringComparison.OrdinalIgnoreCase)
                || direction.Equals("desc", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Päringu otsimine
        /// </summary>
        public List<ProcessInfo> Otsi(String requestId, String sihtPunkt, String algus, String lopp,
            String operatsioon, String klient, int pageSize, 
            int pageNr, String sortField, String sortSuund, out int total)
        {
            // The sort field is prefixed with the table alias p, so the caller passes a bare
            // Paring column name; "[Level]", for example, becomes "p.[Level]".
            String sortOrder = "p.StartTime desc";
            if (!String.IsNullOrEmpty(sortField) && IsValidSort(sortField, sortSuund))
            {
                sortOrder = " p." + sortField + " " + sortSuund;
            }
 
            String topString = @"  select  ROW_NUMBER() OVER(ORDER BY  " + sortOrder + @") as JNR,
					                              p.Id,
                                                  p.StartTime,
                                                  p.Duration,
                                                  p.Operation,
                                                  p.Destination,
                                                  p.Client,
                                                  p.Request,
                                                  p.Response,
                                                  p.Successful,
                                                  p.Actor  ";

            StringBuilder ands = new StringBuilder();
            Dictionary<String, String> parameters = new Dictionary<String, String>();
            AppendAnd("Id", requestId, ands, parameters);
            AppendAnd("Destination", sihtPunkt, ands, parameters);
            AppendAnd("Operation", operatsioon, ands, parameters);
            AppendAnd("Client", klient, ands, parameters);
            if (algus != null) parameters.Add("@algus", algus);
            if (lopp != null) parameters.Add("@lopp", lopp);
            if(algus!=null && lopp!=null) {
                ands.Append(" and  StartTime between CONVERT(datetime,@algus,103) and CONVERT(datetime,@lopp,103) ");
            }
            if (algus != null && lopp == null)
            {
                ands.Append(" and  StartTime >= CONVERT(datetime,@algus,103)  ");
            }
            if (algus == null && lopp != null)
            {
                ands.Append(" and  StartTime < CONVERT(datetime,@lopp,103)  ");
            }

            String bottomString = @" )
                 select    av.* 
                FROM Paging av  WHERE JNR BETWEEN (" + pageNr + @" - 1) * " + pageSize + @" + 1  AND " + pageNr + @"  * " + pageSize + @"  ";

            String totalQuery =
                @" select count(*) 
                 from Paring p where 1=1 " + ands;

            String topQuery = @";WITH Paging AS  ( " + topString + @"
                 from Paring p where 1=1 " + ands + bottomString; 

            List<ProcessInfo> processInfos = new List<ProcessInfo>();

            using (SqlConnection connection = new SqlConnection(dbConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(topQuery, connection))
                {
                    AddParameters(cmd, parameters);
                    connection.Open();

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        ProcessInfo processInfo = new ProcessInfo();
                        // Indexes skip column 0 (JNR). Duration is read from the time column that
                        // Save wrote, and the stored Request and Response paths become FileInfo
                        // objects again.
                        processInfo.RequestId = reader.GetGuid(1);
                        processInfo.StartTime = reader.GetDateTime(2);
                        processInfo.Duration = reader.GetTimeSpan(3);
                        processInfo.Operation = reader.IsDBNull(4) ? null : reader.GetString(4);
                        processInfo.Destination = reader.IsDBNull(5) ? null : reader.GetString(5);
                        processInfo.Client = reader.IsDBNull(6) ? null : reader.GetString(6);
                        processInfo.Request = reader.IsDBNull(7) ? null : new FileInfo(reader.GetString(7));
                        processInfo.Response = reader.IsDBNull(8) ? null : new FileInfo(reader.GetString(8));
                        processInfo.Successful = reader.GetBoolean(9);
                        processInfo.Actor = reader.IsDBNull(10) ? null : reader.GetString(10);

                        processInfos.Add(processInfo);
                    }
                }
            }

            using (SqlConnection conn = new SqlConnection(dbConnectionString))
            {
                using (SqlCommand command = new SqlCommand(totalQuery, conn))
                {
                    AddParameters(command, parameters);
                    conn.Open();
                    total = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            return processInfos;
        }

        /// <summary>
        /// Returns true when the value contains % or _, the two LIKE wildcards. A literal
        /// underscore in an Id or name also switches that filter to LIKE.
        /// </summary>
        private bool ContainsMetaChars(String value)
        {
            if (value!=null)
            {
                    if (value.Contains("%") || value.Contains("_"))
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Treats whitespace-only text as empty, so a value such as "  " never becomes a filter.
        /// </summary>
        private bool IsNullOrEmpty(String value) {
            if (String.IsNullOrEmpty(value))
            {
                return true;
            }
            if (String.IsNullOrEmpty(value.Trim()))
            {
                return true;
            }
            return false;
        }
    }
}
