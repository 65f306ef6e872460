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

			// The order of the arguments here is company, customer, dealership, which is not the
			// order this method receives them in.
			var parametroNotificacao = this.moduloParametro.ObterParametroUltimaNotificacao(empresa, cliente, revenda);

            // When no notification period is configured, or no parameter row exists, an empty
            // model that raises no warning is returned.
            if (parametroNotificacao?.DiasNotificacao == null)
            {
                return notificacao;
            }
            else if(parametroNotificacao?.DataUltimaAlteracao < DateTime.UtcNow.AddDays(-(this.moduloLanreriaParametro.UtilizaWCD(empresa, revenda) ? 30 : (int)parametroNotificacao.DiasNotificacao)))
            {
                int diasCorteNotificacao = (int)parametroNotificacao.DiasNotificacao;
                // With WCD in use, the 30-day period is written back to the parameters and the
                // wording requires an update.
                if (this.moduloLanreriaParametro.UtilizaWCD(empresa, revenda))
                {
                    diasCorteNotificacao = 30;
                    if (parametroNotificacao == null || parametroNotificacao.DiasNotificacao != diasCorteNotificacao)
                    {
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
                    notificacao.NotificaCadastroDesatualizado = true;
                    notificacao.Mensagem = $"Cliente com dados desatualizados a mais de [{diasCorteNotificacao}] dias.\nDeseja atualizar agora?";
                }
            }

            return notificacao;
        }
	}
}
