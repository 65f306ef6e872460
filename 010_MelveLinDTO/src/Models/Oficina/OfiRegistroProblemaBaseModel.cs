/*
 * Problem record fields without the identifier: company, description and location are required,
 * while service model, kit and a one-character situation are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRegistroProblemaBaseModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public string DesProblema { get; set; } = null!;

    [Required]
    public int Localizacao { get; set; }

    public string? ModeloServico { get; set; }

    public int? Kit { get; set; }

    public char? Situacao { get; set; }
}
