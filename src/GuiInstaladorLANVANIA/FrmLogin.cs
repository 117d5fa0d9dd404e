/*
 * Signs in to the installer's database and schedules the install run. The radio buttons choose SQL
 * or Windows authentication and set intConexionBD, and the instance list comes from
 * Helper.CargaJsonInstancias. ConectaYProgramaInstalacion puts the chosen server, login and
 * password into Helper's static fields and tests them with Helper.ConsultaBD. It then turns the
 * picked date and time into a delay in seconds, pushing days that are not allowed forward, and
 * hands that delay to a FrmDstart shown as a modal dialog. After the dialog closes, results are
 * written with Helper.GrabarResultadoDB and the application exits.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace GuiInstaladorLANVANIA
{
    public partial class FrmLogin : Form
    {
        /// <summary>
        /// Authentication choice as a Helper.SelecionRadioBtn value (1 SQL, 2 Windows). The
        /// starting 0 matches neither, so ConectaYProgramaInstalacion does nothing until one of the
        /// radio handlers has set it.
        /// </summary>
        int intConexionBD = 0;
        /// <summary>
        /// Password of the instance last committed in cmbInstancia. It is copied into
        /// Helper.password_ both on save and on selection.
        /// </summary>
        string clearPassword = string.Empty;
        /// <summary>
        /// Created together with the form and reused by every scheduling pass.
        /// ConectaYProgramaInstalacion sets its TiempoSegundosEjecuciones before showing it.
        /// </summary>
        FrmDstart Dstart = new FrmDstart();

        public FrmLogin()
        {
            InitializeComponent();

            // Centres groupUser in the form with x = form width / 2 − group width / 2. A 800-pixel
            // form and a 300-pixel group give 400 − 150 = 250; y is found the same way from the
            // heights.
            int newValueXLogin = (int)((double)this.Width / 2 - (double)this.groupUser.Width / 2);

            int newValueYLogin = (int)((double)this.Height / 2 - (double)this.groupUser.Height / 2);

            this.groupUser.Location = new System.Drawing.Point(newValueXLogin, newValueYLogin);

            groupUser.ForeColor = Color.Black;
            groupServer.ForeColor = Color.Black;
            txtCredencial.ForeColor = Color.Black;
            txtReporteInstalacion.ForeColor = Color.Black;
            groupUser.BackColor = Color.FromArgb(228, 234, 242);
            groupUser.Text = Helper.TituloVentana;
            // The account field starts with the session's USERNAME environment variable. If that
            // variable is not set, the value is null and the field is left empty.
            txtCredencial.Text = Environment.GetEnvironmentVariable("USERNAME");
            // The server fields stay locked until a failed connection test and a Yes answer unlock
            // them in ConectaYProgramaInstalacion.
            groupServer.Enabled = false;
            cmdGuardarYActualizarClave.Enabled = false;
            // The list is bound only when the JSON loaded with no blank instance rows; otherwise
            // cmbInstancia stays empty. ValueMember makes servidor_ the value of each ListaServer
            // item.
            if (Helper.CargaJsonInstancias())
            {
                cmbInstancia.DataSource = Helper.listaServers;
                cmbInstancia.ValueMember = "servidor_";
            }
            // Dates and times before the moment the form was built cannot be picked. The limit is
            // not moved forward later, so a pick can fall behind the clock by the time it is used.
            dtpTiempo.MinDate = DateTime.Now;
            gruTiempoSegundosRevision.Visible = false;
            rdbSqlAutentificacion.Select();

        }

        /// <summary>
        /// Opened by ConectaYProgramaInstalacion after a declined SQL sign-in. It sets up the same
        /// controls, but it does not centre groupUser or set its title, and the argument is not
        /// read.
        /// </summary>
        public FrmLogin(bool Executa)
        {
            InitializeComponent();
            groupUser.ForeColor = Color.Black;
            groupServer.ForeColor = Color.Black;
            txtCredencial.ForeColor = Color.Black;
            groupUser.BackColor = Color.FromArgb(228, 234, 242);
            txtCredencial.Text = Environment.GetEnvironmentVariable("USERNAME");
            groupServer.Enabled = false;
            cmdGuardarYActualizarClave.Enabled = false;
            if (Helper.CargaJsonInstancias())
            {
                cmbInstancia.DataSource = Helper.listaServers;
                cmbInstancia.ValueMember = "servidor_";
            }
            dtpTiempo.MinDate = DateTime.Now;
            gruTiempoSegundosRevision.Visible = false;
            rdbSqlAutentificacion.Select();

        }

        private void CmdCancelarLogin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows a status label around the whole connection test and scheduling pass.
        /// </summary>
        private void CmdAceptarLogin_Click(object sender, EventArgs e)
        {
            lblCargaDia.Visible = true;
            lblCargaDia.Text = "> Validando...";
            ConectaYProgramaInstalacion();
            lblCargaDia.Visible = false;
        }

        /// <summary>
        /// Runs the SQL branch or the Windows branch according to intConexionBD. Each branch tests
        /// the connection with Helper.ConsultaBD, which builds Helper.cadenaConexion_ from
        /// servidor_, user_ and password_, so those fields must already be set, as the combo and
        /// save handlers do. On success the delay is computed, Dstart is shown modally, results are
        /// saved and the application exits. On failure the user may unlock the server fields.
        /// </summary>
        private void ConectaYProgramaInstalacion()
        {
            bool isok;

            if (intConexionBD == (int)Helper.SelecionRadioBtn.SQLAutentificacion)
            {
                isok = Helper.ConsultaBD(intConexionBD);

                // A failed test offers to unlock the server fields. Yes enables them, so
                // cmdGuardarYActualizarClave can save new values and call this method again.
                if (!isok)
                {
                    DialogResult respuesta = MessageBox.Show(this, "No se pudo conectar con la BD ¿Desea actualizar los datos de conexcion?", "Consulta", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                    if (respuesta == DialogResult.Yes)
                    {
                        groupServer.Enabled = true;
                        cmdGuardarYActualizarClave.Enabled = true;

                    }
                }

                if (isok)
                {
                    lblCargaDia.Visible = false;
                    lblCargaDia.Text = "";
                    // This is written before Dstart runs, so it inserts whatever lanvania_Installs
                    // holds at this point.
                    Helper.GrabarResultadoDB();

                    // DayOfWeek numbers the days from Sunday as 0 to Saturday as 6, and the blocks
                    // below compare these numbers.
                    int diaHoy = (int)DateTime.Now.DayOfWeek;
                    int diaElegido = (int)dtpTiempo.Value.DayOfWeek;
                    // The delay is the picked time minus (now + 30 s). For example, picking 22:00
                    // at 21:00 gives 3600 - 30 = 3570 seconds, and a time that has already passed
                    // gives a negative value. dtpTiempo holds the picked date as well as the time,
                    // so another weekday's days are counted as well.
                    Dstart.TiempoSegundosEjecuciones = (int)((dtpTiempo.Value - DateTime.Now.AddSeconds(30)).TotalSeconds);

                    // With Friday not allowed, 3 days (259200 s) are added when the picked day is
                    // Friday, so a Friday 22:00 pick runs on Monday at 22:00. When today is
                    // Friday, the same 3 days are added for any picked day from Sunday to Friday;
                    // for example, a Monday pick moves to Thursday.
                    if (ckbViernes.Checked == false)
                    {
                        if (diaHoy == 5 || diaElegido == 5)
                        {
                            if (diaElegido == 5)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (3 * 24 * 60 * 60);
                                }
                            }
                            else if (diaHoy == 5)
                            {
                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (3 * 24 * 60 * 60);
                                }
                            }
                        }
                    }

                    // With Saturday not allowed, 2 days (172800 s) are added when the picked day
                    // is Saturday, which moves it to Monday, and also when today is Saturday,
                    // whatever day was picked. This adds to the Friday block: today Friday with a
                    // Saturday pick gets only these 2 days, because the Friday block adds nothing
                    // for a Saturday pick.
                    if (ckbSabado.Checked == false)
                    {
                        if (diaHoy == 6 || diaElegido == 6)
                        {
                            if (diaElegido == 6)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5 || diaHoy == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (2 * 24 * 60 * 60);
                                }
                            }
                            else if (diaHoy == 6)
                            {
                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5 || diaElegido == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (2 * 24 * 60 * 60);
                                }
                            }
                        }
                    }

                    // With Sunday not allowed, 1 day (86400 s) is added when today is Sunday,
                    // whatever day was picked, or when the picked day is Sunday, which moves it to
                    // Monday.
                    if (ckbDomingo.Checked == false)
                    {
                        if (diaHoy == 0 || diaHoy == 7 || diaElegido == 0 || diaElegido == 7)
                        {
                            if (diaHoy == 0)
                            {

                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5 || diaElegido == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (1 * 24 * 60 * 60);
                                }

                            }
                            else if (diaElegido == 0)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5 || diaHoy == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (1 * 24 * 60 * 60);
                                }
                            }

                        }

                    }

                    // The login form stays hidden while Dstart runs as a modal dialog. It is not
                    // shown again after the dialog closes: the results are saved and the program ends.
                    this.Hide();
                    // ShowDialog blocks until Dstart closes, so the save and the exit below run
                    // only afterwards.
                    Dstart.ShowDialog();
                    gruTiempoSegundosRevision.Visible = false;
                    Helper.GrabarResultadoDB();
                    Application.Exit();
                }
                else
                {
                    // groupServer is still disabled only if the user answered No above. A new
                    // login window is then opened modally on top of this one, and this method
                    // continues only after it closes.
                    if (groupServer.Enabled == false)
                    {
                        using (var fmr = new FrmLogin(true))
                        {
                            fmr.ShowDialog();
                        }
                    }
                }
            }

            // This follows the same flow as the SQL branch, with two differences: the delay has no
            // 30-second margin, and a failed test only offers to unlock the server fields and
            // never opens another login window.
            if (intConexionBD == (int)Helper.SelecionRadioBtn.WindowsAutentificacion)
            {
                isok = Helper.ConsultaBD(intConexionBD);
                if (isok)
                {
                    lblCargaDia.Visible = false;
                    lblCargaDia.Text = "";
                    Helper.GrabarResultadoDB();

                    int diaHoy = (int)DateTime.Now.DayOfWeek;
                    int diaElegido = (int)dtpTiempo.Value.DayOfWeek;
                    // For example, picking 22:00 at 21:00 gives exactly 3600 seconds here. The day
                    // blocks below then add days just as in the SQL branch.
                    Dstart.TiempoSegundosEjecuciones = (int)((dtpTiempo.Value - DateTime.Now).TotalSeconds);


                    if (ckbViernes.Checked == false)
                    {
                        if (diaHoy == 5 || diaElegido == 5)
                        {
                            if (diaElegido == 5)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (3 * 24 * 60 * 60);
                                }
                            }
                            else if (diaHoy == 5)
                            {
                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (3 * 24 * 60 * 60);
                                }
                            }
                        }
                    }

                    if (ckbSabado.Checked == false)
                    {
                        if (diaHoy == 6 || diaElegido == 6)
                        {
                            if (diaElegido == 6)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5 || diaHoy == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (2 * 24 * 60 * 60);
                                }
                            }
                            else if (diaHoy == 6)
                            {
                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5 || diaElegido == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (2 * 24 * 60 * 60);
                                }
                            }
                        }
                    }

                    if (ckbDomingo.Checked == false)
                    {
                        if (diaHoy == 0 || diaHoy == 7 || diaElegido == 0 || diaElegido == 7)
                        {
                            if (diaHoy == 0)
                            {

                                if (diaElegido == 0 || diaElegido == 1 || diaElegido == 2 || diaElegido == 3 || diaElegido == 4 || diaElegido == 5 || diaElegido == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (1 * 24 * 60 * 60);
                                }

                            }
                            else if (diaElegido == 0)
                            {
                                if (diaHoy == 0 || diaHoy == 1 || diaHoy == 2 || diaHoy == 3 || diaHoy == 4 || diaHoy == 5 || diaHoy == 6)
                                {
                                    Dstart.TiempoSegundosEjecuciones = Dstart.TiempoSegundosEjecuciones + (1 * 24 * 60 * 60);
                                }
                            }

                        }

                    }

                    this.Hide();
                    Dstart.ShowDialog();
                    gruTiempoSegundosRevision.Visible = false;
                    Helper.GrabarResultadoDB();
                    Application.Exit();
                }
                else
                {
                    DialogResult respuesta = MessageBox.Show(this, "No se pudo conectar con la BD ¿Desea actualizar los datos de conexcion?", "Consulta", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                    if (respuesta == DialogResult.Yes)
                    {

                        groupServer.Enabled = true;
                        cmdGuardarYActualizarClave.Enabled = true;

                    }
                }

            }

        }

        /// <summary>
        /// This handler and RdbWindowsAutentificacion_CheckedChanged have the same body and read
        /// both buttons, so whichever of the pair raises CheckedChanged, intConexionBD ends up
        /// matching the checked button. Choosing SQL also reloads the instance list, and both
        /// choices lock the server fields again.
        /// </summary>
        private void rdbSqlAutentificacion_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbSqlAutentificacion.Checked == true)
            {
                groupServer.Enabled = false;
                cmdGuardarYActualizarClave.Enabled = false;

                if (Helper.CargaJsonInstancias())
                {
                    cmbInstancia.DataSource = Helper.listaServers;
                    cmbInstancia.ValueMember = "servidor_";
                }

                intConexionBD = (int)Helper.SelecionRadioBtn.SQLAutentificacion;
            }
            else if (rdbWindowsAutentificacion.Checked == true)
            {
                groupServer.Enabled = false;
                cmdGuardarYActualizarClave.Enabled = false;
                intConexionBD = (int)Helper.SelecionRadioBtn.WindowsAutentificacion;
            }

        }


        private void cmdGuardarYActualizarClave_Click(object sender, EventArgs e)
        {

            // Saving runs the connection test right away with the values typed in. The stored
            // password is clearPassword, the clave of the instance last chosen in the list.
            Helper.servidor_ = cmbInstancia.Text;
            Helper.user_ = txtCuenta.Text;
            Helper.password_ = clearPassword;
            ConectaYProgramaInstalacion();

        }

        /// <summary>
        /// Committing a new instance in the list takes its login and clave from instancias.json and
        /// runs a full connection test and scheduling pass, just as the save button does.
        /// </summary>
        private void cmbInstancia_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectedItem is a ListaServer because cmbInstancia is bound to Helper.listaServers.
            // The instance name is taken from the combo's text.
            txtCuenta.Text = ((ListaServer)cmbInstancia.SelectedItem).accountuser_;
            clearPassword = ((ListaServer)cmbInstancia.SelectedItem).password_;
            Helper.servidor_ = cmbInstancia.Text;
            Helper.user_ = txtCuenta.Text;
            Helper.password_ = clearPassword;
            ConectaYProgramaInstalacion();

        }

        /// <summary>
        /// Hides the status label once the form first appears, so it is seen only while a
        /// connection test runs.
        /// </summary>
        private void FrmLogin_Shown(object sender, EventArgs e)
        {
            lblCargaDia.Visible = false;

        }

        /// <summary>
        /// The checkbox handlers below only switch which scheduling controls are enabled. None of
        /// them changes the delay that is calculated in ConectaYProgramaInstalacion.
        /// </summary>
        private void ckbHorario_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, scheduling is by fixed time: the defined start date and the postpone
            // option are locked and any typed seconds are cleared. When unchecked, the defined
            // start date is unlocked and reset to the current time.
            if (ckbHorario.Checked == true)
            {
                dpFechaInicioDefinida.Enabled = false;
                ckbActivacionNoche.Enabled = true;
                ckbFinDeSemana.Enabled = true;
                GruHorario.Enabled = true;
                ckbPosponerHorarioCarga.Enabled = false;
                gruTiempoSegundosRevision.Visible = false;
                txtCantidadSegundosPrixSegunda.Text = "";
            }
            else
            {
                dpFechaInicioDefinida.Enabled = true;
                ckbActivacionNoche.Enabled = false;
                ckbFinDeSemana.Enabled = false;
                GruHorario.Enabled = false;
                ckbPosponerHorarioCarga.Enabled = true;
                dpFechaInicioDefinida.Text = DateTime.Now.ToString();
            }
        }

        /// <summary>
        /// This has the same body as rdbSqlAutentificacion_CheckedChanged, so either handler leaves
        /// intConexionBD matching the checked button.
        /// </summary>
        private void RdbWindowsAutentificacion_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbSqlAutentificacion.Checked == true)
            {
                groupServer.Enabled = false;
                cmdGuardarYActualizarClave.Enabled = false;

                if (Helper.CargaJsonInstancias())
                {
                    cmbInstancia.DataSource = Helper.listaServers;
                    cmbInstancia.ValueMember = "servidor_";
                }

                intConexionBD = (int)Helper.SelecionRadioBtn.SQLAutentificacion;
            }
            else if (rdbWindowsAutentificacion.Checked == true)
            {
                groupServer.Enabled = false;
                cmdGuardarYActualizarClave.Enabled = false;
                intConexionBD = (int)Helper.SelecionRadioBtn.WindowsAutentificacion;
            }
        }

        /// <summary>
        /// When checked, it shows the group for a seconds value and locks the other scheduling
        /// choices. When unchecked, it hides that group again and unlocks only the defined start
        /// date.
        /// </summary>
        private void ckbPosponerHorarioCarga_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbPosponerHorarioCarga.Checked == true)
            {
                dpFechaInicioDefinida.Enabled = false;
                ckbActivacionNoche.Enabled = false;
                ckbFinDeSemana.Enabled = false;
                GruHorario.Enabled = false;


                gruTiempoSegundosRevision.Visible = true;

            }
            else
            {
                dpFechaInicioDefinida.Enabled = true;
                ckbActivacionNoche.Enabled = false;
                ckbFinDeSemana.Enabled = false;
                GruHorario.Enabled = false;

                gruTiempoSegundosRevision.Visible = false;
            }
        }

        /// <summary>
        /// ckbActivacionNoche and ckbFinDeSemana stay enabled in both branches here and in
        /// ckbFinDeSemana_CheckedChanged, except that unchecking ckbFinDeSemana disables that box
        /// itself. Unchecking either box re-enables GruHorario and resets the defined start date to
        /// now.
        /// </summary>
        private void ckbActivacionNoche_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbActivacionNoche.Checked == true)
            {
                dpFechaInicioDefinida.Enabled = false;
                ckbActivacionNoche.Enabled = true;
                ckbFinDeSemana.Enabled = true;
                GruHorario.Enabled = false;
                ckbPosponerHorarioCarga.Enabled = false;
                gruTiempoSegundosRevision.Visible = false;
            }
            else
            {
                dpFechaInicioDefinida.Enabled = true;
                ckbActivacionNoche.Enabled = true;
                ckbFinDeSemana.Enabled = true;
                GruHorario.Enabled = true;
                ckbPosponerHorarioCarga.Enabled = false;
                dpFechaInicioDefinida.Text = DateTime.Now.ToString();
            }
        }

        private void ckbFinDeSemana_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFinDeSemana.Checked == true)
            {
                dpFechaInicioDefinida.Enabled = false;
                ckbActivacionNoche.Enabled = true;
                ckbFinDeSemana.Enabled = true;
                GruHorario.Enabled = false;
                ckbPosponerHorarioCarga.Enabled = false;
                gruTiempoSegundosRevision.Visible = false;
            }
            else
            {
                dpFechaInicioDefinida.Enabled = true;
                ckbActivacionNoche.Enabled = true;
                ckbFinDeSemana.Enabled = false;
                GruHorario.Enabled = true;
                ckbPosponerHorarioCarga.Enabled = false;
                dpFechaInicioDefinida.Text = DateTime.Now.ToString();
            }
        }
    }
}
