/*
 * Offers two lookups over FAT_CODIGO_CONTABIL for an EMPRESA/REVENDA pair. A static builder
 * configures a SelRegistro selection component from a filter instance, and a single-row read
 * returns one accounting code's debit and credit accounts and its history fields.
 */
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Instances also serve as the filter passed to SelRegistroCodigoContabil; Empresa and Revenda
    /// are written into that query.
    /// </summary>
    public class FatCodigoContabilModulo : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// The key is numeric, preselection comes from pFiltro.Selecionados, and rows are ordered
        /// by code. Unlike the fiscal-operation builders, this one returns the component without
        /// calling execute().
        /// </summary>
        public static SelRegistro SelRegistroCodigoContabil(FatCodigoContabilModulo pFiltro, bool fMultiplaEscolha = false)
        {
            var retorno = new SelRegistro();

            #region Colunas
            retorno.fCampoChave = "Codigo";
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.Colunas = new[] { "Codigo", "Descricao" };
            #endregion

            #region commandtext
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = fMultiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            retorno.fCampoDescricao = "Descricao";
            retorno.fCommandText =
                $"select CODIGO_CONTABIL, DES_CODIGO_CONTABIL from FAT_CODIGO_CONTABIL where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} order by CODIGO_CONTABIL";

            #endregion
            return retorno;
        }

        /// <summary>
        /// Reads one row by the full key, with the values passed as bound parameters named like the
        /// placeholders.
        /// </summary>
        public CodigoContabilAux PegaDadosCodigoContabil(int empresa, int revenda, int codigoContabil)
        {
            return DbContext.Obter<CodigoContabilAux>(@"SELECT CODIGO_CONTABIL CodigoContabil,
                                               DES_CODIGO_CONTABIL DesCodigoContabil, 
                                               CONTA_DEBITO ContaDebito,
                                               CONTA_CREDITO ContaCredito,
                                               HISTORICO_PADRAO HistoricoPadrao,
                                               TIPO_REFERENCIA TipoReferencia,
                                               HISTORICO_COMPLEMENTAR
                                          from FAT_CODIGO_CONTABIL
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and CODIGO_CONTABIL = :codigoContabil",
                                                      new { empresa, revenda, codigoContabil });
        }
    }
}
