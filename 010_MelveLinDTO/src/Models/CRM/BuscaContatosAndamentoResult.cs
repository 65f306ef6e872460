/*
 * Empresa, Revenda, Contato and UsuarioEncaminhado are numbers that read 0 when unset. Icone and
 * IconeDescricao are strings that read null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class BuscaContatosAndamentoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public string Icone { get; set; }
        public string IconeDescricao { get; set; }
    }
}
