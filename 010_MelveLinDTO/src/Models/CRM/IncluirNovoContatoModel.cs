namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Input for adding a new contact: the Perguntas object plus Empresa, Revenda, UsuarioAplicacao
    /// and ClienteSelecionadoCodigo, the latter kept as text.
    /// </summary>
    public class IncluirNovoContatoModel
    {
        public PerguntasIncluirNovoContatoModel Perguntas { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioAplicacao { get; set; }
        public string ClienteSelecionadoCodigo { get; set; }
    }
}
