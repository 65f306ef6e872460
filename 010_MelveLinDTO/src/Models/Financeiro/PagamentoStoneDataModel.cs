/*
 * Holds one title with its payment fields as flat properties; values are copied in and read out
 * with no logic.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class PagamentoStoneDataModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Duplicata { get; set; }
        public long Titulo { get; set; }
        public string Status { get; set; }
        public decimal Valor { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public string Historico { get; set; }
        /// <summary>
        /// BancoPagamento, DataAgendamento and TipoPagamento are nullable, so unlike Banco or
        /// DataVencimento they can be absent instead of reading 0 or DateTime.MinValue.
        /// </summary>
        public int? BancoPagamento { get; set; }
        public string CodigoBarras { get; set; }
        public int ControleBancario { get; set; }
        /// <summary>
        /// IdPagamentoStone and StatusPagamentoStone are plain strings, unchecked here.
        /// </summary>
        public string IdPagamentoStone { get; set; }
        public string StatusPagamentoStone { get; set; }
        public string DesBancoPagamento { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public char? TipoPagamento { get; set; }
        public int Origem { get; set; }
        public int Departamento { get; set; }
    }
}
