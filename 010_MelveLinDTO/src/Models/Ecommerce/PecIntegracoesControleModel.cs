/*
 * Describes a full control row keyed by ID_INTCONTROLE, mapping each property to a column and
 * limiting values with data annotations. The numeric ranges match digit counts, for example 0 to
 * 9999 for four digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesControleModel : PecIntegracoesControleBaseModel
{
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ID_INTEGRACAO")]
    public int IdIntegracao { get; set; }
    [Required]
    [MaxLength(100)]
    [Column("ID_ENTIDADE")]
    public string IdEntidade { get; set; } = default!;
    /// <summary>
    /// MessageId is the only optional column in this class; it may be null, but when set it holds
    /// at most 50 characters.
    /// </summary>
    [MaxLength(50)]
    [Column("MESSAGE_ID")]
    public string? MessageId { get; set; }
    /// <summary>
    /// No length limit applies here, unlike IdEntidade and MessageId.
    /// </summary>
    [Required]
    [Column("JSON_ENTIDADE")]
    public string JsonEntidade { get; set; } = default!;
    [Required]
    [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
    [Column("STATUS")]
    public int Status { get; set; }
    [Required]
    [Column("DIRECAO")]
    public char Direcao { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("ID_CANONICAL")]
    public int IdCanonical { get; set; }
    [Required]
    [Column("DTA_REGISTRO")]
    public DateTime DtaRegistro { get; set; }
    /// <summary>
    /// The range allows one digit, so a value of 10 fails validation.
    /// </summary>
    [Required]
    [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
    [Column("NRO_TENTATIVAS")]
    public int NroTentativas { get; set; }
    [Required]
    [Column("DTA_ULTIMO_PROCESSAMENTO")]
    public DateTime DtaUltimoProcessamento { get; set; }
}
