/*
 * Request carrying Empresa and Revenda plus a full FatClienteHistoricoModel as InfoTela; Required
 * on InfoTela rejects a null object.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class AbrirPastaDocVinculadosRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public FatClienteHistoricoModel InfoTela { get; set; }
    }
}
