/*
 * Holds one piece line's state: keys, Situacao, Kit and item references, quantities, price and
 * discount values, a request date and a purchase order string.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class AlterarPecasSelecionada
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public string MotivoCancelamento { get; set; }
        public int RevendaEstoque { get; set; }
        public int Situacao { get; set; }
        public int Kit { get; set; }
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Quantity and money fields are double, so sums and comparisons carry binary
        /// floating-point rounding; for example 0.1 + 0.2 does not equal 0.3 exactly.
        /// </summary>
        public double Quantidade { get; set; }
        public double QtdAlocada { get; set; }
        public double ValUnitario { get; set; }
        public double ValDesconto { get; set; }
        public double PerDesconto { get; set; }
        public double ValAjustado { get; set; }
        public string TipoDesconto { get; set; }
        /// <summary>
        /// DtaSolicitacao is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DtaSolicitacao { get; set; }
        public string OrdemCompraCliente { get; set; }
        public string ItemEstoquePubPaf { get; set; }
        public long PecaFabrica { get; set; }
        public int ProxNumeroLancamento { get; set; }

    }
}
