/*
 * Carries the filter for a trade-period schedule search: required company, reseller and search
 * type, optional date and year ranges, and text filters. Brand, model, family and the other
 * filters are single strings here. ValidaFiltroAgendaPeriodoTrocaModel holds matching filters as
 * arrays and integer lists.
 */
using System;


using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

public class FiltroAgendaPeriodoTrocaModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int TipoPesquisa { get; set; }

    public DateTime? DataInicialContato { get; set; }
    public DateTime? DataFinalContato { get; set; }
    public DateTime? DataInicialVenda { get; set; }
    public DateTime? DataFinalVenda { get; set; }
    public int? AnoInicialFabricacao { get; set; }
    public int? AnoFinalFabricacao { get; set; }
    public string Marca { get; set; }
    public string GrupoFamilia { get; set; }
    public string Regiao { get; set; }
    public string Familia { get; set; }
    public string Modelo { get; set; }
    public string RegiaoVenda { get; set; }
    public string PeriodoTroca { get; set; }
    public int? Km { get; set; }
    public int? Dias { get; set; }
    public int? Cliente { get; set; }
    public string Vendedor { get; set; }
}
