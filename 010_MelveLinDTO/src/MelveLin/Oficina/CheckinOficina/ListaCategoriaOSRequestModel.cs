/*
 * Request for the order categories allowed for a contact within an Empresa and Revenda, optionally
 * narrowed by TipoServicos and tied to an existing check-in.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class ListaCategoriaOSRequestModel
{
    [Required]
    [Range(0, 999999)]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99)]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999999999)]
    public long Contato { get; set; }

    // Se for uma solicitação em um checkin existente.
    public int? NroCheckin { get; set; }

    #region Filters

    public List<string>? TipoServicos { get; set; }

    #endregion
}
