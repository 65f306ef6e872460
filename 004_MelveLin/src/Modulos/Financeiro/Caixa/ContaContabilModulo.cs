/*
 * Builds account pickers over CTB_CONTA for an empresa and revenda pair held in a
 * ContaContabilModulo instance. Each static method first maps the revenda through
 * IntegracaoContabilModulo.BuscaRevendaIntegracao and filters accounts by that result rather than
 * by the stored revenda. The pickers are single-choice with integer keys, carry over the caller's
 * Selecionados and are returned without being executed. The NivelA variant also restricts the list
 * to level 'A' accounts.
 */
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.Financeiro.Caixa
{
    /// <summary>
    /// Selecionados comes from BuscaSelRegistro, and both pickers copy it into fSelecionados.
    /// </summary>
    public class ContaContabilModulo : BuscaSelRegistro
    {
        public int empresa { get; set; }
        public int revenda { get; set; }

        public ContaContabilModulo( int empresa, int revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        public static SelRegistro SelRegistroContaContabil(ContaContabilModulo pFiltro)
        {
            var revendaIntegracaoDMS = new IntegracaoContabilModulo();
            // The revenda returned here, not pFiltro.revenda, is what goes into the WHERE clause
            // below.
            var RevendaIntegracao = revendaIntegracaoDMS.BuscaRevendaIntegracao(pFiltro.empresa, pFiltro.revenda);
            revendaIntegracaoDMS.BuscaRevendaIntegracao(pFiltro.empresa, pFiltro.revenda);

            SelRegistro _xSelRegistro = new SelRegistro();
            _xSelRegistro.fChaveTipoString = false;
            // The Conta column is the key, with "." between fields and ", " between records.
            _xSelRegistro.fCampoChave = "Conta";
            _xSelRegistro.fSeparadorCampo = ".";
            _xSelRegistro.fSeparadorRegistro = ", ";

            _xSelRegistro.fCommandText = $" select CONTA, " +
                                     $"       DES_CONTA, " +
                                     $"       NATUREZA " +
                                     $"       from CTB_CONTA " +
                                     $" where EMPRESA = {pFiltro.empresa} and REVENDA = {RevendaIntegracao}";
            _xSelRegistro.Colunas = new[] { "Conta", "Descrição Conta", "Natureza" };
            _xSelRegistro.fIndice = 0;
            _xSelRegistro.fMultiplaEscolha = false;
            // Earlier selections are carried over; execute() is not called, so the returned picker
            // has not run its query yet.
            _xSelRegistro.fSelecionados = pFiltro.Selecionados;


            return _xSelRegistro;
        }

        public static SelRegistro SelRegistroContaContabilNivelA(ContaContabilModulo pFiltro)
        {
            var revendaIntegracaoDMS = new IntegracaoContabilModulo();
            // Same revenda lookup as SelRegistroContaContabil, feeding the WHERE clause below.
            var RevendaIntegracao = revendaIntegracaoDMS.BuscaRevendaIntegracao(pFiltro.empresa, pFiltro.revenda);
            revendaIntegracaoDMS.BuscaRevendaIntegracao(pFiltro.empresa, pFiltro.revenda);

            SelRegistro _xSelRegistro = new SelRegistro();
            _xSelRegistro.fChaveTipoString = false;
            _xSelRegistro.fCampoChave = "Conta";
            _xSelRegistro.fSeparadorCampo = ".";
            _xSelRegistro.fSeparadorRegistro = ", ";

            _xSelRegistro.fCommandText = $" select CONTA, " +
                                     $"       DES_CONTA, " +
                                     $"       NATUREZA " +
                                     $"       from CTB_CONTA " +
                                     $" where NIVEL = 'A' AND EMPRESA = {pFiltro.empresa} and REVENDA = {RevendaIntegracao}";
            _xSelRegistro.Colunas = new[] { "Conta", "Descrição Conta", "Natureza" };
            _xSelRegistro.fIndice = 0;
            _xSelRegistro.fMultiplaEscolha = false;
            // As in the other picker, the caller's selections are copied in and the query is left
            // unexecuted.
            _xSelRegistro.fSelecionados = pFiltro.Selecionados;


            return _xSelRegistro;
        }

    }
}
