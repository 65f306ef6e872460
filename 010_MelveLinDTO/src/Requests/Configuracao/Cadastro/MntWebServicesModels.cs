/*
 * Carries a Tipo_Autorizado string, a WsUf string and the single-character Ativo and Operacao
 * flags.
 */
namespace MelveLin.DTO.Requests.Configuracao.Cadastro
{
    public class MntWebServicesModels
    {
        public string Tipo_Autorizado { get; set; }
        public char Ativo { get; set; }
        public char Operacao { get; set; }
        public string WsUf { get; set; }
    }
}
