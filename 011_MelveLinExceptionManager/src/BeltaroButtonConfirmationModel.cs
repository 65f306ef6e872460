/*
 * Describes one button of a confirmation dialog: its icon, where the icon sits, its label and a
 * value. The attributes limit icon and position to single letters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.ExceptionManager
{
    public class BeltaroButtonConfirmationModel
    {
        [RegularExpression("[?!+UDVX]", ErrorMessage = "Use ? para question, ! para exclamation, + para inserir novo, U para thumbsup, D para thumbsdown, V para Ok, X para Cancel")]
        public char IdentificadorIcone { get; set; }
        [RegularExpression("[UDLR]", ErrorMessage = "Use U para icone em cima, D para icone embaixo, L para icone à esquerda ou R para icone à direita")]
        public char PosicaoDoIcone { get; set; }
        public string? TextoDoBotao { get; set; }
        /// <summary>
        /// PerguntaSimNao sets this to the button's icon letter. The other builders leave it null.
        /// </summary>
        public object? Valor { get; set; }      
    }
}
