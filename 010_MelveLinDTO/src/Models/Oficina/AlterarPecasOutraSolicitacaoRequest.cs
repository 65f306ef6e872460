/*
 * Request naming a line by NroLancamento with a SolicitacaoOrigem and a SolicitacaoDestino;
 * Contato is an int here, unlike the long used in sibling requests.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AlterarPecasOutraSolicitacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Usuario { get; set; }
        public int NroLancamento { get; set; }
        public int SolicitacaoOrigem { get; set; }
        public int SolicitacaoDestino { get; set; }
    }
}
