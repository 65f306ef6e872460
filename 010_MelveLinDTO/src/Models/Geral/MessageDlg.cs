/*
 * Carries a dialog prompt and the user's reply. All three constructors default to a YesNo prompt
 * answered No. The second constructor also sets Index, and the third sets Index and Message.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class MessageDlg
    {
        /// <summary>
        /// The parameterless form leaves Index at 0 and Message null.
        /// </summary>
        public MessageDlg()
        {
            TipoMensagem = DialogButton.YesNo;
            RespostaUsuario = DialogResponse.No;
        }
        public MessageDlg(int index, DialogButton tipoMensagem = DialogButton.YesNo,
                          DialogResponse respostaUsuario = DialogResponse.No)
        {
            TipoMensagem = tipoMensagem;
            RespostaUsuario = respostaUsuario;
            Index = index;
        }
        /// <summary>
        /// Only this constructor sets Message. The other two leave it null.
        /// </summary>
        public MessageDlg(int index, string message, DialogButton tipoMensagem = DialogButton.YesNo,
                          DialogResponse respostaUsuario = DialogResponse.No)
        {
            TipoMensagem = tipoMensagem;
            RespostaUsuario = respostaUsuario;
            Index = index;
            Message = message;
        }

        public DialogButton TipoMensagem { get; set; }

        public DialogResponse RespostaUsuario { get; set; }

        public int Index { get; set; }

        public string Message { get; set; }
    }
}
