/*
 * Defines request models for importing a price list as a chain of inheritance. BaseRequestModel
 * has the company and dealer numbers. The base request adds the user and three optional uploaded
 * files. The complete request adds price coefficients, text settings for classifying items, and
 * boolean switches. Each level carries every member of the levels above it.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class BaseRequestModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }
}

public class ImpListaPrecoRennotiaBaseRequestModel : BaseRequestModel
{
    [Required]
    public int Usuario { get; set; }

    /// <summary>
    /// Each of the three files is optional here, so a request may arrive with any subset of them.
    /// </summary>
    public IFormFile NomeArqP { get; set; }

    public IFormFile NomeArqD { get; set; }

    public IFormFile NomeArqG { get; set; }
}

public class ImpListaPrecoRennotiaCompletaRequestModel : ImpListaPrecoRennotiaBaseRequestModel
{
    /// <summary>
    /// This is a single string, so any list of companies and dealers must be packed into it and
    /// split by the caller.
    /// </summary>
    public string EmpresasRevendas { get; set; }

    public float Coefpp { get; set; }

    public float CoefppI { get; set; }

    public float Coefpg { get; set; }

    /// <summary>
    /// Unlike the three coefficients above, these two are nullable, so "not sent" stays distinct
    /// from 0.
    /// </summary>
    public float? CoefpgSt { get; set; }

    public float? CoefPgrItNovos { get; set; }

    public string Marca { get; set; }

    public string Grupo { get; set; }

    public string UnidadeMedida { get; set; }

    public string Categoria { get; set; }

    public string GrupoDesconto { get; set; }

    public string TribEntrada { get; set; }

    public string TribSaida { get; set; }

    public string LayoutArqPreco { get; set; }

    public bool ArqEspecifico { get; set; }

    public bool ConsiGrupoDesconto { get; set; }

    public bool PisCofins { get; set; }

    public bool ReclassificarItensOriginais { get; set; }

    public bool ConsItemEd { get; set; }

    public string PerguntaJaProcessado { get; set; }
}
