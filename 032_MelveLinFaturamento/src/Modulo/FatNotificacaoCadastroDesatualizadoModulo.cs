/*
 * Decides whether a client's record is old enough to warn about. It uses the last-change date and
 * day limit from FatParametroModulo and the UtilizaWCD flag from LanreriaParametroModulo. The
 * returned model gets the flag and a message only when the record is older than the limit;
 * otherwise it comes back untouched.
 */
using System;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.Ralretor.Modulo;


namespace MelveLin.Faturamento.Modulo
{
	public class FatNotificacaoCadastroDesatualizadoModulo
	{
		FatParametroModulo moduloParametro = new FatParametroModulo();
		LanreriaParametroModulo moduloLanreriaParametro = new LanreriaParametroModulo();

		public FatNotificacaoCadastroDesatualizadoModel NotificarCadastroDesatualizado(int empresa, int revenda, int cliente, bool naoPerguntar = false)
		{
			var notificacao = new FatNotificacaoCadastroDesatualizadoModel();

			var parametroNotificacao = this.moduloParametro.ObterParametroUltimaNotificacao(empresa, cliente, revenda);

            // With no configured day count, no check is made and the empty model is returned.
            if (parametroNotificacao?.DiasNotificacao == null)
            {
                return notificacao;
            }
            // WCD is looked up once. With it in use the period is 30 days, otherwise the
            // configured one.
            bool utilizaWcd = this.moduloLanreriaParametro.UtilizaWCD(empresa, revenda);
            int diasCorteNotificacao = utilizaWcd ? 30 : (int)parametroNotificacao.DiasNotificacao;
            // Example: with a limit of 30 and a last change 40 days before UtcNow, the test
            // passes. A null DataUltimaAlteracao makes the lifted comparison false, so nothing is
            // flagged.
            if(parametroNotificacao?.DataUltimaAlteracao < DateTime.UtcNow.AddDays(-diasCorteNotificacao))
            {
                if (utilizaWcd)
                {
                    if (parametroNotificacao == null || parametroNotificacao.DiasNotificacao != diasCorteNotificacao)
                    {
                        // Under WCD, a stored day count other than 30 is overwritten with 30
                        // before the client is flagged.
                        this.moduloParametro.AtualizarDiasNotificacao(empresa, revenda, diasCorteNotificacao);
                    }

                    notificacao.NotificaCadastroDesatualizado = true;
                    notificacao.Mensagem = $"Cliente com dados desatualizados a mais de [{diasCorteNotificacao}] dias.\nAtualizar cadastro do cliente.";
                }
                else if (naoPerguntar)
                {
                    notificacao.NotificaCadastroDesatualizado = true;
                    notificacao.Mensagem = $"Cliente com dados desatualizados a mais de [{diasCorteNotificacao}] dias.\nAtualizar cadastro do cliente.";
                }
                else
                {
                    // When naoPerguntar is false, the message asks whether to update now instead
                    // of only telling the user to update.
                    notificacao.NotificaCadastroDesatualizado = true;
                    notificacao.Mensagem = $"Cliente com dados desatualizados a mais de [{diasCorteNotificacao}] dias.\nDeseja atualizar agora?";
                }
            }

            return notificacao;
        }
	}
}
