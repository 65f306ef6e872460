/*
 * Request body for creating an advance. It holds Empresa and Revenda keys, Valor, Cliente, origin
 * and payment codes, an optional DataOperacao, Historico text, Parcelas, and three nullable fields
 * that stay null when not set.
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class CriaAdiantamentoTEFRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal Valor { get; set; }
        public int Cliente { get; set; }
        public int OrigemCartao { get; set; }
        public int OrigemAdiantamento { get; set; }
        public int CondicaoPagamento { get; set; }
        public int Banco { get; set; }
        public int Usuario { get; set; }
        public int Departamento { get; set; }
        public DateTime? DataOperacao { get; set; }
        public string Historico { get; set; }
        public int Parcelas { get; set; }
        /// <summary>
        /// PixStoneBanking, TransacaoAdiantamento and GrupoAdiantamento are nullable, so an omitted
        /// value is distinct from false or 0.
        /// </summary>
        public bool? PixStoneBanking { get; set; }
        public int? TransacaoAdiantamento { get; set; }
        public int? GrupoAdiantamento { get; set; }
    }
}
