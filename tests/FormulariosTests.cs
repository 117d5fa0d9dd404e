/*
 * Drives the installer's Windows Forms from xUnit without a user. Each test builds a fresh program
 * folder through Preparacion, then either opens FrmLogin and works its controls found by name with
 * Controls.Find, or runs FrmDstart.EjecutaInstalacion directly and checks what it left in Helper's
 * static lists and in the run folder. Helper state, the current directory and PATH belong to the
 * whole process, so every test resets them first and restores PATH itself. Application.DoEvents
 * pumps the message loop wherever a step needs queued window messages handled before asserting.
 */
using GuiInstaladorLANVANIA;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GuiInstaladorLANVANIA.Tests
{
    public class FormulariosTests
    {
        [Fact]
        public void FrmLoginAbreConLasInstanciasDelArchivo()
        {
            // Passing true copies instancias.json from the test output folder, so the combo has
            // entries to list.
            Preparacion.CarpetaNueva(true);

            using (var frmLogin = new FrmLogin())
            {
                frmLogin.Show();
                Application.DoEvents();

                var combo = (ComboBox)frmLogin.Controls.Find("cmbInstancia", true).Single();
                // Distinct lets any number of entries pass as long as each names the same server,
                // e.g. two rows for "localhost,14330" still compare equal to the one-element
                // array.
                Assert.Equal(new[] { "localhost,14330" }, combo.Items.Cast<ListaServer>().Select(s => s.servidor_).Distinct());
                Assert.Equal(Helper.TituloVentana, frmLogin.Controls.Find("groupUser", true).Single().Text);
            }
        }

        [Fact]
        public void CancelarCierraElLogin()
        {
            Preparacion.CarpetaNueva(true);

            // No using block here, because the assertion below expects the Cancel button itself to
            // have disposed the form.
            var frmLogin = new FrmLogin();
            frmLogin.Show();
            ((Button)frmLogin.Controls.Find("cmdCancelarLogin", true).Single()).PerformClick();
            // Lets any close work queued by the click finish before IsDisposed is read.
            Application.DoEvents();

            Assert.True(frmLogin.IsDisposed);
        }

        /// <summary>
        /// A start picked two days ahead waits two days, after the sign-in of choosing the instance;
        /// the dialogs are closed as soon as they show, so nothing is installed.
        /// </summary>
        [Theory]
        [InlineData(Helper.SelecionRadioBtn.SQLAutentificacion, "rdbSqlAutentificacion")]
        [InlineData(Helper.SelecionRadioBtn.WindowsAutentificacion, "rdbWindowsAutentificacion")]
        public void UnInicioDeOtroDiaEsperaHastaEseDia(Helper.SelecionRadioBtn modo, string radio)
        {
            Preparacion.CarpetaNueva(true);
            // Nullable so that a run where FrmDstart never opened is told apart from a real
            // zero-second wait.
            int? segundos = null;
            using (var frmLogin = new FrmLogin())
            using (var cierre = new Timer { Interval = 200 })
            {
                // A Windows Forms timer ticks on the message loop, so it keeps firing inside any
                // modal dialog the login opens.
                cierre.Tick += (s, e) =>
                {
                    foreach (Form abierto in Application.OpenForms.Cast<Form>().Where(f => f != frmLogin).ToList())
                    {
                        // The ?? keeps a value already captured when the form being closed is not
                        // FrmDstart; the wait is read before Close disposes it.
                        segundos = (abierto as FrmDstart)?.TiempoSegundosEjecuciones ?? segundos;
                        abierto.Close();
                    }
                };
                frmLogin.Show();
                ((RadioButton)frmLogin.Controls.Find(radio, true).Single()).Checked = true;
                // Picks days for the schedule before the start time is set.
                foreach (string dia in new[] { "ckbViernes", "ckbSabado", "ckbDomingo" })
                {
                    ((CheckBox)frmLogin.Controls.Find(dia, true).Single()).Checked = true;
                }
                ((DateTimePicker)frmLogin.Controls.Find("dtpTiempo", true).Single()).Value = DateTime.Now.AddDays(2).AddHours(1);
                // Started only now, so the first tick lands inside the dialogs opened by the
                // selection below.
                cierre.Start();
                var combo = (ComboBox)frmLogin.Controls.Find("cmbInstancia", true).Single();
                combo.SelectedIndex = 0;
                // Setting SelectedIndex does not raise SelectionChangeCommitted, so the protected
                // OnSelectionChangeCommitted is called by reflection to act like a user's choice.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
            }
            // The program's Application.Exit leaves a quit message that would end the next modal loop.
            Application.DoEvents();

            // Two days and one hour is 2*86400+3600 = 176400 seconds; the lower bound 176340
            // allows up to a minute spent between setting the picker and computing the wait, and a
            // missing value becomes -1 and fails.
            Assert.InRange(segundos ?? -1, 2 * 86400 + 3600 - 60, 2 * 86400 + 3600);
            // Only the Windows choice should put Integrated Security=True into the connection
            // string built at sign-in.
            Assert.Equal(modo == Helper.SelecionRadioBtn.WindowsAutentificacion, Helper.cadenaConexion_.Contains("Integrated Security=True"));
        }

        /// <summary>
        /// The run of Dstart against the stand-ins: one good script and one with a syntax error.
        /// </summary>
        [Fact]
        public void DstartInstalaReportaYCopiaLosScriptsConError()
        {
            string carpeta = Preparacion.Ingresar(Helper.SelecionRadioBtn.SQLAutentificacion);
            // The first line carries the version; the scripts follow in the order they are run.
            File.WriteAllLines(Path.Combine(carpeta, "archivos.txt"), new[] { "version=7.0", "bueno.sql", "malo.sql" });
            File.WriteAllText(Path.Combine(carpeta, "bueno.sql"), "CREATE TABLE dbo.T1 (A int)\nGO\nINSERT INTO dbo.T1 (A) VALUES (1)\n");
            // The first batch is valid; the second misspells SELECT, so this file must fail at the
            // server.
            File.WriteAllText(Path.Combine(carpeta, "malo.sql"), "UPDATE dbo.T2 SET A = 1\nGO\nSELEC * FROM dbo.T2\n");

            using (var dstart = new FrmDstart())
            {
                dstart.EjecutaInstalacion();
            }

            // One record per script, in list order: the good one OK, the bad one E!.
            Assert.Equal(new[] { "OK", "E!" }, Helper.lanvania_Installs.Select(i => i.resultado));
            Assert.All(Helper.lanvania_Installs, i => Assert.Equal("7.0", i.instalador));
            Assert.All(Helper.lanvania_Installs, i => Assert.Equal(Environment.UserName, i.usuario));
            Assert.Contains("Incorrect syntax near", Helper.lanvania_Installs[1].excepcion);

            // The run folder under the program folder receives copies of failing scripts only.
            string carpetaCorrida = Path.Combine(carpeta, Helper.NombreArchivo);
            Assert.True(File.Exists(Path.Combine(carpetaCorrida, "malo.sql")));
            Assert.False(File.Exists(Path.Combine(carpetaCorrida, "bueno.sql")));
            string reporte = File.ReadAllText(Path.Combine(carpetaCorrida, Helper._NMRPT_));
            Assert.Contains("Version      :  7.0", reporte);
            Assert.Contains("OK(1)  E!(1)", reporte);
            Assert.Contains("*** Instalacion con Errores. ***", reporte);
            Assert.Matches(@"CORRECTO +\S*bueno\.sql", reporte);
            Assert.Matches(@"ERROR +\S*malo\.sql", reporte);
            // Each table found by the script parser appears once with its count.
            Assert.Contains("Tabla empleada en instruccion 'Insert' = [dbo.T1] Total encontrada = 1", reporte);
            Assert.Contains("Tabla empleada en instruccion 'Update' = [dbo.T2] Total encontrada = 1", reporte);
        }

        [Fact]
        public void DstartSinSqlcmdRegistraElErrorYSigue()
        {
            string carpeta = Preparacion.Ingresar(Helper.SelecionRadioBtn.SQLAutentificacion);
            File.WriteAllLines(Path.Combine(carpeta, "archivos.txt"), new[] { "version=7.1", "uno.sql", "dos.sql" });
            File.WriteAllText(Path.Combine(carpeta, "uno.sql"), "SELECT 1\n");
            File.WriteAllText(Path.Combine(carpeta, "dos.sql"), "SELECT 2\n");
            string path = Environment.GetEnvironmentVariable("PATH");
            // With only the program folder on PATH, no sqlcmd can be started.
            Environment.SetEnvironmentVariable("PATH", carpeta);
            try
            {
                using (var dstart = new FrmDstart())
                {
                    dstart.EjecutaInstalacion();
                }
            }
            finally
            {
                // Restored in finally because PATH is shared by the whole process and later tests
                // need it.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // Both scripts fail and both are recorded, so a failure to start one does not stop the
            // next.
            Assert.Equal(new[] { "E!", "E!" }, Helper.lanvania_Installs.Select(i => i.resultado));
            Assert.All(Helper.lanvania_Installs, i => Assert.NotEqual("", i.excepcion));
            Assert.True(File.Exists(Path.Combine(carpeta, Helper.NombreArchivo, "dos.sql")));
        }
    }
}
