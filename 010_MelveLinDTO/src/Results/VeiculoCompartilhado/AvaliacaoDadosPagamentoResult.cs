/*
 * Holds a payment validity date and its description.
 */
using System;

namespace MelveLin.DTO.Results.VeiculoCompartilhado
{
    public class AvaliacaoDadosPagamentoResult
    {
        public DateTime DtaValidade { get; set; }
        public string DesPagamento { get; set; }
    }

}
