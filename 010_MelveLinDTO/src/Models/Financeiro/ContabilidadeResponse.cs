/*
 * Returns an integer status, two message strings and LctoOrigem, each zero or null when unset.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class ContabilidadeResponse
    {
        public int status { get; set; }
        public string mensagem { get; set; }
        public string vMensagemRetorno { get; set; }
        public int LctoOrigem { get; set; }
    }
}
