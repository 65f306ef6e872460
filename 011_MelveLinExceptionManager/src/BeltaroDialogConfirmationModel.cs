using System.ComponentModel.DataAnnotations;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Dialog payload returned as the response body for status 208/209 by
    /// BeltaroException.GetErrorObject.
    /// </summary>
    public class BeltaroDialogConfirmationModel
    {
         public string? TextoDeConfirmacao { get; set; }
        [RegularExpression("[?!+UDVX]", ErrorMessage = "Use ? para question, ! para exclamation, + para inserir novo, U para thumbsup, D para thumbsdown, V para Ok, X para Cancel")]
        public char IdentificadorIcone { get; set; }
        /// <summary>
        /// Buttons keep their list order.
        /// </summary>
        public List<BeltaroButtonConfirmationModel>? ListaDeBotoes { get; set; }
        public int? Funcao { get; set; }
        public int? UsuarioAprovador { get; set; }
        public object? InformacoesComplementares { get; set; }
        public string? CampoPergunta { get; set; }
    }
}
