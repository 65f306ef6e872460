/*
 * Holds three required keys, Empresa, Revenda and Proposta; PropFatClienteLGPDModel and
 * SalesPedidoRequest inherit them and add their own fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class WherePadraoPropostaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
    }
}
