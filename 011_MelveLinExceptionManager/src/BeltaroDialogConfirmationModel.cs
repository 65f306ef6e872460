using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Autoshop;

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
        public string? Titulo { get; set; }
        /// <summary>
        /// Where the front end shows the title (see PublicConstants).
        /// </summary>
        public string? TituloPara { get; set; }
        /// <summary>
        /// Title/value lines shown above the question, in list order.
        /// </summary>
        public List<BeltaroDialogConfirmationPerguntaModel>? Pergunta { get; set; }
        /// <summary>
        /// The identifier the client sends back with its answer (e.g. the romaneio to fetch as PDF).
        /// </summary>
        public object? IdentificacaoParametroComunicacao { get; set; }

        public BeltaroDialogConfirmationModel() { }

        /// <summary>
        /// Yes/No question (the buttons of ConfiguracoesComunsDeDialogo.PerguntaSimNao) with a title.
        /// </summary>
        public BeltaroDialogConfirmationModel(string titulo, string textoDeConfirmacao, string? tituloPara = null, List<BeltaroDialogConfirmationPerguntaModel>? pergunta = null)
        {
            Titulo = titulo;
            TextoDeConfirmacao = textoDeConfirmacao;
            TituloPara = tituloPara;
            Pergunta = pergunta;
            IdentificadorIcone = '?';
            ListaDeBotoes = ConfiguracoesComunsDeDialogo.PerguntaSimNao(textoDeConfirmacao).ListaDeBotoes;
        }
    }
}
