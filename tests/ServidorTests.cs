/*
 * Exercises the installer's database path: each test logs in through Preparacion with SQL or
 * Windows authentication, then checks the log, the connection string or the version lists that
 * Helper builds after saving install results.
 */
using GuiInstaladorLANVANIA;
using System;
using System.Linq;
using Xunit;

namespace GuiInstaladorLANVANIA.Tests
{
    /// <summary>
    /// Through the SQL Server stand-in and the Kerberos realm that the test command starts.
    /// </summary>
    public class ServidorTests
    {
        [Fact]
        public void ConsultaBDConElLoginDelArchivo()
        {
            // There is no assertion, so the test passes as long as the login with the file's
            // credentials throws nothing.
            Preparacion.Ingresar(Helper.SelecionRadioBtn.SQLAutentificacion);
        }

        [Fact]
        public void ConsultaBDConClaveErradaFallaYQuedaEnElLog()
        {
            // The second argument supplies the wrong password "otra-clave".
            string carpeta = Preparacion.Ingresar(Helper.SelecionRadioBtn.SQLAutentificacion, "otra-clave");

            Assert.Contains("Login failed for user 'instalador'.", Preparacion.LeerLog(carpeta));
        }

        [Fact]
        public void ConsultaBDConAutentificacionWindows()
        {
            Preparacion.Ingresar(Helper.SelecionRadioBtn.WindowsAutentificacion);

            Assert.Contains("Integrated Security=True", Helper.cadenaConexion_);
        }

        [Fact]
        public void GrabarResultadoDBYLasVersionesAnteriores()
        {
            Preparacion.Ingresar(Helper.SelecionRadioBtn.SQLAutentificacion);
            // The tick count makes the prefix unique per run, so rows saved earlier cannot match.
            string prefijo = "zz" + DateTime.Now.Ticks + ".";
            foreach (string version in new[] { "1", "3", "2", "4" })
            {
                Helper.lanvania_Installs.Add(new Lanvania_Install { fecha = DateTime.Now, instalador = prefijo + version, usuario = Environment.UserName, resultado = "OK", data_input = "x.sql", excepcion = "" });
            }

            Helper.GrabarResultadoDB();
            Helper.dicListaVersionesInstaladas();

            // Of versions 1, 3, 2 and 4, only the three highest are expected back, newest first;
            // version 1 is left out.
            Assert.Equal(new[] { prefijo + "4", prefijo + "3", prefijo + "2" }, Helper.dicListaVersionesOld.Values);
            Assert.Equal(Helper.dicListaVersionesOld.Keys.OrderByDescending(k => k), Helper.dicListaVersionesOld.Keys);
        }
    }
}
