/*
 * Groups a Contato with its OfiSolicitacaoPadraoModel entries. Solicitacoes has no initializer, so
 * it stays null until it is assigned.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SeparaAtendimentoModel
    {
        public long Contato { get; set; }
        public List<OfiSolicitacaoPadraoModel> Solicitacoes { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
