namespace VELREVAN_Appli
{
	partial class MainForm
	{
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.licenseFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.uninstMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.licenseGroupBox = new System.Windows.Forms.GroupBox();
			this.licenseLabel = new System.Windows.Forms.Label();
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyTextBox = new System.Windows.Forms.TextBox();
			this.certifyButton = new System.Windows.Forms.Button();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.menuStrip.SuspendLayout();
			this.licenseGroupBox.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileMenu});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(1000, 24);
			this.menuStrip.TabIndex = 0;
			// 
			// fileMenu
			// 
			this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.licenseFileMenuItem,
			this.uninstMenuItem,
			this.exitMenuItem});
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.Size = new System.Drawing.Size(85, 20);
			this.fileMenu.Text = "ファイル(&F)";
			// 
			// licenseFileMenuItem
			// 
			this.licenseFileMenuItem.Name = "licenseFileMenuItem";
			this.licenseFileMenuItem.Size = new System.Drawing.Size(220, 22);
			this.licenseFileMenuItem.Text = "ライセンス情報の出力(&L)";
			this.licenseFileMenuItem.Click += new System.EventHandler(this.licenseFileMenuItem_Click);
			// 
			// uninstMenuItem
			// 
			this.uninstMenuItem.Name = "uninstMenuItem";
			this.uninstMenuItem.Size = new System.Drawing.Size(220, 22);
			this.uninstMenuItem.Text = "アンインストール(&U)";
			this.uninstMenuItem.Click += new System.EventHandler(this.uninstMenuItem_Click);
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Name = "exitMenuItem";
			this.exitMenuItem.Size = new System.Drawing.Size(220, 22);
			this.exitMenuItem.Text = "終了(&X)";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// licenseGroupBox
			// 
			this.licenseGroupBox.Controls.Add(this.licenseLabel);
			this.licenseGroupBox.Controls.Add(this.keyLabel);
			this.licenseGroupBox.Controls.Add(this.keyTextBox);
			this.licenseGroupBox.Controls.Add(this.certifyButton);
			this.licenseGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.licenseGroupBox.Location = new System.Drawing.Point(0, 24);
			this.licenseGroupBox.Name = "licenseGroupBox";
			this.licenseGroupBox.Size = new System.Drawing.Size(1000, 70);
			this.licenseGroupBox.TabIndex = 1;
			this.licenseGroupBox.TabStop = false;
			this.licenseGroupBox.Text = "ライセンス";
			// 
			// licenseLabel
			// 
			this.licenseLabel.Location = new System.Drawing.Point(10, 16);
			this.licenseLabel.Name = "licenseLabel";
			this.licenseLabel.Size = new System.Drawing.Size(480, 48);
			this.licenseLabel.TabIndex = 0;
			// 
			// keyLabel
			// 
			this.keyLabel.AutoSize = true;
			this.keyLabel.Location = new System.Drawing.Point(500, 22);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(53, 12);
			this.keyLabel.TabIndex = 1;
			this.keyLabel.Text = "認証キー";
			// 
			// keyTextBox
			// 
			this.keyTextBox.Location = new System.Drawing.Point(560, 18);
			this.keyTextBox.Name = "keyTextBox";
			this.keyTextBox.Size = new System.Drawing.Size(300, 19);
			this.keyTextBox.TabIndex = 2;
			// 
			// certifyButton
			// 
			this.certifyButton.Location = new System.Drawing.Point(870, 16);
			this.certifyButton.Name = "certifyButton";
			this.certifyButton.Size = new System.Drawing.Size(75, 23);
			this.certifyButton.TabIndex = 3;
			this.certifyButton.Text = "認証";
			this.certifyButton.UseVisualStyleBackColor = true;
			this.certifyButton.Click += new System.EventHandler(this.certifyButton_Click);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.statusLabel});
			this.statusStrip.Location = new System.Drawing.Point(0, 678);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(1000, 22);
			this.statusStrip.TabIndex = 9;
			// 
			// statusLabel
			// 
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(985, 17);
			this.statusLabel.Spring = true;
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 700);
			this.Controls.Add(this.licenseGroupBox);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.licenseGroupBox.ResumeLayout(false);
			this.licenseGroupBox.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem licenseFileMenuItem;
		private System.Windows.Forms.ToolStripMenuItem uninstMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
		private System.Windows.Forms.GroupBox licenseGroupBox;
		internal System.Windows.Forms.Label licenseLabel;
		private System.Windows.Forms.Label keyLabel;
		internal System.Windows.Forms.TextBox keyTextBox;
		private System.Windows.Forms.Button certifyButton;
		private System.Windows.Forms.StatusStrip statusStrip;
		internal System.Windows.Forms.ToolStripStatusLabel statusLabel;
	}
}
