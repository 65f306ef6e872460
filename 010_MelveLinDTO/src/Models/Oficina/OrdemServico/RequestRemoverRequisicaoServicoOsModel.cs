/*
 * Identifies a requisition by Empresa, Revenda and NroRequisicao. All three are marked [Required],
 * and none has a Range check.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestRemoverRequisicaoServicoOsModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroRequisicao { get; set; }
    }
}
