/*
 * Adds a required CodCliente and four string fields, AceitaSMS, AceitaWhatsApp, AceitaContatado
 * and RecebeEmail, to the required Empresa, Revenda and Proposta keys inherited from
 * WherePadraoPropostaModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PropFatClienteLGPDModel:WherePadraoPropostaModel
    {
        public string AceitaSMS { get; set; }
        public string AceitaWhatsApp { get; set; }
        public string AceitaContatado { get; set; }
        public string RecebeEmail { get; set; }
        [Required]
        public int CodCliente { get; set; }
    }
}
