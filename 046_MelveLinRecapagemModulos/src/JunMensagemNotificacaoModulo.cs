using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Tells the users of a branch what the retreading integration did: each user who opted in
    /// to the kind of notification (JUN_NOTIFICACOES_USUARIO) gets an internal message
    /// (GER_MENSAGEM) inside the caller's transaction, so the message stands or falls with the
    /// change it reports.
    /// </summary>
    public class JunMensagemNotificacaoModulo : BaseModulo
    {
        /// <summary>
        /// The integration runs without a signed-in user; its messages come from user 0.
        /// </summary>
        private const int UsuarioIntegracao = 0;

        private readonly int Empresa;
        private readonly int Revenda;

        public JunMensagemNotificacaoModulo(int empresa, int revenda, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
        }

        /// <summary>
        /// Sends the message to every user of the branch who takes this kind of notification; with
        /// nobody to notify nothing is written.
        /// </summary>
        public void GravaMensagemNotificacaoUsuario(TipoNotificacao tipoNotificacao, string assunto, string mensagem, DbTransaction transaction = null)
        {
            var usuarios = new JunNotificacoesUsuarioModulo(DbContext).ObterListaUsuarioANotificar(Empresa, Revenda, tipoNotificacao, transaction);
            if (usuarios == null || usuarios.Count == 0)
                return;

            var gerMensagemModulo = new GerMensagemModulo(DbContext, transaction);
            foreach (var usuario in usuarios)
            {
                gerMensagemModulo.PostGerMensagem(new GerMensagemModel
                {
                    UsuarioOrigem = UsuarioIntegracao,
                    UsuarioDestino = usuario.Usuario,
                    Assunto = assunto,
                    Mensagem = mensagem,
                    Situacao = 'N',
                    PushNotification = 'N'
                });
            }
        }
    }
}
