using GuiInstaladorLANVANIA;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GuiInstaladorLANVANIA.Tests
{
    /// <summary>
    /// Helper is static: each test starts in a new program folder with its lists emptied.
    /// </summary>
    static class Preparacion
    {
        public static string CarpetaNueva(bool conInstancias = false)
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "lanvania-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Directory.SetCurrentDirectory(carpeta);
            if (conInstancias)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "instancias.json"), Path.Combine(carpeta, "instancias.json"));
            }
            Helper.CargaTodosLosParametros();
            Helper.listaServers.Clear();
            Helper.ListaObjetosInstalar.Clear();
            Helper.lanvania_Installs.Clear();
            Helper.listaTablasArchivosScript.Clear();
            Helper.dicListaVersionesOld.Clear();
            return carpeta;
        }

        /// <summary>
        /// Signs in to the shipped instance (the SQL Server stand-in) as FrmLogin does when the
        /// instance is chosen, so that Helper.cadenaConexion_ is the program's own.
        /// </summary>
        public static string Ingresar(Helper.SelecionRadioBtn modo, string clave = null)
        {
            string carpeta = CarpetaNueva(true);
            Assert.True(Helper.CargaJsonInstancias());
            Helper.servidor_ = Helper.listaServers[0].servidor_;
            Helper.user_ = Helper.listaServers[0].accountuser_;
            Helper.password_ = clave ?? Helper.listaServers[0].password_;
            Assert.Equal(clave == null, Helper.ConsultaBD((int)modo));
            return carpeta;
        }

        public static string LeerLog(string carpeta)
        {
            string log = Path.Combine(carpeta, Helper._NMREG_);
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }
    }
}
