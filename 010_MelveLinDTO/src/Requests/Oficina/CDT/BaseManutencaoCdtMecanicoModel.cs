/*
 * Empresa and Revenda base for the mecanico-side requests, a type distinct from
 * BaseManutencaoCdtModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class BaseManutencaoCdtMecanicoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
    }
}
