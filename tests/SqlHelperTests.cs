/*
 * Exercises SqlHelper's query, command, procedure and transaction calls against the database
 * behind StandIn.Start's connection string. The vendor and uj_Funding_plan_auto tables and the
 * uj_Funding_plan_mark procedure are not created here, so they must already exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using UFIDA.U8.Portal.GuaZhangQueR;
using Xunit;

namespace GuaZhangQueR.Tests
{
    public class SqlHelperTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Start runs once per test.
        /// </summary>
        readonly string cs = StandIn.Start();

        [Fact]
        public void SharedConnectionIsOpenAndReopened()
        {
            // A second call returns the same connection object, and after it is closed the next
            // call reopens that object rather than making a new one.
            SqlConnection first = SqlHelper.iConnection(cs);
            Assert.Same(first, SqlHelper.iConnection(cs));
            first.Close();
            Assert.Same(first, SqlHelper.iConnection(cs));
            Assert.Equal(ConnectionState.Open, first.State);
        }

        [Fact]
        public void StatementsReturnRowsAffected()
        {
            SqlHelper.ExecuteCommand(cs, "create table t_rows (id int, name nvarchar(20))");
            // Both calls return the rows affected, and DBNull.Value inserts a null. The update and
            // delete below have no WHERE clause, so each returns 2.
            Assert.Equal(1, SqlHelper.ExecuteNonQuery(cs, "insert into t_rows values (@id, @name)", new SqlParameter("@id", 1), new SqlParameter("@name", "甲")));
            Assert.Equal(1, SqlHelper.ExecuteCommand(cs, "insert into t_rows values (@id, @name)", new SqlParameter("@id", 2), new SqlParameter("@name", DBNull.Value)));
            Assert.Equal(2, SqlHelper.ExecuteNonQuery(cs, "update t_rows set name = 'x'"));
            Assert.Equal(2, SqlHelper.ExecuteCommand(cs, "delete from t_rows"));
        }

        [Fact]
        public void QueriesFillTables()
        {
            DataTable dt = SqlHelper.GetDataTable("select cVenCode, cVenName from vendor order by cVenCode");
            Assert.Equal("北京华联物资有限公司", dt.Rows[0]["cVenName"]);
            Assert.Equal(dt.Rows.Count, SqlHelper.GetDataTable(cs, "select * from vendor").Rows.Count);
            Assert.Single(SqlHelper.GetDataTableCheckRows(cs, "select * from vendor where cVenCode = '01002'").Rows);
            // When no row matches, the call throws a plain Exception whose message contains 无数据.
            Exception e = Assert.Throws<Exception>(() => SqlHelper.GetDataTableCheckRows(cs, "select * from vendor where cVenCode = 'none'"));
            Assert.Contains("无数据", e.Message);
        }

        [Fact]
        public void ReadersReadRows()
        {
            using (SqlDataReader r = SqlHelper.GetReader(cs, "select cVenName from vendor where cVenCode = @code", new SqlParameter("@code", SqlDbType.VarChar, 30) { Value = "02001" }))
            {
                Assert.True(r.Read());
                Assert.Equal("广州南方包装材料厂", r.GetString(0));
            }
            using (SqlDataReader r = SqlHelper.GetReader(cs, "select count(*) from vendor"))
                Assert.True(r.Read() && r.GetInt32(0) >= 3);
            using (SqlDataReader r = SqlHelper.GetDateReader(cs, "select cVenCode from vendor where cVenCode = 'none'"))
                Assert.False(r.Read());
        }

        [Fact]
        public void SingleValues()
        {
            Assert.Equal("01001", SqlHelper.ExecuteNonQueryString(cs, "select min(cVenCode) from vendor"));
            Assert.Equal("", SqlHelper.ExecuteNonQueryString(cs, "select null"));
            // The result is 1 although vendor holds at least three rows, and 0 for none, so here
            // it only tells whether rows exist.
            Assert.Equal(1, SqlHelper.ExecuteScalar(cs, "select * from vendor"));
            Assert.Equal(0, SqlHelper.ExecuteScalar(cs, "select * from vendor where 1 = 0"));
        }

        [Fact]
        public void ProceduresReturnTables()
        {
            SqlHelper.ExecuteCommand(cs, "insert into uj_Funding_plan_auto (id, cVenCode, dPlanDate, iPlanMoney) values (101, '01001', '2001-03-04', 12.5)");
            // With empty filters, the one plan row dated inside the range comes back, carrying a
            // DateTime and a decimal.
            DataTable dt = SqlHelper.ExecuteProcCommand("uj_Funding_plan_mark",
                new SqlParameter("@psdate", SqlDbType.Date) { Value = new DateTime(2001, 3, 1) },
                new SqlParameter("@pddate", SqlDbType.Date) { Value = new DateTime(2001, 3, 31) },
                new SqlParameter("@likechar", ""), new SqlParameter("@jsplan", ""),
                new SqlParameter("@csup_id", ""), new SqlParameter("@csup_ids", ""));
            Assert.Equal(101, Convert.ToInt32(dt.Rows[0]["id"]));
            Assert.Equal(new DateTime(2001, 3, 4), dt.Rows[0]["计划日期"]);
            Assert.Equal(12.5m, dt.Rows[0]["计划金额"]);
            Assert.Single(dt.Rows);

            string msg;
            // On failure the call returns null, and msg holds error text that names the procedure.
            Assert.Null(SqlHelper.ProcGetDataTables("no_such_proc", out msg));
            Assert.Contains("no_such_proc", msg);
        }

        [Fact]
        public void FailingTransactionAppliesNothing()
        {
            SqlHelper.ExecuteCommand(cs, "create table t_tran (id int)");
            // Success returns 1, not the statement count. A failing list throws and rolls back its
            // first insert, so the count stays 2.
            Assert.Equal(1, SqlHelper.ExecuteSqlTran(cs, new List<string> { "insert into t_tran values (1)", "insert into t_tran values (2)" }));
            Assert.Throws<Exception>(() => SqlHelper.ExecuteSqlTran(cs, new List<string> { "insert into t_tran values (3)", "insert into no_such_table values (4)" }));
            Assert.Equal("2", SqlHelper.ExecuteNonQueryString(cs, "select count(*) from t_tran"));
        }

        [Fact]
        public void BodyTakesHeaderId()
        {
            SqlHelper.ExecuteCommand(cs, "create table t_head (id integer primary key, name nvarchar(20))");
            SqlHelper.ExecuteCommand(cs, "create table t_body (headid int, item nvarchar(20))");
            // The id selected by the header SQL replaces replaceid in the body SQL. The join below
            // confirms that both body rows carry that id.
            Assert.Equal(2, SqlHelper.ExecuteTrans(cs, "insert into t_head (name) values ('h')\r\nselect last_insert_rowid()",
                "insert into t_body values (replaceid, 'a')\r\ninsert into t_body values (replaceid, 'b')"));
            Assert.Equal("2", SqlHelper.ExecuteNonQueryString(cs, "select count(*) from t_body b join t_head h on h.id = b.headid"));
        }
    }
}
