/*
 * Checks Helper's two input loaders: CargaJsonInstancias, which fills listaServers from
 * instancias.json, and ValidaContenidoArchivotxt, which fills versionAInstalar and
 * ListaObjetosInstalar from archivos.txt. Each test calls Preparacion.CarpetaNueva first, which
 * makes a new folder current and empties the lists, so relative file names resolve there and no
 * earlier test's entries remain.
 */
using GuiInstaladorLANVANIA;
using System.IO;
using System.Linq;
using Xunit;

namespace GuiInstaladorLANVANIA.Tests
{
    public class HelperTests
    {
        [Fact]
        public void CargaJsonInstanciasLeeServidorLoginYClave()
        {
            string carpeta = Preparacion.CarpetaNueva();
            // The second entry has no port, showing the instance text is kept as written.
            File.WriteAllText(Path.Combine(carpeta, "instancias.json"), "{ \"servers\": [ { \"instancia\": \"srv1,1433\", \"login\": \"usr\", \"clave\": \"c1\" }, { \"instancia\": \"srv2\", \"login\": \"usr2\", \"clave\": \"c2\" } ] }");

            Assert.True(Helper.CargaJsonInstancias());

            // Servers keep file order, with instance, login and key copied per entry.
            Assert.Equal(new[] { "srv1,1433|usr|c1", "srv2|usr2|c2" }, Helper.listaServers.Select(s => s.servidor_ + "|" + s.accountuser_ + "|" + s.password_));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{ \"otra\": [ { \"instancia\": \"srv1\", \"login\": \"usr\", \"clave\": \"c1\" } ] }")]
        [InlineData("{ \"servers\": [ ] }")]
        public void CargaJsonInstanciasSinArchivoOSinServidoresDaFalso(string contenido)
        {
            string carpeta = Preparacion.CarpetaNueva();
            if (contenido != null) File.WriteAllText(Path.Combine(carpeta, "instancias.json"), contenido);

            Assert.False(Helper.CargaJsonInstancias());
            Assert.Empty(Helper.listaServers);
        }

        [Fact]
        public void CargaJsonInstanciasMalFormadoDaFalsoYQuedaEnElLog()
        {
            string carpeta = Preparacion.CarpetaNueva();
            // Truncated JSON makes parsing fail; the failure is expected in the log file named by
            // Helper._NMREG_.
            File.WriteAllText(Path.Combine(carpeta, "instancias.json"), "{ \"servers\": [ { \"instancia\": ");

            Assert.False(Helper.CargaJsonInstancias());
            Assert.Contains("Lectura Json : [E!]", Preparacion.LeerLog(carpeta));
        }

        [Fact]
        public void ValidaContenidoArchivotxtGuardaLaVersionYLasRutasRevisadas()
        {
            string carpeta = Preparacion.CarpetaNueva();
            // The leading asterisk on dos.sql and the uppercase .SQL extension must both be
            // accepted.
            File.WriteAllLines(Path.Combine(carpeta, "archivos.txt"), new[] { "version=3.2", "uno.sql", "*dos.sql", "tres.SQL" });
            File.WriteAllText(Path.Combine(carpeta, "uno.sql"), "SELECT 1");
            File.WriteAllText(Path.Combine(carpeta, "dos.sql"), "SELECT 2");
            File.WriteAllText(Path.Combine(carpeta, "tres.SQL"), "SELECT 3");

            Assert.True(Helper.ValidaContenidoArchivotxt(out string mensaje), mensaje);

            Assert.Equal("3.2", Helper.versionAInstalar);
            Assert.Equal(3, Helper.ListaObjetosInstalar.Count);
            // Key 1 holds dos.sql, the second listed file, with the asterisk removed from its
            // path.
            Assert.EndsWith("dos.sql", Helper.ListaObjetosInstalar[1]);
            Assert.DoesNotContain("*", Helper.ListaObjetosInstalar[1]);
            // Every stored path must point at an existing file.
            Assert.All(Helper.ListaObjetosInstalar.Values, ruta => Assert.True(File.Exists(ruta), ruta));
        }

        [Theory]
        [InlineData(null, "no se encuentra")]
        [InlineData("version= \nuno.sql", "Linea que indica version es incorrecta")]
        [InlineData("version=1\nfalta.sql", "Archivo 'falta.sql' de la lista 'archivos.txt' no existe como archivo")]
        [InlineData("version=1\nuno.txt", "sin extencion '.sql'")]
        public void ValidaContenidoArchivotxtRechazaUnaListaMala(string contenido, string mensajeEsperado)
        {
            string carpeta = Preparacion.CarpetaNueva();
            // Both uno files exist, so only the list content decides each rejection: no list, a
            // blank version, a missing script, or a wrong extension.
            File.WriteAllText(Path.Combine(carpeta, "uno.sql"), "SELECT 1");
            File.WriteAllText(Path.Combine(carpeta, "uno.txt"), "SELECT 1");
            if (contenido != null) File.WriteAllText(Path.Combine(carpeta, "archivos.txt"), contenido);

            Assert.False(Helper.ValidaContenidoArchivotxt(out string mensaje));
            Assert.Contains(mensajeEsperado, mensaje);
        }
    }
}
