/*
 * Links a chassis of up to 17 characters to a recall campaign code of up to 10, with a date,
 * UsuarioBaixa and a deletion flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class RetornaRecallVeiculoSimplificadoModel
{
    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }
    public DateTime? Data { get; set; }
    public int? UsuarioBaixa { get; set; }
    [Required]
    [MaxLength(10)]
    public string Campanha { get; set; }
    public char? Excluido { get; set; }
}
