/*
 * Input for requesting an SMS send: keys, client, logged-in user, and an OS number and type.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SolicitaEnvioSmsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int UsuarioLogado { get; set; }
        public int NroOs { get; set; }
        public string TipoOs { get; set; }
    }
}
