/*
 * Request for a desonerated ICMS transaction lookup, keyed by empresa, revenda and cliente, with
 * an optional vehicle and finance company.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaTransacaoICMSDesoneradoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        [Required]
        public int Cliente { get; set; }
        /// <summary>
        /// Financeira is nullable, so a request without a finance company carries null instead of
        /// 0.
        /// </summary>
        public int? Financeira { get; set; }
    }
}
