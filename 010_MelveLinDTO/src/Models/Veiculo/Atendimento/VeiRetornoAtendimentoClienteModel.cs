/*
 * Returns an outdated-registration notification together with the name of the screen to redirect
 * to.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class VeiRetornoAtendimentoClienteModel
    {
        public FatNotificacaoCadastroDesatualizadoModel notificacaoCadastroDesatualizadoModel { get; set; }
        public string TelaRedirecionamento { get; set; }
    }
}
