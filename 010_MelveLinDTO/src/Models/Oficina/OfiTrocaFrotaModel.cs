/*
 * Hold a required fleet-change code and description, with an optional integer code.
 */
namespace MelveLin.DTO.Models.Oficina;

using System.ComponentModel.DataAnnotations;

public class OfiTrocaFrotaModel
{
    [Required]
    public string TrocaFrota { get; set; }

    [Required]
    public string Descricao { get; set; }

    public int? TrocaFrotaRenault { get; set; }
}
