/*
 * Carries the filters, defaults and totals for a televendas attendance analysis, plus small filter
 * and request shapes. TelAtendimentoAnaliseModel is the submitted filter and holds sellers as one
 * string. ObterPreparaAbaAnaliseModel offers read-only default values and a list of seller results
 * for building that filter. The two filter-model classes bind each property to a SQL column
 * expression through SQLPaginacaoFiltroAttribute. ObterTotaisAbaAnaliseModel derives sales, profit
 * and conversion rate from the amounts and counts it receives.
 */
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Televendas
{
    public class TelAtendimentoAnaliseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime DtaIni { get; set; }
        public DateTime DtaFim { get; set; }
        /// <summary>
        /// Each flag holds one character; ObterPreparaAbaAnaliseModel fills them with 'S' for open
        /// and closed and 'N' for cancelled.
        /// </summary>
        public char AtendimentoAberto { get; set; }
        public char AtendimentoFechado { get; set; }
        public char AtendimentoCancelado { get; set; }
        public string Vendedores { get; set; }
    }
    public class ObterPreparaAbaAnaliseModel
    {
        /// <summary>
        /// Recomputed on every read, so reads either side of midnight or a month change differ;
        /// Date drops the time part so the value sits at 00:00.
        /// </summary>
        public DateTime DtaIni { get => DateTime.Now.PrimeiroDia().Date; }
        /// <summary>
        /// Today at 00:00, recomputed on each read.
        /// </summary>
        public DateTime DtaFim { get => DateTime.Now.Date; }
        public char AtendimentoAberto { get => 'S'; }
        public char AtendimentoFechado { get => 'S'; }
        public char AtendimentoCancelado { get => 'N'; }
        public IList<ObterVendedoresItemResult> Vendedores { get; set; }
    }
    public class FatVendedorTelAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
    public class FatVendedorTelAtendimentoFiltroModel
    {
        [SQLPaginacaoFiltroAttribute("FV.VENDEDOR")]
        public int? Vendedor { get; set; }
        [SQLPaginacaoFiltroAttribute("FV.NOME")]
        public string Nome { get; set; }
        [SQLPaginacaoFiltroAttribute("FV.USUARIO")]
        public int? Usuario { get; set; }
    }
    public class TelAtendimentoAnaliseFiltroModel
    {
        [SQLPaginacaoFiltroAttribute("FC.NOME")]
        public string NomeCliente { get; set; }
        [SQLPaginacaoFiltroAttribute("OA.PLACA")]
        public string Placa { get; set; }
        [SQLPaginacaoFiltroAttribute("OA.VENDEDOR")]
        public string NomeVendedor { get; set; }
        /// <summary>
        /// The attribute binds Pedido to the OA.CONTATO column.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("OA.CONTATO")]
        public long? Pedido { get; set; }
        [SQLPaginacaoFiltroAttribute("OO.NRO_ORCAMENTO")]
        public int? Orcamento { get; set; }
    }
    public class ObterTotaisAbaAnaliseModel
    {
        public decimal ValorPecas { get; set; }
        public decimal CustoPecas { get; set; }
        public decimal ValorServicos { get; set; }
        public decimal CustoServicos { get; set; }
        public decimal Vendas { get => ValorPecas + ValorServicos; }
        /// <summary>
        /// Example: pieces 100 and services 50 with costs 60 and 20 give Vendas 150 and Lucro 70.
        /// </summary>
        public decimal Lucro { get => ValorPecas + ValorServicos - CustoPecas - CustoServicos; }
        public int Atendimentos { get; set; }
        public int OrcamentosFechados { get; set; }
        public int OrcamentosAbertos { get; set; }
        public int OsAbertas { get; set; }
        public int NfEmitidas { get; set; }
        public int Cancelados { get; set; }
        /// <summary>
        /// The arithmetic is integer and runs before the conversion to double, so the percentage is
        /// truncated: 7 invoices over 9 attendances gives 700 / 9 = 77, returned as 77.0. Either
        /// count at zero returns 0 instead of dividing by zero.
        /// </summary>
        public double TaxaConversao { get => NfEmitidas > 0 && Atendimentos > 0 ? (NfEmitidas * 100) / Atendimentos : 0; }
    }
    public class TelAtendimentoTipoAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
    }
}
