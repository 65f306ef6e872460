/*
 * Bundles a title key with an open-banking payment creation request for one call.
 */
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.DTO.Models.Financeiro
{
    public class StonePagamentoFiltroRequest
    {
        public FinTituloChaveModel TituloChave { get; set; }
        public CriacaoPagamentoOpenBankingRequest OpenBankingRequest { get; set; }
    }
}
