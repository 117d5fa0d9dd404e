/*
 * Row shape of instancias.json entries: instance, login and clave strings.
 */
namespace GuiInstaladorLANVANIA
{
    public class Instancias
    {
        public string instancia { get; set; }
        public string login { get; set; }
        public string clave { get; set; }
    }
}
