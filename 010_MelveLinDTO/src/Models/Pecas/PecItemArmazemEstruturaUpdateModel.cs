/*
 * Bundles the new data for a warehouse record with the key of the record it replaces.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemArmazemEstruturaUpdateModel
{
    public PecItemArmazemModel NovosDadosRegistro { get; set; }
    public PecItemArmazemBaseModel IdentificadorRegistro { get; set; }
}
