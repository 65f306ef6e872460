/*
 * Outcome of an include-evaluation check: a boolean result plus an alert message.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class PermiteIncluirAvaliacaoResult
    {
        public bool Result { get; set; }
        public string MensagemAlerta { get; set; }
    }
}
