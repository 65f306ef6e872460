/*
 * A request to delete a blocked time, keyed by Empresa, Revenda, Contato and Usuario. Required
 * never fails on these value types.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ExcluirTempoBloqueadoRequest
{
    [Required] public int Empresa { get; set; }

    [Required] public int Revenda { get; set; }

    [Required] public long Contato { get; set; }

    [Required] public int Usuario { get; set; }
}
