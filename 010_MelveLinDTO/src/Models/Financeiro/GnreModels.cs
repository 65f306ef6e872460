/*
 * Defines GNRE request and body models. AtualizarReceitasModel validates Empresa, Revenda and UF,
 * and GnreRecepcaoLoteModel and GnreConfigUFModel inherit those checks while adding invoice, tax
 * or Receita data. GnreBodyModel carries the version, environment, service URL, action,
 * certificate and key for a call, and its three subclasses add a DadosEnvioGnreModel, a UF with
 * optional Receita, or a receipt with sequence and inclusion flags.
 */
#region

using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Financeiro.GNRE;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class AtualizarReceitasModel
{
    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
    public int Empresa { get; set; }

    /// <summary>
    /// Revenda is limited to 1..99 here, narrower than the 999999 allowed in LoteCoaf.
    /// </summary>
    [Required]
    [Range(1, 99, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 99.")]
    public int Revenda { get; set; }

    /// <summary>
    /// The pattern must match the whole value, so only one of the 27 listed codes in upper case
    /// passes; "sp" or "SPX" fail, and null is caught by Required.
    /// </summary>
    [Required]
    [RegularExpression("(AC|AL|AP|AM|BA|CE|DF|ES|GO|MA|MT|MS|MG|PA|PB|PR|PE|PI|RJ|RN|RS|RO|RR|SC|SP|SE|TO)", ErrorMessage = "A UF informada não é válida.")]
    [MinLength(2, ErrorMessage = "O campo {0} não pode ter menos do que 2 caracteres.")]
    [MaxLength(2, ErrorMessage = "O campo {0} não pode ter mais do que 2 caracteres.")]
    public string UF { get; set; }
}

public class GnreRecepcaoLoteModel : AtualizarReceitasModel
{
    /// <summary>
    /// The long upper bound selects the double overload of RangeAttribute; integers up to
    /// 999999999999 compare exactly as doubles.
    /// </summary>
    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999999999.")]
    public long NumeroNotaFiscal { get; set; }

    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int Contador { get; set; }
    public char TipoImposto { get; set; }
    public decimal Valor { get; set; }
}

public class GnreConfigUFModel : AtualizarReceitasModel
{
    public int Receita { get; set; }
}

public class GnreResultadoLoteModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string NumeroRecibo { get; set; }
    public string IncluirPDFGuias { get; set; }
    public string IncluirArquivoPagamento { get; set; }
}

public class GnreBodyModel
{
    public string Versao { get; set; }
    public int Ambiente { get; set; }
    public string ServiceUrl { get; set; }
    public string ServiceAction { get; set; }
    public X509Certificate2 Certificado { get; set; }
    public string Chave { get; set; }
}

public class GnreConfigUfBodyModel : GnreBodyModel
{
    /// <summary>
    /// Only presence is checked here; unlike AtualizarReceitasModel.UF there is no list or length
    /// check.
    /// </summary>
    [Required]
    public string UF { get; set; }

    public int? Receita { get; set; }
}

public class GnreRecepcaoLoteBodyModel : GnreBodyModel
{
    public DadosEnvioGnreModel DadosEnvioGnre { get; set; }
}

public class GnreResultadoLoteBodyModel : GnreBodyModel
{
    public long SequenciaGnre { get; set; }
    public string NumeroRecibo { get; set; }
    public string IncluirPDFGuias { get; set; }
    public string IncluirArquivoPagamento { get; set; }
}
