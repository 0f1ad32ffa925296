using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UFIDA.U8.Portal.GuaZhangQueR;
using Xunit;

namespace GuaZhangQueR.Tests
{
    /// <summary>The control as the example hosts it, against the stand-in.</summary>
    public class UCyjTests : IDisposable
    {
        /// <summary>
        /// Used to reach the non-public instance members of UCyj, DataGridView and the message box
        /// form.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly Form form = new Form { Width = 1320, Height = 740 };
        UCyj uc;

        public UCyjTests()
        {
            StandIn.Start();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        void Open(UCyj control = null)
        {
            uc = control ?? new UCyj("Provider=SQLOLEDB;" + StandIn.Connection, "demo", DateTime.Now);
            uc.Dock = DockStyle.Fill;
            form.Controls.Add(uc);
            form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Looks only at the control's direct children by name: a nested control gives null, and a
        /// control of another type throws InvalidCastException.
        /// </summary>
        T Get<T>(string name) where T : Control
        {
            return (T)uc.Controls[name];
        }

        DataGridView Grid
        {
            get { return Get<DataGridView>("dgv_update"); }
        }

        /// <summary>
        /// Builds the insert by concatenation, with a fixed planned amount of 1000; a null tzdate
        /// becomes SQL null. For example, Plan(231, "01001", "2003-05-05", "2003-05-10") inserts
        /// values (231, '01001', '2003-05-05', 1000, '2003-05-10').
        /// </summary>
        static void Plan(int id, string vendor, string date, string tzdate = null)
        {
            SqlHelper.ExecuteCommand(StandIn.Connection, "insert into uj_Funding_plan_auto (id, cVenCode, dPlanDate, iPlanMoney, tzdate) values ("
                + id + ", '" + vendor + "', '" + date + "', 1000, " + (tzdate == null ? "null" : "'" + tzdate + "'") + ")");
        }

        /// <summary>Opens the control on one plan of vendor 01001, dated in the given month of 2003.</summary>
        DataGridView OpenOn(int id, int month, string tzdate = null)
        {
            // For example, month 3 seeds a plan dated 2003-03-05, inside the range that Query
            // sets.
            Plan(id, "01001", "2003-" + month.ToString("00") + "-05", tzdate);
            Open();
            return Query(2003, month);
        }

        DataGridView Query(int year, int month)
        {
            // The range runs from the 1st to the 28th, so each month's dates on the 5th, 20th or
            // 1st fall inside it. A plan dated 2003-02-01 stays out of a January query.
            Get<DateTimePicker>("startTime").Value = new DateTime(year, month, 1);
            Get<DateTimePicker>("endTime").Value = new DateTime(year, month, 28);
            Get<Button>("btn_query").PerformClick();
            return Grid;
        }

        static string Saved(int id, string column)
        {
            // Gives the column as a string; the clear-date test expects "" for a SQL null.
            return SqlHelper.ExecuteNonQueryString(StandIn.Connection, "select " + column + " from uj_Funding_plan_auto where id = " + id);
        }

        /// <summary>Runs the action and closes the message box that it shows; gives the box's text.</summary>
        static string MessageOf(Action action)
        {
            string text = null;
            // A Windows Forms timer ticks on the UI thread. The message box's modal loop keeps
            // pumping, so the tick fires while the action is blocked inside the box. If no modal
            // form is open yet, the tick returns and tries again 100 ms later. The result stays
            // null if no box appeared.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null) return;
                text = (string)box.GetType().GetField("msgbox_text", Hidden).GetValue(box);
                box.Close();
            };
            timer.Start();
            action();
            // Stops the timer, so it cannot close a box that a later action shows.
            timer.Dispose();
            return text;
        }

        [Fact]
        public void OpeningListsVendorsAndDefaultsDates()
        {
            DataTable vendors = SqlHelper.GetDataTable(StandIn.Connection, "select cVenName from vendor");
            // The expected list is "全部" followed by every vendor name, in the order the table
            // returns them.
            string[] expected = new[] { "全部" }.Concat(vendors.Rows.Cast<DataRow>().Select(r => (string)r[0])).ToArray();
            Open(new UCyj());
            Assert.Equal(expected, Get<ComboBox>("CbGys").Items.Cast<string>());
            Assert.Equal(expected, Get<ComboBox>("CbGys2").Items.Cast<string>());
            Assert.Equal(DateTime.Today.AddMonths(-1), Get<DateTimePicker>("startTime").Value.Date);
            Assert.Equal(DateTime.Today, Get<DateTimePicker>("endTime").Value.Date);
        }

        [Fact]
        public void QueryFillsGridWithOnlyAdjustmentsEditable()
        {
            Plan(201, "01001", "2003-01-05");
            Plan(202, "01002", "2003-01-20");
            Plan(203, "01001", "2003-02-01");
            Open();
            DataGridView grid = Query(2003, 1);
            // The new-row placeholder is skipped; plan 203 is dated February, so only the two
            // January plans appear.
            Assert.Equal(new[] { "201", "202" }, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["id"].Value.ToString()));
            Assert.Equal(new[] { "调整日期", "调整金额" }, grid.Columns.Cast<DataGridViewColumn>().Where(c => !c.ReadOnly).Select(c => c.Name));
        }

        [Fact]
        public void EditedRowsAreSavedAndReloaded()
        {
            DataGridView grid = OpenOn(211, 3);
            grid["调整金额", 0].Value = "88.5";
            grid["调整日期", 0].Value = "2003-03-09";
            // Each accepted cell edit queues an entry that carries the row's plan id.
            Assert.Equal("211", uc.listupdates.Last().id);
            Get<Button>("btn_save").PerformClick();
            Assert.Equal("2003-03-09", Saved(211, "tzdate"));
            Assert.Equal("88.5", Saved(211, "tzmoney"));
            // A successful save empties the queue, and the grid keeps the saved amount.
            Assert.Empty(uc.listupdates);
            Assert.Equal("88.5", grid["调整金额", 0].Value);
        }

        [Fact]
        public void BadValuesAreNotQueued()
        {
            DataGridView grid = OpenOn(221, 4);
            Assert.Equal("日期输入不正确", MessageOf(() => grid["调整日期", 0].Value = "2003-13-45"));
            // The cell is reset and the queue cleared, so that the final check covers only the
            // amount edit.
            grid["调整日期", 0].Value = "";
            uc.listupdates.Clear();
            Assert.Equal("请输入有效数字", MessageOf(() => grid["调整金额", 0].Value = "abc"));
            Assert.Empty(uc.listupdates);
        }

        [Fact]
        public void SaveWithNothingQueuedWritesNothing()
        {
            OpenOn(231, 5, "2003-05-10");
            // With an empty queue, save only shows the message, and the seeded tzdate is
            // unchanged.
            Assert.Equal("没有要更改的数据", MessageOf(() => Get<Button>("btn_save").PerformClick()));
            Assert.Equal("2003-05-10", Saved(231, "tzdate"));
        }

        [Fact]
        public void ClearDateEmptiesTheCellAndSavesNull()
        {
            DataGridView grid = OpenOn(241, 6, "2003-06-10");
            int col = grid.Columns["调整日期"].Index;
            var menu = (ContextMenuStrip)typeof(UCyj).GetField("dgv_menu", Hidden).GetValue(uc);
            // The column's header first, as Windows raises it (Mono raises no cell event there):
            // it has no cell to clear.
            typeof(UCyj).GetMethod("dgv_update_CellMouseDown", Hidden).Invoke(uc, new object[] { grid,
                new DataGridViewCellMouseEventArgs(col, -1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)) });
            Assert.False(menu.Visible);
            // Calling the grid's protected OnCellMouseDown raises its event, so the control's
            // handler runs as for a real right-click on row 0.
            typeof(DataGridView).GetMethod("OnCellMouseDown", Hidden).Invoke(grid, new object[] {
                new DataGridViewCellMouseEventArgs(col, 0, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)) });
            Assert.True(menu.Visible);
            menu.Items["clearDate"].PerformClick();
            Assert.Equal("", grid[col, 0].Value);
            Get<Button>("btn_save").PerformClick();
            Assert.Equal("", Saved(241, "tzdate"));
            // The cleared cell is saved as a SQL null, not as an empty string.
            Assert.Equal("1", SqlHelper.ExecuteNonQueryString(StandIn.Connection, "select count(*) from uj_Funding_plan_auto where id = 241 and tzdate is null"));
        }

        [Fact]
        public void PickerWritesPickedDateIntoCell()
        {
            DataGridView grid = OpenOn(251, 7, "2003-07-10");
            int col = grid.Columns["调整日期"].Index;
            // Single requires the grid to host exactly one DateTimePicker.
            DateTimePicker picker = grid.Controls.OfType<DateTimePicker>().Single();
            // The column's header, clicked while a name cell is current, as Windows raises it,
            // shows no picker.
            grid.CurrentCell = grid["供应商名称", 0];
            typeof(UCyj).GetMethod("dgv_update_CellClick", Hidden).Invoke(uc, new object[] { grid, new DataGridViewCellEventArgs(col, -1) });
            Assert.False(picker.Visible);
            grid.CurrentCell = grid[col, 0];
            typeof(DataGridView).GetMethod("OnCellClick", Hidden).Invoke(grid, new object[] { new DataGridViewCellEventArgs(col, 0) });
            Assert.True(picker.Visible);
            // Opening the picker on a cell starts it at that cell's date.
            Assert.Equal(new DateTime(2003, 7, 10), picker.Value.Date);
            picker.Value = new DateTime(2003, 7, 21);
            // Changing the picker writes the date as yyyy-MM-dd into the cell and queues it as
            // data1.
            Assert.Equal("2003-07-21", grid[col, 0].Value);
            Assert.Equal("2003-07-21", uc.listupdates.Last().data1);
        }

        [Fact]
        public void VendorChoicesNarrowTheQuery()
        {
            Plan(261, "01001", "2003-08-05");
            Plan(262, "01002", "2003-08-06");
            Plan(263, "02001", "2003-08-07");
            Open();
            ComboBox from = Get<ComboBox>("CbGys"), to = Get<ComboBox>("CbGys2");
            from.SelectedIndex = from.FindStringExact("上海宏达机电有限公司");
            to.SelectedIndex = to.FindStringExact("上海宏达机电有限公司");
            // RowCount minus one leaves out the new-row placeholder. Equal bounds match one plan;
            // index 0 ("全部") as the upper bound leaves the range open above and gives two plans;
            // with both bounds at index 0, all three match.
            Assert.Equal(1, Query(2003, 8).RowCount - 1);
            to.SelectedIndex = 0;
            Assert.Equal(2, Query(2003, 8).RowCount - 1);
            from.SelectedIndex = 0;
            Assert.Equal(3, Query(2003, 8).RowCount - 1);
        }

        [Fact]
        public void ReadConfigReadsColumns()
        {
            Open();
            FieldInfo col2 = typeof(UCyj).GetField("col2", Hidden);
            // The field is set to 7 first, so the assertion shows that readConfig itself reset
            // col2 to 1.
            col2.SetValue(uc, 7);
            uc.readConfig();
            Assert.Equal(1, col2.GetValue(uc));
            string dir = Directory.GetCurrentDirectory(), temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Directory.SetCurrentDirectory(temp);
            try
            {
                // In "3,x", the first value sets col1 to 3, and the unreadable second value leaves
                // col2 at 1.
                File.WriteAllText("config.txt", "3,x");
                uc.readConfig();
                Assert.Equal(3, typeof(UCyj).GetField("col1", Hidden).GetValue(uc));
                Assert.Equal(1, col2.GetValue(uc));
            }
            finally
            {
                // Restores the working directory before deleting the temporary one, so later tests
                // resolve relative paths as before.
                Directory.SetCurrentDirectory(dir);
                Directory.Delete(temp, true);
            }
        }
    }
}
