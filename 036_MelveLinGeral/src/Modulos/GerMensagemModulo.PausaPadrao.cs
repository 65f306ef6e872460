using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral.Modulos
{
    public partial class GerMensagemModulo
    {
        /// <summary>
        /// The form without a pause (the parts mail callers): posts the message and waits one second, the pause
        /// PostGerMensagem keeps between the messages of a list of users.
        /// </summary>
        public void PostGerMensagemSleep(GerMensagemModel Obj)
        {
            PostGerMensagemSleep(Obj, 1000);
        }
    }
}
