/*
 * Request carrying an Empresa and an optional Selecionados string for a selection lookup.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class SelRegistroTipoGarantiaRequestModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    public string? Selecionados { get; set; }
}
