/*
 * Holds two messages returned after applying workshop parameters: a toast and a completion
 * message.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class RetornoAplicarParametrosOficina
        {
        public string MensagemToast { get; set; }
        public string MensagemFinalizado { get; set; }
        }
    }
