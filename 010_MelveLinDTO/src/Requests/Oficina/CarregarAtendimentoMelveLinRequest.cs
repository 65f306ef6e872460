using MelveLin.DTO.Models.Geral.Compartilhado;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina;

/// <summary>
/// Company, dealership and user come from BeltaroAppRequest; only the contact is added here.
/// </summary>
public class CarregarAtendimentoMelveLinRequest : BeltaroAppRequest
{
    /// <summary>
    /// On a non-nullable long, [Required] never fails, so a contact of 0 still passes validation.
    /// </summary>
    [Required]
    public long Contato { get; set; }
}
