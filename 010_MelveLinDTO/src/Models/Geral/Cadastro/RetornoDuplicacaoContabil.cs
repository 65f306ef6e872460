/*
 * Carries a boolean outcome with a message text and a log text, both null by default.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class RetornoDuplicacaoContabil
    {
        public bool Duplicacao { get; set; }
        public string Mensagem { get; set; }
        public string Log { get; set; }
    }
}
