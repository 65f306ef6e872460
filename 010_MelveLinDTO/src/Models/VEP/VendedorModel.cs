/*
 * Seller code, marked Required, together with its name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP;

public class VendedorModel
{
    [Required]
    public int Vendedor { get; set; }
    public string Nome { get; set; }
}
