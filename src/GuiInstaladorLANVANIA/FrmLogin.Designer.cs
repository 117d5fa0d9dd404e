namespace GuiInstaladorLANVANIA
{
    partial class FrmLogin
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
            this.groupUser = new System.Windows.Forms.GroupBox();
            this.lblCredencial = new System.Windows.Forms.Label();
            this.txtCredencial = new System.Windows.Forms.TextBox();
            this.rdbSqlAutentificacion = new System.Windows.Forms.RadioButton();
            this.rdbWindowsAutentificacion = new System.Windows.Forms.RadioButton();
            this.lblInstancia = new System.Windows.Forms.Label();
            this.cmbInstancia = new System.Windows.Forms.ComboBox();
            this.groupServer = new System.Windows.Forms.GroupBox();
            this.lblCuenta = new System.Windows.Forms.Label();
            this.txtCuenta = new System.Windows.Forms.TextBox();
            this.cmdGuardarYActualizarClave = new System.Windows.Forms.Button();
            this.GruHorario = new System.Windows.Forms.GroupBox();
            this.dtpTiempo = new System.Windows.Forms.DateTimePicker();
            this.ckbViernes = new System.Windows.Forms.CheckBox();
            this.ckbSabado = new System.Windows.Forms.CheckBox();
            this.ckbDomingo = new System.Windows.Forms.CheckBox();
            this.ckbHorario = new System.Windows.Forms.CheckBox();
            this.ckbActivacionNoche = new System.Windows.Forms.CheckBox();
            this.ckbFinDeSemana = new System.Windows.Forms.CheckBox();
            this.ckbPosponerHorarioCarga = new System.Windows.Forms.CheckBox();
            this.dpFechaInicioDefinida = new System.Windows.Forms.DateTimePicker();
            this.gruTiempoSegundosRevision = new System.Windows.Forms.GroupBox();
            this.txtCantidadSegundosPrixSegunda = new System.Windows.Forms.TextBox();
            this.txtReporteInstalacion = new System.Windows.Forms.TextBox();
            this.lblCargaDia = new System.Windows.Forms.Label();
            this.cmdAceptarLogin = new System.Windows.Forms.Button();
            this.cmdCancelarLogin = new System.Windows.Forms.Button();
            this.groupUser.SuspendLayout();
            this.groupServer.SuspendLayout();
            this.GruHorario.SuspendLayout();
            this.gruTiempoSegundosRevision.SuspendLayout();
            this.SuspendLayout();
            //
            // groupUser
            //
            this.groupUser.Controls.Add(this.lblCredencial);
            this.groupUser.Controls.Add(this.txtCredencial);
            this.groupUser.Controls.Add(this.rdbSqlAutentificacion);
            this.groupUser.Controls.Add(this.rdbWindowsAutentificacion);
            this.groupUser.Controls.Add(this.lblInstancia);
            this.groupUser.Controls.Add(this.cmbInstancia);
            this.groupUser.Controls.Add(this.groupServer);
            this.groupUser.Controls.Add(this.GruHorario);
            this.groupUser.Controls.Add(this.ckbHorario);
            this.groupUser.Controls.Add(this.ckbActivacionNoche);
            this.groupUser.Controls.Add(this.ckbFinDeSemana);
            this.groupUser.Controls.Add(this.ckbPosponerHorarioCarga);
            this.groupUser.Controls.Add(this.dpFechaInicioDefinida);
            this.groupUser.Controls.Add(this.gruTiempoSegundosRevision);
            this.groupUser.Controls.Add(this.txtReporteInstalacion);
            this.groupUser.Controls.Add(this.lblCargaDia);
            this.groupUser.Controls.Add(this.cmdAceptarLogin);
            this.groupUser.Controls.Add(this.cmdCancelarLogin);
            this.groupUser.Location = new System.Drawing.Point(12, 12);
            this.groupUser.Name = "groupUser";
            this.groupUser.Size = new System.Drawing.Size(560, 500);
            this.groupUser.TabStop = false;
            //
            // lblCredencial
            //
            this.lblCredencial.Location = new System.Drawing.Point(15, 28);
            this.lblCredencial.Size = new System.Drawing.Size(90, 20);
            this.lblCredencial.Text = "Cuenta:";
            //
            // txtCredencial
            //
            this.txtCredencial.Location = new System.Drawing.Point(110, 25);
            this.txtCredencial.Name = "txtCredencial";
            this.txtCredencial.ReadOnly = true;
            this.txtCredencial.Size = new System.Drawing.Size(220, 20);
            //
            // rdbSqlAutentificacion
            //
            this.rdbSqlAutentificacion.Location = new System.Drawing.Point(110, 55);
            this.rdbSqlAutentificacion.Name = "rdbSqlAutentificacion";
            this.rdbSqlAutentificacion.Size = new System.Drawing.Size(100, 22);
            this.rdbSqlAutentificacion.Text = "SQL";
            this.rdbSqlAutentificacion.CheckedChanged += new System.EventHandler(this.rdbSqlAutentificacion_CheckedChanged);
            //
            // rdbWindowsAutentificacion
            //
            this.rdbWindowsAutentificacion.Location = new System.Drawing.Point(220, 55);
            this.rdbWindowsAutentificacion.Name = "rdbWindowsAutentificacion";
            this.rdbWindowsAutentificacion.Size = new System.Drawing.Size(110, 22);
            this.rdbWindowsAutentificacion.Text = "Windows";
            this.rdbWindowsAutentificacion.CheckedChanged += new System.EventHandler(this.RdbWindowsAutentificacion_CheckedChanged);
            //
            // lblInstancia
            //
            this.lblInstancia.Location = new System.Drawing.Point(15, 88);
            this.lblInstancia.Size = new System.Drawing.Size(90, 20);
            this.lblInstancia.Text = "Instancia:";
            //
            // cmbInstancia
            //
            this.cmbInstancia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstancia.Location = new System.Drawing.Point(110, 85);
            this.cmbInstancia.Name = "cmbInstancia";
            this.cmbInstancia.Size = new System.Drawing.Size(220, 21);
            this.cmbInstancia.SelectionChangeCommitted += new System.EventHandler(this.cmbInstancia_SelectionChangeCommitted);
            //
            // groupServer
            //
            this.groupServer.Controls.Add(this.lblCuenta);
            this.groupServer.Controls.Add(this.txtCuenta);
            this.groupServer.Controls.Add(this.cmdGuardarYActualizarClave);
            this.groupServer.Location = new System.Drawing.Point(15, 115);
            this.groupServer.Name = "groupServer";
            this.groupServer.Size = new System.Drawing.Size(530, 60);
            this.groupServer.TabStop = false;
            this.groupServer.Text = "Datos de conexion";
            //
            // lblCuenta
            //
            this.lblCuenta.Location = new System.Drawing.Point(10, 25);
            this.lblCuenta.Size = new System.Drawing.Size(80, 20);
            this.lblCuenta.Text = "Login:";
            //
            // txtCuenta
            //
            this.txtCuenta.Location = new System.Drawing.Point(95, 22);
            this.txtCuenta.Name = "txtCuenta";
            this.txtCuenta.Size = new System.Drawing.Size(220, 20);
            //
            // cmdGuardarYActualizarClave
            //
            this.cmdGuardarYActualizarClave.Location = new System.Drawing.Point(330, 20);
            this.cmdGuardarYActualizarClave.Name = "cmdGuardarYActualizarClave";
            this.cmdGuardarYActualizarClave.Size = new System.Drawing.Size(185, 25);
            this.cmdGuardarYActualizarClave.Text = "Guardar y actualizar clave";
            this.cmdGuardarYActualizarClave.Click += new System.EventHandler(this.cmdGuardarYActualizarClave_Click);
            //
            // GruHorario
            //
            this.GruHorario.Controls.Add(this.dtpTiempo);
            this.GruHorario.Controls.Add(this.ckbViernes);
            this.GruHorario.Controls.Add(this.ckbSabado);
            this.GruHorario.Controls.Add(this.ckbDomingo);
            this.GruHorario.Location = new System.Drawing.Point(15, 185);
            this.GruHorario.Name = "GruHorario";
            this.GruHorario.Size = new System.Drawing.Size(530, 80);
            this.GruHorario.TabStop = false;
            this.GruHorario.Text = "Inicio de la instalacion";
            //
            // dtpTiempo
            //
            this.dtpTiempo.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dtpTiempo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTiempo.Location = new System.Drawing.Point(10, 20);
            this.dtpTiempo.Name = "dtpTiempo";
            this.dtpTiempo.ShowUpDown = true;
            this.dtpTiempo.Size = new System.Drawing.Size(200, 20);
            //
            // ckbViernes
            //
            this.ckbViernes.Location = new System.Drawing.Point(10, 50);
            this.ckbViernes.Name = "ckbViernes";
            this.ckbViernes.Size = new System.Drawing.Size(90, 22);
            this.ckbViernes.Text = "Viernes";
            //
            // ckbSabado
            //
            this.ckbSabado.Location = new System.Drawing.Point(110, 50);
            this.ckbSabado.Name = "ckbSabado";
            this.ckbSabado.Size = new System.Drawing.Size(90, 22);
            this.ckbSabado.Text = "Sabado";
            //
            // ckbDomingo
            //
            this.ckbDomingo.Location = new System.Drawing.Point(210, 50);
            this.ckbDomingo.Name = "ckbDomingo";
            this.ckbDomingo.Size = new System.Drawing.Size(90, 22);
            this.ckbDomingo.Text = "Domingo";
            //
            // ckbHorario
            //
            this.ckbHorario.Location = new System.Drawing.Point(15, 275);
            this.ckbHorario.Name = "ckbHorario";
            this.ckbHorario.Size = new System.Drawing.Size(180, 22);
            this.ckbHorario.Text = "Horario programado";
            this.ckbHorario.CheckedChanged += new System.EventHandler(this.ckbHorario_CheckedChanged);
            //
            // ckbActivacionNoche
            //
            this.ckbActivacionNoche.Location = new System.Drawing.Point(200, 275);
            this.ckbActivacionNoche.Name = "ckbActivacionNoche";
            this.ckbActivacionNoche.Size = new System.Drawing.Size(160, 22);
            this.ckbActivacionNoche.Text = "Activacion noche";
            this.ckbActivacionNoche.CheckedChanged += new System.EventHandler(this.ckbActivacionNoche_CheckedChanged);
            //
            // ckbFinDeSemana
            //
            this.ckbFinDeSemana.Location = new System.Drawing.Point(370, 275);
            this.ckbFinDeSemana.Name = "ckbFinDeSemana";
            this.ckbFinDeSemana.Size = new System.Drawing.Size(160, 22);
            this.ckbFinDeSemana.Text = "Fin de semana";
            this.ckbFinDeSemana.CheckedChanged += new System.EventHandler(this.ckbFinDeSemana_CheckedChanged);
            //
            // ckbPosponerHorarioCarga
            //
            this.ckbPosponerHorarioCarga.Location = new System.Drawing.Point(15, 305);
            this.ckbPosponerHorarioCarga.Name = "ckbPosponerHorarioCarga";
            this.ckbPosponerHorarioCarga.Size = new System.Drawing.Size(180, 22);
            this.ckbPosponerHorarioCarga.Text = "Posponer horario de carga";
            this.ckbPosponerHorarioCarga.CheckedChanged += new System.EventHandler(this.ckbPosponerHorarioCarga_CheckedChanged);
            //
            // dpFechaInicioDefinida
            //
            this.dpFechaInicioDefinida.Location = new System.Drawing.Point(200, 305);
            this.dpFechaInicioDefinida.Name = "dpFechaInicioDefinida";
            this.dpFechaInicioDefinida.Size = new System.Drawing.Size(200, 20);
            //
            // gruTiempoSegundosRevision
            //
            this.gruTiempoSegundosRevision.Controls.Add(this.txtCantidadSegundosPrixSegunda);
            this.gruTiempoSegundosRevision.Location = new System.Drawing.Point(15, 335);
            this.gruTiempoSegundosRevision.Name = "gruTiempoSegundosRevision";
            this.gruTiempoSegundosRevision.Size = new System.Drawing.Size(530, 50);
            this.gruTiempoSegundosRevision.TabStop = false;
            this.gruTiempoSegundosRevision.Text = "Segundos para la siguiente revision";
            //
            // txtCantidadSegundosPrixSegunda
            //
            this.txtCantidadSegundosPrixSegunda.Location = new System.Drawing.Point(10, 20);
            this.txtCantidadSegundosPrixSegunda.Name = "txtCantidadSegundosPrixSegunda";
            this.txtCantidadSegundosPrixSegunda.Size = new System.Drawing.Size(100, 20);
            //
            // txtReporteInstalacion
            //
            this.txtReporteInstalacion.Location = new System.Drawing.Point(15, 390);
            this.txtReporteInstalacion.Multiline = true;
            this.txtReporteInstalacion.Name = "txtReporteInstalacion";
            this.txtReporteInstalacion.ReadOnly = true;
            this.txtReporteInstalacion.Size = new System.Drawing.Size(530, 50);
            //
            // lblCargaDia
            //
            this.lblCargaDia.Location = new System.Drawing.Point(15, 465);
            this.lblCargaDia.Name = "lblCargaDia";
            this.lblCargaDia.Size = new System.Drawing.Size(250, 20);
            //
            // cmdAceptarLogin
            //
            this.cmdAceptarLogin.Location = new System.Drawing.Point(360, 460);
            this.cmdAceptarLogin.Name = "cmdAceptarLogin";
            this.cmdAceptarLogin.Size = new System.Drawing.Size(85, 27);
            this.cmdAceptarLogin.Text = "Aceptar";
            this.cmdAceptarLogin.Click += new System.EventHandler(this.CmdAceptarLogin_Click);
            //
            // cmdCancelarLogin
            //
            this.cmdCancelarLogin.Location = new System.Drawing.Point(460, 460);
            this.cmdCancelarLogin.Name = "cmdCancelarLogin";
            this.cmdCancelarLogin.Size = new System.Drawing.Size(85, 27);
            this.cmdCancelarLogin.Text = "Cancelar";
            this.cmdCancelarLogin.Click += new System.EventHandler(this.CmdCancelarLogin_Click);
            //
            // FrmLogin
            //
            this.AcceptButton = this.cmdAceptarLogin;
            this.CancelButton = this.cmdCancelarLogin;
            this.ClientSize = new System.Drawing.Size(584, 524);
            this.Controls.Add(this.groupUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Helper.TituloVentana;
            this.Shown += new System.EventHandler(this.FrmLogin_Shown);
            this.groupUser.ResumeLayout(false);
            this.groupUser.PerformLayout();
            this.groupServer.ResumeLayout(false);
            this.groupServer.PerformLayout();
            this.GruHorario.ResumeLayout(false);
            this.gruTiempoSegundosRevision.ResumeLayout(false);
            this.gruTiempoSegundosRevision.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupUser;
        private System.Windows.Forms.Label lblCredencial;
        private System.Windows.Forms.TextBox txtCredencial;
        private System.Windows.Forms.RadioButton rdbSqlAutentificacion;
        private System.Windows.Forms.RadioButton rdbWindowsAutentificacion;
        private System.Windows.Forms.Label lblInstancia;
        private System.Windows.Forms.ComboBox cmbInstancia;
        private System.Windows.Forms.GroupBox groupServer;
        private System.Windows.Forms.Label lblCuenta;
        private System.Windows.Forms.TextBox txtCuenta;
        private System.Windows.Forms.Button cmdGuardarYActualizarClave;
        private System.Windows.Forms.GroupBox GruHorario;
        private System.Windows.Forms.DateTimePicker dtpTiempo;
        private System.Windows.Forms.CheckBox ckbViernes;
        private System.Windows.Forms.CheckBox ckbSabado;
        private System.Windows.Forms.CheckBox ckbDomingo;
        private System.Windows.Forms.CheckBox ckbHorario;
        private System.Windows.Forms.CheckBox ckbActivacionNoche;
        private System.Windows.Forms.CheckBox ckbFinDeSemana;
        private System.Windows.Forms.CheckBox ckbPosponerHorarioCarga;
        private System.Windows.Forms.DateTimePicker dpFechaInicioDefinida;
        private System.Windows.Forms.GroupBox gruTiempoSegundosRevision;
        private System.Windows.Forms.TextBox txtCantidadSegundosPrixSegunda;
        private System.Windows.Forms.TextBox txtReporteInstalacion;
        private System.Windows.Forms.Label lblCargaDia;
        private System.Windows.Forms.Button cmdAceptarLogin;
        private System.Windows.Forms.Button cmdCancelarLogin;
    }
}
