/*
 * Reads per-company, per-dealer settings from the FIN_PARAMETRO table, each method running one
 * query filtered by the empresa and revenda pair and mapping the columns by alias onto a model or
 * a scalar. BuscaLimiteGrupo and ObterSomarVendas interpolate the integers into the SQL and run it
 * through Conexao.GetInstance(), while the other methods bind named parameters through the
 * inherited DbContext. The methods share no state and can be called in any order.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Financeiro.Compartilhado.Modulos
{
    public partial class FinParametroModulo : BaseModulo
    {
        /// <summary>
        /// Aliasing the column as Codigo lets it map onto TipoGenericoModelChar, and the ?.
        /// operator turns a null model from Obter into a null return instead of an exception.
        /// </summary>
        public char? BuscaLimiteGrupo(int empresa, int revenda)
        {
            string query = $@"
                            SELECT UTILIZAR_LIMITE_GRUPO Codigo
                            FROM   FIN_PARAMETRO
                            WHERE  EMPRESA = {empresa}
                            AND    REVENDA = {revenda}
                            ";
            return Conexao.GetInstance().Obter<TipoGenericoModelChar>(query)?.Codigo;
        }

        /// <summary>
        /// Only the budget and not-completed sales flags are read here, which is a narrower set
        /// than the one ObterDadosFinParametro returns.
        /// </summary>
        public SomarVendasModel ObterSomarVendas(int empresa, int revenda)
        {
            string query = $@"
                            SELECT SOMAR_VENDAS_ORCAMENTOS SomarVendasOrcamentos,
                                   SOMAR_VENDAS_NAOREALIZADAS  SomarVendasNaoRealizadas
                            FROM   FIN_PARAMETRO 
                            WHERE  EMPRESA = {empresa}
                            AND    REVENDA = {revenda}
                            ";

            return Conexao.GetInstance().Obter<SomarVendasModel>(query);
        }

        public FinParametroModel ObterDadosFinParametro(int empresa, int revenda)
        {
            // COALESCE makes UtilizarLimiteGrupo 'N' when the column is null, so this model never
            // carries a null there, unlike the raw value from BuscaLimiteGrupo.
            string query = @"SELECT DIAS_BLOQUEIO_CREDITO DiasBloqueioCredito, 
                                VAL_MINIMO_FATURAMENTO ValorMinimoFaturamento, ORDENAR_TITULOS_NRO_DIAS OrdenarTitulosNumeroDias,
                                CON_CONPAGCLI_SO_NFDESPESA ConConpagClienteSoNFDespesa, COALESCE(UTILIZAR_LIMITE_GRUPO, 'N') UtilizarLimiteGrupo,
                                LIMITE_CREDITO_MENSAL LimiteCreditoMensal, NAOGERAR_TITPAGAR_MENOR_DTPROC NaoGerarTitPagarMenorDTPROC,
                                CONS_LIMITECRED_CARTAO ConsLimitecredCartao, CONS_LIMITECRED_CHEQUE ConsLimitecredCheque,
                                CONS_LIMITECRED_CTARECEBER ConsLimitecredCtareceber, SOMAR_VENDAS_NAOREALIZADAS SomarVendasNaorealizadas, 
                                SOMAR_VENDAS_BALCAO SomarVendasBalcao, SOMAR_VENDAS_OFICINA SomarVendasOficina,         
                                SOMAR_VENDAS_ORCAMENTOS SomarVendasOrcamentos, SOMAR_TODO_ATENDIMENTO SomarTodoAtendimento
                                FROM FIN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            return DbContext.Obter<FinParametroModel>(query, new { Empresa = empresa, Revenda = revenda });
        }

        public char? RetornaPermitirOrigemNaoMapeada(int empresa, int revenda)
        {
            string query = @"SELECT 
                            PERMITIR_ORIGEM_NAO_MAPEADA
                          FROM FIN_PARAMETRO
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda";

            // The anonymous type's property names empresa and revenda supply the values for the
            // :empresa and :revenda placeholders.
            return DbContext.ExecuteScalar<char?>(query, new { empresa, revenda });
        }

        public string RetornaUtilizaRedeEEFI(int empresa, int revenda)
        {
            string query = @"SELECT UTILIZA_REDE_EEFI
                         FROM FIN_PARAMETRO
                         WHERE EMPRESA = :Empresa and REVENDA = :Revenda";
            // The column is read as a string, not a char, so callers compare the returned text
            // themselves.
            return DbContext.ExecuteScalar<string>(query, new { Empresa = empresa, Revenda = revenda });
        }
    
    
        public FinParametroImportaCartaoCreditoModel ObterFinParametroImportaCartaoCredito(int empresa, int revenda)
        {
            string query = @"SELECT FP.DESCONTAR_TAXA_ADMIN_PAGTO DescontarTaxaAdminPagto, 
                               USAR_DEFAULT_REVENDA_TITULO UsarDefaultRevendaTitulo
                        FROM FIN_PARAMETRO FP 
                        WHERE FP.EMPRESA = :empresa
                          and FP.REVENDA = :revenda";
            // Both flag columns map by alias onto the model, and the FP alias only qualifies the
            // filter columns.
            return DbContext.Obter<FinParametroImportaCartaoCreditoModel>(query, new { empresa, revenda });
        }

        public char? RetornaUtilizaTaxaAdm(int empresa, int revenda)
        {
            var query = @"SELECT 
	                        DESCONTAR_TAXA_ADMIN_PAGTO
                        FROM 
	                        FIN_PARAMETRO 
                        WHERE 
	                        empresa = :empresa 
                        AND 
	                        revenda = :revenda";

            // A null scalar result falls back to 'N', so despite the char? return type this method
            // never returns null.
            return DbContext.ExecuteScalar<char?>(query, new { empresa, revenda }) ?? 'N';
        }
    }
}
