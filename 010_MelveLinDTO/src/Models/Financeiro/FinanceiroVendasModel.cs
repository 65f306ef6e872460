/*
 * Result shapes for a sales summary: a total and transaction count, table rows and chart data
 * grouped two ways (Maquininha and Bandeira), and per-group series records carrying value, count
 * and average fields.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class MinhasVendasModel
    {
        public decimal? TotalDeVendas { get; set; }
        public int? Transacoes { get; set; }
        /// <summary>
        /// These are public fields, not properties, each created empty at construction, so a new
        /// instance never holds a null list or chart; a serializer that skips fields will leave
        /// them out.
        /// </summary>
        public List<MinhasVendasTabelaModel> DadosTabelaMaquininha = new();
        public List<MinhasVendasTabelaModel> DadosTabelaBandeira = new();
        public MinhasVendasGraficoModel GraficoMaquininha = new();
        public MinhasVendasGraficoModel GraficoBandeira = new();
    }

    public class MinhasVendasTabelaModel
    {
        public string? Label { get; set; }
        public decimal? Valor { get; set; }
    }

    public class MinhasVendasGraficoModel
    {
        /// <summary>
        /// labels and each dataset's data list are independent lists; nothing here keeps their
        /// lengths in step.
        /// </summary>
        public List<string> labels = new();
        public List<MinhasVendasGraficoDatasetModel> datasets = new();
    }

    public class MinhasVendasGraficoDatasetModel
    {
        public string? label { get; set; }
        public string? backgroundColor { get; set; }
        public string? borderColor { get; set; }
        public List<decimal?> data = new();
    }

    public class ResponseResultadoVendasModel
    {
        public int? Id { get; set; }
        public string? Nome { get; set; }
        public string? Cor { get; set; }
        public List<ResponseResultadoVendasSerieModel>? Series { get; set; }
    }

    public class ResponseResultadoVendasSerieModel
    {
        public int? Id { get; set; }
        public string? Nome { get; set; }
        public string? Cor { get; set; }
        public DateTime Data { get; set; }
        public decimal? Valor { get; set; }
        public int? Quantidade { get; set; }
        public int? ParcelamentoMedio { get; set; }
        public decimal? Liquido { get; set; }
        public decimal? TicketMedio { get; set; }
    }
}
