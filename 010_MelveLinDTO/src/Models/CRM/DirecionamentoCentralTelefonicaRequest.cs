namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Routing request for the telephone exchange: requesting ModuloSistema and
    /// FuncaoCentralTelefonica, Usuario, optional Cliente and PerguntaResposta text.
    /// </summary>
    public class DirecionamentoCentralTelefonicaRequest
    {
        public ModuloSistema ModuloSolicitacao { get; set; }
        public int? Cliente { get; set; }
        public FuncaoCentralTelefonica FuncaoSolicitacao { get; set; }
        public int Usuario { get; set; }
        public string PerguntaResposta { get; set; }
    }
}
