/*
 * Row linking a model and year pair to a CodigoSemiClaro per company; every field is Required and
 * bounded by Range or MaxLength. [Column] comes from the MelveLin.Utils import, since
 * System.ComponentModel.DataAnnotations has no ColumnAttribute.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiModeloSemiClaroBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }


    [Required]
    [MaxLength(20)]
    [Column("CODIGO_SEMI_CLARO")]
    public string CodigoSemiClaro { get; set; }


    [Required]
    [MaxLength(20)]
    [Column("MODELO")]
    public string Modelo { get; set; }


    /// <summary>
    /// Both years are limited to 0–9999, so any four-digit value passes while 10000 fails with the
    /// four-digit message.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ANO_FABRICACAO")]
    public int AnoFabricacao { get; set; }


    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ANO_MODELO")]
    public int AnoModelo { get; set; }
}
