/*
 * Plain data shapes for the RelMdo report. One header model holds company names, title, user and
 * the invoice-issue period. Several row models carry group, brand, service-type and category codes
 * with their descriptions and amounts. None of them holds logic.
 */
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class DadosCabecalhoRelatorioRennotiaRelMdoModel
{
    public string NomeEmpresa { get; set; }

    public string RazaoSocial { get; set; }

    public string Titulo { get; set; }

    public string Usuario { get; set; }

    /// <summary>
    /// The period bounds are non-nullable, so an unset header carries DateTime.MinValue for each
    /// bound rather than null.
    /// </summary>
    public DateTime PeriodoEmissaoNotaFiscalInicial { get; set; }

    public DateTime PeriodoEmissaoNotaFiscalFinal { get; set; }

    public string TituloPeriodo { get; set; }
}

public class RennotiaRelMdoResultModel
{
    public int Grupo { get; set; }
    public string Marca { get; set; }
    public int Empresa { get; set; }
    public string DesGrupo { get; set; }
    public string TipoServico { get; set; }
    public string DesTipoServico { get; set; }
    public string DesTotalTipoServico { get; set; }
    /// <summary>
    /// Amounts are nullable decimals, so a row with no value keeps null, which is distinct from a
    /// real 0.
    /// </summary>
    public decimal? Valor { get; set; }
    public decimal? Quantidade { get; set; }
    public decimal? Desconto { get; set; }
    public string TipoRegistro { get; set; }
    public string Ordem { get; set; }
    public string DesOrdem { get; set; }
    public string DesTipoRegistro { get; set; }
}

public class RennotiaRelMdoResultServicoModel
{
    public string Categoria { get; set; }
    public int Empresa { get; set; }
    public decimal? Valor { get; set; }
    public decimal? Desconto { get; set; }
    public decimal? Quantidade { get; set; }
    public string TipoServico { get; set; }
    public string TipoRequisicao { get; set; }
    public string DesCategoria { get; set; }
    public string DesTipoServico { get; set; }
}

/// <summary>
/// A code and description pair for a service type. The group and category classes below follow the
/// same code-plus-description shape and are also keyed by Empresa.
/// </summary>
public class RennotiaRelMdoDtsAuxModel
{
    public string TipoServico { get; set; }
    public string DesTipoServico { get; set; }
}

public class RennotiaRelMdoResultDtsGrupo
{
    public int Grupo { get; set; }
    public string DesGrupo { get; set; }
    public int Empresa { get; set; }
    public string Marca { get; set; }
}

public class RennotiaRelMdoResultDtsCategoria
{
    public int Empresa { get; set; }
    public string CategoriaServico { get; set; }
    public string DesCategoria { get; set; }
}
