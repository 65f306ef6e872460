/*
 * Adds Data and Mecanico to Empresa and Revenda; base of GravaCdtMecanicoModel,
 * FiltroDataCdtMecanicoModel and OpcaoICdtMecanicoModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroManutencaoCdtMecanicoModel : BaseManutencaoCdtMecanicoModel
    {
        [Required]
        public DateTime Data { get; set; }

        [Required]
        public int Mecanico { get; set; }
    }
}
