/*
 * Holds seven string answers, nested in AberturaOSModel.Perguntas. PerguntaGeraContato also
 * appears directly in SolicitaEnvioCdtModel, and another answer repeats as a top-level
 * AberturaOSModel field.
 */
namespace MelveLin.DTO.Models.Oficina.Checklist.Listas
{
    public class PerguntasUsuario
    {
        public string PerguntaVerificaGeralNFVei { get; set; }
        public string PerguntaLiberadoContratoManutencao { get; set; }
        public string PerguntaAutorizacaoAtendimento { get; set; }
        public string PerguntaMecanicoUsuario { get; set; }
        public string PerguntaGeraContato { get; set; }
        public string PerguntaGerarNotaFiscalEntradaVeiculo { get; set; }
        public string PerguntaXentry { get; set; }
    }
}
