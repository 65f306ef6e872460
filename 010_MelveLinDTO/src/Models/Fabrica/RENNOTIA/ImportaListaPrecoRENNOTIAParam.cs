/*
 * Holds parameters for importing a price list, along with working state for that import.
 * ImpListaPrecoRennotiaParamModel carries per-dealer settings, with length limits from
 * DataAnnotations. EmpresaModel groups a company's dealers, and each RevendaModel carries its own
 * parameter set, so one company can hold different settings for each dealer. ParamProcessaModel
 * bundles what is needed while handling one input line: the line text, a mask, the price values,
 * an error counter, a log and the field dictionary for the current record.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class ImpListaPrecoRennotiaParamModel
{
    /// <summary>
    /// Required rejects a null or empty path, and the path may be at most 30 characters long.
    /// </summary>
    [Required]
    [MaxLength(30)]
    public string DirArqEntrada { get; set; }

    public char? AtualizaPrecosPorEmpresas { get; set; }
    public char? DetOrigemPeloCst { get; set; }

    [MaxLength(20)]
    public string CstPecasImportadas { get; set; }

    public string ConsiderarPrefixoItem { get; set; }
    public int? PrecoPublicoAtual { get; set; }
    public int? PrecoGarantia { get; set; }

    [MaxLength(2)]
    public string LocacaoZonaDefault { get; set; }

    public int? LocacaoRuaDefault { get; set; }
    public int? LocacaoEstanteDefault { get; set; }

    [MaxLength(3)]
    public string LocacaoPrateleiraDefault { get; set; }

    public int? LocacaoNumeroDefault { get; set; }
}

public class CamposRegistroModel
{
    public string Registro { get; set; }
    /// <summary>
    /// Keyed by string, so each key maps to exactly one GerRegistroCampoModel, and adding a
    /// duplicate key throws.
    /// </summary>
    public Dictionary<string, MelveLin.DTO.Models.Geral.GerRegistroCampoModel> Campos { get; set; }
}

public class RevendaModel
{
    public int Revenda { get; set; }
    public ImpListaPrecoRennotiaParamModel Params { get; set; }
}

public class EmpresaModel
{
    public int Empresa { get; set; }
    public List<RevendaModel> Revendas { get; set; }
}

public class ParamProcessaModel
{
    public string Linha { get; set; }
    public EmpresaModel EmpresaRevendas { get; set; }
    public string Mascara { get; set; }
    public string ItemEstoquePub { get; set; }
    public double PrecoPublicoAtualPP { get; set; }
    public double PrecoPublicoAtualPPI { get; set; }
    public double PrecoGarantia { get; set; }
    public double IndiceDePreco { get; set; }
    /// <summary>
    /// Starts at 0, and nothing here increments it.
    /// </summary>
    public int CtErros { get; set; }
    public List<string> Log { get; set; }
    public CamposRegistroModel CamposRegistro { get; set; }

    /// <summary>
    /// The parameter shadows the property, hence this.Mascara. Log starts as an empty list so
    /// callers can add entries right away. EmpresaRevendas and CamposRegistro stay null until the
    /// caller assigns them.
    /// </summary>
    public ParamProcessaModel(string Mascara) : base()
    {
        Log = new List<string>();
        this.Mascara = Mascara;
    }
}
