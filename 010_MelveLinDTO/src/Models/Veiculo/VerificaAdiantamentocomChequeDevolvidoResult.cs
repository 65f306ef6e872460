/*
 * Check outcome: a message and a boolean that is false by default.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VerificaAdiantamentocomChequeDevolvidoResult
{
    public string Mensagem { get; set; }
    public bool Result { get; set; } = false;
}
