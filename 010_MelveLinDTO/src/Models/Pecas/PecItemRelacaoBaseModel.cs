/*
 * Key of a relacao row: Empresa plus ItemPublico, both Required, which derived models extend.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecItemRelacaoBaseModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int ItemPublico { get; set; }
}
