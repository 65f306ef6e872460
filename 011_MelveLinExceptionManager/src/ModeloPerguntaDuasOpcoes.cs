/*
 * Input for ConfiguracoesComunsDeDialogo.PerguntaDuasOpcoes: the message, the two option labels,
 * and the function, approver and extra data that it copies into the dialog.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.ExceptionManager
{
    public class ModeloPerguntaDuasOpcoes
    {
        public string? Mensagem { get; set; }
        public int? Funcao { get; set; }
        public int? UsuarioAprovador { get; set; }
        public object? InformacoesComplementares { get; set; }
        public int? CondicaoPagamento { get; set; }
        public decimal? ValSolicitado { get; set; }
        public string? TextoOpcaoA { get; set; }
        public string? TextoOpcaoB { get; set; }
    }
}
