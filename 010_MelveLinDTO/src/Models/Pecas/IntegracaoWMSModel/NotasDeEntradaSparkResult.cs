/*
 * Outcome of an incoming-invoice integration call: success flag and message.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
    public class NotasDeEntradaSparkResult
    {
        public bool Result { get; set; }
        public string Mensagem { get; set; }
    }
}
