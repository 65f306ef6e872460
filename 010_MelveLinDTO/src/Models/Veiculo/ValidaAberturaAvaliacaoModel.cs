/*
 * Result of validating an evaluation opening, carrying only a warning message.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ValidaAberturaAvaliacaoModel
    {
        public string MensagemAviso { get; set; }
    }
}
