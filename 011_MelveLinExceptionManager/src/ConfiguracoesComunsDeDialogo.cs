/*
 * Static builders for the dialog models that confirmation exceptions carry. Each one makes a new
 * button list whose icon letters come from the set allowed by the button model's attribute, with
 * every icon placed left. Each wraps that list in a BeltaroDialogConfirmationModel with a question
 * icon, or an exclamation icon for DialogoOk. Only PerguntaSimNao gives its buttons a Valor. Only
 * PerguntaSimNao and PerguntaDuasOpcoes copy function, approver and extra data into the dialog.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.ExceptionManager
{
    public partial class ConfiguracoesComunsDeDialogo
    {
        /// <summary>
        /// Sim uses thumbs-up 'U' and Não uses thumbs-down 'D', and each also carries that letter
        /// as Valor, so the answers differ by value as well as by text. No title is set here. The
        /// title constructor of BeltaroDialogConfirmationModel reuses only this button list.
        /// </summary>
        public static BeltaroDialogConfirmationModel PerguntaSimNao(string mensagem, int? funcao = null, int? usuarioAprovador = null, object? informacoesComplementares = null, int? CondicaoPagamento = null, decimal? ValSolicitado = null, string? campoPergunta = null)
        {
            var buttonList = new List<BeltaroButtonConfirmationModel>();
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'U',
                PosicaoDoIcone = 'L',
                TextoDoBotao = "Sim",
                Valor = 'U'
            });
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'D',
                PosicaoDoIcone = 'L',
                TextoDoBotao = "Não",
                Valor = 'D'
            });

            return new BeltaroDialogConfirmationModel
            {
                IdentificadorIcone = '?',
                TextoDeConfirmacao = mensagem,
                ListaDeBotoes = buttonList,
                Funcao = funcao,
                UsuarioAprovador = usuarioAprovador,
                InformacoesComplementares = informacoesComplementares,
                CampoPergunta = campoPergunta
            };
        }

        /// <summary>
        /// Three buttons with caller-supplied labels: select with the 'V' (Ok) icon, add with '+',
        /// and delete with 'X', the icon the attribute calls Cancel. No Valor, function or approver
        /// is set.
        /// </summary>
        public static BeltaroDialogConfirmationModel PerguntaSelecionarIncluirExcluir(string mensagem, string itemSelecao, string itemNovo, string itemExclusao)
        {
            var buttonList = new List<BeltaroButtonConfirmationModel>();
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'V',
                PosicaoDoIcone = 'L',
                TextoDoBotao = itemSelecao
            });
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = '+',
                PosicaoDoIcone = 'L',
                TextoDoBotao = itemNovo
            });
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'X',
                PosicaoDoIcone = 'L',
                TextoDoBotao = itemExclusao
            });

            return new BeltaroDialogConfirmationModel
            {
                IdentificadorIcone = '?',
                TextoDeConfirmacao = mensagem,
                ListaDeBotoes = buttonList
            };
        }

        /// <summary>
        /// Builds the same thumbs-up/thumbs-down pair as PerguntaSimNao, but the labels come from
        /// the request and the buttons get no Valor. request must not be null, since its properties
        /// are read directly. Null option texts give unlabeled buttons.
        /// </summary>
        public static BeltaroDialogConfirmationModel PerguntaDuasOpcoes(ModeloPerguntaDuasOpcoes request)
        {
            var buttonList = new List<BeltaroButtonConfirmationModel>();            

            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'U',
                PosicaoDoIcone = 'L',
                TextoDoBotao = request.TextoOpcaoA
            });
            buttonList.Add(new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'D',
                PosicaoDoIcone = 'L',
                TextoDoBotao = request.TextoOpcaoB
            });

            return new BeltaroDialogConfirmationModel
            {
                IdentificadorIcone = '?',
                TextoDeConfirmacao = request.Mensagem,
                ListaDeBotoes = buttonList,
                Funcao = request.Funcao,
                UsuarioAprovador = request.UsuarioAprovador,
                InformacoesComplementares = request.InformacoesComplementares
            };
        }

        /// <summary>
        /// A single OK button with the 'V' icon, under an exclamation dialog icon instead of the
        /// question icon the other builders use.
        /// </summary>
        public static BeltaroDialogConfirmationModel DialogoOk(string mensagem)
        {
            var buttonList = new List<BeltaroButtonConfirmationModel>
            {
            new BeltaroButtonConfirmationModel
            {
                IdentificadorIcone = 'V',
                PosicaoDoIcone = 'L',
                TextoDoBotao = "OK"
            }
        };

            return new BeltaroDialogConfirmationModel
            {
                IdentificadorIcone = '!',
                TextoDeConfirmacao = mensagem,
                ListaDeBotoes = buttonList
            };
        }
    }
    }
