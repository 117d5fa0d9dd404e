/*
 * Server entry for the login list: instance, account and password.
 */
namespace GuiInstaladorLANVANIA
{
    public class ListaServer
    {

        public string servidor_ { get; set; }
        public string accountuser_ { get; set; }
        public string password_ { get; set; }
    }
}
