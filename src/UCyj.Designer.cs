namespace UFIDA.U8.Portal.GuaZhangQueR
{
    partial class UCyj
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgv_update;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgv_update = new System.Windows.Forms.DataGridView();
            this.dgv_menu = new System.Windows.Forms.ContextMenuStrip(components);
            this.clearDate = new System.Windows.Forms.ToolStripMenuItem();
            this.startTime = new System.Windows.Forms.DateTimePicker();
            this.endTime = new System.Windows.Forms.DateTimePicker();
            this.CbGys = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_save = new System.Windows.Forms.Button();
            this.btn_query = new System.Windows.Forms.Button();
            this.CbGys2 = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_update)).BeginInit();
            this.dgv_menu.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv_update
            // 
            this.dgv_update.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_update.Location = new System.Drawing.Point(25, 119);
            this.dgv_update.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgv_update.Name = "dgv_update";
            this.dgv_update.RowHeadersWidth = 51;
            this.dgv_update.RowTemplate.Height = 27;
            this.dgv_update.Size = new System.Drawing.Size(1209, 532);
            this.dgv_update.TabIndex = 0;
            this.dgv_update.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_update_CellClick);
            this.dgv_update.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_update_CellMouseDown);
            this.dgv_update.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_update_CellValueChanged);
            this.dgv_update.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_update_ColumnWidthChanged);
            this.dgv_update.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_update_Scroll);
            // 
            // dgv_menu
            // 
            this.dgv_menu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.dgv_menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearDate});
            this.dgv_menu.Name = "dgv_menu";
            this.dgv_menu.Size = new System.Drawing.Size(139, 28);
            // 
            // clearDate
            // 
            this.clearDate.Name = "clearDate";
            this.clearDate.Size = new System.Drawing.Size(138, 24);
            this.clearDate.Text = "清空日期";
            this.clearDate.Click += new System.EventHandler(this.clearDate_Click);
            // 
            // startTime
            // 
            this.startTime.Location = new System.Drawing.Point(97, 10);
            this.startTime.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.startTime.Name = "startTime";
            this.startTime.Size = new System.Drawing.Size(200, 25);
            this.startTime.TabIndex = 1;
            // 
            // endTime
            // 
            this.endTime.Location = new System.Drawing.Point(97, 60);
            this.endTime.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.endTime.Name = "endTime";
            this.endTime.Size = new System.Drawing.Size(200, 25);
            this.endTime.TabIndex = 2;
            // 
            // CbGys
            // 
            this.CbGys.FormattingEnabled = true;
            this.CbGys.ItemHeight = 15;
            this.CbGys.Location = new System.Drawing.Point(400, 10);
            this.CbGys.Margin = new System.Windows.Forms.Padding(4);
            this.CbGys.MaxDropDownItems = 16;
            this.CbGys.Name = "CbGys";
            this.CbGys.Size = new System.Drawing.Size(287, 23);
            this.CbGys.TabIndex = 4;
            this.CbGys.Text = "请输入查询的名称";
            this.CbGys.SelectedIndexChanged += new System.EventHandler(this.CbGys_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(325, 12);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 15);
            this.label3.TabIndex = 5;
            this.label3.Text = "供应商：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "开始日期：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 68);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 15);
            this.label2.TabIndex = 7;
            this.label2.Text = "结束日期：";
            // 
            // btn_save
            // 
            this.btn_save.Location = new System.Drawing.Point(916, 12);
            this.btn_save.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new System.Drawing.Size(161, 70);
            this.btn_save.TabIndex = 11;
            this.btn_save.Text = "保存";
            this.btn_save.UseVisualStyleBackColor = true;
            this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
            // 
            // btn_query
            // 
            this.btn_query.Location = new System.Drawing.Point(729, 12);
            this.btn_query.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new System.Drawing.Size(151, 70);
            this.btn_query.TabIndex = 10;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = true;
            this.btn_query.Click += new System.EventHandler(this.btn_query_Click);
            // 
            // CbGys2
            // 
            this.CbGys2.FormattingEnabled = true;
            this.CbGys2.ItemHeight = 15;
            this.CbGys2.Location = new System.Drawing.Point(400, 60);
            this.CbGys2.Margin = new System.Windows.Forms.Padding(4);
            this.CbGys2.MaxDropDownItems = 16;
            this.CbGys2.Name = "CbGys2";
            this.CbGys2.Size = new System.Drawing.Size(287, 23);
            this.CbGys2.TabIndex = 12;
            this.CbGys2.Text = "请输入查询的名称";
            this.CbGys2.SelectedIndexChanged += new System.EventHandler(this.CbGys2_SelectedIndexChanged);
            // 
            // UCyj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CbGys2);
            this.Controls.Add(this.btn_save);
            this.Controls.Add(this.btn_query);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CbGys);
            this.Controls.Add(this.endTime);
            this.Controls.Add(this.startTime);
            this.Controls.Add(this.dgv_update);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UCyj";
            this.Size = new System.Drawing.Size(1297, 695);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_update)).EndInit();
            this.dgv_menu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.DateTimePicker startTime;
        private System.Windows.Forms.DateTimePicker endTime;
        private System.Windows.Forms.ComboBox CbGys;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_save;
        private System.Windows.Forms.Button btn_query;
        private System.Windows.Forms.ComboBox CbGys2;
        private System.Windows.Forms.ContextMenuStrip dgv_menu;
        private System.Windows.Forms.ToolStripMenuItem clearDate;
    }
}
