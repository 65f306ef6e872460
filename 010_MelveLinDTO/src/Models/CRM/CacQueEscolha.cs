/*
 * Keeps Empresa, Questao and Escolha beside OrdemEscolha and the string flags; Questao is long,
 * Nota is optional, the rest are int.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The link of a choice to a question (CAC_QUE_ESCOLHA), in OrdemEscolha order.
    /// </summary>
    public class CacQueEscolha
    {
        public int Empresa { get; set; }
        public long Questao { get; set; }
        public int Escolha { get; set; }
        public int OrdemEscolha { get; set; }
        public string CheckResponder { get; set; }
        public string EnviarMensagem { get; set; }
        public int? Nota { get; set; }

        /// <summary>
        /// Declaring the full constructor removes the implicit parameterless one, so this line
        /// keeps new CacQueEscolha() and object initializers working.
        /// </summary>
        public CacQueEscolha() { }

        /// <summary>
        /// Copies each argument into its property unchanged, with no checks; null strings and a
        /// null nota pass straight through.
        /// </summary>
        public CacQueEscolha(int empresa, long questao, int escolha, int ordemEscolha, string checkResponder, string enviarMensagem, int? nota)
        {
            Empresa = empresa;
            Questao = questao;
            Escolha = escolha;
            OrdemEscolha = ordemEscolha;
            CheckResponder = checkResponder;
            EnviarMensagem = enviarMensagem;
            Nota = nota;
        }
    }
}
