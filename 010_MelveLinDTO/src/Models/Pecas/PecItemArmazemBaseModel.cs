/*
 * Identifies one warehouse-stock record by company, Revenda, item, year, month and warehouse
 * client. Each key is mapped to its column and is bounded by Range to its digit count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemArmazemBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// Seven digits at most: 9999999 passes, while 10000000 fails with this message.
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ANO")]
    public int Ano { get; set; }

    /// <summary>
    /// The Range here limits only the digit count, so any value from 0 to 99 validates.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("MES")]
    public int Mes { get; set; }

    /// <summary>
    /// Negative values fail on every key in this class because each Range starts at 0.
    /// </summary>
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE_ARMAZEM")]
    public int ClienteArmazem { get; set; }
}
