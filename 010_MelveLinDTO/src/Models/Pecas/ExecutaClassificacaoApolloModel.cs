/*
 * Request and response shapes for the ExecutaClassificacaoApollo call. The request carries
 * Empresa, Revenda and Usuario as ints and every other setting, including dates and flags, as
 * optional strings. ExecutaClassificacaoApolloModel returns a status code and message, and
 * JsonRespostaModel reports an Id, an integer Progresso, elapsed and remaining time as text, and
 * an array of messages.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ExecutaClassificacaoApollo
    {
        public string? LoginUsuario { get; set; }
        public string? Espelhado { get; set; }
        public string? HabilitaMonitor { get; set; }
        public string? Marca { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string? DataProcessamento { get; set; }
        public string? EmpresaRevenda { get; set; }
        public string? SomenteOrdemCompra { get; set; }
        public string? Retroativo { get; set; }
        public string? DataBaseRetroativo { get; set; }
        public string? ItemEstoque { get; set; }
        public string? Modelo { get; set; }
    }

    public class ExecutaClassificacaoApolloModel
    {
        public int status { get; set; }
        public string? mensagem { get; set; }
    }

    public class JsonRespostaModel
    {
        public int Id { get; set; }
        public int Progresso { get; set; }
        public string? TempoDecorrido { get; set; }
        public string? TempoRestante { get; set; }
        public string[]? Mensagens { get; set; }
    }

}
