/*
 * Data shapes for a dashboard: one filter that a request sends, a Swagger example of that filter,
 * and several result rows that carry totals, percentages or per-week figures back. None of them
 * holds logic, and validation comes only from the attributes on the filter.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Mobile
{
    // Classe responsável por gerar somente um exemplo da documentação Swagger, possibilitando gerar documentações customizadas.
    public class FiltroDashboardVWModelExample : IExamplesProvider<FiltroDashboardVWModel>
    {
        /// <summary>
        /// Builds a fresh filter on each call, with company 1, a one-month date range and empty
        /// strings for the two optional filters, so the docs show a filled-in body.
        /// </summary>
        public FiltroDashboardVWModel GetExamples()
        {
            return new FiltroDashboardVWModel
            {
                Empresa = 1,
                DtaInicio = DateTime.Parse("01/01/2020"),
                DtaFinal = DateTime.Parse("31/01/2020"),
                Revendas = "",
                ConsultorTecnico = ""
            };
        }
    }

    public class FiltroDashboardVWModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public DateTime DtaInicio { get; set; }
        [Required]
        public DateTime DtaFinal { get; set; }
        /// <summary>
        /// Revendas and ConsultorTecnico carry no attribute, so null or empty values pass
        /// validation.
        /// </summary>
        public string Revendas { get; set; }
        public string ConsultorTecnico { get; set; }
    }

    public class DashboardFaturamentoModel
    {
        public double VlrPotencial { get; set; }
        public double VlrRealizado { get; set; }
    }

    public class DashboardPassagemModel
    {
        public double AgendadaPorc { get; set; }
        public double NaoAgendadaPorc { get; set; }
    }

    /// <summary>
    /// Each history row pairs a week number with one or two figures, and a history is a list of
    /// these rows.
    /// </summary>
    public class DashboardHistoricoTaxaConversaoModel
    {
        public int Semana { get; set; }
        public double TaxaConversao { get; set; }
    }

    public class DashboardHistoricoPerformanceModel
    {
        public int Semana { get; set; }
        public int QntPassagens { get; set; }
        public double TotalFaturamento { get; set; }
    }

    public class DashboardDesPerModel
    {
        public string Descricao { get; set; }
        public double Percentual { get; set; }
    }


    public class DashboardRevisaoAuxModel
    {
        public string Descricao { get; set; }
        public double Ofertadas { get; set; }
        public double Vendidas { get; set; }
        public double Percentual { get; set; }
    }

    /// <summary>
    /// Adds two totals to the description and percentage that DashboardDesPerModel carries. The
    /// percentage is stored as given and is not derived from the totals here.
    /// </summary>
    public class DashboardDesPerAuxModel
    {
        public string Descricao { get; set; }
        public double Percentual { get; set; }
        public double TotalSolicitacoes { get; set; }
        public double TotalAdicionais { get; set; }
    }

    public class DashboardPecasNaoVendidasModel
    {
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
    }
}
