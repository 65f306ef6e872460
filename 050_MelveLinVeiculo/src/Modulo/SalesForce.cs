using System.Collections.Generic;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.Renault.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Base of the Salesforce CRM integrations: builds the SisLog record of a call and the headers
    /// written with it (the bearer token masked, so the log never holds a usable token).
    /// </summary>
    public partial class SalesForce : BaseModulo
    {
        public SalesForce() : base()
        {
        }

        /// <summary>
        /// Process under which the integration's calls are logged.
        /// </summary>
        protected virtual EnumListaProcessos ProcessoLog => EnumListaProcessos.IntegracaoSalesForceHyundai;

        /// <summary>
        /// Operation under which the integration's calls are logged (proposal movements).
        /// </summary>
        protected virtual int OperacaoLog => (int)EnumListaOperacoesIntegracaoSalesForceHyundai.PropostaVeiculo;

        /// <summary>
        /// Whether the branch uses the full Salesforce integration: REN_PARAMETRO.UTILIZA_SALES_FORCE_FULL,
        /// as RenParametroModulo reads it.
        /// </summary>
        public bool UtilizaSalesForceFull(int empresa, int revenda)
        {
            return new RenParametroModulo(DbContext).UtilizaSalesForceFull(empresa, revenda);
        }

        protected SisLogBaseModel RegistroLog(string descricao, int empresa, int revenda)
        {
            return new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Processo = ProcessoLog,
                Operacao = OperacaoLog,
                Descricao = descricao
            };
        }

        /// <summary>
        /// Headers sent to the CRM, as logged: only the last 4 characters of the token are kept.
        /// </summary>
        protected Dictionary<string, string> HeadersLog(string token)
        {
            string tokenMascarado = string.IsNullOrEmpty(token)
                ? string.Empty
                : (token.Length > 4 ? new string('*', token.Length - 4) + token.Substring(token.Length - 4) : new string('*', token.Length));

            return new Dictionary<string, string>
            {
                { "Authorization", "Bearer " + tokenMascarado },
                { "Content-Type", "application/json; charset=utf-8" }
            };
        }
    }
}
