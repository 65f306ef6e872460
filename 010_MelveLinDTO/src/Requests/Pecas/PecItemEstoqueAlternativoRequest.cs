/*
 * Carries the full data of an alternative stock item: codes, description, prices, tax, packaging,
 * category and single-character flags. Required and MaxLength bound what validation accepts.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class PecItemEstoqueAlternativoRequest
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int ItemEstoque { get; set; }

    /// <summary>
    /// Marca is capped at four characters but may be omitted, unlike most of the fields below.
    /// </summary>
    [MaxLength(4)]
    public string? Marca { get; set; }

    [Required]
    public int Grupo { get; set; }

    /// <summary>
    /// A string that is both nullable and Required still fails on null, empty or whitespace-only
    /// text, and MaxLength counts characters, so "ABCD" fails this three-character limit.
    /// </summary>
    [Required]
    [MaxLength(3)]
    public string? GrupoDesconto { get; set; }

    [Required]
    [MaxLength(20)]
    public string? ItemEstoquePub { get; set; }

    [Required]
    [MaxLength(40)]
    public string? CodigoInvertido { get; set; } 

    [Required]
    [MaxLength(90)]
    public string? DesItemEstoque { get; set; } 

    /// <summary>
    /// Prices, rates, quantities and weights are decimal, so arithmetic on them avoids binary
    /// floating-point rounding.
    /// </summary>
    [Required]
    public decimal PrecoPublicoAtual { get; set; }

    [Required]
    public decimal PrecoGarantia { get; set; }

    [Required]
    public decimal AliquotaIpi { get; set; }

    [Required]
    public decimal QtdEmbalagem { get; set; }

    [Required]
    public decimal PesoItem { get; set; }

    [Required]
    public decimal PrecoCusto { get; set; }

    [Required]
    public int CodigoTributacaoE { get; set; }

    [Required]
    [MaxLength(2)]
    public string? UnidadeMedida { get; set; }

    [Required]
    public int Categoria { get; set; }

    /// <summary>
    /// Optional usage text of up to 400 characters; null passes MaxLength.
    /// </summary>
    [MaxLength(400)]
    public string? UtilizacaoItem { get; set; }
    /// <summary>
    /// The nullable fields from here on carry optional price history, fiscal position, packaging
    /// weight and dates.
    /// </summary>
    public DateTime? DtaPrecoAtual { get; set; }
    public decimal? PrecoAlternativo { get; set; }
    public decimal? IndiceDePreco { get; set; }
    public decimal? PrecoAVista { get; set; }
    public decimal? PrecoPublicoAnter { get; set; }
    public DateTime? DtaPrecoAnter { get; set; }
    public long? PosicaoFiscal { get; set; }
    public decimal? PesoEmbalagem { get; set; }

    [MaxLength(1)]
    public char? SistCodificacaoMb { get; set; }
    [MaxLength(1)]
    public char? Sazonal { get; set; }
    public DateTime? DtaDoCadastro { get; set; }
    [MaxLength(1)]
    public char? Situacao { get; set; }
    [MaxLength(1)]
    public char? CanceladoFabrica { get; set; }
    [MaxLength(1)]
    public char? StatusGmb { get; set; }
    [MaxLength(1)]
    public char? AutogiroGmb { get; set; }
    [MaxLength(1)]
    public char? DemandaDiariaGmb { get; set; }
    [MaxLength(24)]
    public string? ItemEdicao { get; set; }
    public int? ItemEstoqueAnterior { get; set; }
    public int? ItemEstoqueSubstituto { get; set; }
    [MaxLength(1)]
    public char? SubstituidoCitroenTordavik { get; set; }
    /// <summary>
    /// A plain int, so it reads 0 when omitted, while ItemEstoqueAnterior and ItemEstoqueSubstituto
    /// above stay null.
    /// </summary>
    public int ItemEstoqueAlternativo { get; set; }
    [MaxLength(20)]
    public string? Substituto { get; set; }
}
