/*
 * Holds two license counters as public fields, plus a separate name-and-login pair for a user.
 */
namespace MelveLin.DTO.Models.Seguranca
{
    public class ChaveMelveLinModel
    {
        public int NumeroLicencas;
        public int NumeroUsuariosLogados;
    }
    public class UsuariosModel
    {
        public string nome { get; set; }
        public string login { get; set; }
    }
}
