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
			this.components = new System.ComponentModel.Container();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.licenseFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.categoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.categoryCancelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.uninstMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.licenseGroupBox = new System.Windows.Forms.GroupBox();
			this.licenseLabel = new System.Windows.Forms.Label();
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyTextBox = new System.Windows.Forms.TextBox();
			this.certifyButton = new System.Windows.Forms.Button();
			this.searchGroupBox = new System.Windows.Forms.GroupBox();
			this.searchLabel = new System.Windows.Forms.Label();
			this.searchComboBox = new System.Windows.Forms.ComboBox();
			this.newButton = new System.Windows.Forms.Button();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlComboBox = new System.Windows.Forms.ComboBox();
			this.keywordLabel = new System.Windows.Forms.Label();
			this.keywordTextBox = new System.Windows.Forms.TextBox();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.categoryComboBox = new System.Windows.Forms.ComboBox();
			this.sellerLabel = new System.Windows.Forms.Label();
			this.sellerTextBox = new System.Windows.Forms.TextBox();
			this.priceLabel = new System.Windows.Forms.Label();
			this.minPriceNumeric = new System.Windows.Forms.NumericUpDown();
			this.priceToLabel = new System.Windows.Forms.Label();
			this.maxPriceNumeric = new System.Windows.Forms.NumericUpDown();
			this.itemLabel = new System.Windows.Forms.Label();
			this.itemComboBox = new System.Windows.Forms.ComboBox();
			this.storeLabel = new System.Windows.Forms.Label();
			this.storeComboBox = new System.Windows.Forms.ComboBox();
			this.spanLabel = new System.Windows.Forms.Label();
			this.startDatePicker = new System.Windows.Forms.DateTimePicker();
			this.spanToLabel = new System.Windows.Forms.Label();
			this.endDatePicker = new System.Windows.Forms.DateTimePicker();
			this.filterLabel = new System.Windows.Forms.Label();
			this.filterSpanCheckBox = new System.Windows.Forms.CheckBox();
			this.filterSellerCheckBox = new System.Windows.Forms.CheckBox();
			this.filterOptionCheckBox = new System.Windows.Forms.CheckBox();
			this.optionItemComboBox = new System.Windows.Forms.ComboBox();
			this.optionStoreComboBox = new System.Windows.Forms.ComboBox();
			this.optionMinNumeric = new System.Windows.Forms.NumericUpDown();
			this.optionToLabel = new System.Windows.Forms.Label();
			this.optionMaxNumeric = new System.Windows.Forms.NumericUpDown();
			this.yahooIdLabel = new System.Windows.Forms.Label();
			this.yahooIdTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.saveButton = new System.Windows.Forms.Button();
			this.runButton = new System.Windows.Forms.Button();
			this.reportButton = new System.Windows.Forms.Button();
			this.resultGrid = new System.Windows.Forms.DataGridView();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.categoryWorker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.minPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optionMinNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optionMaxNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).BeginInit();
			this.menuStrip.SuspendLayout();
			this.licenseGroupBox.SuspendLayout();
			this.searchGroupBox.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileMenu});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Size = new System.Drawing.Size(1000, 24);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.TabIndex = 0;
			// 
			// fileMenu
			// 
			this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.licenseFileMenuItem,
			this.categoryMenuItem,
			this.categoryCancelMenuItem,
			this.uninstMenuItem,
			this.exitMenuItem});
			this.fileMenu.Text = "ファイル(&F)";
			this.fileMenu.Name = "fileMenu";
			// 
			// licenseFileMenuItem
			// 
			this.licenseFileMenuItem.Text = "ライセンス情報の出力(&L)";
			this.licenseFileMenuItem.Name = "licenseFileMenuItem";
			this.licenseFileMenuItem.Click += new System.EventHandler(this.licenseFileMenuItem_Click);
			// 
			// categoryMenuItem
			// 
			this.categoryMenuItem.Text = "カテゴリの取得(&C)";
			this.categoryMenuItem.Name = "categoryMenuItem";
			this.categoryMenuItem.Click += new System.EventHandler(this.categoryMenuItem_Click);
			// 
			// categoryCancelMenuItem
			// 
			this.categoryCancelMenuItem.Text = "カテゴリの取得を中止(&S)";
			this.categoryCancelMenuItem.Enabled = false;
			this.categoryCancelMenuItem.Name = "categoryCancelMenuItem";
			this.categoryCancelMenuItem.Click += new System.EventHandler(this.categoryCancelMenuItem_Click);
			// 
			// uninstMenuItem
			// 
			this.uninstMenuItem.Text = "アンインストール(&U)";
			this.uninstMenuItem.Name = "uninstMenuItem";
			this.uninstMenuItem.Click += new System.EventHandler(this.uninstMenuItem_Click);
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Text = "終了(&X)";
			this.exitMenuItem.Name = "exitMenuItem";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// licenseGroupBox
			// 
			this.licenseGroupBox.Controls.Add(this.licenseLabel);
			this.licenseGroupBox.Controls.Add(this.keyLabel);
			this.licenseGroupBox.Controls.Add(this.keyTextBox);
			this.licenseGroupBox.Controls.Add(this.certifyButton);
			this.licenseGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.licenseGroupBox.Size = new System.Drawing.Size(1000, 70);
			this.licenseGroupBox.Text = "ライセンス";
			this.licenseGroupBox.Name = "licenseGroupBox";
			this.licenseGroupBox.TabIndex = 1;
			this.licenseGroupBox.TabStop = false;
			// 
			// licenseLabel
			// 
			this.licenseLabel.Location = new System.Drawing.Point(10, 16);
			this.licenseLabel.Size = new System.Drawing.Size(480, 48);
			this.licenseLabel.Name = "licenseLabel";
			// 
			// keyLabel
			// 
			this.keyLabel.AutoSize = true;
			this.keyLabel.Location = new System.Drawing.Point(500, 22);
			this.keyLabel.Text = "認証キー";
			this.keyLabel.Name = "keyLabel";
			// 
			// keyTextBox
			// 
			this.keyTextBox.Location = new System.Drawing.Point(560, 18);
			this.keyTextBox.Size = new System.Drawing.Size(300, 20);
			this.keyTextBox.Name = "keyTextBox";
			this.keyTextBox.TabIndex = 2;
			// 
			// certifyButton
			// 
			this.certifyButton.Location = new System.Drawing.Point(870, 16);
			this.certifyButton.Size = new System.Drawing.Size(75, 23);
			this.certifyButton.Text = "認証";
			this.certifyButton.UseVisualStyleBackColor = true;
			this.certifyButton.Name = "certifyButton";
			this.certifyButton.TabIndex = 3;
			this.certifyButton.Click += new System.EventHandler(this.certifyButton_Click);
			// 
			// searchGroupBox
			// 
			this.searchGroupBox.Controls.Add(this.searchLabel);
			this.searchGroupBox.Controls.Add(this.searchComboBox);
			this.searchGroupBox.Controls.Add(this.newButton);
			this.searchGroupBox.Controls.Add(this.nameLabel);
			this.searchGroupBox.Controls.Add(this.nameTextBox);
			this.searchGroupBox.Controls.Add(this.urlLabel);
			this.searchGroupBox.Controls.Add(this.urlComboBox);
			this.searchGroupBox.Controls.Add(this.keywordLabel);
			this.searchGroupBox.Controls.Add(this.keywordTextBox);
			this.searchGroupBox.Controls.Add(this.categoryLabel);
			this.searchGroupBox.Controls.Add(this.categoryComboBox);
			this.searchGroupBox.Controls.Add(this.sellerLabel);
			this.searchGroupBox.Controls.Add(this.sellerTextBox);
			this.searchGroupBox.Controls.Add(this.priceLabel);
			this.searchGroupBox.Controls.Add(this.minPriceNumeric);
			this.searchGroupBox.Controls.Add(this.priceToLabel);
			this.searchGroupBox.Controls.Add(this.maxPriceNumeric);
			this.searchGroupBox.Controls.Add(this.itemLabel);
			this.searchGroupBox.Controls.Add(this.itemComboBox);
			this.searchGroupBox.Controls.Add(this.storeLabel);
			this.searchGroupBox.Controls.Add(this.storeComboBox);
			this.searchGroupBox.Controls.Add(this.spanLabel);
			this.searchGroupBox.Controls.Add(this.startDatePicker);
			this.searchGroupBox.Controls.Add(this.spanToLabel);
			this.searchGroupBox.Controls.Add(this.endDatePicker);
			this.searchGroupBox.Controls.Add(this.filterLabel);
			this.searchGroupBox.Controls.Add(this.filterSpanCheckBox);
			this.searchGroupBox.Controls.Add(this.filterSellerCheckBox);
			this.searchGroupBox.Controls.Add(this.filterOptionCheckBox);
			this.searchGroupBox.Controls.Add(this.optionItemComboBox);
			this.searchGroupBox.Controls.Add(this.optionStoreComboBox);
			this.searchGroupBox.Controls.Add(this.optionMinNumeric);
			this.searchGroupBox.Controls.Add(this.optionToLabel);
			this.searchGroupBox.Controls.Add(this.optionMaxNumeric);
			this.searchGroupBox.Controls.Add(this.yahooIdLabel);
			this.searchGroupBox.Controls.Add(this.yahooIdTextBox);
			this.searchGroupBox.Controls.Add(this.passwordLabel);
			this.searchGroupBox.Controls.Add(this.passwordTextBox);
			this.searchGroupBox.Controls.Add(this.saveButton);
			this.searchGroupBox.Controls.Add(this.runButton);
			this.searchGroupBox.Controls.Add(this.reportButton);
			this.searchGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.searchGroupBox.Size = new System.Drawing.Size(1000, 156);
			this.searchGroupBox.Text = "検索条件";
			this.searchGroupBox.Name = "searchGroupBox";
			this.searchGroupBox.TabIndex = 4;
			this.searchGroupBox.TabStop = false;
			// 
			// searchLabel
			// 
			this.searchLabel.AutoSize = true;
			this.searchLabel.Location = new System.Drawing.Point(10, 22);
			this.searchLabel.Text = "保存した検索";
			this.searchLabel.Name = "searchLabel";
			// 
			// searchComboBox
			// 
			this.searchComboBox.Location = new System.Drawing.Point(90, 18);
			this.searchComboBox.Size = new System.Drawing.Size(220, 20);
			this.searchComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.searchComboBox.Name = "searchComboBox";
			this.searchComboBox.TabIndex = 5;
			this.searchComboBox.SelectedIndexChanged += new System.EventHandler(this.searchComboBox_SelectedIndexChanged);
			// 
			// newButton
			// 
			this.newButton.Location = new System.Drawing.Point(316, 16);
			this.newButton.Size = new System.Drawing.Size(50, 23);
			this.newButton.Text = "新規";
			this.newButton.UseVisualStyleBackColor = true;
			this.newButton.Name = "newButton";
			this.newButton.TabIndex = 6;
			this.newButton.Click += new System.EventHandler(this.newButton_Click);
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(380, 22);
			this.nameLabel.Text = "名前";
			this.nameLabel.Name = "nameLabel";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(420, 18);
			this.nameTextBox.Size = new System.Drawing.Size(180, 20);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.TabIndex = 7;
			// 
			// urlLabel
			// 
			this.urlLabel.AutoSize = true;
			this.urlLabel.Location = new System.Drawing.Point(610, 22);
			this.urlLabel.Text = "サイト/URL";
			this.urlLabel.Name = "urlLabel";
			// 
			// urlComboBox
			// 
			this.urlComboBox.Location = new System.Drawing.Point(680, 18);
			this.urlComboBox.Size = new System.Drawing.Size(300, 20);
			this.urlComboBox.Items.AddRange(new object[] {
			"https://auctions.yahoo.co.jp/",
			"https://aucfree.com/"});
			this.urlComboBox.Name = "urlComboBox";
			this.urlComboBox.TabIndex = 8;
			// 
			// keywordLabel
			// 
			this.keywordLabel.AutoSize = true;
			this.keywordLabel.Location = new System.Drawing.Point(10, 48);
			this.keywordLabel.Text = "キーワード";
			this.keywordLabel.Name = "keywordLabel";
			// 
			// keywordTextBox
			// 
			this.keywordTextBox.Location = new System.Drawing.Point(90, 44);
			this.keywordTextBox.Size = new System.Drawing.Size(276, 20);
			this.keywordTextBox.Name = "keywordTextBox";
			this.keywordTextBox.TabIndex = 9;
			// 
			// categoryLabel
			// 
			this.categoryLabel.AutoSize = true;
			this.categoryLabel.Location = new System.Drawing.Point(380, 48);
			this.categoryLabel.Text = "カテゴリ";
			this.categoryLabel.Name = "categoryLabel";
			// 
			// categoryComboBox
			// 
			this.categoryComboBox.Location = new System.Drawing.Point(420, 44);
			this.categoryComboBox.Size = new System.Drawing.Size(250, 20);
			this.categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.categoryComboBox.Name = "categoryComboBox";
			this.categoryComboBox.TabIndex = 10;
			// 
			// sellerLabel
			// 
			this.sellerLabel.AutoSize = true;
			this.sellerLabel.Location = new System.Drawing.Point(680, 48);
			this.sellerLabel.Text = "出品者";
			this.sellerLabel.Name = "sellerLabel";
			// 
			// sellerTextBox
			// 
			this.sellerTextBox.Location = new System.Drawing.Point(730, 44);
			this.sellerTextBox.Size = new System.Drawing.Size(150, 20);
			this.sellerTextBox.Name = "sellerTextBox";
			this.sellerTextBox.TabIndex = 11;
			// 
			// priceLabel
			// 
			this.priceLabel.AutoSize = true;
			this.priceLabel.Location = new System.Drawing.Point(10, 74);
			this.priceLabel.Text = "価格";
			this.priceLabel.Name = "priceLabel";
			// 
			// minPriceNumeric
			// 
			this.minPriceNumeric.Location = new System.Drawing.Point(90, 70);
			this.minPriceNumeric.Size = new System.Drawing.Size(90, 20);
			this.minPriceNumeric.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
			this.minPriceNumeric.ThousandsSeparator = true;
			this.minPriceNumeric.Name = "minPriceNumeric";
			this.minPriceNumeric.TabIndex = 12;
			// 
			// priceToLabel
			// 
			this.priceToLabel.AutoSize = true;
			this.priceToLabel.Location = new System.Drawing.Point(184, 74);
			this.priceToLabel.Text = "～";
			this.priceToLabel.Name = "priceToLabel";
			// 
			// maxPriceNumeric
			// 
			this.maxPriceNumeric.Location = new System.Drawing.Point(200, 70);
			this.maxPriceNumeric.Size = new System.Drawing.Size(90, 20);
			this.maxPriceNumeric.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
			this.maxPriceNumeric.ThousandsSeparator = true;
			this.maxPriceNumeric.Name = "maxPriceNumeric";
			this.maxPriceNumeric.TabIndex = 13;
			// 
			// itemLabel
			// 
			this.itemLabel.AutoSize = true;
			this.itemLabel.Location = new System.Drawing.Point(300, 74);
			this.itemLabel.Text = "状態";
			this.itemLabel.Name = "itemLabel";
			// 
			// itemComboBox
			// 
			this.itemComboBox.Location = new System.Drawing.Point(340, 70);
			this.itemComboBox.Size = new System.Drawing.Size(70, 20);
			this.itemComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.itemComboBox.Name = "itemComboBox";
			this.itemComboBox.TabIndex = 14;
			// 
			// storeLabel
			// 
			this.storeLabel.AutoSize = true;
			this.storeLabel.Location = new System.Drawing.Point(420, 74);
			this.storeLabel.Text = "出品者区分";
			this.storeLabel.Name = "storeLabel";
			// 
			// storeComboBox
			// 
			this.storeComboBox.Location = new System.Drawing.Point(490, 70);
			this.storeComboBox.Size = new System.Drawing.Size(70, 20);
			this.storeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.storeComboBox.Name = "storeComboBox";
			this.storeComboBox.TabIndex = 15;
			// 
			// spanLabel
			// 
			this.spanLabel.AutoSize = true;
			this.spanLabel.Location = new System.Drawing.Point(580, 74);
			this.spanLabel.Text = "期間";
			this.spanLabel.Name = "spanLabel";
			// 
			// startDatePicker
			// 
			this.startDatePicker.Location = new System.Drawing.Point(620, 70);
			this.startDatePicker.Size = new System.Drawing.Size(120, 20);
			this.startDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDatePicker.Name = "startDatePicker";
			this.startDatePicker.TabIndex = 16;
			// 
			// spanToLabel
			// 
			this.spanToLabel.AutoSize = true;
			this.spanToLabel.Location = new System.Drawing.Point(744, 74);
			this.spanToLabel.Text = "～";
			this.spanToLabel.Name = "spanToLabel";
			// 
			// endDatePicker
			// 
			this.endDatePicker.Location = new System.Drawing.Point(760, 70);
			this.endDatePicker.Size = new System.Drawing.Size(120, 20);
			this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.endDatePicker.Name = "endDatePicker";
			this.endDatePicker.TabIndex = 17;
			// 
			// filterLabel
			// 
			this.filterLabel.AutoSize = true;
			this.filterLabel.Location = new System.Drawing.Point(10, 100);
			this.filterLabel.Text = "フィルタ";
			this.filterLabel.Name = "filterLabel";
			// 
			// filterSpanCheckBox
			// 
			this.filterSpanCheckBox.AutoSize = true;
			this.filterSpanCheckBox.Location = new System.Drawing.Point(90, 98);
			this.filterSpanCheckBox.Text = "期間";
			this.filterSpanCheckBox.Name = "filterSpanCheckBox";
			this.filterSpanCheckBox.TabIndex = 18;
			// 
			// filterSellerCheckBox
			// 
			this.filterSellerCheckBox.AutoSize = true;
			this.filterSellerCheckBox.Location = new System.Drawing.Point(150, 98);
			this.filterSellerCheckBox.Text = "出品者";
			this.filterSellerCheckBox.Name = "filterSellerCheckBox";
			this.filterSellerCheckBox.TabIndex = 19;
			// 
			// filterOptionCheckBox
			// 
			this.filterOptionCheckBox.AutoSize = true;
			this.filterOptionCheckBox.Location = new System.Drawing.Point(220, 98);
			this.filterOptionCheckBox.Text = "その他:";
			this.filterOptionCheckBox.Name = "filterOptionCheckBox";
			this.filterOptionCheckBox.TabIndex = 20;
			// 
			// optionItemComboBox
			// 
			this.optionItemComboBox.Location = new System.Drawing.Point(290, 96);
			this.optionItemComboBox.Size = new System.Drawing.Size(70, 20);
			this.optionItemComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.optionItemComboBox.Name = "optionItemComboBox";
			this.optionItemComboBox.TabIndex = 21;
			// 
			// optionStoreComboBox
			// 
			this.optionStoreComboBox.Location = new System.Drawing.Point(366, 96);
			this.optionStoreComboBox.Size = new System.Drawing.Size(70, 20);
			this.optionStoreComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.optionStoreComboBox.Name = "optionStoreComboBox";
			this.optionStoreComboBox.TabIndex = 22;
			// 
			// optionMinNumeric
			// 
			this.optionMinNumeric.Location = new System.Drawing.Point(442, 96);
			this.optionMinNumeric.Size = new System.Drawing.Size(90, 20);
			this.optionMinNumeric.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
			this.optionMinNumeric.ThousandsSeparator = true;
			this.optionMinNumeric.Name = "optionMinNumeric";
			this.optionMinNumeric.TabIndex = 23;
			// 
			// optionToLabel
			// 
			this.optionToLabel.AutoSize = true;
			this.optionToLabel.Location = new System.Drawing.Point(536, 100);
			this.optionToLabel.Text = "～";
			this.optionToLabel.Name = "optionToLabel";
			// 
			// optionMaxNumeric
			// 
			this.optionMaxNumeric.Location = new System.Drawing.Point(552, 96);
			this.optionMaxNumeric.Size = new System.Drawing.Size(90, 20);
			this.optionMaxNumeric.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
			this.optionMaxNumeric.ThousandsSeparator = true;
			this.optionMaxNumeric.Name = "optionMaxNumeric";
			this.optionMaxNumeric.TabIndex = 24;
			// 
			// yahooIdLabel
			// 
			this.yahooIdLabel.AutoSize = true;
			this.yahooIdLabel.Location = new System.Drawing.Point(10, 126);
			this.yahooIdLabel.Text = "Yahoo! ID";
			this.yahooIdLabel.Name = "yahooIdLabel";
			// 
			// yahooIdTextBox
			// 
			this.yahooIdTextBox.Location = new System.Drawing.Point(90, 122);
			this.yahooIdTextBox.Size = new System.Drawing.Size(150, 20);
			this.yahooIdTextBox.Name = "yahooIdTextBox";
			this.yahooIdTextBox.TabIndex = 25;
			// 
			// passwordLabel
			// 
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Location = new System.Drawing.Point(250, 126);
			this.passwordLabel.Text = "パスワード";
			this.passwordLabel.Name = "passwordLabel";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new System.Drawing.Point(310, 122);
			this.passwordTextBox.Size = new System.Drawing.Size(150, 20);
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.TabIndex = 26;
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(700, 120);
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.Text = "保存";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Name = "saveButton";
			this.saveButton.TabIndex = 27;
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// runButton
			// 
			this.runButton.Location = new System.Drawing.Point(780, 120);
			this.runButton.Size = new System.Drawing.Size(75, 23);
			this.runButton.Text = "実行";
			this.runButton.UseVisualStyleBackColor = true;
			this.runButton.Name = "runButton";
			this.runButton.TabIndex = 28;
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			// 
			// reportButton
			// 
			this.reportButton.Location = new System.Drawing.Point(860, 120);
			this.reportButton.Size = new System.Drawing.Size(75, 23);
			this.reportButton.Text = "レポート";
			this.reportButton.UseVisualStyleBackColor = true;
			this.reportButton.Name = "reportButton";
			this.reportButton.TabIndex = 29;
			this.reportButton.Click += new System.EventHandler(this.reportButton_Click);
			// 
			// resultGrid
			// 
			this.resultGrid.AllowUserToAddRows = false;
			this.resultGrid.AllowUserToDeleteRows = false;
			this.resultGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.resultGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultGrid.ReadOnly = true;
			this.resultGrid.RowTemplate.Height = 21;
			this.resultGrid.Size = new System.Drawing.Size(1000, 428);
			this.resultGrid.Name = "resultGrid";
			this.resultGrid.TabIndex = 30;
			this.resultGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.resultGrid_ColumnHeaderMouseClick);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.statusLabel,
			this.progressBar});
			this.statusStrip.Location = new System.Drawing.Point(0, 678);
			this.statusStrip.Size = new System.Drawing.Size(1000, 22);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.TabIndex = 31;
			// 
			// statusLabel
			// 
			this.statusLabel.Size = new System.Drawing.Size(800, 17);
			this.statusLabel.Spring = true;
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.statusLabel.Name = "statusLabel";
			// 
			// progressBar
			// 
			this.progressBar.Size = new System.Drawing.Size(150, 16);
			this.progressBar.Name = "progressBar";
			// 
			// notifyIcon
			// 
			// 
			// categoryWorker
			// 
			this.categoryWorker.WorkerReportsProgress = true;
			this.categoryWorker.WorkerSupportsCancellation = true;
			this.categoryWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.categoryWorker_DoWork);
			this.categoryWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.categoryWorker_ProgressChanged);
			this.categoryWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.categoryWorker_RunWorkerCompleted);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 700);
			this.Controls.Add(this.resultGrid);
			this.Controls.Add(this.searchGroupBox);
			this.Controls.Add(this.licenseGroupBox);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.minPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optionMinNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optionMaxNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).EndInit();
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.licenseGroupBox.ResumeLayout(false);
			this.licenseGroupBox.PerformLayout();
			this.searchGroupBox.ResumeLayout(false);
			this.searchGroupBox.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem licenseFileMenuItem;
		private System.Windows.Forms.ToolStripMenuItem categoryMenuItem;
		private System.Windows.Forms.ToolStripMenuItem categoryCancelMenuItem;
		private System.Windows.Forms.ToolStripMenuItem uninstMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
		private System.Windows.Forms.GroupBox licenseGroupBox;
		internal System.Windows.Forms.Label licenseLabel;
		private System.Windows.Forms.Label keyLabel;
		internal System.Windows.Forms.TextBox keyTextBox;
		private System.Windows.Forms.Button certifyButton;
		private System.Windows.Forms.GroupBox searchGroupBox;
		private System.Windows.Forms.Label searchLabel;
		internal System.Windows.Forms.ComboBox searchComboBox;
		private System.Windows.Forms.Button newButton;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.ComboBox urlComboBox;
		private System.Windows.Forms.Label keywordLabel;
		private System.Windows.Forms.TextBox keywordTextBox;
		private System.Windows.Forms.Label categoryLabel;
		internal System.Windows.Forms.ComboBox categoryComboBox;
		private System.Windows.Forms.Label sellerLabel;
		private System.Windows.Forms.TextBox sellerTextBox;
		private System.Windows.Forms.Label priceLabel;
		private System.Windows.Forms.NumericUpDown minPriceNumeric;
		private System.Windows.Forms.Label priceToLabel;
		private System.Windows.Forms.NumericUpDown maxPriceNumeric;
		private System.Windows.Forms.Label itemLabel;
		private System.Windows.Forms.ComboBox itemComboBox;
		private System.Windows.Forms.Label storeLabel;
		private System.Windows.Forms.ComboBox storeComboBox;
		private System.Windows.Forms.Label spanLabel;
		private System.Windows.Forms.DateTimePicker startDatePicker;
		private System.Windows.Forms.Label spanToLabel;
		private System.Windows.Forms.DateTimePicker endDatePicker;
		private System.Windows.Forms.Label filterLabel;
		private System.Windows.Forms.CheckBox filterSpanCheckBox;
		private System.Windows.Forms.CheckBox filterSellerCheckBox;
		private System.Windows.Forms.CheckBox filterOptionCheckBox;
		private System.Windows.Forms.ComboBox optionItemComboBox;
		private System.Windows.Forms.ComboBox optionStoreComboBox;
		private System.Windows.Forms.NumericUpDown optionMinNumeric;
		private System.Windows.Forms.Label optionToLabel;
		private System.Windows.Forms.NumericUpDown optionMaxNumeric;
		private System.Windows.Forms.Label yahooIdLabel;
		internal System.Windows.Forms.TextBox yahooIdTextBox;
		private System.Windows.Forms.Label passwordLabel;
		internal System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button runButton;
		private System.Windows.Forms.Button reportButton;
		internal System.Windows.Forms.DataGridView resultGrid;
		private System.Windows.Forms.StatusStrip statusStrip;
		internal System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private System.Windows.Forms.ToolStripProgressBar progressBar;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		internal System.ComponentModel.BackgroundWorker categoryWorker;
	}
}
