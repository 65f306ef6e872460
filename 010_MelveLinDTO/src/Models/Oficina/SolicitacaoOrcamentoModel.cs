/*
 * An unvalidated pair: an int Situacao and a long Contato, both defaulting to 0.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SolicitacaoOrcamentoModel
    {
        public int Situacao { get; set; }
        public long Contato { get; set; }
    }
}
