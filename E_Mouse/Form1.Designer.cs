namespace E_Mouse
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnVerifica = new System.Windows.Forms.Button();
            this.btnRegistra = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tmrDetect = new System.Windows.Forms.Timer(this.components);
            this.lblStatoConnessione = new System.Windows.Forms.Label();
            this.lblStatoDistrib = new System.Windows.Forms.Label();
            this.lblEsito = new System.Windows.Forms.Label();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.MenuStripImpostazioni = new System.Windows.Forms.MenuStrip();
            this.MenuStripItemImpostazioni = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuStripItemImpostazioni_ModificaCOM = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuStripItemImpostazioni_ModificaCOM_cmbCOM = new System.Windows.Forms.ToolStripComboBox();
            this.MenuStripItemImpostazioni_ModificaIP = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuStripItemImpostazioni_ModificaIP_txtIP = new System.Windows.Forms.ToolStripTextBox();
            this.lblFase = new System.Windows.Forms.Label();
            this.lblNumFase = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.MenuStripImpostazioni.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnVerifica
            // 
            this.btnVerifica.Enabled = false;
            this.btnVerifica.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVerifica.Location = new System.Drawing.Point(247, 119);
            this.btnVerifica.Name = "btnVerifica";
            this.btnVerifica.Size = new System.Drawing.Size(126, 121);
            this.btnVerifica.TabIndex = 2;
            this.btnVerifica.Text = "Verifica Impronta";
            this.btnVerifica.UseVisualStyleBackColor = true;
            this.btnVerifica.Click += new System.EventHandler(this.btnVerifica_Click);
            // 
            // btnRegistra
            // 
            this.btnRegistra.Enabled = false;
            this.btnRegistra.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRegistra.Location = new System.Drawing.Point(12, 162);
            this.btnRegistra.Name = "btnRegistra";
            this.btnRegistra.Size = new System.Drawing.Size(126, 78);
            this.btnRegistra.TabIndex = 4;
            this.btnRegistra.Text = "Scansione";
            this.btnRegistra.UseVisualStyleBackColor = true;
            this.btnRegistra.Click += new System.EventHandler(this.btnRegistra_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(143, 119);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(99, 121);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // tmrDetect
            // 
            this.tmrDetect.Interval = 500;
            this.tmrDetect.Tick += new System.EventHandler(this.tmrDetect_Tick);
            // 
            // lblStatoConnessione
            // 
            this.lblStatoConnessione.BackColor = System.Drawing.SystemColors.Control;
            this.lblStatoConnessione.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStatoConnessione.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatoConnessione.Location = new System.Drawing.Point(12, 33);
            this.lblStatoConnessione.Name = "lblStatoConnessione";
            this.lblStatoConnessione.Size = new System.Drawing.Size(361, 31);
            this.lblStatoConnessione.TabIndex = 13;
            this.lblStatoConnessione.Text = "-";
            this.lblStatoConnessione.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStatoDistrib
            // 
            this.lblStatoDistrib.BackColor = System.Drawing.SystemColors.Control;
            this.lblStatoDistrib.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStatoDistrib.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatoDistrib.Location = new System.Drawing.Point(12, 73);
            this.lblStatoDistrib.Name = "lblStatoDistrib";
            this.lblStatoDistrib.Size = new System.Drawing.Size(361, 31);
            this.lblStatoDistrib.TabIndex = 14;
            this.lblStatoDistrib.Text = "-";
            this.lblStatoDistrib.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblEsito
            // 
            this.lblEsito.BackColor = System.Drawing.Color.White;
            this.lblEsito.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblEsito.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEsito.Location = new System.Drawing.Point(12, 253);
            this.lblEsito.Name = "lblEsito";
            this.lblEsito.Size = new System.Drawing.Size(361, 31);
            this.lblEsito.TabIndex = 15;
            this.lblEsito.Text = "-";
            this.lblEsito.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picLogo
            // 
            this.picLogo.BackColor = System.Drawing.Color.Transparent;
            this.picLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
            this.picLogo.Location = new System.Drawing.Point(231, 297);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(142, 69);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picLogo.TabIndex = 16;
            this.picLogo.TabStop = false;
            // 
            // MenuStripImpostazioni
            // 
            this.MenuStripImpostazioni.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuStripItemImpostazioni});
            this.MenuStripImpostazioni.Location = new System.Drawing.Point(0, 0);
            this.MenuStripImpostazioni.Name = "MenuStripImpostazioni";
            this.MenuStripImpostazioni.Size = new System.Drawing.Size(385, 24);
            this.MenuStripImpostazioni.TabIndex = 17;
            this.MenuStripImpostazioni.Text = "menuStrip1";
            // 
            // MenuStripItemImpostazioni
            // 
            this.MenuStripItemImpostazioni.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuStripItemImpostazioni_ModificaCOM,
            this.MenuStripItemImpostazioni_ModificaIP});
            this.MenuStripItemImpostazioni.Name = "MenuStripItemImpostazioni";
            this.MenuStripItemImpostazioni.Size = new System.Drawing.Size(87, 20);
            this.MenuStripItemImpostazioni.Text = "Impostazioni";
            // 
            // MenuStripItemImpostazioni_ModificaCOM
            // 
            this.MenuStripItemImpostazioni_ModificaCOM.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuStripItemImpostazioni_ModificaCOM_cmbCOM});
            this.MenuStripItemImpostazioni_ModificaCOM.Name = "MenuStripItemImpostazioni_ModificaCOM";
            this.MenuStripItemImpostazioni_ModificaCOM.Size = new System.Drawing.Size(199, 22);
            this.MenuStripItemImpostazioni_ModificaCOM.Text = "Modifica porta seriale";
            this.MenuStripItemImpostazioni_ModificaCOM.DropDownOpening += new System.EventHandler(this.MenuStripItemImpostazioni_ModificaCOM_DropDownOpening);
            // 
            // MenuStripItemImpostazioni_ModificaCOM_cmbCOM
            // 
            this.MenuStripItemImpostazioni_ModificaCOM_cmbCOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MenuStripItemImpostazioni_ModificaCOM_cmbCOM.Name = "MenuStripItemImpostazioni_ModificaCOM_cmbCOM";
            this.MenuStripItemImpostazioni_ModificaCOM_cmbCOM.Size = new System.Drawing.Size(152, 23);
            // 
            // MenuStripItemImpostazioni_ModificaIP
            // 
            this.MenuStripItemImpostazioni_ModificaIP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuStripItemImpostazioni_ModificaIP_txtIP});
            this.MenuStripItemImpostazioni_ModificaIP.Name = "MenuStripItemImpostazioni_ModificaIP";
            this.MenuStripItemImpostazioni_ModificaIP.Size = new System.Drawing.Size(199, 22);
            this.MenuStripItemImpostazioni_ModificaIP.Text = "Modifica IP Distributore";
            this.MenuStripItemImpostazioni_ModificaIP.DropDownClosed += new System.EventHandler(this.MenuStripItemImpostazioni_ModificaIP_DropDownClosed);
            // 
            // MenuStripItemImpostazioni_ModificaIP_txtIP
            // 
            this.MenuStripItemImpostazioni_ModificaIP_txtIP.Name = "MenuStripItemImpostazioni_ModificaIP_txtIP";
            this.MenuStripItemImpostazioni_ModificaIP_txtIP.Size = new System.Drawing.Size(149, 23);
            this.MenuStripItemImpostazioni_ModificaIP_txtIP.Leave += new System.EventHandler(this.MenuStripItemImpostazioni_ModificaIP_txtIP_Leave);
            // 
            // lblFase
            // 
            this.lblFase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFase.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFase.Location = new System.Drawing.Point(12, 119);
            this.lblFase.Name = "lblFase";
            this.lblFase.Size = new System.Drawing.Size(80, 40);
            this.lblFase.TabIndex = 18;
            this.lblFase.Text = "Fase:";
            this.lblFase.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNumFase
            // 
            this.lblNumFase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblNumFase.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumFase.Location = new System.Drawing.Point(98, 119);
            this.lblNumFase.Name = "lblNumFase";
            this.lblNumFase.Size = new System.Drawing.Size(40, 40);
            this.lblNumFase.TabIndex = 19;
            this.lblNumFase.Text = "1";
            this.lblNumFase.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 378);
            this.Controls.Add(this.lblNumFase);
            this.Controls.Add(this.lblFase);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lblEsito);
            this.Controls.Add(this.lblStatoDistrib);
            this.Controls.Add(this.lblStatoConnessione);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnRegistra);
            this.Controls.Add(this.btnVerifica);
            this.Controls.Add(this.MenuStripImpostazioni);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.MenuStripImpostazioni;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Fenmetec FingerPrint";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.MenuStripImpostazioni.ResumeLayout(false);
            this.MenuStripImpostazioni.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnVerifica;
        private System.Windows.Forms.Button btnRegistra;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Timer tmrDetect;
        private System.Windows.Forms.Label lblStatoConnessione;
        private System.Windows.Forms.Label lblStatoDistrib;
        private System.Windows.Forms.Label lblEsito;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.MenuStrip MenuStripImpostazioni;
        private System.Windows.Forms.ToolStripMenuItem MenuStripItemImpostazioni;
        private System.Windows.Forms.ToolStripMenuItem MenuStripItemImpostazioni_ModificaIP;
        private System.Windows.Forms.ToolStripTextBox MenuStripItemImpostazioni_ModificaIP_txtIP;
        private System.Windows.Forms.ToolStripMenuItem MenuStripItemImpostazioni_ModificaCOM;
        private System.Windows.Forms.ToolStripComboBox MenuStripItemImpostazioni_ModificaCOM_cmbCOM;
        private System.Windows.Forms.Label lblFase;
        private System.Windows.Forms.Label lblNumFase;
    }
}
