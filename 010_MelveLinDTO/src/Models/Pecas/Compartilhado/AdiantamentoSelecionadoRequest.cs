/*
 * Request that carries the chosen AdiantamentoModel entries on top of the inherited
 * ValorPagamentoRequest fields.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class AdiantamentoSelecionadoRequest : ValorPagamentoRequest
    {
        public IEnumerable<AdiantamentoModel> ListaAdiantamentoSelecionado { get; set; }
    }
}
