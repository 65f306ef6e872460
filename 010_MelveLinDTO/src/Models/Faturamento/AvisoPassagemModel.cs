/*
 * Carries a caption for an alert screen and its list of messages.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AvisoPassagemModel
    {
        public string TelaAlertaCaption { get; set; }
        public List<string> Mensagens { get; set; }
    }
}
