using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Globalization;

namespace MelveLin.Application.Ecommerce
{
    /// <summary>
    /// Conexão de uma integração de e-commerce com o Mercado Livre: os endereços da autorização
    /// OAuth do Mercado Livre, montados com os dados da integração gravados em PEC_INTEGRACOES_ML
    /// (aplicação, endereço de autorização e endereço de retorno).
    /// </summary>
    public class ConectorMercadoLivreModulo : BaseModulo
    {
        public ConectorMercadoLivreModulo() : base()
        {
        }

        public ConectorMercadoLivreModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Endereço de retorno (redirect_uri) cadastrado para a integração.
        /// </summary>
        public string GetUrlRedirect(int idIntegracao)
        {
            PecIntegracoesMlModel integracao = ObterIntegracao(idIntegracao);
            if (string.IsNullOrWhiteSpace(integracao.UrlRedirect))
            {
                throw new BeltaroException($"A integração {idIntegracao} não tem o endereço de retorno do Mercado Livre cadastrado.", statusCode: 412);
            }

            return integracao.UrlRedirect.Trim();
        }

        /// <summary>
        /// Endereço em que o usuário autoriza a aplicação no Mercado Livre; o Mercado Livre devolve
        /// o código de autorização no endereço de retorno.
        /// </summary>
        public string GetUrlAuth(int idIntegracao)
        {
            PecIntegracoesMlModel integracao = ObterIntegracao(idIntegracao);
            string aplicacao = Convert.ToString(integracao.IdAplicacao, CultureInfo.InvariantCulture);

            if (string.IsNullOrWhiteSpace(integracao.UrlAuth) || string.IsNullOrWhiteSpace(aplicacao) || string.IsNullOrWhiteSpace(integracao.UrlRedirect))
            {
                throw new BeltaroException($"A integração {idIntegracao} não tem a aplicação, o endereço de autorização ou o de retorno do Mercado Livre cadastrados.", statusCode: 412);
            }

            return MontaUrlAutorizacao(integracao.UrlAuth, aplicacao, integracao.UrlRedirect);
        }

        /// <summary>
        /// Endereço de autorização OAuth do Mercado Livre:
        /// {urlAuth}?response_type=code&amp;client_id={aplicação}&amp;redirect_uri={retorno}, com os valores
        /// codificados para URL. Um urlAuth que já traz parâmetros recebe os novos após '&amp;'.
        /// </summary>
        public static string MontaUrlAutorizacao(string urlAuth, string idAplicacao, string urlRedirect)
        {
            string baseUrl = urlAuth.Trim();
            string separador = baseUrl.Contains("?") ? "&" : "?";

            return baseUrl + separador
                   + "response_type=code"
                   + "&client_id=" + Uri.EscapeDataString(idAplicacao.Trim())
                   + "&redirect_uri=" + Uri.EscapeDataString(urlRedirect.Trim());
        }

        private PecIntegracoesMlModel ObterIntegracao(int idIntegracao)
        {
            PecIntegracoesMlModel integracao = new PecIntegracoesMlModulo(DbContext)
                .ObterRegistroPecIntegracoesMl(new PecIntegracoesMlBaseModel { IdIntegracao = idIntegracao });

            return integracao ?? throw new BeltaroException($"Integração {idIntegracao} com o Mercado Livre não encontrada.", statusCode: 412);
        }
    }
}
