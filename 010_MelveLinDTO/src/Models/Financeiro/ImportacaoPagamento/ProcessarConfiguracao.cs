/*
 * Carries one processing setting. It pairs optional EmpresaPagamento and RevendaPagamento with
 * non-nullable EmpresaGrid and RevendaGrid, and adds bank, group, transaction, dates and
 * SomTitulos.
 */
using System;


namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ProcessarConfiguracao
    {
        public int? EmpresaPagamento { get; set; }
        public int? RevendaPagamento { get; set; }
        public int EmpresaGrid { get; set; }
        public int RevendaGrid { get; set; }
        /// <summary>
        /// RevendaTitulo is a bool, not an id like the other Revenda fields.
        /// </summary>
        public bool RevendaTitulo { get; set; }
        public int Banco { get; set; }
        public int Grupo { get; set; }
        public int? Departamento { get; set; }
        public string Origem { get; set; }
        public int Transacao { get; set; }
        public DateTime DataLancamentoBanco { get; set; }
        public DateTime DataContabil { get; set; }
        public int DataPagamentoIndex { get; set; }
        public DateTime? DataPagamento { get; set; }
        public decimal SomTitulos { get; set; }
    }
}
