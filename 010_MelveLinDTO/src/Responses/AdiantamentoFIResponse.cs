/*
 * Advance response for one negotiation and proposal: note value, advance, amount to settle,
 * expenses and return as decimals, with TipoRetorno paired with its description text and Contas
 * listing related accounts.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using System.Collections.Generic;
namespace MelveLin.DTO.Responses
{
    public class AdiantamentoFIResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoRetorno { get; set; }
        public string DesTipoRetorno { get; set; }
        public int Negociacao { get; set; }
        public int Proposta { get; set; }
        public int Nota { get; set; }
        public decimal ValNota { get; set; }
        public string Nome { get; set; }
        public string TipoVenda { get; set; }
        public string NovoUsado { get; set; }
        public decimal ValAdiantamento { get; set; }
        public decimal ValBaixar { get; set; }
        public decimal Despesas { get; set; }
        public decimal Retorno { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until filled.
        /// </summary>
        public List<VeiRetornoContaModel> Contas { get; set; }
    }
}
