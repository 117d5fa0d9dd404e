namespace GuiInstaladorLANVANIA
{
    partial class FrmDstart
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTiempo = new System.Windows.Forms.Label();
            this.tmrEspera = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // lblTiempo
            //
            this.lblTiempo.Location = new System.Drawing.Point(20, 30);
            this.lblTiempo.Name = "lblTiempo";
            this.lblTiempo.Size = new System.Drawing.Size(360, 40);
            //
            // tmrEspera
            //
            this.tmrEspera.Interval = 1000;
            this.tmrEspera.Tick += new System.EventHandler(this.tmrEspera_Tick);
            //
            // FrmDstart
            //
            this.ClientSize = new System.Drawing.Size(400, 100);
            this.Controls.Add(this.lblTiempo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmDstart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.FrmDstart_Shown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblTiempo;
        private System.Windows.Forms.Timer tmrEspera;
    }
}
