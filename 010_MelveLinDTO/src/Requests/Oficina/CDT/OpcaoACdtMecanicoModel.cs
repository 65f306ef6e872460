/*
 * Adds a required Data and NroOs and an optional NroSolicitacao to Empresa, Revenda and Usuario;
 * OpcaoECdtMecanicoModel extends it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OpcaoACdtMecanicoModel: InicializaManutencaoCdtMecanicoModel
    {
        [Required]
        public DateTime Data { get; set; }

        [Required]
        public int NroOs { get; set; }

        public int NroSolicitacao { get; set; }
    }
}
