/*
 * Has the same four keys as ObterDescricaoDetalhadaModel, plus the description text and a user id.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GravarDescricaoDetalhadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacaoDetalhada { get; set; }
        public int Usuario { get; set; }
    }
}
