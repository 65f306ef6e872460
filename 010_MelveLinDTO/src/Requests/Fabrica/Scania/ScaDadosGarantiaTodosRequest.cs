/*
 * Bundles three code models; only dadosGarantiaCod is Required, so the two Reclamacao models may
 * be null.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaTodosRequest
    {
        [Required]
        public ScaDadosGarantiaCodModel dadosGarantiaCod { get; set; }
        public ScaDadosGarantiaReclamacaoCodModel dadosReclamacaoCod { get; set; }
        public ScaDadosGarantiaReclamacao2CodModel dadosReclamacao2Cod { get; set; }
    }
}
