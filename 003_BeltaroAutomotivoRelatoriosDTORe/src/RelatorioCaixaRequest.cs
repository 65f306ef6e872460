/*
 * Models a cash report in three parts: a RelatorioBase header with text identifiers and optional
 * dates, a list of RelatorioCaixaLancamentos entries and a SaldoConsolidado summary. Every amount
 * is a nullable decimal, so any part may arrive partly filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class RelatorioCaixaRequest
    {
        public RelatorioBase RelatorioInformacoes { get; set; }

        public IList<RelatorioCaixaLancamentos> Lancamentos { get; set; }

        public SaldoConsolidado SaldoConsolidado { get; set; }

    }

    public class RelatorioBase
    {
        public string Empresa { get; set; }

        public string Revenda { get; set; }

        public string Usuario { get; set; }

        public DateTime? DataRef { get; set; }

        public DateTime? DataSolicitacao { get; set; }

        public string Caixas { get; set; }

    }

    /// <summary>
    /// The four totals are stored as given; nothing here computes SaldoAtual from the other three,
    /// so callers must supply a consistent set.
    /// </summary>
    public class SaldoConsolidado
    {

        public decimal? SaldoAnterior { get; set; }
        public decimal? TotalRecebimentos { get; set; }
        public decimal? TotalPagamentos { get; set; }
        public decimal? SaldoAtual { get; set; }
    }


    public class RelatorioCaixaLancamentos
    {
        public long? Lancamento { get; set; }

        public string Duplicata { get; set; }

        public char? PagarReceber { get; set; }

        public int? Caixa { get; set; }

        public string Historico { get; set; }

        public decimal? ValorTitulo  { get; set; }

        
    }
}
