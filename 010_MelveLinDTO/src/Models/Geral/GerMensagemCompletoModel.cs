namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// A GER_MENSAGEM row with all its columns, as GerMensagemModulo reads and writes it.
    /// </summary>
    public class GerMensagemCompletoModel : GerMensagemModel
    {
        public char? SituacaoOrigem { get; set; }
    }
}
