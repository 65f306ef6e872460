/*
 * Holds flat parameter values; on a fresh instance the bools read false and QuestionarioPadrao
 * reads zero, so unset and off look the same.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacParametrosResult
    {
        public string ResgateFormaContato { get; set; }
        public string ResgateListaUsuariosIgnorar { get; set; }
        public int QuestionarioPadrao { get; set; }
        public bool ObrigaMotivoNaoVenda { get; set; }
        public bool ResgateRespostaAberta { get; set; }
        public bool ObrigaTestDriveAtendimento { get; set; }
        public bool ObrigaQuestionarioAtendimento { get; set; }
    }
}
