/*
 * Identifies a stock item by Empresa, Revenda and a public code of at most 20 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class ItemEstoqueRequest
{
    /// <summary>
    /// Column gives the EMPRESA column name to mappers that read ColumnAttribute; Revenda does the
    /// same with REVENDA.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(20)]
    public string? ItemEstoquePub { get; set; }
}
