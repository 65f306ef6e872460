/*
 * Wraps an AtualizaIntegracaoEcommerceModel with a message and a boolean outcome.
 */
using MelveLin.DTO.Model;

namespace MelveLin.DTO.Results
{
    public class AtualizaIntegracaoEcommerceResult
    {
        public AtualizaIntegracaoEcommerceModel AtualizaIntegracaoEcommerceModel { get; set; }
        public string Mensagem { get; set; }
        public bool Status { get; set; }
    }
}
