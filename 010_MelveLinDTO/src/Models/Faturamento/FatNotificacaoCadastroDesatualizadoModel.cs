/*
 * Pairs the NotificaCadastroDesatualizado flag with the Mensagem text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNotificacaoCadastroDesatualizadoModel
    {
        public bool NotificaCadastroDesatualizado { get; set; }
        public string Mensagem { get; set; }
    }
}
