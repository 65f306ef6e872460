/*
 * Pairs an optional item counter with the list of items associated to it.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecInsereItemConfereAssociadosModel
{
    public int? ContadorItem { get; set; }
    public List<PecItemAssociadoModel> ItensAssociados { get; set; }
}
