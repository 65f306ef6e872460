/*
 * Four Required contact settings: the type and subtype are long, while form and traffic origin are
 * int. Required accepts 0 for each.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiParametroModel
{
    [Required]
    public long TipoContato { get; set; }
    [Required]
    public long SubTipoContato { get; set; }
    [Required]
    public int FormaContato { get; set; }
    [Required]
    public int OrigemTrafego { get; set; }
}
