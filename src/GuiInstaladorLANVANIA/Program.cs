using System;
using System.Windows.Forms;

namespace GuiInstaladorLANVANIA
{
    static class Program
    {
        /// <summary>
        /// Carga las rutas de Helper y abre el formulario de ingreso.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Helper.CargaTodosLosParametros();
            Application.Run(new FrmLogin());
        }
    }
}
