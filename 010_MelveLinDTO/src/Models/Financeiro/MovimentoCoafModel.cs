/*
 * Carries, in one flat object, values that mirror LoteCoaf, OcorrenciasCoaf, EnquadramentosCoaf
 * and EnvolvidosCoaf, together with further fields such as minimum amounts, period type, and list
 * forms of EmpresaRevenda and Origem. Every property is nullable or a reference, so an omitted
 * value stays null and its range or pattern check is skipped; only values that are set get
 * checked. Several S/N/T codes come paired with a text description field.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class MovimentoCoafModel
{
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999")]
    public long? Lote { get; set; }

    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int? Empresa { get; set; }

    /// <summary>
    /// Revenda here stops at 99, while LoteCoaf and OcorrenciasCoaf allow up to 999999.
    /// </summary>
    [Range(1, 99, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99")]
    public int? Revenda { get; set; }

    /// <summary>
    /// Same 1..99999999 range as OcorrenciasCoaf.Cliente.
    /// </summary>
    [Range(1, 99999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999999")]
    public int? Cliente { get; set; }

    public bool? Funcao893 { get; set; }

    public string EmpresaRevenda { get; set; }

    /// <summary>
    /// Array counterpart of EmpresaRevenda; neither is validated.
    /// </summary>
    public string[] ListaEmpresaRevenda { get; set; }

    public decimal? ValorMinimoLista { get; set; }

    public decimal? ValorMinimoTotalizado { get; set; }

    /// <summary>
    /// When set, must be the single upper-case letter S or N; lower-case 's' fails because the
    /// pattern matches the whole value.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N")]
    public char? AcumularValor { get; set; }
    [RegularExpression("[EC]", ErrorMessage = "O campo {0} aceita apenas os caracteres E ou C")]
    public char? TipoPeriodo { get; set; }
    [RegularExpression("[CBA]", ErrorMessage = "O campo {0} aceita apenas os caracteres C, B ou A")]
    public char? TipoLancamento { get; set; }
    /// <summary>
    /// Mei, Me, EiReli, Pep and PessoaObrigada each take S, N or T and have a matching Desc string
    /// that is not validated.
    /// </summary>
    [RegularExpression("[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T")]
    public char? Mei { get; set; }

    public string MeiDesc { get; set; }

    [RegularExpression("[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T")]
    public char? Me { get; set; }

    public string MeDesc { get; set; }

    [RegularExpression("[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T")]
    public char? EiReli { get; set; }

    public string EiReliDesc { get; set; }

    [RegularExpression("[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T")]
    public char? Pep { get; set; }

    public string PepDesc { get; set; }

    [RegularExpression("[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T")]
    public char? PessoaObrigada { get; set; }

    public string PessoaObrigadaDesc { get; set; }

    /// <summary>
    /// Same 0..4 range as EnvolvidosCoaf.ServidorPublico; the ServidorPublicoDesc alongside it is
    /// free text.
    /// </summary>
    [Range(0, 4, ErrorMessage = "O campo {0} aceita apenas os valores 0, 1, 2, 3 ou 4")]
    public int? ServidorPublico { get; set; }
    
    public string ServidorPublicoDesc { get; set; }

    [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999")]
    public int? SeqOcorrencia { get; set; }

    public string NroOcorrencia { get; set; }

    public long? NumeroTitulo { get; set; }

    public string NumeroDuplicata { get; set; }

    public string TipoTitulo { get; set; }

    /// <summary>
    /// Text here, while EnvolvidosCoaf stores CpfCnpj as a long; no format or length is enforced.
    /// </summary>
    public string CpfCnpj { get; set; }

    public string Nome { get; set; }

    public string Logradouro { get; set; }

    public string Bairro { get; set; }

    public string Municipio { get; set; }

    public string Uf { get; set; }

    public string Identidade { get; set; }

    public string OrgaoExpedidor { get; set; }

    public int? CodPeObrigada { get; set; }

    public int? CodPep { get; set; }
    /// <summary>
    /// The period and fact dates are all nullable, unlike OcorrenciasCoaf, where the fact dates
    /// default to the creation time.
    /// </summary>
    public DateTime? PeriodoInicial { get; set; }
    public DateTime? PeriodoFinal { get; set; }
    public DateTime? DataInicioFato { get; set; }
    public DateTime? DataFimFato { get; set; }

    public decimal? ValorCred { get; set; }

    public decimal? ValorDeb { get; set; }

    public decimal? ValorProv { get; set; }

    public decimal? ValorProp { get; set; }
    
    public string TipoOperacao { get; set; }

    public string Origem { get; set; }

    public string[] ListaOrigens { get; set; }
    
    public string DescrOrigem { get; set; }

    public string Historico { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N.")]
    public char? OcorrenciaGravada { get; set; }

    /// <summary>
    /// Same six status letters as LoteCoaf.StatusLote, but nullable, so null passes.
    /// </summary>
    [RegularExpression("[PEROCG]", ErrorMessage = "O campo {0} aceita apenas os caracteres P, E, R, O, C ou G")]
    public char? StatusLote { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N")]
    public char? UtilizaWebService { get; set; }

    public decimal? ValorTotalCred { get; set; }

    /// <summary>
    /// SeqOcorrenciaEnq and SeqOcorrenciaEnv have no range, unlike SeqOcorrencia above, which is
    /// limited to 1..99999.
    /// </summary>
    public int? SeqOcorrenciaEnq { get; set; }

    public int? SeqOcorrenciaEnv { get; set; }

    public int? CodEnquadramento { get; set; }

    public string DesEnquadramento { get; set; }

    public int? SeqEnvolvido { get; set; }

    public int? CodTipoEnvolvido { get; set; }

    public string DesTipoEnvolvido { get; set; }

    public string CpfCnpjComunic { get; set; }

    /// <summary>
    /// Unlike OcorrenciasCoaf.Retificada, no S/N pattern is applied here.
    /// </summary>
    public char? Retificada { get; set; }
}
