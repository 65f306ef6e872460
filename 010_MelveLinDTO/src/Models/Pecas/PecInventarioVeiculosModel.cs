/*
 * Carries one vehicle's inventory record, checked by data-annotation validation before use. Range
 * bounds numeric codes by digit count and reports its Portuguese message on failure, MaxLength
 * caps string lengths, and Required rejects null values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecInventarioVeiculosModel
{
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public int IndicaPropriedade { get; set; }

    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int RevendaOrigem { get; set; }

    [Required]
    [MaxLength(2)]
    public string Situacao { get; set; }

    /// <summary>
    /// Required only has an effect on members that can be null, so a null NovoUsado fails
    /// validation. Non-nullable int fields such as Empresa can never be null and rely on Range
    /// instead.
    /// </summary>
    [Required]
    public char? NovoUsado { get; set; }

    [Required]
    [MaxLength(20)]
    public string Veiculo { get; set; }

    /// <summary>
    /// At most 17 characters. A longer value fails validation and a shorter one passes.
    /// </summary>
    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }

    public long? PosicaoFiscal { get; set; }

    public int? CodSegmentoNCM { get; set; }

    /// <summary>
    /// This is the only property here with a Column mapping, so it is the only one with an explicit
    /// database column name.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("QUEBRA_EMPRESA")]
    public int QuebraEmpresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int QuebraRevenda { get; set; }

    /// <summary>
    /// Optional members like this carry no attributes, so null passes validation.
    /// </summary>
    public int? CEST { get; set; }

    public int? CESTItem { get; set; }

    [Required]
    public string Identificacao { get; set; }

    [MaxLength(50)]
    public string DesModelo { get; set; }

    /// <summary>
    /// Required also rejects an empty or whitespace-only string, and MaxLength then limits the
    /// value to 10 characters.
    /// </summary>
    [Required]
    [MaxLength(10)]
    public string Formula { get; set; }

    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    public int CategoriaVeiculo { get; set; }

    [Required]
    [MaxLength(20)]
    public string Modelo { get; set; }

    public string SituacaoPagar { get; set; }

    public decimal? ValCustoContabil { get; set; }

    public int? CFOPEntrada { get; set; }

    [MaxLength(61)]
    public string Dados { get; set; }

    [Required]
    public char Tipo { get; set; }

    public DateTime? DtaEntradaSaida { get; set; }

    public DateTime? DtaEntrada { get; set; }
}
