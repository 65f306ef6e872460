/*
 * A code and name pair, both required strings mapped to the CODIGO and NOME columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class TipoAttributes
{
    [Required]
    [Column("CODIGO")]
    public string Codigo { get; set; }

    [Required]
    [Column("NOME")]
    public string Nome { get; set; }
}
