using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Application
{
    /// <summary>
    /// Registra no CRM GM (GMC_LEADS_ATUALIZACOES) o passo do fluxo de atendimento que acabou de ser
    /// gravado: o metodo é o código da atualização do lead (4 contato realizado, 5 oferta feita,
    /// 8 test drive realizado...). Só integra quando a revenda usa a integração e o contato tem lead.
    /// </summary>
    public class IntegracaoCrmGM
    {
        public void RealizaIntegracaoCrmGm(GravarContatoRequest dados, int metodo)
        {
            RealizaIntegracaoCrmGm(dados.Empresa, dados.Revenda, dados.Contato, metodo);
        }

        public void RealizaIntegracaoCrmGm(CacContatoGravarTestDriveFaaModel dados, int metodo)
        {
            RealizaIntegracaoCrmGm(dados.Empresa, dados.Revenda, dados.Contato, metodo);
        }

        public void RealizaIntegracaoCrmGm(DadosGravarSimulacao dados, int metodo)
        {
            RealizaIntegracaoCrmGm(dados.Empresa, dados.Revenda, dados.Contato, metodo);
        }

        /// <summary>
        /// A proposta leva ao contato dela (VEI_PROPOSTA.CONTATO).
        /// </summary>
        public void RealizaIntegracaoCrmGm(SalvarPropostaFaa dados, int metodo)
        {
            long contato = new VeiPropostaModulo().ObterContatoDaProposta(dados.Empresa, dados.Revenda, dados.Proposta);
            RealizaIntegracaoCrmGm(dados.Empresa, dados.Revenda, contato, metodo);
        }

        private void RealizaIntegracaoCrmGm(int empresa, int revenda, long? contato, int metodo)
        {
            if (contato.GetValueOrDefault() <= 0 || !CacIntegraCrmGM.VerificaIntegracao(empresa, revenda, contato))
                return;

            CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                metodo = metodo,
                motivoGM = -1,
                opcao = true,
                fecha = false,
                veiculoNovo = false
            });
        }
    }
}
