/*
 * Holds an item's special class and priority special class, each at most two characters, keyed by
 * the three integers empresa, revenda and itemEstoque together.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class ToyItemClasseEspecialModel
{
    [Key]
    public int empresa { get; set; }
    [Key]
    public int revenda { get; set; }
    [Key]
    public int itemEstoque { get; set; }
    [StringLength(2)]
    public string? classeEspecial { get; set; }
    [StringLength(2)]
    public string? classeEspecialPrioritaria { get; set; }
}
