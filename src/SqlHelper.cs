/*
 * Runs SQL Server commands through System.Data.SqlClient and evaluates arithmetic formulas built
 * from XML row attributes. Most methods open a fresh SqlConnection for each call inside a using
 * block, run one statement or stored procedure, and return the result. Failures are usually
 * wrapped in a new Exception, and many of those messages carry the SQL text. The ProcGetDataTables
 * overloads that take an out msg never throw; they report failures through msg and return null.
 * Overloads without a connection-string argument read the static ConnectionString field, so that
 * field must be set before they are called.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using MSXML2;
using System.Linq;
using System.Windows.Forms;


namespace UFIDA.U8.Portal.GuaZhangQueR
{
    /// <summary>
    /// 数据库辅助访问类
    /// </summary>
    public static class SqlHelper
    {

        /// <summary>
        /// Holds the single shared connection that iConnection hands out. It is built once and then
        /// reused, so later calls never rebuild it from a different connection string. No other
        /// method reads it, because each one declares its own local connection.
        /// </summary>
        private static SqlConnection connection;
        /// <summary>
        /// 连接ERP数据库
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static SqlConnection iConnection(string connectionString)
        {
            // Returns the shared connection, creating and opening it on the first call. Example: a
            // first call with string A builds and opens a connection to A. A later call with
            // string B, while that connection is Open, returns the A connection unchanged. After
            // the first call, only the State decides whether Open is called again.
            try
            {
                //connection 为空
                if (connection == null)
                {
                    //连接connectionString
                    connection = new SqlConnection(connectionString);
                    // The field is assigned before Open runs. If Open throws here, a later call
                    // finds the field non-null and Closed, and retries Open on the same object.
                    connection.Open();
                }
                else if (connection.State == ConnectionState.Closed)//连接已经关闭
                {
                    //打开连接
                    connection.Open();
                }
                else if (connection.State == ConnectionState.Broken)//连接已经断开
                {
                    ////重新连接
                    connection.Close();
                    // Close comes first because Open is only allowed on a Closed connection, and
                    // closing a Broken connection resets it so it can be reopened.
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including one from Open, becomes a plain Exception whose message
                // is the full ToString of the original. Callers get the stack trace as text but
                // lose the original exception type.
                throw new Exception(ex.ToString());
            }
            // In any other state, such as Open or Connecting, the connection is returned as it is.
            return connection;
        }


        #region 
        /// <summary>  
        /// 数据库的连接字符串  
        /// </summary>  
        public static string ConnectionString = "";

        #endregion

        #region ExecuteReader 方法


        /// <summary>
        /// 执行一个 select 语句，返回一个内含被查询行的 SqlDataReader
        /// </summary>
        /// <param name="ConnectionString">连接数据库的链接字符串</param>
        /// <param name="strSQL">一个有效的T-Sql语句。</param>
        /// <returns>SqlDataReader</returns>
        public static System.Data.SqlClient.SqlDataReader GetReader(string ConnectionString, string strSQL)
        {
            // The connection is not in a using block because it must outlive this method; the
            // returned reader owns it.
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strSQL, conn);
            try
            {
                conn.Open();
                // CloseConnection ties the connection's lifetime to the reader. The caller must
                // close or dispose the reader to release the connection.
                System.Data.SqlClient.SqlDataReader sqldr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return sqldr;
            }
            catch (System.Exception ex)
            {
                // The connection is disposed here only on failure, since no reader exists then to
                // close it.
                conn.Dispose();
                throw new Exception("执行方法 public static object GetSingleResult(string sql)发生异常：" + ex.Message);
            }
        }
        #endregion

        #region 执行Sql语句，带参数传入

        /// <summary>
        /// 执行DML语句，返回执行行数。
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="sql">DML语句</param>
        /// <param name="values">参数</param>
        /// <returns>返回执行数</returns>
        public static int ExecuteNonQuery(string ConnectionString, string sql, params SqlParameter[] values)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(sql, connection);
                    // The parameters are added as given. A call with no parameters passes an empty
                    // array, and the statement runs with none.
                    command.Parameters.AddRange(values);
                    // Returns the number of rows affected, or -1 for statements for which SQL
                    // Server reports no count.
                    int result = command.ExecuteNonQuery();
                    // Clearing detaches the SqlParameter objects from this command, so the caller
                    // can add the same instances to another command. A parameter can belong to
                    // only one collection at a time.
                    command.Parameters.Clear();
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Rethrows the caught exception object itself rather than wrapping it, so no SQL
                // text is added.
                throw ex;
            }
        }

        #endregion

        #region 执行DML语句

        /// <summary>
        /// 执行DML语句，返回执行数
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="strsql">输入DML语句</param>
        /// <returns>返回执行数</returns>
        public static int ExecuteNonQuery(string ConnectionString, string strsql)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(strsql, connection);
                    int result = command.ExecuteNonQuery();
                    return result;
                }

            }
            catch (Exception ex)
            {
                // The message is the SQL text followed directly by the exception text, with no
                // separator between them.
                throw new Exception(strsql + ex.ToString());
            }
        }
        /// <summary>
        /// 执行DML语句
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="strsql">输入DML语句</param>
        /// <returns>返回执行数</returns>
        public static int ExecuteNonQueryResult(string ConnectionString, string strsql)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(strsql, connection);
                    int result = command.ExecuteNonQuery();
                    return result;
                }

            }
            catch (Exception ex)
            {
                // Behaves like the two-argument ExecuteNonQuery; only the error format differs,
                // labelling the SQL and the error separately.
                throw new Exception("Sql:" + strsql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// Fills a table from one query and treats an empty result as an error. Example: a query
        /// matching no rows raises the 无数据 exception inside the try. The catch below wraps it
        /// again, so the final message contains the Sql: prefix twice.
        /// </summary>
        public static DataTable GetDataTableCheckRows(string ConnectionString,string safeSql)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    DataSet ds = new DataSet();
                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = safeSql;
                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);
                    // Tables[0] is the first result set. A statement that returns no result set
                    // leaves Tables empty, so this index throws before the row check is reached.
                    if (ds.Tables[0].Rows.Count < 1) { throw new Exception("Sql:" + safeSql + "Error：无数据！！"); }
                    return ds.Tables[0];
                }

            }
            catch (Exception e)
            {
                // This also catches the 无数据 exception, so every failure leaves with the same
                // Sql/Error wrapping.
                throw new Exception("Sql:" + safeSql + "Error：" + e.ToString());
            }
        }

        /// <summary>
        /// 执行Sql语句，返回表
        /// </summary>
        /// <param name="safeSql">Sql语句</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataTable(string safeSql)
        {
            //返回值
            try
            {
                // Reads the static ConnectionString field. If it is still empty, Open throws, and
                // the failure is reported together with the SQL text.
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    DataSet ds = new DataSet();

                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = safeSql;

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    // Fill adds one DataTable per result set, and only the first is returned. A
                    // statement with no result set makes Tables[0] throw.
                    sda.Fill(ds);
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行Sql语句，返回表
        /// </summary>
        /// <param name="ConnectionString">连接ERP的数据库连接串</param>
        /// <param name="safeSql">Sql语句</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataTable(string ConnectionString, string safeSql)
        {
            //返回值
            try
            {
                // Same as the one-argument overload, except that the connection string comes in as
                // an argument instead of from the static field.
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    DataSet ds = new DataSet();

                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = safeSql;

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行sql字符串返回结果为stirng
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="safeSql">sql字符串</param>
        /// <returns>string</returns>
        public static string ExecuteNonQueryString(string ConnectionString, string safeSql)
        {

            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(safeSql, connection);
                    // ExecuteScalar yields the first column of the first row. It is null when
                    // there are no rows and DBNull when that value is SQL NULL.
                    object scalar = command.ExecuteScalar();
                    if (scalar != null)
                    {
                        // DBNull.ToString returns an empty string. So a NULL value and a query
                        // with no rows both come back as "", and callers cannot tell the two
                        // apart.
                        return scalar.ToString();
                    }
                    return "";
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行sql字符串
        /// </summary>
        /// <param name="strsql">输入DML语句</param>
        /// <returns>返回 reader</returns>
        public static System.Data.SqlClient.SqlDataReader GetDateReader(string ConnectionString, string safeSql)
        {
            // Same ownership rule as GetReader: the connection stays open for the returned reader
            // and closes when the caller closes that reader.
            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
                SqlCommand command = new SqlCommand(safeSql, connection);
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                return reader;
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行带参数的存储过程，返回表
        /// </summary>
        /// <param name="procname">存储过程名称</param>
        /// <param name="msg">错误信息</param>
        /// <param name="values">参数的值</param>
        /// <returns>DataTable</returns>
        public static DataTable ProcGetDataTables(string procname, out string msg, params SqlParameter[] values)
        {
            // Never throws. Every failure, including an unset ConnectionString, becomes msg =
            // exception text with a null return, so callers must check msg or the null table.
            try
            {
                DataSet ds = new DataSet();
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand();
                    // The connection is never opened explicitly. SqlDataAdapter.Fill opens a
                    // closed connection for the duration of the fill and closes it again
                    // afterwards.
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = procname;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddRange(values);

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);

                    // A procedure that returns no result set leaves Tables empty; that case
                    // returns null with msg 无数据. A result set with zero rows still returns an
                    // empty table, with msg "".
                    if (ds.Tables.Count > 0)
                    {
                        msg = "";
                        return ds.Tables[0];
                    }
                    else
                    {
                        msg = "无数据";
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.ToString();
                return null;
            }
        }

        /// <summary>
        /// 执行带参数的存储过程，返回表
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="procname">存储过程名称</param>
        /// <param name="msg">错误信息</param>
        /// <param name="values">参数的值</param>
        /// <returns>DataTable</returns>
        public static DataTable ProcGetDataTables(string ConnectionString, string procname, out string msg, params SqlParameter[] values)
        {
            try
            {
                // Same as the overload above, except that the connection string is an argument
                // rather than the static field.
                DataSet ds = new DataSet();
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = procname;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddRange(values);

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);

                    if (ds.Tables.Count > 0)
                    {
                        msg = "";
                        return ds.Tables[0];
                    }
                    else
                    {
                        msg = "无数据";
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.ToString();
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 执行Sql，带参数，返回System.Data.SqlClient.SqlDataReader
        /// </summary>
        /// <param name="safeSql">SQL语句</param>
        /// <returns>System.Data.SqlClient.SqlDataReader</returns>
        public static System.Data.SqlClient.SqlDataReader GetReader(string ConnectionString, string safeSql, params SqlParameter[] values)
        {
            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
                SqlCommand command = new SqlCommand(safeSql, connection);
                command.Parameters.AddRange(values);
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                return reader;
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }

        }

        #region 解析公式
        /// <summary>
        /// 根据节点中的属性计算指定公式
        /// </summary>
        /// <param name="xmlRow">单据行节点</param>
        /// <param name="Formula">计算公式以|分割</param>
        /// <returns>返回计算结果</returns>
        public static string GetFormula(System.Xml.XmlElement xmlRow, string Formula)
        {
            string formula1 = "";
            // The formula alternates literal text and attribute names, separated by '|'. Even
            // positions are copied as they are, and odd positions are replaced by that attribute's
            // value. Example: "(|a|+|b|)*2" splits into "(", "a", "+", "b", ")*2". With a="1.5"
            // and b blank, it builds "(1.5+0)*2".
            String[] cs = Formula.Split('|');
            for (int i = 0; i < cs.Count(); i++)
            {
                if (i % 2 == 1)
                {
                    // XmlElement.GetAttribute returns an empty string for a missing attribute.
                    // Both missing and blank attributes therefore become 0, which keeps the
                    // expression well formed.
                    if (xmlRow.GetAttribute(cs[i]).Trim() == "")
                    {
                        formula1 += "0";
                    }
                    else
                    {
                        formula1 += xmlRow.GetAttribute(cs[i]);
                    }
                }
                else
                {
                    formula1 += cs[i];
                }
            }
            DataTable dt = new DataTable();
            // DataTable.Compute evaluates the built string as a DataColumn expression with no row
            // filter. The example above gives 3.
            formula1 = dt.Compute(formula1, null).ToString();
            // The result is rounded to six decimal places before being returned as text. Example:
            // 3.14159265 becomes 3.141593.
            double dzj_Num = Math.Round(double.Parse(formula1), 6);
            return dzj_Num.ToString();
        }
        /// <summary>
        /// 根据节点中的属性计算指定公式
        /// </summary>
        /// <param name="xmlRow">单据行节点</param>
        /// <param name="Formula">计算公式以|分割</param>
        /// <returns>返回计算结果</returns>
        public static string GetFormula(MSXML2.IXMLDOMNode xmlRow, string Formula)
        {
            string formula1 = "";
            // Attributes are read through the element interface, so the node passed in must be an
            // element.
            MSXML2.IXMLDOMElement xme = (MSXML2.IXMLDOMElement)xmlRow;

            String[] cs = Formula.Split('|');
            for (int i = 0; i < cs.Count(); i++)
            {
                if (i % 2 == 1)
                {
                    if (xme.getAttribute(cs[i]).ToString().Trim() == "")
                    {
                        formula1 += "0";
                    }
                    else
                    {
                        // Unlike the System.Xml overload, the substituted value is trimmed before
                        // it is appended.
                        formula1 += xme.getAttribute(cs[i]).ToString().Trim();
                    }
                }
                else
                {
                    formula1 += cs[i];
                }
            }
            DataTable dt = new DataTable();
            formula1 = dt.Compute(formula1, null).ToString();
            double dzj_Num = Math.Round(double.Parse(formula1), 6);
            return dzj_Num.ToString();
        }
        #endregion

        #region 执行带参数SQL语句

        /// <summary>
        /// 执行查询语句，有数据返回1，否则返回0
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="strsql">查询语句</param>
        /// <returns>1/0</returns>
        public static int ExecuteScalar(string ConnectionString, string strsql)
        {
            // Returns 1 when the query produces at least one row and 0 otherwise; the row contents
            // are never read. Example: SELECT 1 WHERE 1=0 gives 0.
            int result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(strsql, connection);
                    SqlDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        result = 1;
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + strsql + "Error：" + ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 执行带参数的存储过程，返回表
        /// </summary>
        /// <param name="procname">存储过程名称</param>
        /// <param name="values">参数的值</param>
        /// <returns>DataTable</returns>
        public static DataTable ProcGetDataTables(string procname, params SqlParameter[] values)
        {
            // Same flow as the out-msg overloads, but failures propagate as a wrapped exception. A
            // procedure with no result set returns null without any message.
            try
            {
                DataSet ds = new DataSet();
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = procname;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddRange(values);

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);
                    if (ds.Tables.Count > 0)
                    {
                        return ds.Tables[0];
                    }
                    else
                    {
                        return null;
                    }

                }
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }


        #region 带out参数的存储过程
        /// <summary>
        /// Runs a stored procedure on the static ConnectionString and returns its first result set.
        /// Output parameters passed by the caller can be read after the call, because the caller
        /// still holds the same SqlParameter objects, which Fill has filled in.
        /// </summary>
        public static DataTable ExecuteProcCommand(string ProcName, params SqlParameter[] values)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    DataSet ds = new DataSet();
                    connection.Open();
                    SqlCommand sqlCmd = new SqlCommand();
                    sqlCmd.Connection = connection;
                    sqlCmd.CommandText = ProcName;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddRange(values);

                    SqlDataAdapter sda = new SqlDataAdapter(sqlCmd);
                    sda.Fill(ds);
                    // A procedure that returns no result set makes Tables[0] throw, and the error
                    // is reported with the procedure name.
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + ProcName + "Error：" + ex.ToString());
            }
        }


        #endregion

        /// <summary>
        /// 执行DML语句
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="safeSql">输入DML语句</param>
        /// <returns>返回执行数</returns>
        public static int ExecuteCommand(string ConnectionString, string safeSql)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(safeSql, connection);
                    int result = command.ExecuteNonQuery();
                    return result;
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + safeSql + "Error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行带参数的DML语句
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="sql">DML语句</param>
        /// <param name="values">参数</param>
        /// <returns>返回执行数</returns>
        public static int ExecuteCommand(string ConnectionString, string sql, params SqlParameter[] values)
        {
            // Parameterized form of ExecuteCommand. Unlike ExecuteNonQuery, it does not clear the
            // parameters, so they stay attached to this command.
            try
            {
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(sql, connection);
                    command.Parameters.AddRange(values);
                    int result = command.ExecuteNonQuery();
                    return result;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        #region 批量执行
        /// <summary>
        /// 批量执行Sql
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="sqllist">Sql语句集合</param>
        /// <returns>int</returns>
        public static int ExecuteSqlTran(string ConnectionString, List<String> sqllist)
        {
            try
            {
                // Runs every statement in sqllist inside one transaction, reusing a single command
                // object, and commits only after all of them have succeeded.
                int cmdCount = 0;
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand sqlCmd = new SqlCommand();
                    SqlTransaction st = connection.BeginTransaction();
                    sqlCmd.Connection = connection;
                    sqlCmd.Transaction = st;
                    try
                    {
                        foreach (string cmdText in sqllist)
                        {
                            sqlCmd.CommandText = cmdText;
                            // cmdCount is overwritten on each pass, so the return value is the row
                            // count of the last statement only. Example: statements affecting 3, 5
                            // and 2 rows return 2. An empty list commits nothing and returns 0.
                            cmdCount = sqlCmd.ExecuteNonQuery();
                        }
                        st.Commit();
                        return cmdCount;
                    }
                    catch (Exception ex)
                    {
                        // When a statement throws, Commit is skipped, and disposing the connection
                        // rolls back the open transaction. The error is wrapped here and again by
                        // the outer catch, so its text appears nested.
                        throw new Exception(ex.ToString());
                    }

                }
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 执行DML语句
        /// </summary>
        /// <param name="strsql">输入DML语句</param>
        /// <returns>返回执行数</returns>
        public static int NExecuteNonQueryResult(string strsql)
        {
            try
            {
                // Reads the static ConnectionString field rather than taking a connection string
                // argument.
                using (System.Data.SqlClient.SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(strsql, connection);
                    int result = command.ExecuteNonQuery();
                    return result;
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Sql:" + strsql + "Error：" + ex.ToString());
            }
        }

        #region 事务CMD 表头，表体
        /// <summary>
        /// 用于表头和表体 Insert
        /// </summary>
        /// <param name="ConnectionString">数据库连接串</param>
        /// <param name="strHeadSql">表头参数Sql</param>
        /// <param name="strBodySql">表体参数Sql</param>
        /// <returns>int</returns>
        public static int ExecuteTrans(string ConnectionString, string strHeadSql, string strBodySql)
        {
            SqlTransaction tran = null;
            int headid;
            int cmdCount = 0;
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                SqlCommand cmd = new SqlCommand();
                //设置事务
                cmd.Transaction = tran;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = strHeadSql;
                // The head statement must return the new header id as the first column of its
                // first row. Convert.ToInt32 turns a null scalar (no rows) into 0, and that 0 is
                // then put into the body SQL.
                headid = Convert.ToInt32(cmd.ExecuteScalar());
                // Every occurrence of the token replaceid is replaced, case-sensitively, with the
                // id. Example: if the head returns 1005, "values (replaceid, ...)" becomes "values
                // (1005, ...)".
                strBodySql = strBodySql.Replace("replaceid", headid.ToString());
                cmd.CommandText = strBodySql;
                // Only the body statement's affected-row count is returned; the header insert is
                // not counted.
                cmdCount = cmd.ExecuteNonQuery();
                tran.Commit();
                return cmdCount;
            }
            finally
            {
                // There is no catch, so exceptions propagate unwrapped and Commit is skipped.
                // Disposing the connection here then rolls back the uncommitted transaction.
                if (conn != null) conn.Dispose();
            }
        }
        #endregion

    }
}
