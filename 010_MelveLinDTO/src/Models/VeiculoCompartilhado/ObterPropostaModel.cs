/*
 * Proposal summary used as the Proposta part of ReturnPropostaNegociacao, pairing proposal
 * identifiers and dates with vehicle, model and color codes.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ObterPropostaModel
    {
        /// <summary>
        /// NegociacaoFinal is nullable, so a proposal without one keeps null instead of 0.
        /// </summary>
        public int? NegociacaoFinal { get; set; }
        public string Veiculo { get; set; }
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// CodigoSituacao is a non-nullable char, so an unset value is '\0'.
        /// </summary>
        public char CodigoSituacao { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// The approval dates stay null until set, while DtaEmissao defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? DtaAprovacaoGerente { get; set; }
        public DateTime? DtaAprovacaoFinanceira { get; set; }
        public int Proposta { get; set; }
        public int Revenda { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public string DesModelo { get; set; }
        public int? Pedido { get; set; }
        public string CodCor { get; set; }
    }
}
