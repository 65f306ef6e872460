/*
 * Describes a vehicle colour record. Column attributes map each property to its table column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiCorModel
{
    public string? Cor { get; set; }
    
    public string? DesCor { get; set; }

    /// <summary>
    /// The 0 to 999999 range limits Empresa to six digits.
    /// </summary>
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// The single-character flags OcultarRegistro, TipoPintura and CorClara are nullable chars, so
    /// they can stay unset.
    /// </summary>
    [Column("OCULTAR_REGISTRO")]
    public char? OcultarRegistro { get; set; }

    /// <summary>
    /// The two MaxLength(5) fields accept codes of up to five characters.
    /// </summary>
    [MaxLength(5)]
    [Column("CODIGO_ESTOQUEVEIC_MMC")]
    public string? CodigoEstoqueveicMmc { get; set; }

    [MaxLength(5)]
    [Column("COR_DENATRAN")]
    public string? CorDenatran { get; set; }

    [Column("ID_ICARROS")]
    public int? IdIcarros { get; set; }

    [Column("TIPO_PINTURA")]
    public char? TipoPintura { get; set; }

    [Column("COR_CLARA")]
    public char? CorClara { get; set; }
}
