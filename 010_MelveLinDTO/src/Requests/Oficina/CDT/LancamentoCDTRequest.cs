/*
 * Identifies Empresa, Revenda, Usuario, Mecanico and an OrigemLancamentoCDT from the application
 * namespace, with an optional NroOs; OfiLancamentoCDTOSRequest extends it.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class LancamentoCDTRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public MelveLin.Application.Oficina.CDT.Model.OrigemLancamentoCDT OrigemLancamentoCDT { get; set; }

        [Required]
        public int Mecanico { get; set; }

        public int? NroOs { get; set; }
    }
}
