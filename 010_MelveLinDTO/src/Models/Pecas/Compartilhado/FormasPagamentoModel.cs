/*
 * Bundles a list of payment conditions with the totals that summarise them in an
 * InformacoesPagamentoModel.
 */
using MelveLin.DTO.Results.Oficina.OrdemServico;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FormasPagamentoModel
    {
        public List<OfiFormaPagamentoModel> ListaCondicaoPagamento {get; set;}
        public InformacoesPagamentoModel Valores { get; set; }
    }
}
