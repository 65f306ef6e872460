/*
 * Reads, writes and totals the negotiation rows of a vehicle proposal in VEI_NEGOCIACAO, each
 * keyed by empresa, revenda, proposta and negociacao. Two data-access styles sit side by side:
 * older methods paste values into SQL text with string.Format and run it through the Conexao
 * singleton, while newer ones bind named parameters through the inherited DbContext and can join a
 * caller's transaction. PreparaInserirNegociacao builds an unsaved negotiation in this order: it
 * takes the next number from BuscaBrirazoNegociacao, prices the vehicle with AtualizaValorVeiculo,
 * looks up a bonus, totals with edtValVeiculoChange, then calls CalculaValorICMSDesonerado, which
 * may set IcmsDesonerado and total again. edtValVeiculoChange is the shared totalling routine,
 * also run by GetNegociacaoFAA. It reloads payments, accessories and optionals from the database,
 * so its totals reflect only stored data. The approval methods each issue a single UPDATE on
 * gerencial or financial approval columns.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using System.Linq.Expressions;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Module class over BaseModulo. Methods that use DbContext rely on the context handed to the
    /// base class. Many methods here also create sibling modules with their parameterless
    /// constructors, so those lookups do not receive the context passed to this instance.
    /// </summary>
    public class VeiNegociacaoModulo : BaseModulo
    {
        #region Selects
        /// <summary>
        /// Shared column list whose aliases match model property names, so Obter and ObterLista can
        /// map each column onto the property with the same name. GetVeiNegociacao,
        /// GetNegociacaoFaaUnica and GetNegociacaoFAA all start from it. The FCP, Credere and IRRF
        /// columns that CriaRegistroVeiNegociacao inserts are not selected here, so those
        /// properties keep their defaults on models read through this text. The trailing space lets
        /// a where clause be appended directly.
        /// </summary>
        const string SQL_FROM_VEI_NEGOCIACAO = @"select VN.EMPRESA as Empresa,
                                                                VN.REVENDA as Revenda,
                                                                VN.PROPOSTA as Proposta,
                                                                VN.NEGOCIACAO as Negociacao,
                                                                VN.FINANCEIRA as Financeira,
                                                                VN.USU_FINANCIAMENTO as UsuFinanciamento,
                                                                VN.USU_GERENCIAL as UsuGerencial,
                                                                VN.VAL_VEICULO as ValVeiculo,
                                                                VN.APR_FINANCIAMENTO as AprFinanciamento,
                                                                VN.APR_GERENCIAL as AprGerencial,
                                                                VN.APR_FINANCEIRA as AprFinanceira,
                                                                VN.STATUS as Status,
                                                                VN.DTA_NEGOCIACAO as DtaNegociacao,
                                                                VN.VAL_FRETE as ValFrete,
                                                                VN.VAL_SEGURO as ValSeguro,
                                                                VN.QTD_PARCELAS as QtdParcelas,
                                                                VN.VAL_FINANCIADO as ValFinanciado,
                                                                VN.VAL_PARCELAS as ValParcelas,
                                                                VN.DTA_APR_FINANCIAMENTO as DtaAprFinanciamento,
                                                                VN.DTA_APR_GERENCIAL as DtaAprGerencial,
                                                                VN.DTA_APR_FINANCEIRA as DtaAprFinanceira,
                                                                VN.ACEITE_CLIENTE as AceiteCliente,
                                                                VN.VAL_DESCONTO as ValDesconto,
                                                                VN.VAL_BONUS as ValBonus,
                                                                VN.VAL_ENCARGOS_FINANCEIROS as ValEncargosFinanceiros,
                                                                VN.ALIENACAO as Alienacao,
                                                                VN.VAL_IPI as ValIpi,
                                                                VN.PER_DESCONTO as PerDesconto,
                                                                VN.VAL_CORTESIA as ValCortesia,
                                                                VN.BASE_SUBST_TRIBUT as BaseSubstTribut,
                                                                VN.VALOR_SUBST_TRIBUT as ValorSubstTribut,
                                                                VN.CODFISCAL_OPERACAO_VEI as CodfiscalOperacaoVei,
                                                                VN.CODIGO_TRIBUTACAO_VEI as CodigoTributacaoVei,
                                                                VN.VAL_RETORNO_FINANC as ValRetornoFinanc,
                                                                VN.VAL_OUTROS_RET_FIN as ValOutrosRetFin,
                                                                VN.VAL_COMISSAO_FIN as ValComissaoFin,
                                                                VN.VAL_RET_TAC_FIN as ValRetTacFin,
                                                                VN.VAL_PLUS_FIN as ValPlusFin,
                                                                VN.VAL_SEGURO_FIN as ValSeguroFin,
                                                                VN.TABELA_RETORNO as TabelaRetorno,
                                                                VN.TAXA_FINANC as TaxaFinanc,
                                                                VN.FATOR_PARCELA as FatorParcela,
                                                                VN.VAL_OPERACAO_PROPRIA as ValOperacaoPropria,
                                                                VN.VAL_BASE_IPI as ValBaseIpi,
                                                                VN.CODIGO as Codigo,
                                                                VN.COD_TABELA_FIN as CodTabelaFin,
                                                                VN.TAXA_RETORNO as TaxaRetorno,
                                                                VN.SOMA_ICMS_RETIDO_NOTA as SomaIcmsRetidoNota,
                                                                VN.MOTIVO_ESCOLHA_BANCO as MotivoEscolhaBanco,
                                                                VN.TIPO_VENDA_CONJUGADA as TipoVendaConjugada,
                                                                VN.MOTIVO_ESCOLHA_OUTRO_BANCO as MotivoEscolhaOutroBanco,
                                                                VN.ADMINISTRADORA_CONSORCIO as AdministradoraConsorcio,
                                                                VN.QTD_PARCELA_CONSORCIO as QtdParcelaConsorcio,
                                                                VN.MOTIVO_ESCOLHA_CONSORCIO as MotivoEscolhaConsorcio,
                                                                VN.PLANO_CONSORCIO as PlanoConsorcio,
                                                                VN.TAXA_ADM_CONSORCIO as TaxaAdmConsorcio,
                                                                VN.TIPO_QUOTA_CONSORCIO as TipoQuotaConsorcio,
                                                                VN.EXPECTATICA_CONSORCIO as ExpectaticaConsorcio,
                                                                VN.MOTIVO_DESISTENCIA_FINANC as MotivoDesistenciaFinanc,
                                                                VN.SEGURADORA_SUGERIDA as SeguradoraSugerida,
                                                                VN.MOTIVO_NAOCOMPROU_SHB as MotivoNaocomprouShb,
                                                                VN.VAL_BASE_ICMS as ValBaseIcms,
                                                                VN.VAL_ICMS as ValIcms,
                                                                VN.GERENTE as Gerente,
                                                                VN.DTA_ENVIO_ANALISE as DtaEnvioAnalise,
                                                                VN.VAL_BASE_PIS_SUBTRIBUTA as ValBasePisSubtributa,
                                                                VN.VAL_BASE_COFINS_SUBTRIBUTA as ValBaseCofinsSubtributa,
                                                                VN.VAL_PIS_SUBST_TRIBUTARIA as ValPisSubstTributaria,
                                                                VN.VAL_COFINS_SUBST_TRIBUTA as ValCofinsSubstTributa,
                                                                VN.SOMA_PIS_COFINS_SUBST as SomaPisCofinsSubst,
                                                                VN.CLIENTE_AVALISTA as ClienteAvalista,
                                                                VN.ICMS_DESONERADO as IcmsDesonerado,
                                                                VN.MOTIVO_DESONERACAO as MotivoDesoneracao,
                                                                VN.FIB_INTEGRADO as FibIntegrado,
                                                                VN.VAL_BASE_PCC as ValBasePcc,
                                                                VN.VAL_CSLL as ValCsll,
                                                                VN.VAL_DESCONTO_IRRF as ValDescontoIrrf,
                                                                VN.SOMA_IPI_BASE_ICMS as SomaIpiBaseIcms,
                                                                VN.VAL_BCFCP_ST as ValBcfcpSt,
                                                                VN.ALIQ_FCP_ST as AliqFcpSt,
                                                                VN.VAL_FCP_ST as ValFcpSt,
                                                                VN.ID_BANCOVW as IdBancovw,
                                                                VN.COD_SPF_BANCOVW as CodSpfBancovw,
                                                                VN.ICMSDESONERADO_DESCONTADONOTA as IcmsdesoneradoDescontadonota,
                                                                VN.GRUPO_CONSORCIO_NEGOC as GrupoConsorcioNegoc,
                                                                VN.COTA_CONSORCIO_NEGOC as CotaConsorcioNegoc,
                                                                VN.ADMINISTRADORA_CONSORCIO_NEGOC as AdministradoraConsorcioNegoc
                                                           from VEI_NEGOCIACAO VN ";
        #endregion

        #region SQLWhere
        /// <summary>
        /// Composite-format template: string.Format fills {0} to {2} with empresa, revenda and
        /// proposta as literal text, not as bind parameters. It matches every negotiation of one
        /// proposal.
        /// </summary>
        const string SQL_WHERE_VEI_NEGOCIACAO_PROPOSTA = @" where VN.EMPRESA = {0}
                                                                      and VN.REVENDA = {1}
                                                                      and VN.PROPOSTA = {2}";

        /// <summary>
        /// Same template as above plus NEGOCIACAO in {3}, so at most one row matches the full key.
        /// </summary>
        const string SQL_WHERE_VEI_NEGOCIACAO = @" where VN.EMPRESA = {0}
                                                                      and VN.REVENDA = {1}
                                                                      and VN.PROPOSTA = {2} and VN.NEGOCIACAO = {3}";
        #endregion

        #region SQLJoins
        const string SQL_JOIN_VEI_PROPOSTA = @" inner join VEI_PROPOSTA VP on (VP.EMPRESA = VN.EMPRESA
                                                                                   and VP.REVENDA = VN.REVENDA
                                                                                   and VP.PROPOSTA = VN.PROPOSTA
                                                                                   and VP.NEGOCIACAO_FINAL = VN.NEGOCIACAO
                                                                                   and VP.EMPRESA = {0}
                                                                                   and VP.REVENDA = {1}
                                                                                   and VP.CONTATO = {2})";
        #endregion
        #region Frases SQL

        /// <summary>
        /// Reads APR_FINANCEIRA from the negotiation that VEI_PROPOSTA marks as NEGOCIACAO_FINAL,
        /// for proposals of the given contato in {2}. If the contato has several proposals, several
        /// rows can come back.
        /// </summary>
        const string SQL_APR_FINANCEIRA = @"select VN.APR_FINANCEIRA 
                                                      from VEI_NEGOCIACAO VN  inner join VEI_PROPOSTA VP on (VP.EMPRESA = VN.EMPRESA
                                                                                   and VP.REVENDA = VN.REVENDA
                                                                                   and VP.PROPOSTA = VN.PROPOSTA
                                                                                   and VP.NEGOCIACAO_FINAL = VN.NEGOCIACAO
                                                                                   and VP.EMPRESA = {0}
                                                                                   and VP.REVENDA = {1}
                                                                                   and VP.CONTATO = {2})";

        /// <summary>
        /// Walks proposal to contato to client through nested scalar subqueries, then returns that
        /// client's PCT_IR_VEICULOS. :Empresa, :Revenda and :Proposta are bound by name. Each inner
        /// select must yield at most one row for its "=" comparison to work.
        /// </summary>
        const string SQL_PCT_IR_VEICULOS = @"SELECT ft.PCT_IR_VEICULOS
                                                     FROM FAT_CLIENTE ft
                                                     WHERE ft.CLIENTE = (
		                                                     SELECT cc.CLIENTE
		                                                     FROM CAC_CONTATO cc
		                                                     WHERE cc.EMPRESA = :Empresa
			                                                     AND cc.REVENDA = :Revenda
			                                                     AND cc.CONTATO = (
				                                                     SELECT vp.CONTATO
				                                                     FROM VEI_PROPOSTA vp
				                                                     WHERE vp.EMPRESA = :Empresa
					                                                     AND vp.REVENDA = :Revenda
					                                                     AND vp.PROPOSTA = :Proposta
				                                                     )
		                                                     )"; 
        #endregion

        #region Construtor
        /// <summary>
        /// Parameterless constructor, used by every "new VeiNegociacaoModulo()" style call. What
        /// DbContext holds in that case is decided by BaseModulo.
        /// </summary>
        public VeiNegociacaoModulo()
        {
        }
        /// <summary>
        /// Passes the context to BaseModulo so DbContext-based methods run on it, and on its
        /// transactions when one is given.
        /// </summary>
        public VeiNegociacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion

        #region Métodos SQL
        /// <summary>
        /// Inverts the stored financial approval of the contato's final negotiation into a code. A
        /// stored "A" gives "C"; any other value, a NULL (DBNull.ToString() is empty) or no row at
        /// all gives "A". Runs on the Conexao singleton, not on DbContext.
        /// </summary>
        public string AprFinanceiraProposta(int Empresa, int Revenda, long Contato)
        {
            DataTable dt = Conexao.GetInstance().GetData(string.Format(SQL_APR_FINANCEIRA, Empresa, Revenda, Contato)).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row is checked. When several proposals of the contato match, the
                // database's row order decides which one counts.
                if (dt.Rows[0][0].ToString() == "A")
                    return "C";
                else
                    return "A";
            }
            else
                return "A";
        }
        /// <summary>
        /// Loads one negotiation by its full key through Conexao. With isSalesForce true the
        /// Negociacao argument is ignored and the filter covers every negotiation of the proposal.
        /// Which of those rows Obter returns is then up to Obter and the database order.
        /// </summary>
        public VeiNegociacaoModel GetVeiNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, bool isSalesForce = false)
        {
            // The full-key SQL is built first and then replaced in the isSalesForce case. The
            // final value of SQL is the only one that is run.
            string SQL = SQL_FROM_VEI_NEGOCIACAO + string.Format(SQL_WHERE_VEI_NEGOCIACAO, Empresa, Revenda, Proposta, Negociacao);
            if (isSalesForce)
            {
                SQL = SQL_FROM_VEI_NEGOCIACAO + String.Format(SQL_WHERE_VEI_NEGOCIACAO_PROPOSTA, Empresa, Revenda, Proposta);
            }
            return Conexao.GetInstance().Obter<VeiNegociacaoModel>(SQL);
        }
        /// <summary>
        /// Returns a smaller projection into VeiNegociacaoPropostaModel: price, financing, approval
        /// and consortium fields. Negociacao defaults to 1. The ORDER BY applies to a query already
        /// narrowed to one negotiation by SQL_WHERE_VEI_NEGOCIACAO.
        /// </summary>
        public VeiNegociacaoPropostaModel GetNegociacaoProposta(int Empresa, int Revenda, int Proposta, int Negociacao = 1)
        {
            string sql = @"select VN.EMPRESA as Empresa,
                                   VN.REVENDA as Revenda,
                                   VN.PROPOSTA as Proposta,
                                   VN.NEGOCIACAO as Negociacao,
                                   VN.FINANCEIRA as Financeira,
                                   VN.ALIENACAO as Alienacao,
                                   VN.VAL_VEICULO as ValVeiculo,
                                   VN.STATUS as Status,
                                   VN.DTA_NEGOCIACAO as DtaNegociacao,
                                   VN.VAL_FRETE as ValFrete,
                                   VN.VAL_SEGURO as ValSeguro,
                                   VN.VAL_BONUS as ValBonus,
                                   VN.QTD_PARCELAS as QtdParcelas,
                                   VN.VAL_FINANCIADO as ValFinanciado,
                                   VN.VAL_PARCELAS as ValParcelas,
                                   VN.VAL_DESCONTO as ValDesconto,
                                   VN.APR_FINANCIAMENTO as AprFinanciamento,
                                   VN.APR_GERENCIAL as AprGerencial,
                                   VN.APR_FINANCEIRA as AprFinanceira,
                                   VN.VAL_RETORNO_FINANC as ValRetornoFinanc,
                                   VN.VAL_OUTROS_RET_FIN as ValOutrosRetFin,
                                   VN.VAL_COMISSAO_FIN as ValComissaoFin,
                                   VN.VAL_RET_TAC_FIN as ValRetTacFin,
                                   VN.VAL_PLUS_FIN as ValPlusFin,
                                   VN.VAL_SEGURO_FIN as ValSeguroFin,
                                   VN.TABELA_RETORNO as TabelaRetorno,
                                   VN.TAXA_FINANC as TaxaFinanc,
                                   VN.FATOR_PARCELA as FatorParcela,
                                   VN.COD_TABELA_FIN as CodTabelaFin,
                                   VN.CODIGO as Codigo,
                                   VN.TAXA_RETORNO as TaxaRetorno,
                                   VN.GRUPO_CONSORCIO_NEGOC as GrupoConsorcioNegoc,
                                   VN.COTA_CONSORCIO_NEGOC as CotaConsorcioNegoc,
                                   VN.ADMINISTRADORA_CONSORCIO_NEGOC as AdministradoraConsorcioNegoc
                            from VEI_NEGOCIACAO VN 
                            " + String.Format(SQL_WHERE_VEI_NEGOCIACAO, Empresa, Revenda, Proposta, Negociacao) + @"
                             order by NEGOCIACAO ";

            return Conexao.GetInstance().Obter<VeiNegociacaoPropostaModel>(sql);
        }
        /// <summary>
        /// Inserts whatever object it is given: CNPUtils.MontaSQLInsert derives the INSERT for
        /// VEI_NEGOCIACAO from the model, and Conexao runs it outside any DbContext transaction. On
        /// any failure a new plain Exception is thrown carrying only the prefixed inner message.
        /// Callers cannot catch the original exception type.
        /// </summary>
        public void PostVeiNegociacao(object Model)
        {
            try
            {
                string sql = CNPUtils.MontaSQLInsert(Model, "VEI_NEGOCIACAO");
                Conexao.GetInstance().ManipulasiData(sql);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao gravar VEI_NEGOCIACAO. " + e.Message);
            }

        }

        /// <summary>
        /// Builds the SET part from the model with CNPUtils.MontaSQLUpdate. When that returns null
        /// or empty, nothing runs and no error is raised. The appended WHERE binds :Empresa,
        /// :Revenda, :Proposta and :Negociacao from the same model, so the object must expose those
        /// four properties.
        /// </summary>
        public void PutVeiNegociacao(object Model)
        {
            try
            {
                string sql = CNPUtils.MontaSQLUpdate(Model, "VEI_NEGOCIACAO");
                if (!String.IsNullOrEmpty(sql))
                {
                    sql += @" where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and PROPOSTA = :Proposta
                                 and NEGOCIACAO = :Negociacao";

                    Conexao.GetInstance().ManipulasiData(sql, Model);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao atualizar VEI_NEGOCIACAO. " + e.Message);
            }
        }

        /// <summary>
        /// Full INSERT with every column bound by name from registro's properties. This includes
        /// VAL_BC_FCP, ALIQ_FCP, VAL_FCP, the two Credere ids and the three IRRF columns. Runs on
        /// the optional transaction and passes validarExecucao: true, whose effect is defined by
        /// IMelveLinDbContext.Execute.
        /// </summary>
        public void CriaRegistroVeiNegociacao(VeiNegociacaoModel registro, IDbTransaction transaction = null)
        {
            var sqlInsert = @"INSERT INTO VEI_NEGOCIACAO (EMPRESA,
					REVENDA,
					PROPOSTA,
					NEGOCIACAO,
					FINANCEIRA,
					USU_FINANCIAMENTO,
					USU_GERENCIAL,
					VAL_VEICULO,
					APR_FINANCIAMENTO,
					APR_GERENCIAL,
					APR_FINANCEIRA,
					STATUS,
					DTA_NEGOCIACAO,
					VAL_FRETE,
					VAL_SEGURO,
					QTD_PARCELAS,
					VAL_FINANCIADO,
					VAL_PARCELAS,
					DTA_APR_FINANCIAMENTO,
					DTA_APR_GERENCIAL,
					DTA_APR_FINANCEIRA,
					ACEITE_CLIENTE,
					VAL_DESCONTO,
					VAL_BONUS,
					VAL_ENCARGOS_FINANCEIROS,
					ALIENACAO,
					VAL_IPI,
					PER_DESCONTO,
					VAL_CORTESIA,
					BASE_SUBST_TRIBUT,
					VALOR_SUBST_TRIBUT,
					CODFISCAL_OPERACAO_VEI,
					CODIGO_TRIBUTACAO_VEI,
					VAL_RETORNO_FINANC,
					VAL_OUTROS_RET_FIN,
					VAL_COMISSAO_FIN,
					VAL_RET_TAC_FIN,
					VAL_PLUS_FIN,
					VAL_SEGURO_FIN,
					TABELA_RETORNO,
					TAXA_FINANC,
					FATOR_PARCELA,
					VAL_OPERACAO_PROPRIA,
					VAL_BASE_IPI,
					CODIGO,
					COD_TABELA_FIN,
					TAXA_RETORNO,
					SOMA_ICMS_RETIDO_NOTA,
					MOTIVO_ESCOLHA_BANCO,
					TIPO_VENDA_CONJUGADA,
					MOTIVO_ESCOLHA_OUTRO_BANCO,
					ADMINISTRADORA_CONSORCIO,
					QTD_PARCELA_CONSORCIO,
					MOTIVO_ESCOLHA_CONSORCIO,
					PLANO_CONSORCIO,
					TAXA_ADM_CONSORCIO,
					TIPO_QUOTA_CONSORCIO,
					EXPECTATICA_CONSORCIO,
					MOTIVO_DESISTENCIA_FINANC,
					SEGURADORA_SUGERIDA,
					MOTIVO_NAOCOMPROU_SHB,
					VAL_BASE_ICMS,
					VAL_ICMS,
					GERENTE,
					DTA_ENVIO_ANALISE,
					VAL_BASE_PIS_SUBTRIBUTA,
					VAL_BASE_COFINS_SUBTRIBUTA,
					VAL_PIS_SUBST_TRIBUTARIA,
					VAL_COFINS_SUBST_TRIBUTA,
					SOMA_PIS_COFINS_SUBST,
					CLIENTE_AVALISTA,
					ICMS_DESONERADO,
					MOTIVO_DESONERACAO,
					FIB_INTEGRADO,
					VAL_BASE_PCC,
					VAL_CSLL,
					VAL_DESCONTO_IRRF,
					SOMA_IPI_BASE_ICMS,
					VAL_BCFCP_ST,
					ALIQ_FCP_ST,
					VAL_FCP_ST,
					ID_BANCOVW,
					COD_SPF_BANCOVW,
					ICMSDESONERADO_DESCONTADONOTA,
					GRUPO_CONSORCIO_NEGOC,
					COTA_CONSORCIO_NEGOC,
					ADMINISTRADORA_CONSORCIO_NEGOC,
					VAL_BC_FCP,
					ALIQ_FCP,
					VAL_FCP,
					ID_CREDERE,
					ID_PROPOSTA_CREDERE,
                    PCT_IRRF,
                    BASE_DESCONTO_IRRF,
                    DESC_CATEGORIA_IRRF) VALUES (:Empresa,
					:Revenda,
					:Proposta,
					:Negociacao,
					:Financeira,
					:UsuFinanciamento,
					:UsuGerencial,
					:ValVeiculo,
					:AprFinanciamento,
					:AprGerencial,
					:AprFinanceira,
					:Status,
					:DtaNegociacao,
					:ValFrete,
					:ValSeguro,
					:QtdParcelas,
					:ValFinanciado,
					:ValParcelas,
					:DtaAprFinanciamento,
					:DtaAprGerencial,
					:DtaAprFinanceira,
					:AceiteCliente,
					:ValDesconto,
					:ValBonus,
					:ValEncargosFinanceiros,
					:Alienacao,
					:ValIpi,
					:PerDesconto,
					:ValCortesia,
					:BaseSubstTribut,
					:ValorSubstTribut,
					:CodfiscalOperacaoVei,
					:CodigoTributacaoVei,
					:ValRetornoFinanc,
					:ValOutrosRetFin,
					:ValComissaoFin,
					:ValRetTacFin,
					:ValPlusFin,
					:ValSeguroFin,
					:TabelaRetorno,
					:TaxaFinanc,
					:FatorParcela,
					:ValOperacaoPropria,
					:ValBaseIpi,
					:Codigo,
					:CodTabelaFin,
					:TaxaRetorno,
					:SomaIcmsRetidoNota,
					:MotivoEscolhaBanco,
					:TipoVendaConjugada,
					:MotivoEscolhaOutroBanco,
					:AdministradoraConsorcio,
					:QtdParcelaConsorcio,
					:MotivoEscolhaConsorcio,
					:PlanoConsorcio,
					:TaxaAdmConsorcio,
					:TipoQuotaConsorcio,
					:ExpectaticaConsorcio,
					:MotivoDesistenciaFinanc,
					:SeguradoraSugerida,
					:MotivoNaocomprouShb,
					:ValBaseIcms,
					:ValIcms,
					:Gerente,
					:DtaEnvioAnalise,
					:ValBasePisSubtributa,
					:ValBaseCofinsSubtributa,
					:ValPisSubstTributaria,
					:ValCofinsSubstTributa,
					:SomaPisCofinsSubst,
					:ClienteAvalista,
					:IcmsDesonerado,
					:MotivoDesoneracao,
					:FibIntegrado,
					:ValBasePcc,
					:ValCsll,
					:ValDescontoIrrf,
					:SomaIpiBaseIcms,
					:ValBcfcpSt,
					:AliqFcpSt,
					:ValFcpSt,
					:IdBancovw,
					:CodSpfBancovw,
					:IcmsdesoneradoDescontadonota,
					:GrupoConsorcioNegoc,
					:CotaConsorcioNegoc,
					:AdministradoraConsorcioNegoc,
					:ValBcFcp,
					:AliqFcp,
					:ValFcp,
					:IdCredere,
					:IdPropostaCredere,
                    :PctIrrf,
                    :BaseDescontoIrrf,
                    :DescCategoriaIrrf)";

            this.DbContext.Execute(sqlInsert, registro, transaction: transaction, validarExecucao: true);
        }

        /// <summary>
        /// Rewrites every listed column of the row matched by registro's key; the key columns are
        /// set to the values they are matched on. PCT_IRRF, BASE_DESCONTO_IRRF and
        /// DESC_CATEGORIA_IRRF are not in the SET list, so an update keeps their stored values
        /// while the insert above writes them.
        /// </summary>
        public void AlteraRegistroVeiNegociacao(VeiNegociacaoModel registro, IDbTransaction transaction = null)
        {
            var sqlUpdate = @"UPDATE VEI_NEGOCIACAO SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					PROPOSTA = :Proposta,
					NEGOCIACAO = :Negociacao,
					FINANCEIRA = :Financeira,
					USU_FINANCIAMENTO = :UsuFinanciamento,
					USU_GERENCIAL = :UsuGerencial,
					VAL_VEICULO = :ValVeiculo,
					APR_FINANCIAMENTO = :AprFinanciamento,
					APR_GERENCIAL = :AprGerencial,
					APR_FINANCEIRA = :AprFinanceira,
					STATUS = :Status,
					DTA_NEGOCIACAO = :DtaNegociacao,
					VAL_FRETE = :ValFrete,
					VAL_SEGURO = :ValSeguro,
					QTD_PARCELAS = :QtdParcelas,
					VAL_FINANCIADO = :ValFinanciado,
					VAL_PARCELAS = :ValParcelas,
					DTA_APR_FINANCIAMENTO = :DtaAprFinanciamento,
					DTA_APR_GERENCIAL = :DtaAprGerencial,
					DTA_APR_FINANCEIRA = :DtaAprFinanceira,
					ACEITE_CLIENTE = :AceiteCliente,
					VAL_DESCONTO = :ValDesconto,
					VAL_BONUS = :ValBonus,
					VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros,
					ALIENACAO = :Alienacao,
					VAL_IPI = :ValIpi,
					PER_DESCONTO = :PerDesconto,
					VAL_CORTESIA = :ValCortesia,
					BASE_SUBST_TRIBUT = :BaseSubstTribut,
					VALOR_SUBST_TRIBUT = :ValorSubstTribut,
					CODFISCAL_OPERACAO_VEI = :CodfiscalOperacaoVei,
					CODIGO_TRIBUTACAO_VEI = :CodigoTributacaoVei,
					VAL_RETORNO_FINANC = :ValRetornoFinanc,
					VAL_OUTROS_RET_FIN = :ValOutrosRetFin,
					VAL_COMISSAO_FIN = :ValComissaoFin,
					VAL_RET_TAC_FIN = :ValRetTacFin,
					VAL_PLUS_FIN = :ValPlusFin,
					VAL_SEGURO_FIN = :ValSeguroFin,
					TABELA_RETORNO = :TabelaRetorno,
					TAXA_FINANC = :TaxaFinanc,
					FATOR_PARCELA = :FatorParcela,
					VAL_OPERACAO_PROPRIA = :ValOperacaoPropria,
					VAL_BASE_IPI = :ValBaseIpi,
					CODIGO = :Codigo,
					COD_TABELA_FIN = :CodTabelaFin,
					TAXA_RETORNO = :TaxaRetorno,
					SOMA_ICMS_RETIDO_NOTA = :SomaIcmsRetidoNota,
					MOTIVO_ESCOLHA_BANCO = :MotivoEscolhaBanco,
					TIPO_VENDA_CONJUGADA = :TipoVendaConjugada,
					MOTIVO_ESCOLHA_OUTRO_BANCO = :MotivoEscolhaOutroBanco,
					ADMINISTRADORA_CONSORCIO = :AdministradoraConsorcio,
					QTD_PARCELA_CONSORCIO = :QtdParcelaConsorcio,
					MOTIVO_ESCOLHA_CONSORCIO = :MotivoEscolhaConsorcio,
					PLANO_CONSORCIO = :PlanoConsorcio,
					TAXA_ADM_CONSORCIO = :TaxaAdmConsorcio,
					TIPO_QUOTA_CONSORCIO = :TipoQuotaConsorcio,
					EXPECTATICA_CONSORCIO = :ExpectaticaConsorcio,
					MOTIVO_DESISTENCIA_FINANC = :MotivoDesistenciaFinanc,
					SEGURADORA_SUGERIDA = :SeguradoraSugerida,
					MOTIVO_NAOCOMPROU_SHB = :MotivoNaocomprouShb,
					VAL_BASE_ICMS = :ValBaseIcms,
					VAL_ICMS = :ValIcms,
					GERENTE = :Gerente,
					DTA_ENVIO_ANALISE = :DtaEnvioAnalise,
					VAL_BASE_PIS_SUBTRIBUTA = :ValBasePisSubtributa,
					VAL_BASE_COFINS_SUBTRIBUTA = :ValBaseCofinsSubtributa,
					VAL_PIS_SUBST_TRIBUTARIA = :ValPisSubstTributaria,
					VAL_COFINS_SUBST_TRIBUTA = :ValCofinsSubstTributa,
					SOMA_PIS_COFINS_SUBST = :SomaPisCofinsSubst,
					CLIENTE_AVALISTA = :ClienteAvalista,
					ICMS_DESONERADO = :IcmsDesonerado,
					MOTIVO_DESONERACAO = :MotivoDesoneracao,
					FIB_INTEGRADO = :FibIntegrado,
					VAL_BASE_PCC = :ValBasePcc,
					VAL_CSLL = :ValCsll,
					VAL_DESCONTO_IRRF = :ValDescontoIrrf,
					SOMA_IPI_BASE_ICMS = :SomaIpiBaseIcms,
					VAL_BCFCP_ST = :ValBcfcpSt,
					ALIQ_FCP_ST = :AliqFcpSt,
					VAL_FCP_ST = :ValFcpSt,
					ID_BANCOVW = :IdBancovw,
					COD_SPF_BANCOVW = :CodSpfBancovw,
					ICMSDESONERADO_DESCONTADONOTA = :IcmsdesoneradoDescontadonota,
					GRUPO_CONSORCIO_NEGOC = :GrupoConsorcioNegoc,
					COTA_CONSORCIO_NEGOC = :CotaConsorcioNegoc,
					ADMINISTRADORA_CONSORCIO_NEGOC = :AdministradoraConsorcioNegoc,
					VAL_BC_FCP = :ValBcFcp,
					ALIQ_FCP = :AliqFcp,
					VAL_FCP = :ValFcp,
					ID_CREDERE = :IdCredere,
					ID_PROPOSTA_CREDERE = :IdPropostaCredere 
                WHERE EMPRESA = :Empresa
				  AND REVENDA = :Revenda
				  AND PROPOSTA = :Proposta
				  AND NEGOCIACAO = :Negociacao";

            this.DbContext.Execute(sqlUpdate, registro, transaction: transaction, validarExecucao: true);
        }

        /// <summary>
        /// Thin wrapper over GetNegociacaoFAA that returns the first result or null. When
        /// filtro.Negociacao is null the query has no ORDER BY, so "first" is whatever row the
        /// database returns first.
        /// </summary>
        public NegociacaoFaa RetornaNegociacao(RetornaNegociacaoFAA filtro)
        {
            return this.GetNegociacaoFAA(filtro.Empresa, filtro.Revenda, filtro.Proposta, filtro.Chassi, filtro.Negociacao).FirstOrDefault();
        }

        /// <summary>
        /// True only when GER_REVENDA.NAODESCONTAR_ICMSDESONERADO for the dealership is exactly
        /// "S". Any other value, including null, gives false.
        /// </summary>
        public bool ValidaDescontoDesonerado(int empresa, int revenda)
        {
            var resultado = this.DbContext.Obter<string>(
                "SELECT NAODESCONTAR_ICMSDESONERADO from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda });

            // VerificaCampoICMSDesonerado inverts this result to decide whether exempted ICMS is
            // subtracted in edtValVeiculoChange.
            return resultado == "S";
        }

        /// <summary>
        /// Single negotiation by full key with bound parameters. Unlike GetNegociacaoFAA, it adds
        /// no payments, accessories, modalities or totals.
        /// </summary>
        public NegociacaoFaa GetNegociacaoFaaUnica(int empresa, int revenda, int proposta, int negociacao)
        {
            string SQL = SQL_FROM_VEI_NEGOCIACAO;

            SQL += @" where VN.EMPRESA = :empresa
                                 and VN.REVENDA = :revenda
                                 and VN.PROPOSTA = :proposta
                                 and VN.NEGOCIACAO = :negociacao  ";


            return this.DbContext.Obter<NegociacaoFaa>(SQL, new { empresa, revenda, proposta, negociacao });
        }

        /// <summary>
        /// Lists a proposal's negotiations, optionally narrowed to one number. The anonymous
        /// parameter object always carries negociacao, even when the clause that uses it is not
        /// appended. A chassi of "0" returns the raw rows; any other value, including null or
        /// empty, loads the related lists and totals for each row.
        /// </summary>
        public List<NegociacaoFaa> GetNegociacaoFAA(int empresa, int revenda, int proposta, string chassi, int? negociacao = null)
        {
            string SQL = SQL_FROM_VEI_NEGOCIACAO;

            SQL += @" where VN.EMPRESA = :empresa
                                 and VN.REVENDA = :revenda
                                 and VN.PROPOSTA = :proposta";

            if (negociacao.HasValue)
            {
                SQL += @" and VN.NEGOCIACAO = :negociacao";
            }
            // Rows come back in database order; no ORDER BY is applied.
            var negociacoes = this.DbContext.ObterLista<NegociacaoFaa>(SQL, new { empresa, revenda, proposta, negociacao });

            if (chassi != "0")
            {
                // Looked up once for all rows. veivei is null when no vehicle matches the chassi,
                // and the null-conditional below then passes a null NovoUsado.
                VeiVeiculoModel veivei = new VeiVeiculoModulo().ObterVeiculoChassi(empresa, chassi);
                var modPag = new VeiPagamentoModulo();
                var acessoriosNegociacao = new VeiAcessorioNegociacaoModulo();
                var modalidadeNegociacaoModulo = new VeiModalidadeNegociacaoModulo();

                foreach (var item in negociacoes)
                {
                    // Converts the stored alienation flag for display: 'S' becomes 'L' and 'N'
                    // becomes 'C'. The second test cannot re-match a converted value because 'L'
                    // is not 'N'. Any other value passes through unchanged.
                    if (item.Alienacao == 'S')
                        item.Alienacao = 'L';
                    if (item.Alienacao == 'N')
                        item.Alienacao = 'C';

                    // The down payment is the first payment with TipoPagto 'N'. Its NroPac becomes
                    // the negotiation's NroPAC; when no such payment exists, NroPAC keeps its
                    // loaded value.
                    var lista = modPag.ObterFAAVeiPagamentos(empresa, revenda, proposta, item.Negociacao, chassi, false);
                    var entrada = lista.FirstOrDefault(x => x.TipoPagto == 'N');
                    if (entrada != null)
                    {
                        item.NroPAC = entrada.NroPac.ToDecimal();
                    }
                    item.Pagamentos = lista;
                    // Accessories and modalities are attached per negotiation number. Each row
                    // costs several extra queries.
                    item.ListaAcessorios = acessoriosNegociacao.ObterListaVeiAcessorioNegociacao(empresa, revenda, proposta, item.Negociacao, true);
                    item.Modalidades = modalidadeNegociacaoModulo.ObterListaVeiModalidadeNegociacao(empresa, revenda, proposta, item.Negociacao);
                }

                // An indexed loop so the value returned by edtValVeiculoChange replaces the list
                // entry. That method mutates and returns the same object, so the entry stays the
                // same instance. It adds Acessorios, Opcionais, SubTotal, Total, Entrada and
                // SaldoRestante.
                for (int i = 0; i < negociacoes.Count; i++)
                {
                    // Passing the vehicle's NovoUsado, or null when the chassi is unknown, decides
                    // whether the used-vehicle ICMS default for MotivoDesoneracao is applied.
                    negociacoes[i] = this.edtValVeiculoChange(negociacoes[i], chassi, veivei?.NovoUsado);
                }
            }

            return negociacoes;
        }

        /// <summary>
        /// Next negotiation number for a proposal: MAX(NEGOCIACAO) + 1. With no rows MAX is null,
        /// so the result is 1; with negotiations 1 to 3 it is 4. The number is only computed and
        /// nothing is written, so it stays the same until a row with it is inserted.
        /// </summary>
        public int BuscaBrirazoNegociacao(int empresa, int revenda, int proposta)
        {
            int novaNegociacao = 0;
            string sql = @"select MAX(NEGOCIACAO) from VEI_NEGOCIACAO 
                             where EMPRESA  = :empresa
                             and   REVENDA  = :revenda
                             and   PROPOSTA = :proposta";

            int? result = this.DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, proposta });

            if (result.HasValue)
                novaNegociacao = result.Value;

            return novaNegociacao + 1;
        }

        /// <summary>
        /// Prepares an unsaved NegociacaoFaa for a new negotiation and returns it for the caller to
        /// show or store. It can throw BeltaroException to ask for confirmation, so the caller may
        /// need to call it twice.
        /// </summary>
        public NegociacaoFaa PreparaInserirNegociacao(NegociacaoFaaRequest model, IPrecificacaoVeiculoModulo precificacaoVeiculoModulo)
        {

            var result = new NegociacaoFaa();
            // Fixed to "CADASTRO", which makes the first half of the bonus condition below always
            // true. Only ConcederDescBonus decides that branch.
            var transacao = "CADASTRO";

            var veiParametro = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            var veiculo = new VeiVeiculoModulo().ObterVeiculo(model.Empresa, model.Veiculo);
            char novoStatus = 'N';

            // Defaults the processing date to now and then truncates it to midnight. Both
            // assignments modify the caller's request object.
            if (!model.DataProcessamento.HasValue)
                model.DataProcessamento = DateTime.Now;

            model.DataProcessamento = model.DataProcessamento.Value.Date;

            //verifica negociações em uma proposta
            if (this.BuscaBrirazoNegociacao(model.Empresa, model.Revenda, model.Proposta) > 1)
            {
                // Runs when at least one negotiation already exists, since the next number is
                // above 1. An empty PerguntaNegociacao throws a yes/no dialog with
                // ErroEnum.DialogoDeConfirmacao. The client then calls again with "S" to continue;
                // any other non-empty answer stops with "Negociação não criada!".
                if (String.IsNullOrEmpty(model.PerguntaNegociacao))
                {
                    BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Já existe negociação para esta proposta.\n\r\nIncluir Nova?");

                    throw new BeltaroException("Operação necessita de confirmação", "", null,
                        (int)ErroEnum.DialogoDeConfirmacao, "", confirmacao);
                }
                else if (model.PerguntaNegociacao != "S")
                {
                    throw new BeltaroException("Negociação não criada!");
                }
            }

            // Empty lists, not nulls, so consumers can enumerate a new negotiation right away.
            result.Pagamentos = new List<VeiPagamentoFAAModel>();
            result.ListaAcessorios = new List<VeiAcessorioNegociacaoModel>();
            result.Modalidades = new List<VeiModalidadeNegociacaoModel>();
            result.Empresa = model.Empresa;
            result.Revenda = model.Revenda;
            result.Proposta = model.Proposta;
            // Queries the next number a second time. It matches the value checked above as long as
            // nothing was inserted in between.
            result.Negociacao = this.BuscaBrirazoNegociacao(model.Empresa, model.Revenda, model.Proposta);
            // A new negotiation starts with financing, managerial and financial approval all at
            // 'N', status 'N' and alienation 'N'.
            result.AprFinanciamento = 'N';
            result.AprGerencial = 'N';
            result.AprFinanceira = 'N';
            result.Status = novoStatus;
            result.Alienacao = 'N';
            result.DtaNegociacao = model.DataProcessamento.Value;

            // ValFrete, ValSeguro and ValVeiculo of the fresh result are passed in as fallbacks,
            // which AtualizaValorVeiculo keeps when none of its branches replace them.
            // UsaPrecificacao and Cliente are not set here, so they carry the request type's
            // defaults.
            var valoresVeiculo = this.AtualizaValorVeiculo(new AtualizaValorVeiculoRequest
            {
                Empresa = result.Empresa,
                Revenda = result.Revenda,
                Veiculo = model.Veiculo,
                Edicao = model.Edicao,
                AnoModelo = model.AnoMod,
                Chassi = model.Chassi,
                Modelo = model.Modelo,
                NovoUsado = model.NovoUsado.GetValueOrDefault('N'),
                ValFrete = result.ValFrete,
                ValSeguro = result.ValSeguro,
                ValVeiculo = result.ValVeiculo,
            }, precificacaoVeiculoModulo);

            // Copies the priced values back. A null ValVeiculo becomes 0 because NegociacaoFaa
            // holds it as a plain value.
            result.ValSeguro = valoresVeiculo.ValSeguro;
            result.ValFrete = valoresVeiculo.ValFrete;
            result.ValVeiculo = valoresVeiculo.ValVeiculo.GetValueOrDefault(0);

            // Remains 0 unless the bonus branch runs and the vehicle is found. In that case it
            // holds the vehicle's dealership price for the optional-price adjustment below.
            decimal? valorEdicao = 0;

            // buscar bonus seminovos
            if (transacao == "CADASTRO" && veiParametro.ConcederDescBonus == 'S')
            {
                var dataFab = (DateTime?)null;
                var veiculoGet = "";
                var chassi = "";
                var modelo = "";
                // With no registered vehicle, the bonus lookup gets empty vehicle, chassi and
                // model strings, and DateTime.Now stands in for the factory invoice date.
                if (veiculo != null)
                {
                    dataFab = veiculo.DtaFatFabrica;
                    veiculoGet = veiculo.Veiculo;
                    chassi = veiculo.Chassi;
                    modelo = veiculo.Modelo;
                    valorEdicao = veiculo.PrecoConcessionaria;
                }

                result.ValBonus = new VeiculoCompartilhadoModulo().BuscaValorBonus(veiculoGet, chassi, modelo, model.Edicao, model.Catalogo, (dataFab ?? DateTime.Now),
                                                    DateTime.Now.Date, model.Empresa, model.AnoFab, model.AnoMod, model.QtdPortas, "");
            }

            // monta opcionais se necessário
            result = this.edtValVeiculoChange(result, model.Chassi, model.NovoUsado);
            // With dealership price mode '2', the vehicle price is reduced by the optionals,
            // because SubTotal adds Opcionais back. Example: dealership price 100000 and optionals
            // 8000 give ValVeiculo 92000, and SubTotal gives 92000 + 8000 = 100000 before freight
            // and insurance. The first edtValVeiculoChange call is what fills Opcionais for this
            // test.
            if (result.Opcionais > 0 && veiParametro.ValVeiculoCR == '2')
            {
                result.ValVeiculo = valorEdicao.GetValueOrDefault(0) - result.Opcionais;
            }

            // Totals again so SubTotal, Total, Entrada and SaldoRestante reflect the adjusted
            // ValVeiculo.
            result = this.edtValVeiculoChange(result, model.Chassi, model.NovoUsado);

            // Mutates result in place. When it finds a positive exempted ICMS, it sets
            // IcmsDesonerado and runs the totals once more.
            this.CalculaValorICMSDesonerado(result, model.Veiculo, model.Chassi, model.NovoUsado.GetValueOrDefault('N'), model.Cliente);

            return result;
        }
        /// <summary>
        /// Chooses vehicle, freight and insurance prices, starting from the request's own values as
        /// fallbacks. Three paths: a pricing table when enabled and applicable; the new-vehicle
        /// rules when NovoUsado is 'N'; otherwise the vehicle's dealership price.
        /// </summary>
        public AtualizaValorVeiculoResult AtualizaValorVeiculo(AtualizaValorVeiculoRequest request, IPrecificacaoVeiculoModulo precificacaoVeiculoModulo)
        {

            var result = new AtualizaValorVeiculoResult();
            result.ValVeiculo = request.ValVeiculo;
            result.ValFrete = request.ValFrete;
            result.ValSeguro = request.ValSeguro;

            var veiculo = new VeiVeiculoModulo().ObterVeiculo(request.Empresa, request.Veiculo);
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            var veiModelo = new VeiModeloModulo().ObterVeiModeloFAA(request.Empresa, request.Revenda, request.Modelo);
            // Follow-up sheet for the chassi. It supplies edition, paint type, package and model
            // year for the new-vehicle rules, and may be null.
            var osFicha = new OfiFichaSeguimentoVeiculoModulo().ObterFichaSeguimento(request.Chassi);

            var dadosPrecificacao = new PrecificacaoRetornoModel();

            // Without UsaPrecificacao, dadosPrecificacao stays a default PrecificacaoRetornoModel.
            // Its CalcularPrecificacao value then decides the branch below.
            if (request.UsaPrecificacao)
            {
                dadosPrecificacao = precificacaoVeiculoModulo.VerificaPrecificacao(new VerificaPrecificacaoVeiculoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = request.Cliente,
                    Veiculo = request.Veiculo,
                    Transacao = "",
                });
            }

            if (dadosPrecificacao.CalcularPrecificacao)
            {
                var veiculoPrecificacao = precificacaoVeiculoModulo.BuscaPrecificacaoVeiculo(new PrecificacaoVeiculoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = request.Cliente,
                    Veiculo = request.Veiculo,
                    Transacao = request.TransacaoPrecificacao,
                    CodigoTributacao = request.TributacaoPrecificacao,
                    CodigoFiscal = request.CodigoFiscalPrecificacao
                });

                // The pricing table's value replaces the vehicle price. Freight and insurance keep
                // the request values unless the character test below holds.
                result.ValVeiculo = veiculoPrecificacao.ValorPrecificacao;

                // Compares the character code of veiculo.NovoUsado with 78. The vehicle must have
                // been found here, since no null check guards this access.
                if (Convert.ToInt32(veiculo.NovoUsado) == 78)
                {
                    result.ValFrete = Convert.ToDecimal(veiModelo.FreteVenda.GetValueOrDefault(0));
                    result.ValSeguro = Convert.ToDecimal(veiModelo.ValSeguro.GetValueOrDefault(0));
                }
            }
            else if (request.NovoUsado == 'N')
            {
                // Price mode '2' uses the registered vehicle's dealership price, 0 when that price
                // is null, or the request price when no vehicle was found. Freight and insurance
                // then keep the request values, because they are only reloaded in the else branch.
                if (veiParametro.ValVeiculoCR == '2')
                {
                    result.ValVeiculo = veiculo?.PrecoConcessionaria.GetValueOrDefault(0) ?? result.ValVeiculo;
                }
                else
                {
                    // Pegar o Preco da Edicao se necessario
                    if (Convert.ToInt32(veiParametro.UtilizaPrecoEdicao) == 83 && string.IsNullOrEmpty(request.Veiculo))
                    {
                        // Reached when UtilizaPrecoEdicao's character code is 83 and no vehicle
                        // code was given. Prices by model, edition and model year with a blank
                        // paint type, and falls back to the model's public dealership price when
                        // the edition price is 0.
                        result.ValVeiculo = new VeiModeloEdicaoModulo().BuscaValorEdicao(veiModelo.Empresa, veiModelo.Modelo,
                            new char?(' '), request.Edicao, request.AnoModelo);

                        if (result.ValVeiculo == 0)
                        {
                            result.ValVeiculo = veiModelo.PrecoPublicoRevenda;
                        }
                    }
                    else if (!string.IsNullOrEmpty(request.Veiculo))
                    {

                        // With a vehicle code and a follow-up sheet that has an edition, the
                        // edition price uses the sheet's empresa, paint type, edition and model
                        // year. A 0 result falls back to the public price as above.
                        if (Convert.ToInt32(veiParametro.UtilizaPrecoEdicao) == 83 && osFicha?.Edicao != null)
                        {
                            result.ValVeiculo = new VeiModeloEdicaoModulo().BuscaValorEdicao(osFicha.Empresa, veiModelo.Modelo,
                                osFicha.TipoPintura.ToChar(), osFicha.Edicao, osFicha.AnoModelo);

                            if (result.ValVeiculo == 0)
                            {
                                result.ValVeiculo = veiModelo.PrecoPublicoRevenda;
                            }
                        }
                        else
                        {
                            // Base public price plus one paint surcharge picked by the sheet's
                            // TipoPintura: "M", "P" or "E". Any other type, or no sheet, adds
                            // nothing. Example: public price 90000 with "M" and ValPinturaMRevenda
                            // 1500 gives 91500.
                            result.ValVeiculo = veiModelo.PrecoPublicoRevenda;

                            if (osFicha?.TipoPintura == "M")
                            {
                                result.ValVeiculo = result.ValVeiculo + veiModelo.ValPinturaMRevenda;
                            }

                            if (osFicha?.TipoPintura == "P")
                            {
                                result.ValVeiculo = result.ValVeiculo + veiModelo.ValPinturaPRevenda;
                            }

                            if (osFicha?.TipoPintura == "E")
                            {
                                result.ValVeiculo = result.ValVeiculo + veiModelo.ValPinturaERevenda;
                            }
                        }
                    }

                    // Adds the package value from the follow-up sheet, passing 0 as the third
                    // argument. This happens only in edition-price mode with both the vehicle and
                    // its sheet found and a vehicle code given. Example: an edition price of 95000
                    // and a package of 4000 give 99000.
                    if ((Convert.ToInt32(veiParametro.UtilizaPrecoEdicao) == 83) && (veiculo != null && osFicha != null) && !string.IsNullOrEmpty(request.Veiculo))
                    {
                        // atualiza o valor do pacote se houver
                        result.ValVeiculo = result.ValVeiculo + new VeiculoCompartilhadoModulo().BuscaValorPacote(osFicha.Empresa, osFicha.Pacote, 0);
                    }
                    // In this branch freight and insurance always come from the model. Null values
                    // become 0.
                    result.ValFrete = Convert.ToDecimal(veiModelo.FreteVenda.GetValueOrDefault(0));
                    result.ValSeguro = Convert.ToDecimal(veiModelo.ValSeguro.GetValueOrDefault(0));
                }
            }
            else
            {
                // Used vehicles, or any NovoUsado other than 'N', take the registered dealership
                // price. Freight and insurance are not touched, and the request price stays when
                // no vehicle is found.
                result.ValVeiculo = veiculo?.PrecoConcessionaria.GetValueOrDefault(0) ?? result.ValVeiculo;
            }

            return result;

        }

        /// <summary>
        /// Deletes one negotiation only after its stored payments and accessories are gone. Either
        /// list being non-empty throws a BeltaroException asking the user to remove them first. The
        /// checks and the DELETE run without a shared transaction.
        /// </summary>
        public void ExcluiRegistroVeiNegociacao(int empresa, int revenda, int proposta, int negociacao)
        {
            if (new VeiPagamentoModulo().ObterVeiPagamentos(empresa, revenda, proposta, negociacao).Any())
            {
                throw new BeltaroException("Remova as formas de pagamento para continuar com a ação de exclusão!");
            }

            if (new VeiAcessorioNegociacaoModulo().ObterListaVeiAcessorioNegociacao(empresa, revenda, proposta, negociacao, true).Any())
            {
                throw new BeltaroException("Remova os acessórios para continuar com a ação de exclusão!");
            }

            var sql = @"DELETE FROM VEI_NEGOCIACAO 
                  WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND PROPOSTA = :proposta
					AND NEGOCIACAO = :negociacao";

            this.DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    proposta,
                    negociacao
                });
        }

        /// <summary>
        /// Sets result.IcmsDesonerado for used-vehicle sales. The amount comes from FuncoesGerais,
        /// using the sale base computed below and the client, transaction type and tax code. The
        /// result is changed in place, and when the guards fail it is left as it was.
        /// </summary>
        public void CalculaValorICMSDesonerado(NegociacaoFaa result, string veiculo, string chassi, char? novoUsado, int cliente)
        {
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(result.Empresa, result.Revenda);
            var cli = new FatClienteModulo().GetFatCliente(cliente);
            // The transaction type comes from the used-sale parameter when novoUsado is 'U', and
            // from the general sale parameter otherwise.
            var transVeiculoLiteral = novoUsado == 'U' ? veiParametro.TipoTransacaoVendaUsado : veiParametro.TipoTransacaoVenda;

            // All three conditions must hold: the dealership has exemption for used vehicles
            // enabled, novoUsado is 'U', and the client takes ICMS as a discount. Otherwise the
            // stored IcmsDesonerado is left untouched.
            if (veiParametro.TemIcmsDesoneradoVu == 'S' && novoUsado == 'U' && cli.IcmsComoDesconto == 'S')
            {
                // Sale base net of discount and bonus, with every nullable part counted as 0.
                // Example: vehicle 50000, freight 1000, accessories 2000, discount 3000, all else
                // 0 gives 50000. It uses Opcionais and Acessorios as already totalled on result,
                // so edtValVeiculoChange must have run first.
                var valDesconto = result.ValVeiculo + result.Opcionais + result.ValFrete.GetValueOrDefault(0) + result.ValSeguro.GetValueOrDefault(0) + result.ValEncargosFinanceiros.GetValueOrDefault(0) + result.Acessorios + result.ValIpi.GetValueOrDefault(0) - result.ValDesconto.GetValueOrDefault(0) - result.ValBonus.GetValueOrDefault(0);

                // Leaves the value unchanged when there is no vehicle code, the client is 0, the
                // transaction type is empty, or the base is not positive.
                if (String.IsNullOrEmpty(veiculo) || cliente == 0 || String.IsNullOrEmpty(transVeiculoLiteral) || valDesconto <= 0)
                    return;

                // A null tax code is sent as 0.
                var codigoTrib = result.CodigoTributacaoVei ?? 0;
                var valorDesonerado = new MelveLin.Geral.FuncoesGerais().CalculaICMSDesoneradoVeiculo(veiculo, cliente, transVeiculoLiteral, codigoTrib, Convert.ToDouble(valDesconto), result.Empresa, result.Revenda);

                // Only a positive amount is stored. Totals are then recomputed in place, so Total
                // subtracts the new amount when IcmsdesoneradoDescontadonota is 'S'. The return
                // value is ignored because it is the same object.
                if (valorDesonerado > 0d)
                {
                    result.IcmsDesonerado = Convert.ToDecimal(valorDesonerado);
                    this.edtValVeiculoChange(result, chassi, novoUsado);
                }
            }
        }

        /// <summary>
        /// True only when the payment condition's FINANCIAMENTO_VEICULO is 'S'. A null value or a
        /// missing row counts as 'N'.
        /// </summary>
        public bool CondicaoFinanciamentoVeiculo(int empresa, int condicao)
        {
            var sql = @"select FINANCIAMENTO_VEICULO from FAT_CONDICAO_PAGAMENTO 
                   where EMPRESA  = :empresa
                   and CONDICAO = :condicao";

            return this.DbContext.ExecuteScalar<char?>(sql, new { empresa, condicao }).GetValueOrDefault('N') == 'S';
        }

        #region Cálculo das totalizações

        //Procedimento que desonera o ICMS dos veículos, adiciona os descontos no valor do veículo e a partir do valor do veículo ele atualiza os Visuais da Tela 
        public char VerificaCampoICMSDesonerado(int empresa, int revenda)
        {
            // Inverts the dealership flag. When NAODESCONTAR_ICMSDESONERADO is "S" the result is
            // 'N' and exempted ICMS is not subtracted from Total; in every other case the result
            // is 'S'.
            if (!this.ValidaDescontoDesonerado(empresa, revenda))
            {
                return 'S';
            }
            else
            {
                return 'N';
            }
        }

        /// <summary>
        /// Recomputes every total on result and returns the same instance. Parameters, payments,
        /// accessories and optionals are reloaded from the database on each call, so unsaved
        /// changes to those lists are not reflected. Freight, insurance, charges, taxes, discount
        /// and bonus are taken from result as they are.
        /// </summary>
        public NegociacaoFaa edtValVeiculoChange(NegociacaoFaa result, string Chassi, char? novoUsado)
        {
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(result.Empresa, result.Revenda);

            // Fills in the parameter's default exemption reason only for used sales with exemption
            // enabled. An existing reason on the negotiation is kept.
            if (result.MotivoDesoneracao == null && novoUsado == 'U' && veiParametro.TemIcmsDesoneradoVu == 'S' && veiParametro.MotivoDesoneracao != null)
                result.MotivoDesoneracao = veiParametro.MotivoDesoneracao;

            // Recomputed on every call from the dealership flag, so a stored value on the
            // negotiation is replaced.
            result.IcmsdesoneradoDescontadonota = VerificaCampoICMSDesonerado(result.Empresa, result.Revenda);


            // monta ainda de pagamentos
            var listaVeiPagamento = new VeiPagamentoModulo().ObterVeiPagamentos(result.Empresa, result.Revenda, result.Proposta, result.Negociacao);

            // monta acessorios
            List<VeiAcessorioNegociacaoModel> listaVeiAcessorioNegociacao = new VeiAcessorioNegociacaoModulo().ObterListaVeiAcessorioNegociacao(result.Empresa, result.Revenda, result.Proposta, result.Negociacao, true, "");

            // Only accessories marked Somar 'S' count toward the total. Others contribute 0.
            result.Acessorios = listaVeiAcessorioNegociacao.Sum(x => x.Somar == 'S' ? x.ValAcessorio : 0);

            // monta os opcionais se houver
            var listaOpcional = new VeiOpcionalModeloEdicaoModulo().GetOpcionaisVeiculo(new InputCodigoDescricaoModel
            {
                Empresa = result.Empresa,
                Revenda = result.Revenda,
                Proposta = result.Proposta,
                Chassi = Chassi,
            });

            // Optionals are found by chassi and proposal, not by negotiation number, so every
            // negotiation of the proposal gets the same Opcionais.
            result.Opcionais = listaOpcional.Sum(x => Convert.ToDecimal(x.ValOpcional));

            // SubTotal is vehicle plus optionals plus freight, insurance and financial charges.
            // Missing nullable parts count as 0.
            result.SubTotal = result.ValVeiculo + result.Opcionais + result.ValFrete.GetValueOrDefault(0) + result.ValSeguro.GetValueOrDefault(0) + result.ValEncargosFinanceiros.GetValueOrDefault(0);
            // Lifted nullable addition: if any nullable one of these values is null, the sum is
            // null, and the GetValueOrDefault(0) in Total turns the whole deduction into 0.
            var totalPIS_COFINS = result.ValPisSubstTributaria + result.ValCofinsSubstTributa;
            var totalPISCOF_CSLL = totalPIS_COFINS + result.ValCsll;
            decimal icmsDeson = result.IcmsdesoneradoDescontadonota == 'S' ? result.IcmsDesonerado.GetValueOrDefault(0) : 0;

            //totalizacao do financiamento
            result.TotalFinanciamento = result.QtdParcelas.GetValueOrDefault(0) * result.ValParcelas.GetValueOrDefault(0);

            //desconto do IR
            result.ValDescontoIrrf = this.CalcularDescontoIr(result);
            // ValDescontoIrrf has just been recomputed from the SubTotal set above, so the steps
            // must stay in this order. Example: SubTotal 100000, accessories 2000, discount 5000,
            // IRRF 1425 and nothing else gives Total 95575.
            result.Total = result.SubTotal + result.Acessorios + result.ValIpi.GetValueOrDefault(0) + result.ValorSubstTribut.GetValueOrDefault(0) - result.ValDesconto.GetValueOrDefault(0) - result.ValBonus.GetValueOrDefault(0) - icmsDeson - result.ValDescontoIrrf.GetValueOrDefault(0) - totalPISCOF_CSLL.GetValueOrDefault(0);
            // Entrada is Total minus payments under a financing condition: the dealership's
            // CondicaoFinanciamento, or any condition flagged for vehicle financing. The flag is
            // queried once per payment that does not match the first condition. Example: Total
            // 95575 with a 60000 financed payment gives Entrada 35575.
            result.Entrada = result.Total - listaVeiPagamento.Where(x => x.Condicao == veiParametro.CondicaoFinanciamento || CondicaoFinanciamentoVeiculo(result.Empresa, x.Condicao)).Sum(x => x.ValPagamento);

            var SubTotalPagamentos = listaVeiPagamento.Sum(x => x.ValPagamento);

            // SaldoRestante subtracts all stored payments, financed or not. Zero means the total
            // is fully covered, and a negative value means the payments exceed it.
            result.SaldoRestante = result.Total - SubTotalPagamentos;

            return result;
        }

        #endregion

        #region CálculoCalcularDescontoIr

        /// <summary>
        /// Income tax discount is (SubTotal − discount) × client percentage / 100, rounded through
        /// CNPUtils.RoundToCNPDecimal with −2. Example: (100000 − 5000) × 1.5 / 100 = 1425 before
        /// rounding. It relies on SubTotal already being set on result.
        /// </summary>
        public decimal CalcularDescontoIr(NegociacaoFaa result)
        {

            var parameters = new
            {
                Empresa = result.Empresa,
                Revenda = result.Revenda,
                Proposta = result.Proposta
            };
            // The percentage belongs to the client behind the proposal's contato, found with
            // SQL_PCT_IR_VEICULOS.
            var rs = this.DbContext.ObterScalar<decimal>(SQL_PCT_IR_VEICULOS, parameters);
            var pctIrrf = rs;

            return CNPUtils.RoundToCNPDecimal((result.SubTotal - result.ValDesconto.GetValueOrDefault(0)) * (pctIrrf / 100), -2);
        }
        #endregion

        /// <summary>
        /// Same balance as SaldoRestante in edtValVeiculoChange, but against a sale value the
        /// caller supplies and the stored payments of the given negotiation.
        /// </summary>
        public decimal CalculaSaldoRestante(int empresa, int revenda, int proposta, int negociacao, decimal valorVenda)
        {

            var listaVeiPagamento = new VeiPagamentoModulo().ObterVeiPagamentos(empresa, revenda, proposta, negociacao);

            var SubTotalPagamentos = listaVeiPagamento.Sum(x => x.ValPagamento);

            return valorVenda - SubTotalPagamentos;

        }

        /// <summary>
        /// Sets only the financial approval fields and the financing user on one negotiation,
        /// without a transaction parameter. Null approval codes or date are written as NULL.
        /// </summary>
        public void AlteraAprovacaoFinanceira(int empresa, int revenda, int proposta, int negociacao, int usuFinanciamento, char? aprFinanciamento, char? aprFinanceira, DateTime? dtaAprFinanceira)
        {
            var sql = @"UPDATE VEI_NEGOCIACAO SET
                        USU_FINANCIAMENTO = :usuFinanciamento,
                        APR_FINANCIAMENTO = :aprFinanciamento,
                        APR_FINANCEIRA = :aprFinanceira,
                        DTA_APR_FINANCEIRA = :dtaAprFinanceira
                  WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND PROPOSTA = :proposta
					AND NEGOCIACAO = :negociacao";

            this.DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    proposta,
                    negociacao,
                    aprFinanciamento,
                    usuFinanciamento,
                    aprFinanceira,
                    dtaAprFinanceira
                });
        }
        /// <summary>
        /// Fills only Financeira and QtdParcelas; every other property of the returned model keeps
        /// its default. It runs inside the given transaction when one is passed.
        /// </summary>
        public VeiNegociacaoModel ObterFinanceiraQtdParcelas(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						FINANCEIRA Financeira, 
						QTD_PARCELAS QtdParcelas 
					FROM VEI_NEGOCIACAO 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND PROPOSTA = :proposta
					AND NEGOCIACAO = :negociacao";

            return this.DbContext.Obter<VeiNegociacaoModel>(sql, new { empresa, revenda, proposta, negociacao }, transaction);
        }

        /// <summary>
        /// Clears managerial approval, setting the user and date to NULL and APR_GERENCIAL back to
        /// 'N', so the negotiation can be approved or rejected again.
        /// </summary>
        public void ReabrirNegociacao(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_NEGOCIACAO 
                               SET USU_GERENCIAL = NULL,
                                   APR_GERENCIAL = 'N',
                                   DTA_APR_GERENCIAL = NULL
                             WHERE EMPRESA = :empresa
			                   AND REVENDA = :revenda
			                   AND PROPOSTA = :proposta
			                   AND NEGOCIACAO = :negociacao";

            this.DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao }, transaction);
        }

        /// <summary>
        /// Marks the negotiation rejected with the rejecting user and no approval date. The
        /// APR_GERENCIAL &lt;&gt; 'R' guard leaves an already rejected row, and its original user,
        /// untouched. Rows whose APR_GERENCIAL is NULL are not updated either, since NULL &lt;&gt;
        /// 'R' is not true.
        /// </summary>
        public void RejeitarNegociacao(int empresa, int revenda, int proposta, int negociacao, int usuario, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_NEGOCIACAO
                               SET USU_GERENCIAL = :usuario,
                                   APR_GERENCIAL = 'R',
                                   DTA_APR_GERENCIAL = NULL
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND PROPOSTA = :proposta
                               AND NEGOCIACAO = :negociacao
                               AND APR_GERENCIAL <> 'R'";

            this.DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, usuario }, transaction);
        }

        /// <summary>
        /// Marks the negotiation approved with user and date. Unlike rejection, it has no guard on
        /// the current state, so repeated calls overwrite the user and date.
        /// </summary>
        public void AprovarNegociacao(int empresa, int revenda, int proposta, int negociacao, int usuario, DateTime dtaAprGerencial, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_NEGOCIACAO
                               SET USU_GERENCIAL = :usuario,
                                   APR_GERENCIAL = 'A',
                                   DTA_APR_GERENCIAL = :dtaAprGerencial
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND PROPOSTA = :proposta
                               AND NEGOCIACAO = :negociacao";

            this.DbContext.Execute(sql, new { empresa, revenda, proposta, negociacao, usuario, dtaAprGerencial }, transaction);
        }

        /// <summary>
        /// Resets analysis and financing approval on every negotiation of the proposal, not just
        /// one. It returns the int from DbContext.Execute.
        /// </summary>
        public int ReabrirProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_NEGOCIACAO
                                  SET DTA_ENVIO_ANALISE = null,
                                      APR_FINANCIAMENTO = 'N',
                                      DTA_APR_FINANCIAMENTO = null,
                                      FIB_INTEGRADO = null
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta";

            return this.DbContext.Execute(sql, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// True when any negotiation of the proposal has been sent for analysis, meaning
        /// DTA_ENVIO_ANALISE is set. After ReabrirProposta clears that date, this returns false.
        /// </summary>
        public bool ExistePropostaVeiNegociacao(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var result = this.DbContext.ObterScalar<int>(@"SELECT count(0)
                              from VEI_NEGOCIACAO
                             where EMPRESA   = :empresa
                               and REVENDA   = :revenda
                               and PROPOSTA  = :proposta
                               and DTA_ENVIO_ANALISE is not null ", new { empresa, revenda, proposta }, transaction);

            return result > 0;
        }
        #endregion
    }
}
