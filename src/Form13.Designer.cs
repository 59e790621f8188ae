namespace SchoolContact
{
    partial class Form13
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label0 = new System.Windows.Forms.Label();
            this.ex_list0 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ex_list1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ex_list2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ex_list3 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label0
            // 
            this.label0.AutoSize = true;
            this.label0.Location = new System.Drawing.Point(21, 25);
            this.label0.Name = "label0";
            this.label0.Size = new System.Drawing.Size(67, 15);
            this.label0.TabIndex = 0;
            this.label0.Text = "拡張項目０";
            // 
            // ex_list0
            // 
            this.ex_list0.Location = new System.Drawing.Point(100, 22);
            this.ex_list0.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ex_list0.MaxLength = 100;
            this.ex_list0.Name = "ex_list0";
            this.ex_list0.Size = new System.Drawing.Size(226, 23);
            this.ex_list0.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "拡張項目１";
            // 
            // ex_list1
            // 
            this.ex_list1.Location = new System.Drawing.Point(100, 56);
            this.ex_list1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ex_list1.MaxLength = 100;
            this.ex_list1.Name = "ex_list1";
            this.ex_list1.Size = new System.Drawing.Size(226, 23);
            this.ex_list1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = "拡張項目２";
            // 
            // ex_list2
            // 
            this.ex_list2.Location = new System.Drawing.Point(100, 90);
            this.ex_list2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ex_list2.MaxLength = 100;
            this.ex_list2.Name = "ex_list2";
            this.ex_list2.Size = new System.Drawing.Size(226, 23);
            this.ex_list2.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 127);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = "拡張項目３";
            // 
            // ex_list3
            // 
            this.ex_list3.Location = new System.Drawing.Point(100, 124);
            this.ex_list3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ex_list3.MaxLength = 100;
            this.ex_list3.Name = "ex_list3";
            this.ex_list3.Size = new System.Drawing.Size(226, 23);
            this.ex_list3.TabIndex = 7;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(100, 162);
            this.button2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(110, 30);
            this.button2.TabIndex = 8;
            this.button2.Text = "保存";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(216, 162);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(110, 30);
            this.button1.TabIndex = 9;
            this.button1.Text = "キャンセル";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // Form13
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.button1;
            this.ClientSize = new System.Drawing.Size(350, 210);
            this.Controls.Add(this.label0);
            this.Controls.Add(this.ex_list0);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ex_list1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ex_list2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ex_list3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form13";
            this.ShowInTaskbar = false;
            this.Text = "拡張設定";
            this.Load += new System.EventHandler(this.Form13_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label0;
        private System.Windows.Forms.TextBox ex_list0;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ex_list1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox ex_list2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox ex_list3;
    }
}
