/*
 * Reads and writes the PEC_PARAMETRO settings row for one company and dealership, plus a few
 * related tables, and turns its mostly 'S'/'N' columns into booleans, defaults and small models.
 * Static readers interpolate the two integer keys into SQL run through Conexao.GetInstance() and
 * take no transaction argument. Instance readers use the inherited DbContext with bound
 * parameters, and most accept an optional IDbTransaction to join a caller's unit of work.
 * AlteraRegistroPecParametro is the bulk writer: it loads the previous row with GetSelectString,
 * validates, runs one UPDATE and logs through the shared FuncoesGerais field.
 */
using MelveLin.DTO.Models.Pecas;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.ExceptionManager;
using Dapper;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Seguranca.Modulo;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecParametroModulo : MelveLin.Infra.Modulos.BaseModulo, MelveLin.DTO.Interfaces.Pecas.IPecParametroModulo
    {

        #region Construtores
        /// <summary>
        /// Chains to the DbContext constructor below with a null context, so the methods that use
        /// DbContext depend on how BaseModulo handles that null; the static readers never touch
        /// DbContext and work the same with either constructor.
        /// </summary>
        public PecParametroModulo() : this(null) { }
        #endregion

        /// <summary>
        /// Where the approvals of a counter service are asked for (AtendimentoBalcaoModulo.ItensParaAprovacao):
        /// FornecedorDSH also checks the minimum order value of the items' suppliers.
        /// </summary>
        public enum TipoChamadaAprovacoes
        {
            FornecedorDSH
        }


        #region [ Propriedades Privadas ]
        /// <summary>
        /// Created once per module instance and used only by AlteraRegistroPecParametro, which
        /// hands it the stored row and the incoming row so the change log can compare old and new
        /// values after a successful UPDATE.
        /// </summary>
        private readonly Geral.FuncoesGerais _funcoesGerais = new Geral.FuncoesGerais();
        #endregion

        #region Construtores
        /// <summary>
        /// Passes the context to BaseModulo; every instance method that calls DbContext runs on it,
        /// and the ones taking an IDbTransaction can join a transaction opened on that same context
        /// instead of reading committed data only.
        /// </summary>
        public PecParametroModulo(Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext) { }
        #endregion

        #region [Métodos]

        /// <summary>
        /// Reads the current public price table with bound parameters; a caller that passes the
        /// same transaction it gave AtualizaPrecoPublicoAtual reads its own uncommitted write of
        /// PRECO_PUBLICO_ATUAL back.
        /// </summary>
        public PecParametroAtualizaPrecoModel GetParametrosPrecoPublico(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string strComando = $@" SELECT EMPRESA, REVENDA, PRECO_PUBLICO_ATUAL PrecoPublicoAtual                             
                          FROM PEC_PARAMETRO 
                          WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda ";

            return DbContext.Obter<PecParametroAtualizaPrecoModel>(strComando, new { empresa, revenda }, transaction);
        }

        public static PecParametroSelPrecoModel GetParametrosConsultaItens(int empresa, int revenda)
        {
            // The INNER JOIN with GER_REVENDA means no row comes back when the dealership has no
            // GER_REVENDA record, even if PEC_PARAMETRO has one. A null APROVACAO_NOVO_PRODUTO is
            // turned into 'N' in SQL, so the model receives 'N' rather than null for that field
            // whenever the row exists.
            string strComando = $@" SELECT 
                          PP.TIPO_VISUALIZACAO_DESCONTO TipoVisualizacaoDesconto,
                          PP.MOSTRAR_PERCENTUAL_DESCONTO MostrarDesconto,
                          PP.USA_PRECO_MARKUP UsaPrecoMarkup,
                          PP.DEPTOS_USAM_PRECO_MARCKUP DepartamentosComPrecoMarkup,
                          PP.NRO_DIAS_PEDIDO NumeroDeDiasPedido,
	                      COALESCE (GR.APROVACAO_NOVO_PRODUTO, 'N') AprovacaoNovoProduto
                        FROM PEC_PARAMETRO PP
                            INNER JOIN 
	                        GER_REVENDA GR ON (PP.EMPRESA = GR.EMPRESA AND PP.REVENDA = GR.REVENDA)
                        WHERE 
                            PP.EMPRESA = {empresa}
                            AND PP.REVENDA = {revenda}";
            return Conexao.GetInstance().Obter<PecParametroSelPrecoModel>(strComando);
        }

        /// <summary>
        /// Only the exact upper-case string "S" counts as true; a lower-case 's', a null column or
        /// any other text returns false. The scalar is read as a string and cast back before the
        /// comparison.
        /// </summary>
        internal bool GetParametroConsisteDescontoLote(int empresa, int revenda)
        {
            string sql = $@"SELECT CONSISTE_DESC_LOTE 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";
            object obj_return = Conexao.GetInstance().GetScalar<string>(sql);
            if ((string)obj_return == "S")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica se deve buscar demanda de outras filiais no sistema
        /// </summary>
        /// <param name="empresa"> Empresa de origem para busca </param>
        /// <param name="revenda"> Revenda de origem para busca </param>
        public static bool GetParametroMostraDemandaOutrasFiliais(int empresa, int revenda)
        {
            var strComando = $@" SELECT MOSTRA_DEMANDA_OUTRAS_FILIAIS Parametro FROM PEC_PARAMETRO
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            // GetData returns a whole DataSet, so the checks below first confirm there is a table,
            // then a row, then a non-empty value before comparing it.
            DataSet dts = Conexao.GetInstance().GetData(strComando);
            bool bRetorno = false;
            // ToUpper makes 's' and 'S' both count as enabled; a missing table, no matching row or
            // an empty column all leave bRetorno false.
            if ((dts.Tables.Count > 0) && (dts.Tables[0].Rows.Count > 0) &&
                dts.Tables[0].Rows[0]["Parametro"].ToString().Length > 0 &&
                dts.Tables[0].Rows[0]["Parametro"].ToString().ToUpper() == "S")
            {
                bRetorno = true;
            }

            return bRetorno;
        }

        public static string GetParametroTransacoesNaoMovimenta(int empresa, int revenda)
        {
            var strSQL = $@" SELECT TRANSACOES_NAO_MOVIMENTA Parametro FROM PEC_PARAMETRO
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            DataSet dts = Conexao.GetInstance().GetData(strSQL);
            // A missing row yields an empty string. A null column also yields an empty string,
            // because DBNull converts to "" through ToString, so callers cannot tell a null column
            // from a missing row.
            if ((dts.Tables.Count > 0) && (dts.Tables[0].Rows.Count > 0))
            {
                return dts.Tables[0].Rows[0]["Parametro"].ToString();
            }
            return "";
        }

        public static PecParametroDataClassificacao GetParametroDataDeClassificacao(int empresa, int revenda, DateTime? dataReferencia = null)
        {
            // Starts in the pending state with no date, so a missing row, an empty column or text
            // that DateTime.TryParse rejects all return ClassificacaoPendente true with empty
            // AcaoNecessaria and UltimaClassificacao, and no action message.
            PecParametroDataClassificacao result = new PecParametroDataClassificacao
            {
                DataClassificacao = null,
                ClassificacaoPendente = true,
                AcaoNecessaria = "",
                UltimaClassificacao = ""
            };
            var strSQL = $@" SELECT DATA_ENCERRAMENTO Parametro FROM PEC_PARAMETRO
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            DataSet dts = Conexao.GetInstance().GetData(strSQL);
            if ((dts.Tables.Count > 0) && (dts.Tables[0].Rows.Count > 0) &&
                dts.Tables[0].Rows[0]["Parametro"].ToString().Length > 0 &&
                DateTime.TryParse(dts.Tables[0].Rows[0]["Parametro"].ToString(), out DateTime dtClassificacao))
            {
                // Only the date part is kept, so a stored time of day never affects the month
                // comparison below.
                result.DataClassificacao = dtClassificacao.Date;
                result.UltimaClassificacao = "Foi realizado a Classificação de Itens na data: " + dtClassificacao.ToString("dd/MM/yyyy") + ".";

                // Moves the closing date back to day 1 of its month: for day 15, AddDays(1 - 15)
                // adds -14 and lands on day 1; .Date then drops the time. Comparing first-of-month
                // values makes only month and year matter.
                DateTime dtDataChaveUltimaClassificacao = dtClassificacao.AddDays(1 - dtClassificacao.Day).Date;
                // With no reference date the current clock is used; either way it is moved to day
                // 1 of its month on the next line, exactly like the closing date.
                DateTime dtDataChaveAnterior = dataReferencia ?? DateTime.Now;
                dtDataChaveAnterior = dtDataChaveAnterior.AddDays(1 - dtDataChaveAnterior.Day).Date;
                // Classification counts as done when the reference month is not later than the
                // closing month. With a closing in month M, a reference in M or any earlier month
                // clears the pending flag; a reference in M+1 leaves it pending.
                if (dtDataChaveAnterior <= dtDataChaveUltimaClassificacao)
                {
                    result.ClassificacaoPendente =  false;
                }
                else
                {
                    // The message names the reference month formatted as MM/yyyy, not the month of
                    // the last closing, and points the user to the classification screen.
                    result.AcaoNecessaria = "Falta realizar a classificação de peças para o mês/ano " + dtDataChaveAnterior.ToString("MM/yyyy") + ", pois isso influencia no Saldo Inicial do mês. Menu: Peças > Gerenciamento do Estoque > Planejamento > Classificação por Frequência e Valor (82510).";
                }

            }
            return result;
        }

        public static int? GetParametroClienteVendaPerdida(int empresa, int revenda)
        {
            var strSQL = $@" SELECT CLIENTE_VENDA_PERDIDA Parametro FROM PEC_PARAMETRO
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            DataSet dts = Conexao.GetInstance().GetData(strSQL);
            // TryParse keeps a non-numeric value from throwing: text that is not an integer, a
            // missing row or an empty column all give null, and only a parsable integer is
            // returned.
            if ((dts.Tables.Count > 0) && (dts.Tables[0].Rows.Count > 0) &&
                dts.Tables[0].Rows[0]["Parametro"].ToString().Length > 0 &&
                int.TryParse(dts.Tables[0].Rows[0]["Parametro"].ToString(), out int valor))
            {
                return valor;
            }

            return null;
        }

        public static PecParametroParaCalculoImpostoModel GetPecParametroParaCalculoImposto(int empresa, int revenda)
        {
            // Reads four tax and profitability columns in one query. Unlike
            // GetParametroCalculoRentabilidade and GetParametroConsiderarIcmsRent, this model read
            // applies no "B" default and no CALCULO_RENTABILIDADE = 'T' filter, so the same
            // columns can differ between the two paths.
            string strComando =
                $@"SELECT CALCULO_RENTABILIDADE CalculoRentabilidade, CONSIDERAR_ICMS_RENT ConsiderarIcmsRent, CATEGORIA_PECAS_ST CategoriaPecasST, PARA_BASE_ICMS_RETIDO ParaBaseIcmsRetido 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PecParametroParaCalculoImpostoModel>(strComando, true);
        }

        public static string GetParametroCalculoRentabilidade(int empresa, int revenda)
        {
            string sql = $@"SELECT CALCULO_RENTABILIDADE 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";
            string result = Conexao.GetInstance().GetScalar<string>(sql);

            // A null result falls back to "B"; any stored value, including blank text, is returned
            // unchanged.
            return result ?? "B";
        }

        public static int? GetParametroMotivoEncerraAtendimento(int empresa, int revenda)
        {
            string sql =
                $@"SELECT MOTIVO_ENCERRA_ATENDIMENTO 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            int? result = Conexao.GetInstance().GetScalar<int?>(sql, typeof(int));

            return result;

        }

        public static PecParametroVendaPerdidaModel GetParametroVendaPerdida(int empresa, int revenda)
        {

            // Maps the lost-sale flags together with the two motive codes that
            // AlteraRegistroPecParametro requires together whenever REGISTRAR_VENDA_PERDIDA_AUTO
            // is 'S'.
            var strComando = $@" SELECT 
                    VENDA_PERDIDA ControlaVendaPerdida,
                    REGISTRAR_VENDA_PERDIDA_AUTO RegistroAutoVendaPerdida,
                    REGISTRAR_VP_REMOVER_ITEM RegistraVendaPerdidaRmSelecao,
                    MOTIVO_INDISPONIVEL MotivoIndisponivel,
                    MOTIVO_PRECO_ELEVADO MotivoPrecoElevado
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PecParametroVendaPerdidaModel>(strComando);

        }

        /// <summary>
        /// Although an instance method, it reads through the static Conexao connection with
        /// interpolated keys rather than DbContext, and takes no transaction argument.
        /// </summary>
        public PecParametrosNovoContato GetParametrosNovoContato(int empresa, int revenda)
        {
            string strComando = $@" SELECT 
                    TIPO_CONTATO TipoContato,
                    SUB_TIPO_CONTATO SubtipoContato,
                    FORMA_CONTATO FormaContato,
                    ORIGEM_TRAFEGO OrigemTrafego,
                    TIPO_TRANSACAO TipoTransacao
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PecParametrosNovoContato>(strComando);
        }

        public string GetTipoTransacao(int empresa, int revenda, long contato)
        {
            // Reads TIPO_TRANSACAO of one contact from CAC_CONTATO, not the PEC_PARAMETRO default
            // that ObterTipoTransacaoPadrao returns; the three keys are bound parameters.
            string strComando = @"SELECT 
                    TIPO_TRANSACAO
                FROM CAC_CONTATO 
                WHERE 
                    EMPRESA = :Empresa
                    AND REVENDA = :Revenda
                    AND CONTATO = :Contato";

            return DbContext.Obter<string>(strComando, new { empresa, revenda, contato });
        }

        public static bool GetParametroVisualizaOrdemDeCompra(int empresa, int revenda)
        {
            var strComando = $@" SELECT VISUALIZA_ORDCOMP_ITEMORDCOMP Parametro
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            DataSet dts = Conexao.GetInstance().GetData(strComando);
            // Same check chain as GetParametroMostraDemandaOutrasFiliais: no table, no row or an
            // empty value give false, and ToUpper accepts both 's' and 'S'.
            if ((dts.Tables.Count > 0) &&
                (dts.Tables[0].Rows.Count > 0) &&
                (dts.Tables[0].Rows[0]["Parametro"].ToString().Length > 0) &&
                (dts.Tables[0].Rows[0]["Parametro"].ToString().ToUpper() == "S"))
            {
                return true;
            }
            return false;
        }

        internal static string GetParametroConsiderarIcmsRent(int empresa, int revenda)
        {
            // The extra CALCULO_RENTABILIDADE = 'T' filter means the flag is only read when
            // profitability is calculated by type 'T'; with any other calculation type the query
            // matches no row.
            var parametro = Conexao.GetInstance().GetScalar<string>(
                $@"SELECT CONSIDERAR_ICMS_RENT
                                FROM PEC_PARAMETRO
                                WHERE
                                    EMPRESA = {empresa}
                                    AND REVENDA = {revenda} 
                                    AND CALCULO_RENTABILIDADE = 'T' ");

            // A null or whitespace-only value is returned as "N"; any other value is returned as
            // stored, without trimming, so " S" stays " S".
            return parametro == null || parametro.Trim().Length == 0 ? "N" : parametro;
        }

        /// <summary>
        /// Método para obter o "ATIVADOR" de importação  de Ipi do Xml  Pelo valor do Ipi , ou pelo calculo 
        /// </summary>
        /// <param name="empresa">Id da empresa</param>
        /// <param name="revenda">Id da revenda</param>
        /// <returns>bool</returns>
        public static bool GetParametroCalculaIpiPelaValorizacao(int empresa, int revenda)
        {
            string strComando =
                $@"SELECT CALCULA_IPI_VALORIZACAO 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

            // Exact "S" comparison on the string scalar; null or any other text returns false.
            if (Conexao.GetInstance().GetScalar<string>(strComando) == "S")
            {
                return true;
            }

            return false;
        }

        internal static bool GetParametroVerificarComprasPendentes(int empresa, int revenda)
        {
            string sql =
                $@"SELECT VERIFICAR_COMPRAS_PENDENTES  
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";
            // Same exact-"S" rule as the IPI flag above; null or lower case returns false.
            if (Conexao.GetInstance().GetScalar<string>(sql) == "S")
            {
                return true;
            }
            return false;
        }

        public static decimal? GetParametroRentabilidade(int empresa, int revenda, char? tipoVenda, bool rentabilidadeGlobal = false)
        {

            // A null tipoVenda is treated as 'V'; every other character selects the _ATACADO
            // columns, so 'A' and any other non-'V' code read the same columns.
            string rentabilidade = (tipoVenda ?? 'V') == 'V' ? "RENTABILIDADE" : "RENTABILIDADE_ATACADO";
            string percentualRentabilidadeGeral = (tipoVenda ?? 'V') == 'V' ? "PCT_RENTABILIDADE_GERAL" : "PCT_RENTAB_GERAL_ATACADO";

            // Example: tipoVenda 'A' with rentabilidadeGlobal true reads PCT_RENTAB_GERAL_ATACADO;
            // tipoVenda null or 'V' with rentabilidadeGlobal false reads RENTABILIDADE. The column
            // name comes only from these four literals.
            string campo = rentabilidadeGlobal ? percentualRentabilidadeGeral : rentabilidade;

            string sql =
            $@"SELECT {campo}
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda} ";

            // The general percentage is only matched when TIPO_RENTABILIDADE is 'T', so with
            // another type the query matches no row; the per-type RENTABILIDADE columns are read
            // without that filter.
            if (rentabilidadeGlobal)
            {
                sql += " AND TIPO_RENTABILIDADE = 'T' ";
            }

            // decimal? keeps a null column distinct from zero, leaving the fallback to the caller.
            return Conexao.GetInstance().GetScalar<decimal?>(sql, typeof(decimal));
        }

        /// <summary>
        /// Método para obter os dias de válidade do atendimento (PEC_PARAMETRO.DIAS_VALIDADE_ATENDIMENTO)
        /// </summary>
        public static int? GetParametroDiaValidadeAtendimento(int empresa, int revenda)
        {
            // The extra BLOQUEAR_TELA_ATENDIMENTO = 'S' filter makes the validity days count only
            // while the screen lock is on; with the lock off the query matches no row.
            return Conexao.GetInstance().GetScalar<int?>($@"
                    SELECT DIAS_VALIDADE_ATENDIMENTO 
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND BLOQUEAR_TELA_ATENDIMENTO = 'S' ", typeof(int));
        }

        public static int GetParametroDiasValidadeOrcamento(int empresa, int revenda)
        {
            // This reads the quote-validity column without the lock filter. A missing value
            // becomes 0.
            return Conexao.GetInstance().GetScalar<int?>($@"
                    SELECT DIAS_VALIDADE_ORCAMENTO 
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda} ", typeof(int)) ?? 0;
        }
        /// <summary>
        /// Método para obter a Observação do Orçamento (PEC_PARAMETRO.OBS_ORCAMENTO)
        /// </summary>
        public static string GetParametroObservacaoOrcamento(int empresa, int revenda)
        {
            // Returns the stored text as is; null is not replaced.
            return Conexao.GetInstance().GetScalar<string>($@"
                    SELECT OBS_ORCAMENTO 
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}");
        }

        /// <summary>
        /// Verifica se campo Verificar Crédito do Cliente na Venda está marcado
        /// </summary>
        public static bool GetParametroVerificaCreditoEncerramento(int empresa, int revenda)
        {
            string sql =
                $@"SELECT VERIFICA_CREDITO_ENCERRAMENTO  
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";
            // A null value becomes 'N' through GetValueOrDefault, so only 'S' yields true. Most
            // flag readers below share this shape: one column, null read as 'N', compared with
            // 'S'.
            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Verifica se campo PEC_PARAMETRO.VERIFICAR_DUP_VENCIDA_FINAL = 'S'
        /// </summary>
        public static bool GetParametroVerificaDuplicatasVencidasFinal(int empresa, int revenda)
        {
            string sql =
                $@"SELECT VERIFICAR_DUP_VENCIDA_FINAL  
                           FROM PEC_PARAMETRO 
                          WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}";

            // Same null-as-'N' rule as the credit check above; only an upper-case 'S' enables the
            // overdue-duplicate check.
            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Retorna a Condição de Pagamento para ICMS ST
        /// </summary>
        public static int CondicaoPagamentoIcmsST(int empresa, int revenda)
        {
            string sql = $"SELECT COND_PAGTO_ICMS_ST from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        public static PecParametroAuxiliarCondicaoPagamentoModel RetornaDadosCredito(int empresa, int revenda)
        {

            // The CASE expressions turn each flag into 1 or 0 in SQL, with null and any value
            // other than 'S' giving 0, so the model receives numeric values rather than
            // characters.
            var strComando = $@"SELECT CASE WHEN (VERIFICA_CREDITO_ENCERRAMENTO = 'S') THEN 1 ELSE 0 END VerificaCreditoEncerramento,
                                CASE WHEN (AUTORIZA_TODA_COND_PAGTO = 'S') THEN 1 ELSE 0 END AutorizaTodaCondicaoPagamento
                                from PEC_PARAMETRO 
                                where EMPRESA = {empresa}
                                and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PecParametroAuxiliarCondicaoPagamentoModel>(strComando);
        }

        public static string ObterTipoTransacaoPadrao(int empresa, int revenda)
        {
            var resultado = Conexao.GetInstance().GetScalar<string>($@"
                    SELECT TIPO_TRANSACAO 
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}");
            // Null and empty are treated alike: without a default transaction type configured the
            // method throws error 2040 instead of returning a blank.
            if (string.IsNullOrEmpty(resultado))
            {
                throw new BeltaroException(string.Format("[Erro 2040] Necessário definir Tipo de Transação padrão em Parâmetros de Peças."), "");
            }
            return resultado;
        }


        public static PecParametroTransferenciaModel BuscaDadosTransferencia(int empresa, int revenda)
        {

            // Reads the three transfer-entry settings in one query, mapping them through the
            // aliases onto PecParametroTransferenciaModel.
            var strComando = $@"Select DEPTO_NF_ENTRADA_TRANSF as DepartamentoNFEntTransferencia, BLOQUEAR_NF_ENTRADA_TRANSF as BloquearNFEntradaTransferencia, TIPO_TRANSACAO_ENTR_TRANSF as TipoTransacaoEntTransferencia from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PecParametroTransferenciaModel>(strComando);
        }

        public static bool ObrigaCnpjCpf(int empresa, int revenda)
        {
            string sql = $"Select OBRIGA_CNPJCPF from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static bool BloqueioClienteTRansferencia(int empresa, int revenda)
        {
            string sql = $"Select BLOQ_CLIENTE_TRANSF from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static bool ConsiderarFreteEminenteRent(int empresa, int revenda)
        {
            var strComando = $@"Select CONSIDERAR_FRETE_EMIT_RENT from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            // Nullable read with an 'N' default; the destination-freight counterpart just below
            // reads a plain char instead.
            return Conexao.GetInstance().GetScalar<char?>(strComando, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static bool ConsiderarFreteDestRent(int empresa, int revenda)
        {
            var strComando = $@"Select CONSIDERAR_FRETE_DEST_RENT from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char>(strComando) == 'S';
        }

        public static bool ControlaRomaneio(int empresa, int revenda)
        {
            var strSQL = $@"Select CONTROLA_ROMANEIO from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(strSQL, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static bool RequisitarMotivo(int empresa, int revenda)
        {
            string sql = $"Select REQUISITAR_MOTIVO from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static int IntervaloImpressao(int empresa, int revenda)
        {
            var strSQL = $@"Select INTERVALO_IMPRESSAO from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            // A null interval becomes 0.
            return Conexao.GetInstance().GetScalar<int?>(strSQL, typeof(int)).GetValueOrDefault(0);
        }

        public static bool UsaPoliticaPadrao(int empresa, int revenda)
        {
            string sql = $"select USA_POLITICA_PADRAO from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static bool AprovaDescontoVendaAPrazo(int empresa, int revenda)
        {
            string sql = $"select APROVAR_DESCONTO_VENDA_PRAZO from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(sql, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public static int? GetParametroDepartamento(int empresa, int revenda, char tipoVenda)
        {
            string tipoDepartamento = "";
            // 'A' selects DEPARTAMENTO_ATACADO; every other character selects DEPARTAMENTO_VAREJO.
            // The column name comes only from these two literals, never from the caller.
            if (tipoVenda == 'A')
            {
                tipoDepartamento = "DEPARTAMENTO_ATACADO";
            }
            else
            {
                tipoDepartamento = "DEPARTAMENTO_VAREJO";
            }

            string sql = $"Select {tipoDepartamento} from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";

            // int? so a missing department comes back as null and the caller chooses a fallback.
            return Conexao.GetInstance().GetScalar<int?>(sql, typeof(int));
        }

        #region [Metodos VEP]

        public static VolumeClienteVEP ObterVolumeClienteVEP(int empresa, int revenda)
        {
            string sql = $"SELECT VOLUME_CLIENTE_1_VEP VolumeCliente1, VOLUME_CLIENTE_2_VEP VolumeCliente2, VOLUME_CLIENTE_3_VEP VolumeCliente3 FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} and REVENDA = {revenda} ";

            return Conexao.GetInstance().Obter<VolumeClienteVEP>(sql, true);
        }

        public static bool BloquearTelaDeAtendimento(int empresa, int revenda)
        {
            var sql = $"SELECT BLOQUEAR_TELA_ATENDIMENTO FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";

            char? resposta = Conexao.GetInstance().GetScalar<char?>(sql, typeof(char));

            // Null becomes 'N', so the lock is on only when the column holds 'S'.
            return resposta.GetValueOrDefault('N') == 'S';

        }
        #endregion

        public DTO.Models.Pecas.Cotacao.FornecedoresOrdemCompra ObterDadosFornecedor(int cliente, IDbTransaction transaction = null)
        {
            // Fantasia falls back to NOME when null. Documento takes CGC cast to 14 characters
            // when FISJUR is 'J', otherwise CPF cast to 11; the LEFT JOINs keep the client when
            // the matching person row is missing, leaving Documento null.
            string strSQL = $@"SELECT FC.CLIENTE Fornecedor,
				                   FC.NOME RazaoSocial,
				                   COALESCE(FC.FANTASIA, FC.NOME) Fantasia,
				                   FC.FISJUR Fisjur,
				                   case when FC.FISJUR = 'J'
				                          then Cast(FPJ.CGC AS VARCHAR(14))
				                          else Cast(FPF.CPF AS VARCHAR(11))
				                       end Documento
				                  FROM FAT_CLIENTE FC
				                  left join FAT_PESSOA_FISICA FPF on ( FPF.CLIENTE = FC.CLIENTE)
				                  left join FAT_PESSOA_JURIDICA FPJ on ( FPJ.CLIENTE = FC.CLIENTE)
				                 WHERE FC.CLIENTE = :cliente ";

            // The optional transaction lets a purchase-order flow read the supplier inside the
            // same transaction it is writing in.
            return DbContext.Obter<DTO.Models.Pecas.Cotacao.FornecedoresOrdemCompra>(strSQL, new { cliente }, transaction);
        }

        public static bool ObrigaNotaFiscalOrigem(int empresa, int revenda)
        {
            string strComando =
                $@"SELECT OBRIGAR_NFORIGEM FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            return Conexao.GetInstance().GetScalar<char?>(strComando, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public bool ObrigaMotivoProcedencia(int empresa, int revenda)
        {
            string strSQL = @"SELECT OBRIGAR_MOTIVO_PROVIDENCIA 
                                FROM PEC_PARAMETRO 
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda";

            // Read as char? so a null column falls back to 'N' and returns false.
            char? obrigar = DbContext.ObterScalar<char?>(strSQL, new { empresa, revenda });

            return obrigar.GetValueOrDefault('N') == 'S';
        }

        public PecParametroPrecoMarkupModel ObterParametrosPrecoMarkup(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            string strSQL = $@" Select  USA_PRECO_MARKUP UsaPrecoMarkupBD, 
                                            DEPTOS_USAM_PRECO_MARCKUP DepartamentosComPrecoMarkup
                                    From PEC_PARAMETRO
                                    Where EMPRESA = :Empresa 
                                        and REVENDA = :Revenda";

            return DbContext.Obter<PecParametroPrecoMarkupModel>(strSQL, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction);
        }

        public bool UtilizaPoliticaAbc(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            string strSQL = $@" Select  UTILIZA_POLT_DEPTO_ABC
                                    From PEC_PARAMETRO
                                    Where EMPRESA = :Empresa 
                                        and REVENDA = :Revenda";

            // Exact "S" comparison on the string result; null returns false.
            return DbContext.ObterScalar<string>(strSQL, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction) == "S";
        }

        public PecParametroEmissaoOrdemCompra RetornaParametrosOrdemCompra(int pEmpresa, int pRevenda)
        {
            // The CASE expressions map null to 'N' in SQL, so when the row exists neither field
            // reaches the model as null.
            string strSQL = @"SELECT
                                        CASE WHEN MOSTRAR_STATUS_DEMANDA IS NULL THEN 'N' ELSE MOSTRAR_STATUS_DEMANDA END AS MostrarStatusDemanda,
                                        CASE WHEN REPOSICAO_MARCA_GRUPO IS NULL THEN 'N' ELSE REPOSICAO_MARCA_GRUPO END AS ReposicaoMarcaGrupo
                                   FROM PEC_PARAMETRO
                                   WHERE EMPRESA = :empresa
                                         AND REVENDA = :revenda";

            return DbContext.Obter<PecParametroEmissaoOrdemCompra>(strSQL, new { empresa = pEmpresa, revenda = pRevenda });
        }

        public PecParametroPctPolitica ObterPoliticaPreco(int pEmpresa, int pRevenda, ref bool? pUtilizaPoliticaPreco, ref int? politicaUnica, int? pUsuario = null, IDbTransaction transaction = null)
        {
            // When no user is passed, the id comes from the request context through
            // Convert.ToInt32 before any query runs.
            pUsuario = pUsuario ?? Convert.ToInt32(ContextRequest.ContextUser());

            string strSQL = @" Select  PCT_POLITICA_1 PercentualPolitica1, 
                                            PCT_POLITICA_2 PercentualPolitica2, 
                                            PCT_POLITICA_3 PercentualPolitica3, 
                                            PCT_POLITICA_4 PercentualPolitica4, 
                                            PCT_POLITICA1_GAR PercentualPolitica1Gar, 
                                            PCT_POLITICA2_GAR PercentualPolitica2Gar, 
                                            PCT_POLITICA3_GAR PercentualPolitica3Gar,
                                            PCT_POLITICA4_GAR PercentualPolitica4Gar 
                                    From PEC_PARAMETRO 
                                    Where EMPRESA = :Empresa 
                                        and REVENDA = :Revenda";
            
            // May be null when there is no PEC_PARAMETRO row; the flag computed below then comes
            // out false.
            PecParametroPctPolitica pecPct = DbContext.Obter<PecParametroPctPolitica>(strSQL, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction);

            // politicaUnica is always overwritten with the user's single sales policy, whatever
            // the caller passed in. UsuariosModulo is built on this module's DbContext and given
            // the same transaction.
            politicaUnica = new UsuariosModulo(this.DbContext).ObterPoliticaVendaPC(pUsuario.Value, transaction);

            // In effect true when the row was found and any of the eight percentages, the four
            // PCT_POLITICA and the four _GAR columns, lies farther than 0.00001 from zero.
            // Example: PCT_POLITICA3_GAR = -2 gives true; all eight at 0 gives false. Values
            // inside that band count as zero.
            pUtilizaPoliticaPreco = pecPct != null &&
                                    (
                                         politicaUnica != null && (pecPct.PercentualPolitica1 > 0.00001
                                                                   || pecPct.PercentualPolitica2 > 0.00001
                                                                   || pecPct.PercentualPolitica3 > 0.00001
                                                                   || pecPct.PercentualPolitica4 > 0.00001)
                                      || pecPct.PercentualPolitica1 > 0.00001
                                      || pecPct.PercentualPolitica1 < -0.00001
                                      || pecPct.PercentualPolitica1Gar > 0.00001
                                      || pecPct.PercentualPolitica1Gar < -0.00001
                                      || pecPct.PercentualPolitica2 > 0.00001
                                      || pecPct.PercentualPolitica2 < -0.00001
                                      || pecPct.PercentualPolitica2Gar > 0.00001
                                      || pecPct.PercentualPolitica2Gar < -0.00001
                                      || pecPct.PercentualPolitica3 > 0.00001
                                      || pecPct.PercentualPolitica3 < -0.00001
                                      || pecPct.PercentualPolitica3Gar > 0.00001
                                      || pecPct.PercentualPolitica3Gar < -0.00001
                                      || pecPct.PercentualPolitica4 > 0.00001
                                      || pecPct.PercentualPolitica4 < -0.00001
                                      || pecPct.PercentualPolitica4Gar > 0.00001
                                      || pecPct.PercentualPolitica4Gar < -0.00001

                                    );

            // Returns the raw percentages; the two ref parameters carry the derived flag and the
            // user's policy back to the caller.
            return pecPct;
        }

        public static bool BloquearAtendimentoOutroUsuario(int empresa, int revenda)
        {
            string strComando =
                $@"SELECT BLOQ_ATEND_OUTRO_USUARIO_PEC FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";

            // Null becomes 'N', so blocking service by another user is on only when the column
            // holds 'S'.
            return
                Conexao.GetInstance().GetScalar<char?>(strComando, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        /// <summary> 
        /// Retorna se o PEC_PARAMETRO.BLOQUEAR_CLIENTE_CAD_APROVADO = 'S' 
        /// </summary>
        public static bool BloquearClienteCadAprovado(int empresa, int revenda)
        {
            string strComando =
                $@"SELECT BLOQUEAR_CLIENTE_CAD_APROVADO FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<char?>(strComando, typeof(char)).GetValueOrDefault('N') == 'S';
        }

        public bool BloquerItensInventariados(int pEmpresa, int pRevenda)
        {
            string strSQL = "SELECT BLOQ_ITENS_INVENTARIADOS FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            char bloqueador = DbContext.ObterScalar<char>(strSQL, new { Empresa = pEmpresa, Revenda = pRevenda });

            return bloqueador == 'S';
        }

        public bool ExibirVeiculos(int empresa, int revenda)
        {
            
           // Bound parameters with a char? read; null or any value other than 'S' gives false.
           return DbContext.ObterScalar<char?>("SELECT EXIBIR_VEICULOS FROM PEC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda ",new {empresa, revenda}).GetValueOrDefault('N') == 'S';
        }

        public decimal ObterDadosDesafioAcessoriosSelrozo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string strSQL = @"SELECT PERC_DESAFIO_ACESSORIOS_TOY
                             FROM PEC_PARAMETRO
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda";

            // A null percentage becomes 0 rather than null.
            decimal percDesafioAcessoriosToy = DbContext.ObterScalar<decimal?>(strSQL, new { empresa, revenda }, transaction).GetValueOrDefault(0.0m);

            return percDesafioAcessoriosToy;
        }

        public void AtualizaPrecoPublicoAtual(int empresa, int revenda, int tabela, IDbTransaction transaction = null)
        {
            // Any failure is rethrown as BeltaroException with the original message; the affected
            // row count is not examined, so when no row matches the keys nothing is raised.
            try
            {
                string strSQL = @"UPDATE PEC_PARAMETRO SET PRECO_PUBLICO_ATUAL = :tabela where REVENDA = :revenda and EMPRESA = :empresa";

                DbContext.Execute(strSQL, new { tabela, revenda, empresa }, transaction);
            }
            catch (Exception e)
            {

                throw new BeltaroException("Não foi possível atualizar os parâmetro de preço público da revenda. Verifique! ", e.Message);
            }

        }
        public RetornoParametro RetornaParametrosRentabilidade(int empresa, int revenda)
        {
            // Loads all profitability settings in one query, including the four columns
            // GetParametroRentabilidade picks between one at a time; no default and no
            // TIPO_RENTABILIDADE filter is applied here.
            string strSQL = @"SELECT TIPO_RENTABILIDADE TipoRentabilidade, 
                                                 CALCULO_RENTABILIDADE CalculoRentabilidade, 
                                                 CONSIDERAR_FRETE_EMIT_RENT ConsiderarFreteEmitRent,
                                                 CONSIDERAR_FRETE_DEST_RENT ConsiderarFreteDestRent,
                                                 PCT_RENTABILIDADE_GERAL PercentualRentabilidadeGeral,
                                                 PCT_RENTAB_GERAL_ATACADO PercentRentabilidadeGerAtacado,
                                                 RENTABILIDADE Rentabilidade,
                                                 RENTABILIDADE_ATACADO RentabilidadeAtacado
                                            FROM PEC_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.Obter<RetornoParametro>(strSQL, new { empresa, revenda });
        }

        public bool ConsisteSequenciaInventario(int empresa, int revenda, IDbTransaction transaction = null)
        {

            string sql = @"SELECT
	                                CONSISTIR_DIGIT_INVENTARIO
                                FROM
	                                PEC_PARAMETRO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda";

            return DbContext.ObterScalar<char>(sql, new { Empresa = empresa, Revenda = revenda }, transaction) == 'S';
        }


        public bool ControlaEstoqueBoutique(int empresa, int revenda, IDbTransaction transaction = null)
        {

            string sql = @"SELECT
	                                CONTROLA_ESTOQUE_BOUTIQUE
                                FROM
	                                PEC_PARAMETRO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda";

            // Nullable read with an 'N' default; RetornaControlaEstoqueBoutique returns the same
            // column without converting it.
            return DbContext.ObterScalar<char?>(sql, new { Empresa = empresa, Revenda = revenda }, transaction).GetValueOrDefault('N') == 'S';
        }
        #endregion

        #region Métodos Private

        /// <summary>
        /// Builds the column list for PEC_PARAMETRO ending in "FROM PEC_PARAMETRO ", so callers
        /// append their own WHERE. Each alias must match a PecParametroModel property for mapping,
        /// and AlteraRegistroPecParametro binds the same names in its UPDATE, so a column added
        /// here but not to the UPDATE is read and never saved.
        /// </summary>
        private static string GetSelectString(bool RetornarTodoSQL = true)
        {
            string sqlSelect = $@"SELECT 
                            EMPRESA Empresa,
						    REVENDA Revenda,";
            // With RetornarTodoSQL false only EMPRESA, REVENDA and the fixed block below are
            // selected. The optional block ends with a comma and the fixed block has none before
            // FROM, so both forms give one valid comma-separated list.
            if (RetornarTodoSQL)
            {
                // Some aliases differ from the column names, such as DIFERENCA_INFORMADO_CALCULADO
                // read as TratarDiferencaValorNF and DIAS_FAT_RECON as DiasFatRecon2; the UPDATE
                // uses the same aliases as parameter names.
                sqlSelect += @"VENDA_PERDIDA VendaPerdida,
						AGRUPAMENTO Agrupamento,
						TIPO_TRANSACAO TipoTransacao,
						VAL_PECA_1 ValPeca1,
						VAL_PECA_3 ValPeca3,
						FRACAO_0_1 Fracao01,
						FRACAO_1_2 Fracao12,
						CONTROLA_ROMANEIO ControlaRomaneio,
						OBS_ORCAMENTO ObsOrcamento,
						RENTABILIDADE Rentabilidade,
						RENTABILIDADE_ATACADO RentabilidadeAtacado,
						ICMS_CUSTO_REPOSICAO IcmsCustoReposicao,
						PEDE_CODTRIBUTACAO PedeCodtributacao,
						VALOR_MEIO_TURNO ValorMeioTurno,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						ORIGEM_TRAFEGO OrigemTrafego,
						FORMA_CONTATO FormaContato,
						PCT_POLITICA_1 PctPolitica1,
						PCT_POLITICA_2 PctPolitica2,
						PCT_POLITICA_3 PctPolitica3,
						PCT_POLITICA_4 PctPolitica4,
						HIFEN_CODIGO_BARRAS HifenCodigoBarras,
						PARA_BASE_ICMS_RETIDO ParaBaseIcmsRetido,
						CATEGORIA_PECAS_ST CategoriaPecasSt,
						CONTROLE_RECEBIMENTO_COMPRA ControleRecebimentoCompra,
						VLR_TOLERANCIA_COMPRA VlrToleranciaCompra,
						VALORIZACAO_PEDIDO ValorizacaoPedido,
						INFORMAR_MOTIVO_NFENTRADA InformarMotivoNfentrada,
						MOSTRAR_PERCENTUAL_DESCONTO MostrarPercentualDesconto,
						TIPO_VISUALIZACAO_DESCONTO TipoVisualizacaoDesconto,
						ZEROS_ESQUERDA ZerosEsquerda,
						TIPO_AVISO_RECEBIMENTO TipoAvisoRecebimento,
						COMPROMETE_ITEM_PENDENTE ComprometeItemPendente,
						VALIDA_FORNECEDOR_PEDIDO ValidaFornecedorPedido,
						DIAS_VALIDADE_ATENDIMENTO DiasValidadeAtendimento,
						BLOQUEAR_TELA_ATENDIMENTO BloquearTelaAtendimento,
						TRANSACOES_NAO_MOVIMENTA TransacoesNaoMovimenta,
						USA_POLITICA_PADRAO UsaPoliticaPadrao,
						CONSISTE_DESC_LOTE ConsisteDescLote,
						OBRIGAR_ANO_KIT ObrigarAnoKit,
						OBRIGAR_NFORIGEM ObrigarNforigem,
						CLIENTE_VENDA_PERDIDA ClienteVendaPerdida,
						DES_POLITICA_1 DesPolitica1,
						DES_POLITICA_2 DesPolitica2,
						DES_POLITICA_3 DesPolitica3,
						DES_POLITICA_4 DesPolitica4,
						BLOQUEAR_CLIENTE_SEM_CREDITO BloquearClienteSemCredito,
						CONSIDERAR_FRETE_DEST_RENT ConsiderarFreteDestRent,
						DESPESA_ENTRADA_PECAS_VEI DespesaEntradaPecasVei,
						REGISTRAR_VP_REMOVER_ITEM RegistrarVpRemoverItem,
						REGISTRAR_VENDA_PERDIDA_AUTO RegistrarVendaPerdidaAuto,
						MOTIVO_INDISPONIVEL MotivoIndisponivel,
						MOTIVO_PRECO_ELEVADO MotivoPrecoElevado,
						LOCACAO_ZONA_DEFAULT LocacaoZonaDefault,
						LOCACAO_RUA_DEFAULT LocacaoRuaDefault,
						LOCACAO_ESTANTE_DEFAULT LocacaoEstanteDefault,
						LOCACAO_PRATELEIRA_DEFAULT LocacaoPrateleiraDefault,
						LOCACAO_NUMERO_DEFAULT LocacaoNumeroDefault,
						MOSTRAR_OBJETIVO_VENDA MostrarObjetivoVenda,
						EXIBIR_VEICULOS ExibirVeiculos,
						REQUISITAR_MOTIVO RequisitarMotivo,
						CALCULO_RENTABILIDADE CalculoRentabilidade,
						MOSTRAR_STATUS_DEMANDA MostrarStatusDemanda,
						CONSISTIR_REVENDA_TRANSF ConsistirRevendaTransf,
						USA_PRECO_MARKUP UsaPrecoMarkup,
						DEPTOS_USAM_PRECO_MARCKUP DeptosUsamPrecoMarckup,
						COMPROMETIMENTO_AUTOMATICO ComprometimentoAutomatico,
						DIAS_VALIDADE_ORCAMENTO DiasValidadeOrcamento,
						OBRIGA_CNPJCPF ObrigaCnpjcpf,
						VERIFICA_CREDITO_ENCERRAMENTO VerificaCreditoEncerramento,
						INTERVALO_IMPRESSAO IntervaloImpressao,
						PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
						PRECO_GARANTIA PrecoGarantia,
						PRECO_ALTERNATIVO PrecoAlternativo,
						PRECO_A_VISTA PrecoAVista,
						PCT_POLITICA1_GAR PctPolitica1Gar,
						PCT_POLITICA2_GAR PctPolitica2Gar,
						PCT_POLITICA3_GAR PctPolitica3Gar,
						PCT_POLITICA4_GAR PctPolitica4Gar,
						TIPO_RENTABILIDADE TipoRentabilidade,
						PCT_RENTABILIDADE_GERAL PctRentabilidadeGeral,
						TRANSF_SOMENTE_IMPORTACAO TransfSomenteImportacao,
						BLOQ_ITENS_CANCELADOS_PEDIDO BloqItensCanceladosPedido,
						FATOR_REGIONALIZACAO FatorRegionalizacao,
						VISUALIZA_ORDCOMP_ITEMORDCOMP VisualizaOrdcompItemordcomp,
						INFORMAR_MOTIVO_PEDIDO InformarMotivoPedido,
						COD_ORC_ESPECIAL CodOrcEspecial,
						OBRIGAR_NCM ObrigarNcm,
						AUTORIZA_TODA_COND_PAGTO AutorizaTodaCondPagto,
						APROVAR_DESCONTO_VENDA_PRAZO AprovarDescontoVendaPrazo,
						CALCULA_IPI_VALORIZACAO CalculaIpiValorizacao,
						REMOVE_TODA_COND_PAGTO RemoveTodaCondPagto,
						TROCA_PONTOVIRGULA_BARRA TrocaPontovirgulaBarra,
						OBRIGA_IMP_NOTA_TRANS ObrigaImpNotaTrans,
						VERIFICAR_COMPRAS_PENDENTES VerificarComprasPendentes,
						CONTROLA_ESTOQUE_BOUTIQUE ControlaEstoqueBoutique,
						CONSIDERA_ICMS_ST_XML ConsideraIcmsStXml,
						IMPRIME_LOCACAO ImprimeLocacao,
						COND_PAGTO_ICMS_ST CondPagtoIcmsSt,
						DIAS_COND_PAGTO_ICMS_ST DiasCondPagtoIcmsSt,
						REPOSICAO_MARCA_GRUPO ReposicaoMarcaGrupo,
						TIPO_TRANSACAO_BOUTIQUE TipoTransacaoBoutique,
						BLOQUEAR_DTA_ENTRADA BloquearDtaEntrada,
						ACERTA_ESTOQUE_MES_ATUAL AcertaEstoqueMesAtual,
						BLOQ_ENT_S_ICMS_OU_ICMSRETIDO BloqEntSIcmsOuIcmsretido,
						BLOQ_SIMUL_DESCONTO_ACIMA BloqSimulDescontoAcima,
						DEPTO_NF_ENTRADA_TRANSF DeptoNfEntradaTransf,
						TIPO_TRANSACAO_ENTR_TRANSF TipoTransacaoEntrTransf,
						BLOQUEAR_NF_ENTRADA_TRANSF BloquearNfEntradaTransf,
						CONSIDERAR_FRETE_EMIT_RENT ConsiderarFreteEmitRent,
						GRAVAR_VAL_ADIC_AUT_CONDPAGTO GravarValAdicAutCondpagto,
						PCT_RENTAB_GERAL_ATACADO PctRentabGeralAtacado,
						USA_PRECO_MARKUP_ETKA UsaPrecoMarkupEtka,
						BLOQ_ITENS_CANCELADOS_VENDA BloqItensCanceladosVenda,
						OBRIGAR_MOTIVO_PROVIDENCIA ObrigarMotivoProvidencia,
						DATA_ENCERRAMENTO DataEncerramento,
						POLITICA_PRECO_ETKA PoliticaPrecoEtka,
						BLOQUEAR_CLIENTE_CAD_APROVADO BloquearClienteCadAprovado,
						BUSCA_PEDIDO_REVENDA_LOGADA BuscaPedidoRevendaLogada,
						OPCAO_ATUALIZA_NOTAS_NFENTRADA OpcaoAtualizaNotasNfentrada,
						VOLUME_CLIENTE_1_VEP VolumeCliente1Vep,
						VOLUME_CLIENTE_2_VEP VolumeCliente2Vep,
						VOLUME_CLIENTE_3_VEP VolumeCliente3Vep,
						ATUALIZA_FCI AtualizaFci,
						DEPARTAMENTO_ATACADO DepartamentoAtacado,
						DEPARTAMENTO_VAREJO DepartamentoVarejo,
						CALCULO_ESTOQUE_MAXIMO CalculoEstoqueMaximo,
						BLOQ_ATEND_OUTRO_USUARIO_PEC BloqAtendOutroUsuarioPec,
						MOTIVO_ENCERRA_ATENDIMENTO MotivoEncerraAtendimento,
						NRO_DIAS_PEDIDO NroDiasPedido,
						VALOR_PEDIDOS ValorPedidos,
						COD_OBS_ORDEM CodObsOrdem,
						CONSISTIR_DIGIT_INVENTARIO ConsistirDigitInventario,
						BLOQ_ATEND_VENCIDO_CLIENTE BloqAtendVencidoCliente,
						NAO_IMPRIMIR_DESC_NF_PROMO NaoImprimirDescNfPromo,
						NOTIFICACAO_SEM_PEDIDO NotificacaoSemPedido,
						USUARIO_NOTIFICACAO_SEM_PEDIDO UsuarioNotificacaoSemPedido,
						BLOQ_CLIENTE_TRANSF BloqClienteTransf,
						MOSTRA_DEMANDA_OUTRAS_FILIAIS MostraDemandaOutrasFiliais,
						TIPO_CONTATO_EPECAS TipoContatoEpecas,
						SUB_TIPO_CONTATO_EPECAS SubTipoContatoEpecas,
						FORMA_CONTATO_EPECAS FormaContatoEpecas,
						ORIGEM_TRAFEGO_EPECAS OrigemTrafegoEpecas,
						VENDEDOR_EPECAS VendedorEpecas,
						FONTEFORNEC_PAGTO_ICMS_ST FontefornecPagtoIcmsSt,
						ROMANEIO_SEPARACAO RomaneioSeparacao,
						PRAZO_DEVOLUCAO_PECAS PrazoDevolucaoPecas,
						CALC_CUSTO_FINANC CalcCustoFinanc,
						ATUALIZAR_CEST_PECASVEIC AtualizarCestPecasveic,
						SUBSTITUIR_ITENS_XML SubstituirItensXml,
						BLOQUEAR_DTA_DOCUMENTO BloquearDtaDocumento,
						BAIXAR_PEDIDO_TRANSFERENCIA BaixarPedidoTransferencia,
						CONSIDERAR_ICMS_RENT ConsiderarIcmsRent,
						TIPO_CONTATO_LINXIO TipoContatoLinxio,
						SUB_TIPO_CONTATO_LINXIO SubTipoContatoLinxio,
						FORMA_CONTATO_LINXIO FormaContatoLinxio,
						ORIGEM_TRAFEGO_LINXIO OrigemTrafegoLinxio,
						VENDEDOR_LINXIO VendedorLinxio,
						FREQMIN_VENDA_PERDIDA_TOY FreqminVendaPerdidaToy,
						CATEGORIA_FORNEC_MONTADORA_TOY CategoriaFornecMontadoraToy,
						CONDICAO_PGTO_LINXIO CondicaoPgtoLinxio,
						BLOQ_CONDICAO_PAGAMENTO_ICMSST BloqCondicaoPagamentoIcmsst,
						CONSIDERAR_PISCOFINS_XML ConsiderarPiscofinsXml,
						DIFERENCA_INFORMADO_CALCULADO TratarDiferencaValorNF,
						UTILIZA_POLT_DEPTO_ABC UtilizaPoltDeptoAbc,
						DIASFAT_RECON DiasfatRecon,
						DIASAVISO_RECON DiasavisoRecon,
						DIAS_FAT_RECON DiasFatRecon2,
						DIAS_ALERTA_RECON DiasAlertaRecon,
						TIPO_TRANSACAO_SIMULACAO TipoTransacaoSimulacao,
						PERC_TOLERANCIA_COMPRA PercToleranciaCompra,
						CONSIDERA_QTDES_BAIXADAS ConsideraQtdesBaixadas,
						PER_RENTCLASS_N PerRentclassN,
						PER_RENTCLASS_A PerRentclassA,
						PER_RENTCLASS_B PerRentclassB,
						PER_RENTCLASS_C PerRentclassC,
						PER_RENTCLASS_D1 PerRentclassD1,
						PER_RENTCLASS_D2 PerRentclassD2,
						PER_RENTCLASS_D3 PerRentclassD3,
						QTD_MESESTOQUEMAX_D1 QtdMesestoquemaxD1,
						QTD_MESESTOQUEMAX_D2 QtdMesestoquemaxD2,
						MOSTRAR_MESCLAR_ATENDIMENTO MostrarMesclarAtendimento,
						PAR_COMLINK ParComlink,
						NOVOCALC_RENTABILIDADE NovocalcRentabilidade,
						SOMAR_IPI_VALORVENDA SomarIpiValorvenda,
						SOMAR_ICMS SomarIcms,
						SOMAR_ICMS_PARTDESTREM SomarIcmsPartdestrem,
						SOMAR_ICMS_DIFAL_ICMSSUB SomarIcmsDifalIcmssub,
						SOMAR_PIS_COFINSOUT SomarPisCofinsout,
						PARAMETROS_PECAS_DMS ParametrosPecasDms,
						LIMITE_CREDITO_COND_PAG LimiteCreditoCondPag,
						VERIFICAR_DUP_VENCIDA_FINAL VerificarDupVencidaFinal,
						TIPO_TRANSACAO_ECOMMERCE TipoTransacaoEcommerce,
						NAO_IMPORTAR_XML_SEM_PEDIDO NaoImportarXmlSemPedido,
						UTILIZA_POLITICA_ORIGEM_PC_IT UtilizaPoliticaOrigemPcIt,
						PER_ORIGEM_NACIONAL_PC_IT PerOrigemNacionalPcIt,
						PER_ORIGEM_IMPORTADO_PC_IT PerOrigemImportadoPcIt,
						UTILIZA_PERDDESCCOND_GRPDEPTO UtilizaPerddesccondGrpdepto,
						PERC_DESAFIO_ACESSORIOS_TOY PercDesafioAcessoriosToy,
						BLOQ_ITENS_INVENTARIADOS BloqItensInventariados,
						INSERIR_ITENS_INTEGRA_ECOMM InserirItensIntegraEcomm,
						SCA_NUM_INICIAL ScaNumInicial,
						SCA_NUM_FINAL ScaNumFinal,
						USA_PRECONTABIL UsaPrecontabil,
						DEB_PRECONTABIL DebPrecontabil,
						CRE_PRECONTABIL CrePrecontabil,
						VALIDA_NCM_IMPORTA_XML ValidaNcmImportaXml,
						EXIBIR_NOVO_LAYOUT_ROM_SEP_PEC ExibirNovoLayoutRomSepPec,
						PECA_MAIS_DE_UMA_TRIBUTACAO PecaMaisDeUmaTributacao,
						OCULTAR_COD_PECAS_EXP_ITENS OcultarCodPecasExpItens,
						BLOQUEAR_ADD_QTDE_EXP_ITENS BloquearAddQtdeExpItens,
						SCA_TIPO_TRANSACAO_INVENTARIO ScaTipoTransacaoInventario,
						SCA_TIPO_TRANSACAO_RECOMPRA ScaTipoTransacaoRecompra,
                        CON_ICMS_RET_REC_ULT_AQUISICAO UsaICMSRetRecUltAquisicao,
                        CON_FRET_POR_FOR_ULT_AQUISICAO UsaFretForaUltAquisicao,
                        CON_TEL_CON_VAL_ULT_AQUISICAO UsaTelaConsultaValUltAquisicao,                        
                        GERAR_CONTATO_SEM_ESTOQUE GerarContatoSemEstoque,
                        CANCEL_NF_RET_PECAS_E_CONTATO CancelNFRetPecasEContato,";
            }
            // Always appended, so even the short form returns the fulfillment, GTIN and
            // simplified-entry settings.
            sqlSelect += @"UTILIZA_FULFILLMENT UtilizaFulfillment,
                        TIPO_CONTATO_FULFILL TipoContatoFulfill,
                        SUB_TIPO_CONTATO_FULFILL SubTipoContatoFulfill,
                        FORMA_CONTATO_FULFILL FormaContatoFulfill,
                        ORIGEM_TRAFEGO_FULFILL OrigemTrafegoFulfill,
                        VENDEDOR_FULFILL VendedorFulfill,
                        TIPO_TRANSACAO_REMFULFILL TipoTransacaoRemfulfill, 
                        TIPO_TRANSACAO_RETFULFILL TipoTransacaoRetfulfill,
                        TIPO_TRANSACAO_NFFULFILL TipoTransacaoNffulfill,    
                        TIPO_TRANSACAO_DEVFULFILL TipoTransacaoDevfulfill,
                        CODFISCAL_OPER_FILFULL CodFiscalOperFilfull,
                        TRIBUTA_FULFILL TributaFulfill,
                        CONDICAO_PGTO_FULFILL CondicaoPgtoFulfill,
                        CAT_COM_INSC_ESTADUAL_FULFILL  CatComInscEstadualFulfill,
                        CAT_SEM_INSC_ESTADUAL_FULFILL  CatSemInscEstadualFulfill,
                        EMAIL_CLIENTE_FULFILL  EmailClienteFulfill,
                        CONDICAO_PGTO_VENDA_FULFILL CondicaoPgtoVendaFulfill,
                        CONDICAO_PGTO_DEVOL_FULFILL CondicaoPgtoDevolFulfill,
                        NAO_ATU_GTIN_VIA_XML NaoAtualizaGTINViaXML,
                        SIMPL_ENT_NF_PEC_COND_PRAZO EntNfSimplCondPrazo,
                        SIMPL_ENT_NF_PEC_COND_AVISTA EntNfSimplCondAVista,
                        SIMPL_ENT_NF_PEC_CATEGORIA EntNfSimplCategoriaCli
				FROM PEC_PARAMETRO ";

            return sqlSelect;
        }

        public PecParametroModel ObterRegistroPecParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Wraps the two keys in a PecParametroBaseModel so both overloads share one query and
            // one mapping.
            return ObterRegistroPecParametro(new PecParametroBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda
            },
            transaction);
        }
        public PecParametroModel ObterRegistroPecParametro(PecParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Full column list from GetSelectString plus the key filter.
            string strComando = GetSelectString() + @" 
                        WHERE EMPRESA = :Empresa
					      AND REVENDA = :Revenda";
            // identificadorRegistro itself is the parameter object, so its Empresa and Revenda
            // properties bind :Empresa and :Revenda.
            return DbContext.Obter<PecParametroModel>(strComando, identificadorRegistro, transaction);
        }

        public string ObterObrigaImpNotaTrans(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns the raw value; unlike the flag readers it does not turn null into "N".
            string strSql = $@" SELECT OBRIGA_IMP_NOTA_TRANS
                           FROM PEC_PARAMETRO
                          WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda ";

            return DbContext.ObterScalar<string>(strSql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Order matters: load the stored row for the log, check dependent fields, clamp
        /// ValorMeioTurno, validate fulfillment, then run one UPDATE keyed by the identifier.
        /// Validation exceptions are thrown before the try block, so they reach the caller
        /// unwrapped, and the log is written only when a row changed.
        /// </summary>
        public string AlteraRegistroPecParametro(PecParametroModel registro, PecParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Local validator called just before the UPDATE; it does nothing unless
            // UtilizaFulfillment is exactly "S".
            void ValidaParametrosFulfillment(PecParametroModel parametros)
            {
                if (parametros.UtilizaFulfillment != "S")
                    return;

                // Fields are checked in this fixed order and the first missing one throws, so only
                // one error surfaces per save. Object fields fail only on null; the
                // transaction-type strings also fail on empty or whitespace. The status code is
                // InternalServerError except for the two category fields, which use
                // PreconditionFailed.
                ValidarParametroFulfill(parametros.TipoContatoFulfill, "[Erro FULFIL0013] Campo 'Tipo de Contato Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.SubTipoContatoFulfill, "[Erro FULFIL0014] Campo 'Sub Tipo de Contato Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.FormaContatoFulfill, "[Erro FULFIL0003] Campo 'Forma de Contato Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.OrigemTrafegoFulfill, "[Erro FULFIL0004] Campo 'Origem de Tráfego Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.VendedorFulfill, "[Erro FULFIL0005] Campo 'Vendedor Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.CodFiscalOperFilfull, "[Erro FULFIL0010] Campo 'Código Fiscal de Operação Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.TributaFulfill, "[Erro FULFIL0011] Campo 'Tributação Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.CondicaoPgtoFulfill, "[Erro FULFIL0012] Campo 'Condição de Pagamento Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfill(parametros.CatComInscEstadualFulfill, "[Erro FULFIL0025] Campo 'Categoria Cliente Com Isenção Estadual Fulfillment' é obrigatório.", System.Net.HttpStatusCode.PreconditionFailed);
                ValidarParametroFulfill(parametros.CatSemInscEstadualFulfill, "[Erro FULFIL0024] Campo 'Categoria Cliente Sem Isenção Estadual Fulfillment' é obrigatório.", System.Net.HttpStatusCode.PreconditionFailed);
                ValidarParametroFulfillString(parametros.TipoTransacaoRemfulfill, "[Erro FULFIL0006] Campo 'Tipo de Transação Rem Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfillString(parametros.TipoTransacaoRetfulfill, "[Erro FULFIL0007] Campo 'Tipo de Transação Ret Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfillString(parametros.TipoTransacaoNffulfill, "[Erro FULFIL0008] Campo 'Tipo de Transação NF Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);
                ValidarParametroFulfillString(parametros.TipoTransacaoDevfulfill, "[Erro FULFIL0009] Campo 'Tipo de Transação Dev Fulfillment' é obrigatório.", System.Net.HttpStatusCode.InternalServerError);

                // An empty or null e-mail is accepted; a non-empty one must pass
                // CNPUtils.ValidaEnderecoEmail or the save is refused with FULFIL0023.
                if (!string.IsNullOrEmpty(parametros.EmailClienteFulfill) && !CNPComponentes.CNPUtils.ValidaEnderecoEmail(parametros.EmailClienteFulfill))
                {
                    throw new BeltaroException("[Erro FULFIL0023] E-mail para Cadastro Cliente de Cliente Fulfillment não está em formato válido.");
                }
            }

            // Read before anything changes, using the identifier keys rather than the new
            // record's, so the log compares the stored row with the incoming one. This read takes
            // no transaction argument.
            PecParametroModel registroAnterior = DbContext.Obter<PecParametroModel>(GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda",
                new { identificadorRegistro.Empresa, identificadorRegistro.Revenda });

            // SET also writes EMPRESA and REVENDA while WHERE uses :OriginalEmpresa and
            // :OriginalRevenda, so the row is located by the identifier and its key columns take
            // the bound new values. Every :name here must exist on the PecParametroUpdateModel
            // built from both objects.
            string strComando = $@"UPDATE PEC_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						VENDA_PERDIDA = :VendaPerdida,
						AGRUPAMENTO = :Agrupamento,
						TIPO_TRANSACAO = :TipoTransacao,
						VAL_PECA_1 = :ValPeca1,
						VAL_PECA_3 = :ValPeca3,
						FRACAO_0_1 = :Fracao01,
						FRACAO_1_2 = :Fracao12,
						CONTROLA_ROMANEIO = :ControlaRomaneio,
						OBS_ORCAMENTO = :ObsOrcamento,
						RENTABILIDADE = :Rentabilidade,
						RENTABILIDADE_ATACADO = :RentabilidadeAtacado,
						ICMS_CUSTO_REPOSICAO = :IcmsCustoReposicao,
						PEDE_CODTRIBUTACAO = :PedeCodtributacao,
						VALOR_MEIO_TURNO = :ValorMeioTurno,
						TIPO_CONTATO = :TipoContato,
						SUB_TIPO_CONTATO = :SubTipoContato,
						ORIGEM_TRAFEGO = :OrigemTrafego,
						FORMA_CONTATO = :FormaContato,
						PCT_POLITICA_1 = :PctPolitica1,
						PCT_POLITICA_2 = :PctPolitica2,
						PCT_POLITICA_3 = :PctPolitica3,
						PCT_POLITICA_4 = :PctPolitica4,
						HIFEN_CODIGO_BARRAS = :HifenCodigoBarras,
						PARA_BASE_ICMS_RETIDO = :ParaBaseIcmsRetido,
						CATEGORIA_PECAS_ST = :CategoriaPecasSt,
						CONTROLE_RECEBIMENTO_COMPRA = :ControleRecebimentoCompra,
						VLR_TOLERANCIA_COMPRA = :VlrToleranciaCompra,
						VALORIZACAO_PEDIDO = :ValorizacaoPedido,
						INFORMAR_MOTIVO_NFENTRADA = :InformarMotivoNfentrada,
						MOSTRAR_PERCENTUAL_DESCONTO = :MostrarPercentualDesconto,
						TIPO_VISUALIZACAO_DESCONTO = :TipoVisualizacaoDesconto,
						ZEROS_ESQUERDA = :ZerosEsquerda,
						TIPO_AVISO_RECEBIMENTO = :TipoAvisoRecebimento,
						COMPROMETE_ITEM_PENDENTE = :ComprometeItemPendente,
						VALIDA_FORNECEDOR_PEDIDO = :ValidaFornecedorPedido,
						DIAS_VALIDADE_ATENDIMENTO = :DiasValidadeAtendimento,
						BLOQUEAR_TELA_ATENDIMENTO = :BloquearTelaAtendimento,
						TRANSACOES_NAO_MOVIMENTA = :TransacoesNaoMovimenta,
						USA_POLITICA_PADRAO = :UsaPoliticaPadrao,
						CONSISTE_DESC_LOTE = :ConsisteDescLote,
						OBRIGAR_ANO_KIT = :ObrigarAnoKit,
						OBRIGAR_NFORIGEM = :ObrigarNforigem,
						CLIENTE_VENDA_PERDIDA = :ClienteVendaPerdida,
						DES_POLITICA_1 = :DesPolitica1,
						DES_POLITICA_2 = :DesPolitica2,
						DES_POLITICA_3 = :DesPolitica3,
						DES_POLITICA_4 = :DesPolitica4,
						BLOQUEAR_CLIENTE_SEM_CREDITO = :BloquearClienteSemCredito,
						CONSIDERAR_FRETE_DEST_RENT = :ConsiderarFreteDestRent,
						DESPESA_ENTRADA_PECAS_VEI = :DespesaEntradaPecasVei,
						REGISTRAR_VP_REMOVER_ITEM = :RegistrarVpRemoverItem,
						REGISTRAR_VENDA_PERDIDA_AUTO = :RegistrarVendaPerdidaAuto,
						MOTIVO_INDISPONIVEL = :MotivoIndisponivel,
						MOTIVO_PRECO_ELEVADO = :MotivoPrecoElevado,
						LOCACAO_ZONA_DEFAULT = :LocacaoZonaDefault,
						LOCACAO_RUA_DEFAULT = :LocacaoRuaDefault,
						LOCACAO_ESTANTE_DEFAULT = :LocacaoEstanteDefault,
						LOCACAO_PRATELEIRA_DEFAULT = :LocacaoPrateleiraDefault,
						LOCACAO_NUMERO_DEFAULT = :LocacaoNumeroDefault,
						MOSTRAR_OBJETIVO_VENDA = :MostrarObjetivoVenda,
						EXIBIR_VEICULOS = :ExibirVeiculos,
						REQUISITAR_MOTIVO = :RequisitarMotivo,
						CALCULO_RENTABILIDADE = :CalculoRentabilidade,
						MOSTRAR_STATUS_DEMANDA = :MostrarStatusDemanda,
						CONSISTIR_REVENDA_TRANSF = :ConsistirRevendaTransf,
						USA_PRECO_MARKUP = :UsaPrecoMarkup,
						DEPTOS_USAM_PRECO_MARCKUP = :DeptosUsamPrecoMarckup,
						COMPROMETIMENTO_AUTOMATICO = :ComprometimentoAutomatico,
						DIAS_VALIDADE_ORCAMENTO = :DiasValidadeOrcamento,
						OBRIGA_CNPJCPF = :ObrigaCnpjcpf,
						VERIFICA_CREDITO_ENCERRAMENTO = :VerificaCreditoEncerramento,
						INTERVALO_IMPRESSAO = :IntervaloImpressao,
						PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual,
						PRECO_GARANTIA = :PrecoGarantia,
						PRECO_ALTERNATIVO = :PrecoAlternativo,
						PRECO_A_VISTA = :PrecoAVista,
						PCT_POLITICA1_GAR = :PctPolitica1Gar,
						PCT_POLITICA2_GAR = :PctPolitica2Gar,
						PCT_POLITICA3_GAR = :PctPolitica3Gar,
						PCT_POLITICA4_GAR = :PctPolitica4Gar,
						TIPO_RENTABILIDADE = :TipoRentabilidade,
						PCT_RENTABILIDADE_GERAL = :PctRentabilidadeGeral,
						TRANSF_SOMENTE_IMPORTACAO = :TransfSomenteImportacao,
						BLOQ_ITENS_CANCELADOS_PEDIDO = :BloqItensCanceladosPedido,
						FATOR_REGIONALIZACAO = :FatorRegionalizacao,
						VISUALIZA_ORDCOMP_ITEMORDCOMP = :VisualizaOrdcompItemordcomp,
						INFORMAR_MOTIVO_PEDIDO = :InformarMotivoPedido,
						COD_ORC_ESPECIAL = :CodOrcEspecial,
						OBRIGAR_NCM = :ObrigarNcm,
						AUTORIZA_TODA_COND_PAGTO = :AutorizaTodaCondPagto,
						APROVAR_DESCONTO_VENDA_PRAZO = :AprovarDescontoVendaPrazo,
						CALCULA_IPI_VALORIZACAO = :CalculaIpiValorizacao,
						REMOVE_TODA_COND_PAGTO = :RemoveTodaCondPagto,
						TROCA_PONTOVIRGULA_BARRA = :TrocaPontovirgulaBarra,
						OBRIGA_IMP_NOTA_TRANS = :ObrigaImpNotaTrans,
						VERIFICAR_COMPRAS_PENDENTES = :VerificarComprasPendentes,
						CONTROLA_ESTOQUE_BOUTIQUE = :ControlaEstoqueBoutique,
						CONSIDERA_ICMS_ST_XML = :ConsideraIcmsStXml,
						IMPRIME_LOCACAO = :ImprimeLocacao,
						COND_PAGTO_ICMS_ST = :CondPagtoIcmsSt,
						DIAS_COND_PAGTO_ICMS_ST = :DiasCondPagtoIcmsSt,
						REPOSICAO_MARCA_GRUPO = :ReposicaoMarcaGrupo,
						TIPO_TRANSACAO_BOUTIQUE = :TipoTransacaoBoutique,
						BLOQUEAR_DTA_ENTRADA = :BloquearDtaEntrada,
						ACERTA_ESTOQUE_MES_ATUAL = :AcertaEstoqueMesAtual,
						BLOQ_ENT_S_ICMS_OU_ICMSRETIDO = :BloqEntSIcmsOuIcmsretido,
                        DIFERENCA_INFORMADO_CALCULADO = :TratarDiferencaValorNF,
						BLOQ_SIMUL_DESCONTO_ACIMA = :BloqSimulDescontoAcima,
						DEPTO_NF_ENTRADA_TRANSF = :DeptoNfEntradaTransf,
						TIPO_TRANSACAO_ENTR_TRANSF = :TipoTransacaoEntrTransf,
						BLOQUEAR_NF_ENTRADA_TRANSF = :BloquearNfEntradaTransf,
						CONSIDERAR_FRETE_EMIT_RENT = :ConsiderarFreteEmitRent,
						GRAVAR_VAL_ADIC_AUT_CONDPAGTO = :GravarValAdicAutCondpagto,
						PCT_RENTAB_GERAL_ATACADO = :PctRentabGeralAtacado,
						USA_PRECO_MARKUP_ETKA = :UsaPrecoMarkupEtka,
						BLOQ_ITENS_CANCELADOS_VENDA = :BloqItensCanceladosVenda,
						OBRIGAR_MOTIVO_PROVIDENCIA = :ObrigarMotivoProvidencia,
						DATA_ENCERRAMENTO = :DataEncerramento,
						POLITICA_PRECO_ETKA = :PoliticaPrecoEtka,
						BLOQUEAR_CLIENTE_CAD_APROVADO = :BloquearClienteCadAprovado,
						BUSCA_PEDIDO_REVENDA_LOGADA = :BuscaPedidoRevendaLogada,
						OPCAO_ATUALIZA_NOTAS_NFENTRADA = :OpcaoAtualizaNotasNfentrada,
						VOLUME_CLIENTE_1_VEP = :VolumeCliente1Vep,
						VOLUME_CLIENTE_2_VEP = :VolumeCliente2Vep,
						VOLUME_CLIENTE_3_VEP = :VolumeCliente3Vep,
						ATUALIZA_FCI = :AtualizaFci,
						DEPARTAMENTO_ATACADO = :DepartamentoAtacado,
						DEPARTAMENTO_VAREJO = :DepartamentoVarejo,
						CALCULO_ESTOQUE_MAXIMO = :CalculoEstoqueMaximo,
						BLOQ_ATEND_OUTRO_USUARIO_PEC = :BloqAtendOutroUsuarioPec,
						MOTIVO_ENCERRA_ATENDIMENTO = :MotivoEncerraAtendimento,
						NRO_DIAS_PEDIDO = :NroDiasPedido,
						VALOR_PEDIDOS = :ValorPedidos,
						COD_OBS_ORDEM = :CodObsOrdem,
						CONSISTIR_DIGIT_INVENTARIO = :ConsistirDigitInventario,
						BLOQ_ATEND_VENCIDO_CLIENTE = :BloqAtendVencidoCliente,
						NAO_IMPRIMIR_DESC_NF_PROMO = :NaoImprimirDescNfPromo,
						NOTIFICACAO_SEM_PEDIDO = :NotificacaoSemPedido,
						USUARIO_NOTIFICACAO_SEM_PEDIDO = :UsuarioNotificacaoSemPedido,
						BLOQ_CLIENTE_TRANSF = :BloqClienteTransf,
						MOSTRA_DEMANDA_OUTRAS_FILIAIS = :MostraDemandaOutrasFiliais,
						TIPO_CONTATO_EPECAS = :TipoContatoEpecas,
						SUB_TIPO_CONTATO_EPECAS = :SubTipoContatoEpecas,
						FORMA_CONTATO_EPECAS = :FormaContatoEpecas,
						ORIGEM_TRAFEGO_EPECAS = :OrigemTrafegoEpecas,
						VENDEDOR_EPECAS = :VendedorEpecas,
						FONTEFORNEC_PAGTO_ICMS_ST = :FontefornecPagtoIcmsSt,
						ROMANEIO_SEPARACAO = :RomaneioSeparacao,
						PRAZO_DEVOLUCAO_PECAS = :PrazoDevolucaoPecas,
						CALC_CUSTO_FINANC = :CalcCustoFinanc,
						ATUALIZAR_CEST_PECASVEIC = :AtualizarCestPecasveic,
						SUBSTITUIR_ITENS_XML = :SubstituirItensXml,
						BLOQUEAR_DTA_DOCUMENTO = :BloquearDtaDocumento,
						BAIXAR_PEDIDO_TRANSFERENCIA = :BaixarPedidoTransferencia,
						CONSIDERAR_ICMS_RENT = :ConsiderarIcmsRent,
						TIPO_CONTATO_LINXIO = :TipoContatoLinxio,
						SUB_TIPO_CONTATO_LINXIO = :SubTipoContatoLinxio,
						FORMA_CONTATO_LINXIO = :FormaContatoLinxio,
						ORIGEM_TRAFEGO_LINXIO = :OrigemTrafegoLinxio,
						VENDEDOR_LINXIO = :VendedorLinxio,
						FREQMIN_VENDA_PERDIDA_TOY = :FreqminVendaPerdidaToy,
						CATEGORIA_FORNEC_MONTADORA_TOY = :CategoriaFornecMontadoraToy,
						CONDICAO_PGTO_LINXIO = :CondicaoPgtoLinxio,
						BLOQ_CONDICAO_PAGAMENTO_ICMSST = :BloqCondicaoPagamentoIcmsst,
						CONSIDERAR_PISCOFINS_XML = :ConsiderarPiscofinsXml,
						UTILIZA_POLT_DEPTO_ABC = :UtilizaPoltDeptoAbc,
						DIASFAT_RECON = :DiasfatRecon,
						DIASAVISO_RECON = :DiasavisoRecon,
						DIAS_FAT_RECON = :DiasFatRecon2,
						DIAS_ALERTA_RECON = :DiasAlertaRecon,
						TIPO_TRANSACAO_SIMULACAO = :TipoTransacaoSimulacao,
						PERC_TOLERANCIA_COMPRA = :PercToleranciaCompra,
						CONSIDERA_QTDES_BAIXADAS = :ConsideraQtdesBaixadas,
						PER_RENTCLASS_N = :PerRentclassN,
						PER_RENTCLASS_A = :PerRentclassA,
						PER_RENTCLASS_B = :PerRentclassB,
						PER_RENTCLASS_C = :PerRentclassC,
						PER_RENTCLASS_D1 = :PerRentclassD1,
						PER_RENTCLASS_D2 = :PerRentclassD2,
						PER_RENTCLASS_D3 = :PerRentclassD3,
						QTD_MESESTOQUEMAX_D1 = :QtdMesestoquemaxD1,
						QTD_MESESTOQUEMAX_D2 = :QtdMesestoquemaxD2,
						MOSTRAR_MESCLAR_ATENDIMENTO = :MostrarMesclarAtendimento,
						PAR_COMLINK = :ParComlink,
						NOVOCALC_RENTABILIDADE = :NovocalcRentabilidade,
						SOMAR_IPI_VALORVENDA = :SomarIpiValorvenda,
						SOMAR_ICMS = :SomarIcms,
						SOMAR_ICMS_PARTDESTREM = :SomarIcmsPartdestrem,
						SOMAR_ICMS_DIFAL_ICMSSUB = :SomarIcmsDifalIcmssub,
						SOMAR_PIS_COFINSOUT = :SomarPisCofinsout,
						PARAMETROS_PECAS_DMS = :ParametrosPecasDms,
						LIMITE_CREDITO_COND_PAG = :LimiteCreditoCondPag,
						VERIFICAR_DUP_VENCIDA_FINAL = :VerificarDupVencidaFinal,
						TIPO_TRANSACAO_ECOMMERCE = :TipoTransacaoEcommerce,
						NAO_IMPORTAR_XML_SEM_PEDIDO = :NaoImportarXmlSemPedido,
						UTILIZA_POLITICA_ORIGEM_PC_IT = :UtilizaPoliticaOrigemPcIt,
						PER_ORIGEM_NACIONAL_PC_IT = :PerOrigemNacionalPcIt,
						PER_ORIGEM_IMPORTADO_PC_IT = :PerOrigemImportadoPcIt,
						UTILIZA_PERDDESCCOND_GRPDEPTO = :UtilizaPerddesccondGrpdepto,
						PERC_DESAFIO_ACESSORIOS_TOY = :PercDesafioAcessoriosToy,
						BLOQ_ITENS_INVENTARIADOS = :BloqItensInventariados,
						INSERIR_ITENS_INTEGRA_ECOMM = :InserirItensIntegraEcomm,
						SCA_NUM_INICIAL = :ScaNumInicial,
						SCA_NUM_FINAL = :ScaNumFinal,
						USA_PRECONTABIL = :UsaPrecontabil,
						DEB_PRECONTABIL = :DebPrecontabil,
						CRE_PRECONTABIL = :CrePrecontabil,
						VALIDA_NCM_IMPORTA_XML = :ValidaNcmImportaXml,
						EXIBIR_NOVO_LAYOUT_ROM_SEP_PEC = :ExibirNovoLayoutRomSepPec,
						PECA_MAIS_DE_UMA_TRIBUTACAO = :PecaMaisDeUmaTributacao,
						OCULTAR_COD_PECAS_EXP_ITENS = :OcultarCodPecasExpItens,
						BLOQUEAR_ADD_QTDE_EXP_ITENS = :BloquearAddQtdeExpItens,
						SCA_TIPO_TRANSACAO_INVENTARIO = :ScaTipoTransacaoInventario,
						SCA_TIPO_TRANSACAO_RECOMPRA = :ScaTipoTransacaoRecompra,
                        CON_ICMS_RET_REC_ULT_AQUISICAO = :UsaICMSRetRecUltAquisicao,
                        CON_FRET_POR_FOR_ULT_AQUISICAO = :UsaFretForaUltAquisicao,
                        CON_TEL_CON_VAL_ULT_AQUISICAO  = :UsaTelaConsultaValUltAquisicao,
                        GERAR_CONTATO_SEM_ESTOQUE = :GerarContatoSemEstoque,					                       
                        CANCEL_NF_RET_PECAS_E_CONTATO = :CancelNFRetPecasEContato,
                        UTILIZA_FULFILLMENT  = :UtilizaFulfillment,
                        TIPO_CONTATO_FULFILL  = :TipoContatoFulfill,
                        SUB_TIPO_CONTATO_FULFILL  = :SubTipoContatoFulfill,
                        FORMA_CONTATO_FULFILL  = :FormaContatoFulfill,
                        ORIGEM_TRAFEGO_FULFILL  = :OrigemTrafegoFulfill,
                        VENDEDOR_FULFILL  = :VendedorFulfill,
                        TIPO_TRANSACAO_REMFULFILL  = :TipoTransacaoRemfulfill,
                        TIPO_TRANSACAO_RETFULFILL  = :TipoTransacaoRetfulfill,
                        TIPO_TRANSACAO_NFFULFILL  = :TipoTransacaoNffulfill,
                        TIPO_TRANSACAO_DEVFULFILL  = :TipoTransacaoDevfulfill,
                        CODFISCAL_OPER_FILFULL  = :CodFiscalOperFilfull,
                        TRIBUTA_FULFILL  = :TributaFulfill,
                        CONDICAO_PGTO_FULFILL  = :CondicaoPgtoFulfill,
                        CAT_COM_INSC_ESTADUAL_FULFILL  = :CatComInscEstadualFulfill,
                        CAT_SEM_INSC_ESTADUAL_FULFILL  = :CatSemInscEstadualFulfill,
                        EMAIL_CLIENTE_FULFILL  = :EmailClienteFulfill,
                        CONDICAO_PGTO_VENDA_FULFILL = :CondicaoPgtoVendaFulfill,
                        CONDICAO_PGTO_DEVOL_FULFILL = :CondicaoPgtoDevolFulfill,
                        NAO_ATU_GTIN_VIA_XML = :NaoAtualizaGTINViaXML,
                        SIMPL_ENT_NF_PEC_COND_PRAZO = :EntNfSimplCondPrazo,
                        SIMPL_ENT_NF_PEC_COND_AVISTA = :EntNfSimplCondAVista,
                        SIMPL_ENT_NF_PEC_CATEGORIA = :EntNfSimplCategoriaCli
                    WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";
            // With notification of receipts without an order switched on ('S'), a user to notify
            // is required.
            if (registro.NotificacaoSemPedido == 'S')
                if (registro.UsuarioNotificacaoSemPedido == null)
                {
                    throw new BeltaroException("É necessário informar o Usuário para notificação de recebimento de peças sem pedido.");
                }

            // Automatic lost-sale registration needs both motive codes; either one null throws.
            if (registro.RegistrarVendaPerdidaAuto == 'S')
                if ((registro.MotivoIndisponivel == null) || (registro.MotivoPrecoElevado == null))
                {
                    throw new BeltaroException("Informe os motivos para registro automático da venda perdida.");
                }

            // With purchase receipt control on, the tolerance may be a value or a percentage but
            // not both at once; leaving both empty passes this check.
            if (registro.ControleRecebimentoCompra == 'S')
                if ((registro.VlrToleranciaCompra != null) && (registro.PercToleranciaCompra != null))
                {
                    throw new BeltaroException(" Limite de tolerância para diferença deve ser: Em valor ou Percentual.");
                }

            // Throws when TipoRentabilidade is 'C' and the ABC fields are incomplete or out of
            // range; any other type skips the check.
            PermiteGravarCamposRentabilidadeClassificacaoABC(registro.TipoRentabilidade, registro.PerRentclassN, registro.PerRentclassA,
                registro.PerRentclassB, registro.PerRentclassC, registro.PerRentclassD1,
                registro.PerRentclassD2, registro.PerRentclassD3,
                registro.QtdMesestoquemaxD1, registro.QtdMesestoquemaxD2);
            // ValorMeioTurno is clamped into 0..1 rather than rejected: -0.5 is saved as 0 and 1.5
            // as 1, with no message to the user.
            if (registro.ValorMeioTurno < 0)
            {
                registro.ValorMeioTurno = 0;
            }

            if (registro.ValorMeioTurno > 1)
            {
                registro.ValorMeioTurno = 1;
            }
            // Runs after the clamp and before the database is touched, so a failed fulfillment
            // check writes nothing.
            ValidaParametrosFulfillment(registro);
            try
            {
                // Execute returns the affected row count; 0 means no row matched the original
                // keys, and the method then returns the "Nenhum registro" message without writing
                // a log.
                if (DbContext.Execute(strComando, new PecParametroUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // Gera log de alteração
                    _funcoesGerais.GravaLogAlteracao(identificadorRegistro.Empresa, identificadorRegistro.Revenda, "A", "PEC_PARAMETRO", $"{registro.Empresa}-{registro.Revenda}", registroAnterior, registro);
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any exception inside the try, including one from GravaLogAlteracao after a
                // successful UPDATE, is reported as an update error with the full exception text
                // appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
            }
        }

        /// <summary>
        /// Null check for the non-string fulfillment fields; the HTTP status is passed to
        /// BeltaroException as its int value.
        /// </summary>
        private static void ValidarParametroFulfill(object parametro, string mensagem, System.Net.HttpStatusCode codigoErro)
        {
            if (parametro is null)
                throw new BeltaroException(mensagem, null, (int)codigoErro);
        }
        /// <summary>
        /// Unlike ValidarParametroFulfill, empty and whitespace-only strings fail here as well as
        /// null.
        /// </summary>
        private static void ValidarParametroFulfillString(string parametro, string mensagem, System.Net.HttpStatusCode codigoErro)
        {
            if (string.IsNullOrWhiteSpace(parametro))
                throw new BeltaroException(mensagem, null, (int)codigoErro);
        }

        /// <summary>
        /// Accepts only names starting with a letter or underscore followed by letters, digits or
        /// underscores: DIAS_FAT_RECON passes, while "DIAS FAT", "1CAMPO" or null throw.
        /// ObterParametro and RetornaDiasRecon call it before concatenating the name into their
        /// SQL.
        /// </summary>
        private static void ValidarNomeCampo(string campo)
        {
            if (campo == null || !Regex.IsMatch(campo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new BeltaroException("Campo de parâmetro inválido.");
        }

        /// <summary>
        /// Enforced only for TipoRentabilidade 'C': all seven class percentages must be present, D1
        /// months above 0, D2 months above 2 and D2 - D1 above 2. Example: D1 = 1, D2 = 4 passes
        /// with a difference of 3; D1 = 2, D2 = 4 throws. The empty branch is the passing case.
        /// </summary>
        public void PermiteGravarCamposRentabilidadeClassificacaoABC(char? TipoRentabilidade, double? PerRentclassN, double? PerRentclassA, double? PerRentclassB, double? PerRentclassC, double? PerRentclassD1, double? PerRentclassD2, double? PerRentclassD3, int? QtdMesestoquemaxD1, int? QtdMesestoquemaxD2)
        {
            if (TipoRentabilidade == 'C')
            {
                if ((PerRentclassN != null) && (PerRentclassA != null) && (PerRentclassB != null) && (PerRentclassC != null) && (PerRentclassD1 != null) && (PerRentclassD2 != null) && (PerRentclassD3 != null)
                    && (QtdMesestoquemaxD1 != null) && (QtdMesestoquemaxD1 > 0) && (QtdMesestoquemaxD2 != null) && (QtdMesestoquemaxD2 > 2)
                    && (QtdMesestoquemaxD2 - QtdMesestoquemaxD1 > 2))
                {
                }
                else
                {
                    throw new BeltaroException(" Informe todos os campos de Rentabilidade pela Classificacão ABC na aba [Rentabilidade]!");
                }

            }
        }

        /// <summary>
        /// Each band starts one month past its limit: D1 = 3, D2 = 5 gives Faixa1 4 and Faixa2 6.
        /// If either value is zero or negative, the result keeps its defaults without error; with
        /// both positive and D2 - D1 of 1 or less, such as 3 and 4, it throws.
        /// </summary>
        private FaixasRentabilidadeResult AtualizaLabelsRentabilidadeClassificacaoABC(int QtdMesestoquemaxD1, int QtdMesestoquemaxD2)
        {
            FaixasRentabilidadeResult result = new FaixasRentabilidadeResult();
            if ((QtdMesestoquemaxD1 > 0) && (QtdMesestoquemaxD2 > 0))
            {
                if (QtdMesestoquemaxD2 - QtdMesestoquemaxD1 > 1)
                {
                    result.Faixa1 = QtdMesestoquemaxD1 + 1;
                    result.Faixa2 = QtdMesestoquemaxD2 + 1;
                }
                else
                {
                    throw new BeltaroException(" Número de meses para Faixa 2 da Classificação D deve ser 2 meses maior que o mês da Faixa 1!");
                }
            }
            return result;
        }

        public FaixasRentabilidadeResult ObterInputRentabilidadeFaixa1(int QtdMesestoquemaxD1, int QtdMesestoquemaxD2)
        {
            // Checked here because the shared helper returns defaults silently for a non-positive
            // D1.
            if (QtdMesestoquemaxD1 <= 0)
            {
                throw new BeltaroException("Número de meses para Faixa 1 da Classificação D deve ser maior que zero!");
            }
            return AtualizaLabelsRentabilidadeClassificacaoABC(QtdMesestoquemaxD1, QtdMesestoquemaxD2);
        }

        public FaixasRentabilidadeResult ObterInputRentabilidadeFaixa2(int QtdMesestoquemaxD1,int QtdMesestoquemaxD2)
        {
            // Same guard for D2; with D2 positive and D1 not positive the helper still returns
            // defaults without error.
            if (QtdMesestoquemaxD2 <= 0)
            {
                throw new BeltaroException("Número de meses para Faixa 2 da Classificação D deve ser maior que zero!");
            }
            return AtualizaLabelsRentabilidadeClassificacaoABC(QtdMesestoquemaxD1, QtdMesestoquemaxD2);
        }

        public InputsInvisiveisPecasParametrosResult ObterInputsInvisiveisPecasParametros(int Empresa, int Revenda)
        {
            // Brand of the dealership, compared by each VerificaMarca call below against a fixed
            // code.
            string marca = Geral.Modulos.GerMarcaModulo.ObterMarca(Empresa,Revenda);
            
            // License check for the "LDB" product on the company; it alone decides whether the
            // Boutique tab is shown.
            bool bCoreBoutique = ChaveMelveLinModulo.ProdutoLiberado(Empresa, "LDB", false);

            // One brand check drives both the VW form and the ETKA price-policy dropdown, so they
            // always appear together.
            bool bVW = CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW");            

            return new InputsInvisiveisPecasParametrosResult
            {
                AbaSelrozo = CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO"),
                AbaScania = CNPComponentes.CNPMarcas.VerificaMarca(marca, "SCA"),

                FormularioVW = bVW,
                DropDownPoliticaEtka = bVW,

                AbaBoutique = bCoreBoutique,
                FormularioCummins = CNPComponentes.CNPMarcas.VerificaMarca(marca, "CUMI")
            };
        }

        public char? RetornaControlaEstoqueBoutique(int empresa, int revenda)
        {
            string strSQL = @"select CONTROLA_ESTOQUE_BOUTIQUE 
                        from PEC_PARAMETRO 
                       where EMPRESA = :empresa
                         and REVENDA = :revenda ";

            // Returns the raw nullable value; ControlaEstoqueBoutique converts the same column to
            // a bool with an 'N' default.
            return DbContext.ExecuteScalar<char?>(strSQL, new { empresa, revenda });
        }

        /// <summary>
        /// Generic flag reader: the column name is validated and concatenated into the SELECT while
        /// the keys stay bound parameters; null reads as 'N', so only 'S' returns true.
        /// </summary>
        public bool ObterParametro(int empresa, int revenda, string field)
        {
            ValidarNomeCampo(field);

            string sql = @"   SELECT
	                                    " + field + @"
                                    FROM
	                                    PEC_PARAMETRO
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda";

            return DbContext.ObterScalar<char?>(sql, new { Empresa = empresa, Revenda = revenda }).GetValueOrDefault('N') == 'S';
        }
        /// <summary>
        /// Busca lista fixa da ETKA.
        /// </summary>
        public List<ListaFixaPolitaPrecoEtkaResult> RetornaListaFixaPolitaPrecoEtka()
        {
            // Fixed list of codes 0 to 4 built in code, with no database access.
            return new List<ListaFixaPolitaPrecoEtkaResult>
            {
                    new ListaFixaPolitaPrecoEtkaResult() { CodigoPrecoEtka = 0 },
                    new ListaFixaPolitaPrecoEtkaResult() { CodigoPrecoEtka = 1 },
                    new ListaFixaPolitaPrecoEtkaResult() { CodigoPrecoEtka = 2 },
                    new ListaFixaPolitaPrecoEtkaResult() { CodigoPrecoEtka = 3 },
                    new ListaFixaPolitaPrecoEtkaResult() { CodigoPrecoEtka = 4 }
            };
        }

        public bool UsarPoliticaPreco(int empresa, int revenda, int usuario)
        {
            bool? bUsaPolitica = false;
            int? Politica = 0;

            // The initial false and 0 are overwritten through the ref parameters;
            // ObterPoliticaPreco always assigns a bool to the flag, so .Value below has a value.
            ObterPoliticaPreco(empresa, revenda, ref bUsaPolitica, ref Politica, usuario);

            return bUsaPolitica.Value;
        }

        public BuscaParametrosHifenResponseModel BuscaParametrosHifen(BuscaParametrosHifenRequestModel filtro, IDbTransaction transaction = null)
        {
			string strComando = @"SELECT HIFEN_CODIGO_BARRAS HifenCodigoBarras
                                            	,OBRIGAR_NCM ObrigarNcm
	                                            ,TROCA_PONTOVIRGULA_BARRA TrocaPontoVirgulaBarra
                                            FROM PEC_PARAMETRO 
                                            WHERE EMPRESA = :Empresa 
                                            and REVENDA = :Revenda";
			// filtro is bound directly as the parameter object, so it must expose Empresa and
			// Revenda.
			BuscaParametrosHifenResponseModel objRetorno = DbContext.Obter<BuscaParametrosHifenResponseModel>(strComando, filtro, transaction);

            // A missing row throws "Nenhum registro encontrado" instead of returning null.
            if (objRetorno is not null)
                return objRetorno;

			throw new BeltaroException("Nenhum registro encontrado");
        }

        public ObterParametrosUtilizaIndustrializacaoResponseModel ObterParametrosUtilizaIndustrializacao(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
	        // Reads OFI_PARAMETRO, not PEC_PARAMETRO; a null UTILIZA_INDUSTRIALIZACAO comes back
	        // as 'N' from the CASE.
	        string strSql = @"SELECT CASE 
		                                    WHEN UTILIZA_INDUSTRIALIZACAO  IS NULL
			                                    THEN 'N'
		                                    ELSE UTILIZA_INDUSTRIALIZACAO
		                                    END UtilizaIndustrializacao
                                    FROM OFI_PARAMETRO
                                    WHERE EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda";
	        return DbContext.Obter<ObterParametrosUtilizaIndustrializacaoResponseModel>(strSql, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction);
        }

        public string GetParametroInserirItensIntegraEcomm(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string strComando =
                @"SELECT INSERIR_ITENS_INTEGRA_ECOMM 
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = :Empresa
                    AND REVENDA = :Revenda";

            // Returns the raw string; no 'N' default is applied.
            return DbContext.ExecuteScalar<string>(strComando, new { Empresa, Revenda }, transaction);
        }

        public PecParametroDescricaoPoliticaModel ObterDescricaoPoliticaPreco(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string strSQL = @"SELECT DES_POLITICA_1 DesPolitica1,
						        DES_POLITICA_2 DesPolitica2,
						        DES_POLITICA_3 DesPolitica3,
						        DES_POLITICA_4 DesPolitica4
                           FROM PEC_PARAMETRO
                          WHERE EMPRESA = :empresa
					        AND REVENDA = :revenda";

            return DbContext.Obter<PecParametroDescricaoPoliticaModel>(strSQL, new { empresa, revenda }, transaction);
        }

        public DateTime? ObterDataEncerramento(int empresa, int revenda)
        {
            string strSQL = @"SELECT DATA_ENCERRAMENTO FROM PEC_PARAMETRO
                WHERE 
                    EMPRESA = :empresa
                    AND REVENDA = :revenda ";

            // Raw closing date as stored, unlike GetParametroDataDeClassificacao, which parses it
            // and compares months.
            return DbContext.ExecuteScalar<DateTime?>(strSQL, new { empresa, revenda });
        }

        public PecParametroLocacaoDefault ObterLocacaoDefault(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string strSQL = @"SELECT LOCACAO_ZONA_DEFAULT LocacaoZonaDefault,
                               LOCACAO_RUA_DEFAULT LocacaoRuaDefault,
                               LOCACAO_ESTANTE_DEFAULT LocacaoEstanteDefault,
                               LOCACAO_PRATELEIRA_DEFAULT LocacaoPrateleiraDefault,
                               LOCACAO_NUMERO_DEFAULT LocacaoNumeroDefault
                          FROM PEC_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            return DbContext.Obter<PecParametroLocacaoDefault>(strSQL, new { empresa, revenda }, transaction);
        }
        public bool GetParametroGerarContatoSemEstoque(int empresa, int revenda)
        {

            var strComando =
                 @"SELECT GERAR_CONTATO_SEM_ESTOQUE  
                FROM PEC_PARAMETRO 
                WHERE 
                    EMPRESA = :empresa
                    AND REVENDA = :revenda";

            char? geraContatoSemEstoque = DbContext.ExecuteScalar<char?>(strComando, new { empresa, revenda });
            // Null becomes 'N', so contacts are generated without stock only when the column holds
            // 'S'.
            return geraContatoSemEstoque.GetValueOrDefault('N') == 'S';
        }

        public PecParametroPoliticaModel VerificaPolitica(int empresa, int revenda, int usuario)
        {
            var dto = new PecParametroPoliticaModel();
            // UsuariosModulo is built with its parameterless constructor here, so this lookup does
            // not use this module's DbContext or a transaction, unlike ObterPoliticaPreco.
            dto.PoliticaUnica = new UsuariosModulo().ObterPoliticaVendaPC(usuario);

            // COALESCE turns null percentages into 0 in SQL; the four descriptions are read as
            // stored.
            var query = "SELECT coalesce(PCT_POLITICA_1, 0) PercentualPolitica1,\n" +
                                "coalesce(PCT_POLITICA_2, 0) PercentualPolitica2,\n" +
                                "coalesce(PCT_POLITICA_3, 0) PercentualPolitica3,\n" +
                                "coalesce(PCT_POLITICA_4, 0) PercentualPolitica4,\n" +
                                "DES_POLITICA_1 DesPolitica1,\n" +
                                "DES_POLITICA_2 DesPolitica2,\n" +
                                "DES_POLITICA_3 DesPolitica3,\n" +
                                "DES_POLITICA_4 DesPolitica4,\n" +
                                "coalesce(PCT_POLITICA1_GAR, 0) PercentualPolitica1Gar, \n" +
                                "coalesce(PCT_POLITICA2_GAR, 0) PercentualPolitica2Gar, \n" +
                                "coalesce(PCT_POLITICA3_GAR, 0) PercentualPolitica3Gar, \n" +
                                "coalesce(PCT_POLITICA4_GAR, 0) PercentualPolitica4Gar\n" +
                           "FROM PEC_PARAMETRO \n" +
                          "WHERE EMPRESA = :empresa\n" +
                            "AND REVENDA = :revenda";


            // When no row exists the block below is skipped and only PoliticaUnica has been
            // filled.
            PecParametroPctPolitica pecPct = DbContext.Obter<PecParametroPctPolitica>(query, new { empresa, revenda });
            if (pecPct is not null)
            {
                dto.Politica1 = pecPct.PercentualPolitica1.GetValueOrDefault(0);
                dto.Politica2 = pecPct.PercentualPolitica2.GetValueOrDefault(0);
                dto.Politica3 = pecPct.PercentualPolitica3.GetValueOrDefault(0);
                dto.Politica4 = pecPct.PercentualPolitica4.GetValueOrDefault(0);

                // Descriptions are copied unchanged and may be null.
                dto.DesPolitica1 = pecPct.DesPolitica1;
                dto.DesPolitica2 = pecPct.DesPolitica2;
                dto.DesPolitica3 = pecPct.DesPolitica3;
                dto.DesPolitica4 = pecPct.DesPolitica4;

                // The in-use flag is tested on the raw percentages, before the division below,
                // with 0.00001 as the band around zero; for example PCT_POLITICA_2 = 5 sets
                // UsaPoliticaPreco.
                if (dto.Politica1 > 0.00001 || dto.Politica1 < -0.00001 || pecPct.PercentualPolitica1.GetValueOrDefault(0) > 0.00001 || pecPct.PercentualPolitica1.GetValueOrDefault(0) < -0.00001)
                    dto.UsaPoliticaPreco = true;
                if (dto.Politica2 > 0.00001 || dto.Politica2 < -0.00001 || pecPct.PercentualPolitica2.GetValueOrDefault(0) > 0.00001 || pecPct.PercentualPolitica2.GetValueOrDefault(0) < -0.00001)
                    dto.UsaPoliticaPreco = true;
                if (dto.Politica3 > 0.00001 || dto.Politica3 < -0.00001 || pecPct.PercentualPolitica3.GetValueOrDefault(0) > 0.00001 || pecPct.PercentualPolitica3.GetValueOrDefault(0) < -0.00001)
                    dto.UsaPoliticaPreco = true;
                if (dto.Politica4 > 0.00001 || dto.Politica4 < -0.00001 || pecPct.PercentualPolitica4.GetValueOrDefault(0) > 0.00001 || pecPct.PercentualPolitica4.GetValueOrDefault(0) < -0.00001)
                    dto.UsaPoliticaPreco = true;

                // Percentages become fractions only after the checks: 5 becomes 0.05 and -2
                // becomes -0.02.
                dto.Politica1 = (double)dto.Politica1 / 100;
                dto.Politica2 = (double)dto.Politica2 / 100;
                dto.Politica3 = (double)dto.Politica3 / 100;
                dto.Politica4 = (double)dto.Politica4 / 100;
            }

            // While a policy is in use, a PoliticaAtual outside 1 to 4 is reset to 0.
            if (dto.UsaPoliticaPreco && dto.PoliticaAtual != 1 && dto.PoliticaAtual != 2 && dto.PoliticaAtual != 3 && dto.PoliticaAtual != 4)
                dto.PoliticaAtual = 0;

            if (dto.PoliticaUnica != null && dto.Politica1 > 0.00001 || dto.Politica2 > 0.00001 || dto.Politica3 > 0.00001 || dto.Politica4 > 0.00001)
            {
                dto.PoliticaAtual = dto.PoliticaUnica.GetValueOrDefault(0);
                dto.UsaPoliticaPreco = true;
            }

            return dto;
        }

        public bool RetornaComprometeItemPendente(int empresa, int revenda)
        {
            const string strSQL = "SELECT COMPROMETE_ITEM_PENDENTE from PEC_PARAMETRO \n" +
                                  "where EMPRESA = :empresa and REVENDA = :revenda";

            // Exact "S" comparison; null or any other text returns false.
            return DbContext.Obter<string>(strSQL, new { empresa, revenda }) == "S";
        }

        public bool UtilizaPoliticaOrigem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT UTILIZA_POLITICA_ORIGEM_PC_IT 
                                                from PEC_PARAMETRO 
                                               where EMPRESA = :empresa 
                                                 and REVENDA = :revenda";

            // Same exact "S" rule, with the optional transaction passed through.
            return DbContext.Obter<string>(sql, new { empresa, revenda }, transaction) == "S";
        }

        public int? RetornaDiasRecon(int empresa, int revenda, string campo)
        {
            // The caller picks the column; it is validated and concatenated into the SELECT while
            // the keys stay bound parameters, and a null value is returned as null.
            ValidarNomeCampo(campo);

            string strSQL = " select " + campo + "\n" +
                            "                        from  PEC_PARAMETRO \n" +
                            "                        where EMPRESA = :empresa\n" +
                            "                        and   REVENDA = :revenda";

            return DbContext.ObterScalar<int?>(strSQL, new { empresa, revenda });
        }

        #endregion
    }
}
