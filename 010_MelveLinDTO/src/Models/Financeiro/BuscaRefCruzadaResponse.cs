/*
 * Returns the refCruzada and revendaIntegracao ids with two separate message strings,
 * vMensagemErro and mensagem.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class BuscaRefCruzadaResponse
    {
        public int refCruzada { get; set; }
        public string vMensagemErro { get; set; }
        public int revendaIntegracao { get; set; }
        public string mensagem { get; set; }
    }
}
