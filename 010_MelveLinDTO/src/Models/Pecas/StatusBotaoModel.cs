/*
 * Describes a button's visibility, its enabled state and an accompanying message.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class StatusBotaoModel
    {
        public bool BotaoVisivel { get; set; }
        public bool BotaoHabilitado { get; set; }
        public string Mensagem { get; set; }
    }
}
