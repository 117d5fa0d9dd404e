/*
 * Waits the seconds placed in TiempoSegundosEjecuciones once the form is shown, then runs the
 * scripts in Helper.ListaObjetosInstalar one by one through sqlcmd and closes. Each script adds an
 * install record and its table list to Helper's shared lists, and the report steps read those
 * lists only after the loop. TiempoSegundosEjecuciones must be set before the form is shown; zero
 * or less starts at once.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace GuiInstaladorLANVANIA
{
    /// <summary>
    /// Espera los segundos calculados en FrmLogin y luego instala cada script de archivos.txt con
    /// sqlcmd, deja el reporte y las copias de los scripts con error en la carpeta de la corrida.
    /// </summary>
    public partial class FrmDstart : Form
    {
        public int TiempoSegundosEjecuciones { get; set; }

        public FrmDstart()
        {
            InitializeComponent();
            this.Text = Helper.TituloVentana;
        }

        private void FrmDstart_Shown(object sender, EventArgs e)
        {
            // With zero or less no timer runs, and the installation runs inside the Shown handler
            // itself.
            if (TiempoSegundosEjecuciones <= 0)
            {
                IniciaInstalacion();
                return;
            }
            lblTiempo.Text = "Segundos para iniciar la instalacion: " + TiempoSegundosEjecuciones.ToString();
            tmrEspera.Start();
        }

        /// <summary>
        /// Ticks once a second, and the label shows the count after it is decremented, so a start
        /// of 3 shows 2, 1 and 0 and installs on the third tick.
        /// </summary>
        private void tmrEspera_Tick(object sender, EventArgs e)
        {
            TiempoSegundosEjecuciones--;
            lblTiempo.Text = "Segundos para iniciar la instalacion: " + TiempoSegundosEjecuciones.ToString();
            if (TiempoSegundosEjecuciones <= 0)
            {
                // Stopped first because MessageBox.Show in EjecutaInstalacion pumps messages, so a
                // running timer could tick again, go below zero and start a second installation.
                tmrEspera.Stop();
                IniciaInstalacion();
            }
        }

        private void IniciaInstalacion()
        {
            lblTiempo.Text = "> Instalando...";
            // Refresh paints the label now, because the installation that follows blocks the UI
            // thread until it ends.
            lblTiempo.Refresh();
            EjecutaInstalacion();
            // Closes in every case: after success, after failed validation and after a logged
            // exception.
            this.Close();
        }

        public void EjecutaInstalacion()
        {
            try
            {
                string mensaje;
                // When validation fails, nothing is run and no report is written.
                if (!Helper.ValidaContenidoArchivotxt(out mensaje))
                {
                    Helper.RegistroEventos("ERROR :: " + mensaje);
                    MessageBox.Show(this, mensaje, Helper.TituloVentana, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Scripts run in turn, and a failing script does not stop the loop. An exit code
                // of -1, meaning sqlcmd could not be started, is recorded as "E!" like any other
                // non-zero code.
                foreach (var archivo in Helper.ListaObjetosInstalar.Values)
                {
                    ExecutionSqlCmdResult resultado_ = EjecutaSqlCmd(archivo);
                    Helper.lanvania_Installs.Add(new Lanvania_Install
                    {
                        fecha = DateTime.Now,
                        instalador = Helper.versionAInstalar,
                        usuario = Environment.UserName,
                        resultado = resultado_.ExitCode == 0 ? "OK" : "E!",
                        data_input = archivo,
                        excepcion = resultado_.Error
                    });

                    // A failure while listing tables is only logged. It drops this script's table
                    // entries, and the install record above stays.
                    try
                    {
                        using (var scriptDom_ = new MiScriptDom())
                        {
                            scriptDom_.ListaTablasSinLinea(archivo);
                            Helper.listaTablasArchivosScript.Add("* " + archivo);
                            Helper.listaTablasArchivosScript.AddRange(scriptDom_.ReporteListaTotalEncontrada());
                        }
                    }
                    catch (Exception ex)
                    {
                        Helper.RegistroEventos("ERROR :: " + archivo + " " + ex.Message);
                    }
                }

                Helper.dicListaVersionesInstaladas();
                // Created before the two report steps that follow. CreateDirectory does nothing if
                // the folder already exists.
                Directory.CreateDirectory(Helper.rutaAplicacion + "\\" + Helper.NombreArchivo);
                Helper.CrearReporteInstalacion();
                Helper.CopiarArchivoError();
            }
            catch (Exception ex)
            {
                // Any exception ends the run. Records gathered so far stay in Helper's lists, but
                // the report steps after the failure do not run.
                Helper.RegistroEventos("ERROR :: " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
            }
        }

        /// <summary>
        /// Runs one script with sqlcmd on the server and sign-in of Helper.cadenaConexion_. -b -r1
        /// make a failed batch give a non-zero exit code and its message on stderr. A script that
        /// cannot be run at all comes back with exit code -1 and the reason as its error text.
        /// </summary>
        private static ExecutionSqlCmdResult EjecutaSqlCmd(string archivo)
        {
            try
            {
                var csb_ = new SqlConnectionStringBuilder(Helper.cadenaConexion_);
                // Integrated security maps to -E. Otherwise, for example, User ID=inst;Password=x
                // gives -U "inst" -P "x".
                string credencial_ = csb_.IntegratedSecurity ? "-E" : "-U \"" + csb_.UserID + "\" -P \"" + csb_.Password + "\"";
                var info_ = new ProcessStartInfo("sqlcmd", "-S \"" + csb_.DataSource + "\" -d \"" + csb_.InitialCatalog + "\" " + credencial_ + " -i \"" + archivo + "\" -b -r1")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                using (Process proceso_ = Process.Start(info_))
                {
                    // stderr is read asynchronously while stdout is read to its end, so neither
                    // full pipe can block sqlcmd while the other is being waited on.
                    var error_ = proceso_.StandardError.ReadToEndAsync();
                    string salida_ = proceso_.StandardOutput.ReadToEnd();
                    proceso_.WaitForExit();
                    return new ExecutionSqlCmdResult(salida_, error_.Result, proceso_.ExitCode);
                }
            }
            catch (Exception ex)
            {
                // This covers, for example, sqlcmd not being found or a connection string that
                // SqlConnectionStringBuilder rejects.
                return new ExecutionSqlCmdResult("", ex.Message, -1);
            }
        }
    }
}
