/*
 * Carries four [Required] keys, Empresa, Revenda, NroRequisicao and Usuario, with no range limit
 * on any of them.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestReabrirModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroRequisicao { get; set; }
        [Required]
        public int Usuario { get; set; }
        
    }
}
