/*
 * A request keyed by Empresa, Revenda and a long NroOs, and a response row whose Quantidade and
 * ValUnitario are decimals, unlike the double quantities in the other models here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterPecasPendentesRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public long NroOs { get; set; }
    }

    public class ObterPecasPendentesResponse
    {
        public int ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public int Situacao { get; set; }
    }
}
