/*
 * Returns a Mensagem and the TituloCriado value, both as strings.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class LancamentoSaldoResponse
    {
        public string Mensagem { get; set; }
        public string TituloCriado { get; set; }
    }
}
