/*
 * Stock-item selection row: the full stock-item model plus a required Marca of up to four
 * characters, mapped to MARCA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Pecas;

public class PecSelecaoPecas: PecItemEstoqueModel
{
    [Required]
    [MaxLength(4)]
    [Column("MARCA")]
    public string Marca { get; set; }
}
