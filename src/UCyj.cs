/*
 * Loads vendors into two combo boxes and runs a stored procedure for the chosen date range and
 * vendor codes. It shows the result in a grid where only the adjustment date and adjustment amount
 * columns can be edited. Each edit is caught by CellValueChanged and added to listupdates, keyed
 * by the row's id. Save turns that list into one batch of parameterized UPDATE statements, clears
 * it and runs the query again. One DateTimePicker, added to the grid on Load, is laid over a
 * clicked date cell, and a right-click menu can blank that cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using 测试dgv更新;

namespace UFIDA.U8.Portal.GuaZhangQueR
{
    public partial class UCyj : UserControl
    {
        /// <summary>
        /// Static, so every instance shares it; only the three-argument constructor assigns it.
        /// </summary>
        public static string DbConntion = null;
        public static string User = null;
        private DateTime curdate;
        private string GysCode = string.Empty;
        private string GysCode1 = string.Empty;
        /// <summary>
        /// Kept index-aligned with the combo items: entry i holds the code for item i, and entry 0
        /// is the empty code paired with "全部".
        /// </summary>
        private List<string> ListCode;
        private List<string> ListGys;
        private List<string> ListCode1;
        private List<string> ListGys1;
        /// <summary>
        /// Pending grid edits, filled by dgv_update_CellValueChanged and emptied by btn_save_Click
        /// after the batch runs.
        /// </summary>
        public List<clsUpdateRow> listupdates;
        /// <summary>
        /// Filled by InitQiJian.
        /// </summary>
        private List<clsQiJian> ListQiJian = null;
        //缺省列--读取配置文件进行设定
        private Int32 col1 = 0;
        /// <summary>
        /// Defaults that readConfig overwrites when the file holds exactly two values.
        /// </summary>
        private Int32 col2 = 1; 
        //右键菜单操作--记录当前行的位置
        private int row = 0;
        /// <summary>
        /// Cell under the last right-click on a date cell; clearDate_Click reads both fields.
        /// </summary>
        private int col = 0;
        //datepiker
        DateTimePicker dtp = new DateTimePicker();
        /// <summary>
        /// On-screen rectangle of the last clicked date cell, used to place dtp.
        /// </summary>
        private Rectangle _Rectangle;

        /// <summary>
        /// Result of the last query, bound to the grid.
        /// </summary>
        public DataTable DataTableUj { get; private set; }

        /// <summary>
        /// Sets a fixed connection string before InitGys, because InitGys queries the database
        /// straight away.
        /// </summary>
        public UCyj()
        {
            InitializeComponent();

            // The default range runs from one month before today to today.
            this.startTime.Value = DateTime.Now.AddMonths(-1);
            this.startTime.Format = DateTimePickerFormat.Custom;
            this.startTime.CustomFormat = "yyyy-MM-dd";

            this.endTime.Value = DateTime.Now;
            this.endTime.Format = DateTimePickerFormat.Custom;
            this.endTime.CustomFormat = "yyyy-MM-dd";


            SqlHelper.ConnectionString = "data source=127.0.0.1;initial catalog=UFDATA_006_2020;user id=sa;password=<password>;Connect Timeout=60;Persist Security Info=True ;Current Language=Simplified Chinese";
            ListCode = new List<string>();
            ListGys = new List<string>();
            ListCode1 = new List<string>();
            ListGys1 = new List<string>();
            this.listupdates = new List<clsUpdateRow>();
            // Must run after the four lists exist and the connection string is set, since it fills
            // the lists and reads the vendor table.
            InitGys();
            // Attaching the picker to the grid waits until the control loads.
            Load += UCyj_Load;
        }

        //为该用户控件开放一个构造函数
        public UCyj(string dbconntion, string user, DateTime CurDate)
        {
            InitializeComponent();

            this.startTime.Value = DateTime.Now.AddMonths(-1);
            this.startTime.Format = DateTimePickerFormat.Custom;
            this.startTime.CustomFormat = "yyyy-MM-dd";

            this.endTime.Value = DateTime.Now;
            this.endTime.Format = DateTimePickerFormat.Custom;
            this.endTime.CustomFormat = "yyyy-MM-dd";

            // Drops everything up to and including the first ';'. For example, "X;data
            // source=s;..." becomes "data source=s;...". With no ';', IndexOf gives -1 and the
            // whole string is kept.
            DbConntion = dbconntion.Substring(dbconntion.IndexOf(';') + 1);
            User = user;
            curdate = CurDate;
            SqlHelper.ConnectionString = DbConntion;
            ListCode = new List<string>();
            ListGys = new List<string>();
            ListCode1 = new List<string>();
            ListGys1 = new List<string>();
            this.listupdates = new List<clsUpdateRow>();
            InitGys();
            Load += UCyj_Load;
        }

        private void UCyj_Load(object sender, EventArgs e)
        {
            // As a child of the grid, the picker's Location is in grid coordinates, the same space
            // GetCellDisplayRectangle returns.
            this.dgv_update.Controls.Add(dtp);
            dtp.Visible = false;
            dtp.Format = DateTimePickerFormat.Custom;
            dtp.CustomFormat = "yyyy-MM-dd";
            dtp.ValueChanged += new EventHandler(dtp_ValueChanged);
        }

        private void dtp_ValueChanged(object sender, EventArgs e)
        {
            // Writes the picker's yyyy-MM-dd text into the current cell. That raises
            // CellValueChanged, so the change is recorded for saving.
            this.dgv_update.CurrentCell.Value = dtp.Text;
        }

        /// <summary>
        /// If the query returns no rows, both combos stay empty. Otherwise each gets "全部" first and
        /// then one entry per vendor in query order, matching the code lists.
        /// </summary>
        private void InitGys()
        {
            string sql = "select cVenCode, cVenName from vendor";
            DataTable dt = SqlHelper.GetDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            ListCode.Add("");
            ListGys.Add("全部");
            this.CbGys.Items.Add("全部");
            ListCode1.Add("");
            ListGys1.Add("全部");
            this.CbGys2.Items.Add("全部");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                this.ListCode.Add(ValidateCol(dt.Rows[i][0]));
                CbGys.Items.Add(ValidateCol(dt.Rows[i][1]));
                this.ListGys.Add(ValidateCol(dt.Rows[i][1]));
                this.ListCode1.Add(ValidateCol(dt.Rows[i][0]));
                CbGys2.Items.Add(ValidateCol(dt.Rows[i][1]));
                this.ListGys1.Add(ValidateCol(dt.Rows[i][1]));
            }
            //设置下拉框自动补充功能
            this.CbGys.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.CbGys.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.CbGys2.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.CbGys2.AutoCompleteSource = AutoCompleteSource.ListItems;
        }

        private void InitQiJian()
        {
            // The list is replaced before the query, so with no rows it ends up empty rather than
            // null.
            this.ListQiJian = new List<clsQiJian>();
            string sql = "select qijian,sTime,eTime from gys001_0001_E002";
            DataTable dt = SqlHelper.GetDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                clsQiJian item = new clsQiJian();
                item.qijian = ValidateCol(dt.Rows[i][0]);
                // The period comes from the first column by position, while the two times are read
                // by column name.
                item.sTime = ValidateCol(dt.Rows[i]["sTime"]);
                item.eTime = ValidateCol(dt.Rows[i]["eTime"]);
                this.ListQiJian.Add(item);
            }
        }
        //查询方法
        private void btn_query_Click(object sender, EventArgs e)
        {
            // Rebinding regenerates the columns, so all are set read-only first and then the two
            // adjustment columns are opened for editing.
            DataTableUj = LoadProcData();
            this.dgv_update.DataSource = DataTableUj;
            for (int i = 0; this.dgv_update.Columns != null && i < this.dgv_update.Columns.Count; i++)
            {
                this.dgv_update.Columns[i].ReadOnly = true;
            }
            // The two named columns are expected in the procedure's result; indexing a missing
            // name returns null and the ReadOnly assignment would throw.
            if (dgv_update.Columns != null && dgv_update.Columns.Count > 2)
            {
                this.dgv_update.Columns["调整日期"].ReadOnly = false;
                this.dgv_update.Columns["调整金额"].ReadOnly = false;



            }
        }

        /// <summary>
        /// Turns null into "". DBNull.Value.ToString() also gives "", so empty database fields read
        /// as empty strings.
        /// </summary>
        private string ValidateCol(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return obj.ToString();
        }

        //供应商查询下拉框--选中
        private void CbGys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index points into ListCode. For example, index 2 gives the second
            // vendor's code, because index 0 is "全部".
            ComboBox cb = sender as ComboBox;
            int index = cb.SelectedIndex;
            // -1 (no selection) returns early; index 0 ("全部") has the empty code, which clears
            // the choice.
            if (index < 0 || index > cb.Items.Count)
            {
                return;
            }
            if (index > ListCode.Count)
                return;
            GysCode = ListCode[index];
        }
        //供应商查询2--选中
        private void CbGys2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same lookup as CbGys, but the result goes to GysCode1 for the second procedure
            // parameter.
            ComboBox cb = sender as ComboBox;
            int index = cb.SelectedIndex;
            if (index < 0 || index > cb.Items.Count)
            {
                return;
            }
            if (index > ListCode.Count)
                return;
            GysCode1 = ListCode[index];
        }

        //保存--更新数据库
        private void btn_save_Click(object sender, EventArgs e)
        {
            // With nothing pending, no command is sent.
            if (listupdates.Count < 1)
            {
                MessageBox.Show("没有要更改的数据");
                return;
            }
            else
            {
                // Each row gets its own numbered parameter names so all rows fit in one batch. Row
                // 0 becomes "... set tzdate=@tzdate0,tzmoney=@tzmoney0 where id=@id0".
                string sqlx = "update [uj_Funding_plan_auto] set tzdate={0},tzmoney={1} where id={2}";
                List<SqlParameter> paras = new List<SqlParameter>();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < listupdates.Count; i++)
                {
                    clsUpdateRow item = listupdates[i];
                    string paratzdate = "@tzdate" + i.ToString();
                    string paratzmoney = "@tzmoney" + i.ToString();
                    string paraid = "@id" + i.ToString();
                    sb.Append(string.Format(sqlx, paratzdate, paratzmoney, paraid) + "\r\n");
                    SqlParameter sp = new SqlParameter();
                    sp.ParameterName = paratzdate;
                    // A blank or whitespace-only value is sent as NULL, which clears the column;
                    // any other text is sent as a string.
                    if (item.data1.Trim() == "")
                    {
                        sp.Value = DBNull.Value;
                    }
                    else
                    {
                        sp.Value = item.data1;
                    }
                    SqlParameter sp2 = new SqlParameter();
                    sp2.ParameterName = paratzmoney;
                    if (item.data2.Trim() == "")
                    {
                        sp2.Value = DBNull.Value;
                    }
                    else
                    {
                        sp2.Value = item.data2;
                    }
                    paras.Add(new SqlParameter(paraid, listupdates[i].id));
                    paras.Add(sp);
                    paras.Add(sp2);
                }
                // All rows go in one call. If it throws, the clear and refresh below are skipped
                // and the pending edits remain.
                SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionString, sb.ToString(), paras.ToArray());
                listupdates.Clear();
                // Re-running the query reloads the grid from the database, so the saved values
                // show.
                this.btn_query.PerformClick();
            }

        }

        //判断某单元格编辑
        private void dgv_update_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            // Each grid row must carry an "id" column; its text is the key that matches a pending
            // edit to its database row.
            string id = view["id", e.RowIndex].Value.ToString();
            // If an entry for this id already exists, it is updated in place.
            clsUpdateRow updateRow = this.listupdates.Find(l => l.id == id);
            if (updateRow == null)
            {
                updateRow = new clsUpdateRow();
            }
            updateRow.id = id;
            string tzdate = this.ValidateCol(view["调整日期", e.RowIndex].Value);//作保存时的“调整日期”条件
            string tzmoney = this.ValidateCol(view["调整金额", e.RowIndex].Value);
            //日期/金额输入是否合法验证
            if (tzdate != "")
            {
                DateTime newDt = DateTime.Now;
                if (!DateTime.TryParse(tzdate, out newDt))
                {
                    MessageBox.Show("日期输入不正确");
                    return;
                }
            }
            if (tzmoney != "")
            {
                double dbTest = 0;
                if (!double.TryParse(tzmoney, out dbTest))
                {
                    MessageBox.Show("请输入有效数字");
                    return;
                }
            }
            // Empty strings are stored as they are, so Save later sends them as NULL.
            updateRow.data1 = tzdate;
            updateRow.data2 = tzmoney;
            this.listupdates.Add(updateRow);


        }

        //查询的存储过程
        public DataTable LoadProcData()
        {
            // The Date type sends only the date part of the pickers' values, dropping the time of
            // day.
            SqlParameter[] pms = new SqlParameter[]{
            new SqlParameter("@psdate", SqlDbType.Date),
            new SqlParameter("@pddate", SqlDbType.Date),
            new SqlParameter("@likechar",SqlDbType.VarChar,200),
            new SqlParameter("@jsplan",SqlDbType.VarChar,4),
            new SqlParameter("@csup_id",SqlDbType.VarChar,30),
            new SqlParameter("@csup_ids",SqlDbType.VarChar,30)
        };
            // The date range and the vendor range (CbGys to CbGys2) are passed; the text filters
            // are sent empty.
            pms[0].Value = this.startTime.Value;
            pms[1].Value = this.endTime.Value;
            pms[2].Value = "";
            pms[3].Value = "";
            pms[4].Value = GysCode;
            pms[5].Value = GysCode1;

            // Runs the procedure by name and returns its table for binding.
            return SqlHelper.ExecuteProcCommand("uj_Funding_plan_mark", pms);
        }

        private void dgv_update_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Resizing a column moves cells away from the picker's fixed position.
            dtp.Visible = false;
        }
        private void dgv_update_Scroll(object sender, ScrollEventArgs e)
        {
            dtp.Visible = false;
        }

        private void dgv_update_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The picker is placed over the clicked date cell and sized to fit it; a click on the
            // column's header (row -1) hides it. Scrolling or resizing a column hides it, because
            // its position would no longer match the cell.
            if (e.ColumnIndex == dgv_update.Columns["调整日期"].Index && e.RowIndex >= 0)
            {
                // After a click, CurrentCell is the clicked cell; a blank cell leaves the picker
                // showing its previous value.
                if (dgv_update.CurrentCell.Value.ToString().Trim() != "")
                {
                    dtp.Value = Convert.ToDateTime(dgv_update.CurrentCell.Value);
                }
                // Passing true clips the rectangle to the visible part of the cell.
                _Rectangle = dgv_update.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                dtp.Size = new Size(_Rectangle.Width, _Rectangle.Height);
                dtp.Location = new Point(_Rectangle.X, _Rectangle.Y);
                dtp.Visible = true;
            }
            else dtp.Visible = false;
        }

        /// <summary>
        /// Reacts only to right-clicks on data rows of the date column. MousePosition is in screen
        /// coordinates, which is what this Show overload takes.
        /// </summary>
        private void dgv_update_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == dgv_update.Columns["调整日期"].Index && e.RowIndex >= 0)
            {
                if (e.Button == MouseButtons.Right)
                {
                    row = e.RowIndex;
                    col = e.ColumnIndex;
                    dgv_menu.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }

        private void clearDate_Click(object sender, EventArgs e)
        {
            // Setting "" raises CellValueChanged, so the blank date is recorded and saved as NULL.
            dgv_update[col, row].Value = "";
        }

        public void readConfig()
        {
            // The file is read from the current working directory; if it is missing,
            // File.ReadAllText throws.
            string file = File.ReadAllText("config.txt");
            // Expects two comma-separated numbers, such as "3,5", which gives col1=3 and col2=5.
            // Any other count of values leaves both defaults unchanged.
            string[] cols = file.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (cols.Length == 2)
            {
                if (!int.TryParse(cols[0], out col1))
                {
                    col1 = 0;
                }

                if (!int.TryParse(cols[1], out col2))
                {
                    col2 = 1;
                }
            }

        }
    }
}
