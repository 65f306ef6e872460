
/*
 * Holds two optional single-character flags, each null when not provided.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroBloqueioPesquisaContatoModel
    {
        public char? BloqueioContatoPorCliente { get; set; }
        public char? PesqContatoOutrasRev { get; set; }
    }
}
