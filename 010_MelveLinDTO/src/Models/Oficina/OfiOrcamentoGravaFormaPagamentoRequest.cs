/*
 * Request DTO for saving the selected payment options of a contato, reusing the selected-option
 * type from the payment lookup.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrcamentoGravaFormaPagamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// No initializer, so this list is null if the request omits it.
        /// </summary>
        public List<BuscaFormaPagamentoSelecionadasModel> FormasPagamento { get; set; }
    }
}
