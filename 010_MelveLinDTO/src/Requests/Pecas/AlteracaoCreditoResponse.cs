/*
 * Holds one credit change entry: when it happened, a name, and the previous and current values as
 * text.
 */
using System;

namespace MelveLin.DTO.Requests.Pecas
{
    public class AlteracaoCreditoResponse
    {
        public DateTime? DtaAlteracao { get; set; }
        public string Nome { get; set; }
        public string ValorAnterior { get; set; }
        public string ValorAtual { get; set; }
    }
}
