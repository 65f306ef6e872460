/*
 * Identifies a colour by company and a colour code of up to 10 characters. Both values are
 * required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiCorBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [MaxLength(10)]
    [Column("COR")]
    public string Cor { get; set; }
}
