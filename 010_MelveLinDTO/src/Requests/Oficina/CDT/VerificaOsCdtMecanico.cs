/*
 * Required NroOs and Data with an optional TipoServico, over Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class VerificaOsCdtMecanico : BaseManutencaoCdtMecanicoModel
    {
        [Required]
        public int NroOs { get; set; }

        [Required]
        public DateTime Data { get; set; }

        public string TipoServico { get; set; }
    }
}
