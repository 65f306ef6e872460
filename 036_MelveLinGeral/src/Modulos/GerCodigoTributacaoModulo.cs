/*
 * Reads and writes rows of GER_CODIGO_TRIBUTACAO, the tax-code table keyed by company (EMPRESA)
 * and code (CODIGO_TRIBUTACAO). Data goes through two paths: the shared Conexao instance runs the
 * queries whose company and code are written into the SQL text, and the instance DbContext runs
 * the queries with named bind parameters and the insert. Column aliases in each SELECT must match
 * the target model's property names, and the insert's placeholders must match
 * GerCodigoTributacaoModel's properties. The pick-dialog methods build a SelRegistro, call execute
 * on it and return it so the caller can read the choice. ProximoCodigoTributacaoDisponivel and
 * CriaRegistroGerCodigoTributacao both take an optional transaction, so a caller can compute a new
 * code and insert it in one unit of work.
 */
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// The DbContext property and the three-argument ExisteRegistro used below are not declared in
    /// this class; they are reached through BaseModulo.
    /// </summary>
    public class GerCodigoTributacaoModulo : BaseModulo
    {
        /// <summary>
        /// Leaves the context to BaseModulo, so methods that use DbContext rely on whatever the
        /// base sets up.
        /// </summary>
        public GerCodigoTributacaoModulo() : base() { }

        /// <summary>
        /// Hands the given context to the base, so the DbContext-based queries and the insert run
        /// on the caller's connection.
        /// </summary>
        public GerCodigoTributacaoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
        }


        /// <summary>
        /// Returns only the column list and FROM clause, with no WHERE. The trailing space after
        /// the table name lets a caller append a clause directly. With modelNovo true, the aliases
        /// are PascalCase names of the current models. With false, they are older camelCase names,
        /// and some differ by more than case. For example, BASE_ICM becomes baseICMS and
        /// PCT_BASE_ICMS_RETIDO becomes pacoteBaseICMSRetido, so the legacy form fits only types
        /// with those property names.
        /// </summary>
        public static string GetSelectString(bool modelNovo = true)
        {
            return $@"select EMPRESA as {(modelNovo ? "Empresa" : "empresa")},
							 CODIGO_TRIBUTACAO as {(modelNovo ? "CodigoTributacao" : "codTributacao")},
							 DES_CODIGO_TRIBUTACAO as {(modelNovo ? "DesCodigoTributacao" : "descricaoCodTributacao")},
							 BASE_ICM as {(modelNovo ? "BaseICM" : "baseICMS")},
							 SUBSTITUICAO as {(modelNovo ? "Substituicao" : "substituicao")},
							 CODIGO_NF as {(modelNovo ? "CodigoNF" : "codNF")},
							 OPERACAO_FISCAL as {(modelNovo ? "OperacaoFiscal" : "operacaoFiscal")},
							 CODIGO_ECF_DE as {(modelNovo ? "CodigoECFDE" : "codigoEcfDE")},
							 CODIGO_ECF_FE as {(modelNovo ? "CodigoECFFE" : "codigoEcfFE")},
							 CODIGO_ECF_EX as {(modelNovo ? "CodigoECFEx" : "codigoEcfEX")},
							 ALIQUOTA_ISSQN as {(modelNovo ? "AliquotaISSQN" : "aliquotaISSQN")},
							 BCRED_ISEN_OUT as {(modelNovo ? "BCredIsenOut" : "baseReducaoIsenOut")},
							 CODIGO_CST as {(modelNovo ? "CodigoCST" : "codCST")},
							 ORIGEM as {(modelNovo ? "Origem" : "origem")},
							 CODIGO_CST_OUTRO as {(modelNovo ? "CodigoCSTOutro" : "codCSTOutro")},
							 BASE_ICMS_NORMAL as {(modelNovo ? "BaseICMSNormal" : "baseICMSNormal")},
							 PCT_BASE_ICMS_RETIDO as {(modelNovo ? "PctBaseICMSRetido" : "pacoteBaseICMSRetido")},
							 OBRIGAR_CST_OUTRO_VEIC_USADOS as {(modelNovo ? "ObrigarCSTOutroVeicUsados" : "cstOutroVeiculoUsado")},
							 PERC_RED_BASE_ICM as {(modelNovo ? "PercRedBaseICM" : "percRedBaseICM")},
							 GRAVA_ISENTO_OUTROS as {(modelNovo ? "GravaIsentoOutros" : "gravaIsentoOutros")},
							 REDUZ_IPI_COM_BASEICMSTST as {(modelNovo ? "ReduzIpiComBaseicmstst" : "reduzIpiComBaseicmstst")}
                        from GER_CODIGO_TRIBUTACAO ";
        }


        /// <summary>
        /// Lists code and description for one company, sorted by code. The company number is
        /// written into the SQL text instead of being bound. The query takes no transaction,
        /// because it runs through Conexao and not DbContext.
        /// </summary>
        public List<ComboGerCodigoTributacao> GetComboGerCodigoTributacao(int empresa)
        {
            string sql =
           $@"select CODIGO_TRIBUTACAO as CodigoTributacao,
		                                DES_CODIGO_TRIBUTACAO as DesCodigoTributacao
                                from GER_CODIGO_TRIBUTACAO where EMPRESA = {empresa} order by CODIGO_TRIBUTACAO";

            return Conexao.GetInstance().ObterLista<ComboGerCodigoTributacao>(sql, true);
        }


        /// <summary>
        /// Opens a pick dialog for the company's codes. With multipla true, several records may be
        /// chosen, joined by "," with fields separated by ".".
        /// </summary>
        /// <summary>
        /// The pick dialog as the fiscal-code screens open it: several codes may be chosen when
        /// duplicating.
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroGerCodigoTributacao(int empresa, bool isDuplicacao = false)
            => SelRegistroGerCodigoTributacao(isDuplicacao, empresa);

        /// <summary>
        /// The argument order (bool, int) is what separates this overload from the (int, bool) one
        /// above. The key is numeric (fChaveTipoString false), and the dialog columns are headed
        /// Código and Descrição, while the query's aliases are CodigoTributacao and
        /// DesCodigoTributacao.
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroGerCodigoTributacao(bool multipla, int empresa)
        {
            MelveLin.Utils.CNPComponentes.SelRegistro selecao = new MelveLin.Utils.CNPComponentes.SelRegistro();
            selecao.fCampoDescricao = "Descrição";
            selecao.fChaveTipoString = false;
            selecao.fCampoChave = "Código";
            selecao.fCampoDescricao = "Descrição";
            selecao.fCaption = "Seleção de código de tributação";
            selecao.fSeparadorCampo = ".";
            selecao.fSeparadorRegistro = ",";
            selecao.Colunas = new string[] { "Código", "Descrição" };
            selecao.fCommandText = $@"select CODIGO_TRIBUTACAO as CodigoTributacao,
		                                DES_CODIGO_TRIBUTACAO as DesCodigoTributacao
                                from GER_CODIGO_TRIBUTACAO where EMPRESA = {empresa} order by CODIGO_TRIBUTACAO";
            selecao.fIndice = 0;
            selecao.fMultiplaEscolha = multipla;
            // Starts with nothing preselected. The overload that takes a filter model passes its
            // Selecionados value instead.
            selecao.fSelecionados = "";
            // The same object is returned after execute, so its selection state is what the caller
            // reads.
            selecao.execute();

            return selecao;
        }

        /// <summary>
        /// Filters on the code alone, with no company condition, so a row with that code in any
        /// company returns the code. When no row matches, the nullable type lets the result be
        /// null.
        /// </summary>
        public int? ObterTributacao(int codigo)
        {
            string sql = $@"select CODIGO_TRIBUTACAO from GER_CODIGO_TRIBUTACAO where CODIGO_TRIBUTACAO = :codigo";

            return DbContext.ObterScalar<int?>(sql, new { codigo });
        }

        /// <summary>
        /// Reuses the static lookup, which also writes a log entry, and trims its result to code
        /// and description in an anonymous object. It returns null when that lookup finds nothing.
        /// The object return type suits callers that serialize the value rather than use its
        /// members.
        /// </summary>
        public object GetGerCodigoTributacaoDes(int empresa, int codigoTributacao)
        {
            GerCodigoTributacaoModel codTributacao = GetGerCodigoTributacao(empresa, codigoTributacao);
            if (codTributacao == null)
                return null;

            return new
            {
                CodigoTributacao = codTributacao.CodigoTributacao,
                DesCodigoTributacao = codTributacao.DesCodigoTributacao
            };
        }


        /// <summary>
        /// Reads only eleven columns, so other GerCodigoTributacaoModel properties, such as
        /// CodigoNF or Origem, are left at their defaults. When utilizaCodigoTributacaoWhere is
        /// false, codigoTributacao is ignored and the query matches every code of the company,
        /// while Obter still returns a single model.
        /// </summary>
        public static GerCodigoTributacaoModel GetGerCodigoTributacao(int empresa, int codigoTributacao, bool utilizaCodigoTributacaoWhere = true)
        {
            #region SQL

            string sql = $@"select OPERACAO_FISCAL as OperacaoFiscal,
                                BASE_ICM as BaseICM,
                                PERC_RED_BASE_ICM as PercRedBaseICM,
                                SUBSTITUICAO as Substituicao,
                                CODIGO_CST as CodigoCST,
                                CODIGO_TRIBUTACAO as CodigoTributacao,
                                DES_CODIGO_TRIBUTACAO as DesCodigoTributacao,
                                EMPRESA,
                                PCT_BASE_ICMS_RETIDO as PctBaseIcmsRetido,
                                BASE_ICMS_NORMAL as BaseICMSNormal,
								ALIQUOTA_ISSQN as AliquotaISSQN
                           from GER_CODIGO_TRIBUTACAO
                          where EMPRESA = {empresa}";
            if (utilizaCodigoTributacaoWhere)
            {
                sql += $" and CODIGO_TRIBUTACAO = {codigoTributacao}";
            }
            #endregion

            GerCodigoTributacaoModel codigoModel = Conexao.GetInstance().Obter<GerCodigoTributacaoModel>(sql, true);

            // Logs the three arguments and the returned model as one-line JSON, at Informacao
            // severity, under the Sistema process and Select operation. A null result is
            // serialized as null. The call is not awaited, so its outcome is not observed here.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel { Descricao = $"GerCodigoTributacaoModulo.GetGerCodigoTributacao: {JsonConvert.SerializeObject(new { parametros = new { empresa, codigoTributacao, utilizaCodigoTributacaoWhere }, retorno = codigoModel }, Newtonsoft.Json.Formatting.None)}", Processo = EnumListaProcessos.Sistema, Operacao = EnumListaOperacoes.Select }, EnumListaSeveridades.Informacao);

            return codigoModel;
        }

        /// <summary>
        /// Reads only the SUBSTITUICAO flag for one company and code, using bound parameters, and
        /// converts it to a single char through ExecuteScalar&lt;char&gt;.
        /// </summary>
        public char RetornaSubstituicao(int empresa, int codigoTributacao)
        {
            string sql = @"SELECT SUBSTITUICAO 
						FROM GER_CODIGO_TRIBUTACAO 
						WHERE EMPRESA = :empresa
						AND CODIGO_TRIBUTACAO = :codigoTributacao";

            object param = new { empresa, codigoTributacao };
            char objRetorno = DbContext.ExecuteScalar<char>(sql, param);

            return objRetorno;
        }


        /// <summary>
        /// Selects the full column set. When codigoTributacao is null, the code clause is not
        /// appended and every code of the company comes back. For example, empresa 3 and code 10
        /// adds AND CODIGO_TRIBUTACAO = :codigoTributacao. The parameter object carries
        /// codigoTributacao in both cases, but it is referenced only when the clause is present.
        /// </summary>
        public List<GerCodigoTributacaoModel> ObterListaGerCodigoTributacao(int empresa, int? codigoTributacao = null, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT EMPRESA Empresa,
							CODIGO_TRIBUTACAO CodigoTributacao,
							DES_CODIGO_TRIBUTACAO DesCodigoTributacao,
							BASE_ICM BaseICM,
							SUBSTITUICAO Substituicao,
							CODIGO_NF CodigoNF,
							OPERACAO_FISCAL OperacaoFiscal,
							CODIGO_ECF_DE CodigoECFDE,
							CODIGO_ECF_FE CodigoECFFE,
							CODIGO_ECF_EX CodigoECFEx,
							ALIQUOTA_ISSQN AliquotaISSQN,
							BCRED_ISEN_OUT BCredIsenOut,
							CODIGO_CST CodigoCST,
							ORIGEM Origem,
							CODIGO_CST_OUTRO CodigoCSTOutro,
							BASE_ICMS_NORMAL BaseICMSNormal,
							PCT_BASE_ICMS_RETIDO PctBaseICMSRetido,
							OBRIGAR_CST_OUTRO_VEIC_USADOS ObrigarCSTOutroVeicUsados,
							PERC_RED_BASE_ICM PercRedBaseICM,
							GRAVA_ISENTO_OUTROS GravaIsentoOutros,
							REDUZ_IPI_COM_BASEICMSTST ReduzIpiComBaseicmstst 
						FROM GER_CODIGO_TRIBUTACAO  
						WHERE EMPRESA = :empresa ";

            if (codigoTributacao != null)
            {
                sql += @" AND CODIGO_TRIBUTACAO = :codigoTributacao ";
            }

            // Passing the caller's transaction lets the query see rows written earlier in that
            // same transaction.
            List<GerCodigoTributacaoModel> lista = DbContext.ObterLista<GerCodigoTributacaoModel>(sql, new { empresa, codigoTributacao }, transaction);
            return lista;
        }


        /// <summary>
        /// Binds each placeholder to the GerCodigoTributacaoModel property of the same name, so
        /// renaming a property without updating the placeholder breaks the insert. The caller must
        /// supply CodigoTributacao. Nothing here checks whether the key already exists, so
        /// ExisteRegistro or ProximoCodigoTributacaoDisponivel is the way to pick a free one.
        /// </summary>
        public void CriaRegistroGerCodigoTributacao(GerCodigoTributacaoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO GER_CODIGO_TRIBUTACAO (EMPRESA,
					CODIGO_TRIBUTACAO,
					DES_CODIGO_TRIBUTACAO,
					BASE_ICM,
					SUBSTITUICAO,
					CODIGO_NF,
					OPERACAO_FISCAL,
					CODIGO_ECF_DE,
					CODIGO_ECF_FE,
					CODIGO_ECF_EX,
					ALIQUOTA_ISSQN,
					BCRED_ISEN_OUT,
					CODIGO_CST,
					ORIGEM,
					CODIGO_CST_OUTRO,
					BASE_ICMS_NORMAL,
					PCT_BASE_ICMS_RETIDO,
					OBRIGAR_CST_OUTRO_VEIC_USADOS,
					PERC_RED_BASE_ICM,
					GRAVA_ISENTO_OUTROS,
					REDUZ_IPI_COM_BASEICMSTST) VALUES (:Empresa,
					:CodigoTributacao,
					:DesCodigoTributacao,
					:BaseICM,
					:Substituicao,
					:CodigoNF,
					:OperacaoFiscal,
					:CodigoECFDE,
					:CodigoECFFE,
					:CodigoECFEx,
					:AliquotaISSQN,
					:BCredIsenOut,
					:CodigoCST,
					:Origem,
					:CodigoCSTOutro,
					:BaseICMSNormal,
					:PctBaseICMSRetido,
					:ObrigarCSTOutroVeicUsados,
					:PercRedBaseICM,
					:GravaIsentoOutros,
					:ReduzIpiComBaseicmstst)";

            DbContext.Execute(sql, registro, transaction);
        }


        /// <summary>
        /// Takes the company's highest code plus one, and COALESCE turns an empty company into 0 +
        /// 1 = 1. For example, existing codes 1, 2 and 5 give 6, so gaps are not reused.
        /// </summary>
        public int ProximoCodigoTributacaoDisponivel(int empresa, IDbTransaction transaction = null)
        {
            string sql = "select COALESCE(MAX(CODIGO_TRIBUTACAO), 0) + 1 from GER_CODIGO_TRIBUTACAO where EMPRESA = :empresa";

            return DbContext.ExecuteScalar<int>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Returns the same code and description pairs as the combo method, in the same order. Here
        /// the company is a bound parameter and the query runs through DbContext.
        /// </summary>
        public List<RetornaCodigoTributacao> GetCodigoTributacao(int empresa)
        {
            string sql = "select CODIGO_TRIBUTACAO CodigoTributacao, DES_CODIGO_TRIBUTACAO DesCodigoTributacao from GER_CODIGO_TRIBUTACAO where EMPRESA = :empresa order by CODIGO_TRIBUTACAO";
            List<RetornaCodigoTributacao> codTributacao = DbContext.ObterLista<RetornaCodigoTributacao>(sql, new { empresa });
            return codTributacao;
        }

        /// <summary>
        /// The key heading here is "Cód." instead of "Código", and the query selects raw column
        /// names without aliases. Records the caller passes in pFiltro.Selecionados are
        /// preselected, and multiple choice is off unless it is requested.
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroGerCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro, bool fMultiplaEscolha = false)
        {
            string fCommandText = $@"select CODIGO_TRIBUTACAO,DES_CODIGO_TRIBUTACAO from GER_CODIGO_TRIBUTACAO where EMPRESA = {pFiltro.Empresa} order by CODIGO_TRIBUTACAO";

            MelveLin.Utils.CNPComponentes.SelRegistro selRegistro = new MelveLin.Utils.CNPComponentes.SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descricao",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = fCommandText,
                Colunas = new string[] { "Cód.", "Descricao" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            selRegistro.execute();

            return selRegistro;
        }


        /// <summary>
        /// Joins the reference fiscal codes of one company and dealer (revenda) to their CFOP
        /// operation, transaction type, client category, vehicle situation, state and tax code. The
        /// tax code is matched through CODIGO_TRIBUTACAO_ORI, not CF.CODIGO_TRIBUTACAO, although
        /// both are selected. Because every join is an inner join written in WHERE, a reference row
        /// missing any one of these matches is left out. Rows are ordered by operation description,
        /// then by operation code.
        /// </summary>
        public List<CodigoTributacaoRefCodigoFiscalResult> CodigoTributacaoRefCodigoFiscal(int empresa, int revenda)
        {
            string sql = $@"SELECT TT.UTILIZA_PECAS UtilizaPecas,
						   CF.CODIGO_TRIBUTACAO_ORI CodigoTributacaoOri, 
						   TT.UTILIZA_VEICULOS UtilizaVeiculos,
						   TT.UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
						   TT.UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
						   TT.UTILIZA_OFICINA UtilizaOficina,
						   TT.UTILIZA_DESPESAS UtilizaDespesas,
						   TT.UTILIZA_DESCLIVRE UtilizaDesclivre,
						   PCT_MARGEM_LUCRO_CFOP PctMargemLucroCfop, 
						   CF.TIPO_TRANSACAO TipoTransacao,
						   CF.UF Uf,
						   CF.CATEGORIA Categoria,
						   CF.CODIGO_TRIBUTACAO CodigoTributacao,
						   CF.CODFISCAL_OPERACAO CodfiscalOperacao,
						   CF.SITUACAO Situacao,
						   CT.OPERACAO_FISCAL OperacaoFiscal,
						   ST.DES_SITUACAO DesSituacao,
						   CO.DES_CODFISCAL_OPERACAO DesCodfiscalOperacao, 
						   CO.ALIQUOTA_ICMS AliquotaIcms,
						   CO.ICMS_RETIDO IcmRetido,
						   CO.ICMS_RETIDO_SUBST IcmRetidoSubst,
						   CO.SOMA_ICMS_RETIDO SomaIcmsRetido,
						   CO.ARREDONDA_ICMS ArredondaIcms,
						   CO.CODIGO_ECF CodigoEcf,
						   CO.PAGA_COMISSAO PagaComissao,
						   CO.ENVIA_GARANTIA EnviaGarantia,
						   TT.DES_TIPO_TRANSACAO DesTipoTransacao,
						   TT.TIPO Tipo,
						   TT.SUBTIPO_TRANSACAO SubtipoTransacao,
						   TT.ATUALIZA_DEMANDA AtualizaDemanda,
						   TT.VALORIZACAO Valorizacao,
						   TT.CALCULA_PIS_COFINS CalculaPisCofins,
						   CC.DES_CATEGORIA_CLIENTE DesCategoriaCliente,
						   CC.LINHA_RMP LinhaRmp,
						   CC.LINHA_RMP_VW LinhaRmpVw,
						   CC.CONHECIMENTO_FRETE ConhecimentoFrete,
						   CC.OBJETIVO_VENDAS ObjetivoVendas,
						   CC.PERDESCONTO Perdesconto,
						   CC.INDICA_CONTRATO IndicaContrato,
						   CC.VENDAS_REALIZADAS VendasRealizadas,
						   CC.INDICA_SEGURADORA IndicaSeguradora,
						   CC.ISS_RETIDO IssRetido,
						   ES.NOME Nome,
						   TT.ARMAZENAGEM Armazenagem
					FROM FAT_REF_CODIGO_FISCAL CF,
						 GER_CODIGO_TRIBUTACAO CT,
						 FAT_CODFISCAL_OPERACAO CO,
						 FAT_TIPO_TRANSACAO TT ,
						 FAT_CATEGORIA_CLIENTE CC,
						 VEI_SITUACAO ST,
						 GER_ESTADO ES
					WHERE CF.EMPRESA = CO.EMPRESA
					  AND CF.REVENDA = CO.REVENDA
					  AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
					  AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
					  AND CF.CATEGORIA = CC.CATEGORIA
					  AND CF.EMPRESA = ST.EMPRESA
					  AND CF.SITUACAO = ST.SITUACAO
					  AND CF.UF = ES.UF
					  AND CF.EMPRESA = CT.EMPRESA
					  AND CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO
					  AND CF.EMPRESA = :empresa
					  AND CF.REVENDA = :revenda
					ORDER BY CO.DES_CODFISCAL_OPERACAO,
							 CF.CODFISCAL_OPERACAO";

            return DbContext.ObterLista<CodigoTributacaoRefCodigoFiscalResult>(sql, new { empresa, revenda });
        }

        public string sqlBuscaCodigosBenefFiscal(int Empresa, int CodigoTributacao)
        {
            // Only the SQL text is returned, and the arguments are not used in it. The caller must
            // bind :Empresa and :CodigoTributacao. The join to GER_CODTRIB_BENEFFISCAL is on the
            // company and the code, so only benefit rows of the requested company are included.
            return @"SELECT BF.EMPRESA as Empresa, BF.CODIGO_TRIBUTACAO as CodigoTributacao, BF.COD_BENEF_FISCAL as CodigoBeneficioFiscal
                                   FROM GER_CODIGO_TRIBUTACAO CDT
                                  INNER JOIN GER_CODTRIB_BENEFFISCAL BF ON (CDT.EMPRESA = BF.EMPRESA AND CDT.CODIGO_TRIBUTACAO = BF.CODIGO_TRIBUTACAO)
                                  WHERE CDT.EMPRESA = :Empresa
                                    AND CDT.CODIGO_TRIBUTACAO = :CodigoTributacao ";
        }
        /// <summary>
        /// Reads the same columns as ObterListaGerCodigoTributacao, with the aliases in the casing
        /// of GerCodigoTributacaoCompletoModel, and returns a single model. Unlike the list method,
        /// the code condition is always part of the query.
        /// </summary>
        public GerCodigoTributacaoCompletoModel ObterCodigoTributacao(int empresa, int? codigoTributacao = null, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT EMPRESA Empresa,
								CODIGO_TRIBUTACAO CodigoTributacao,
								DES_CODIGO_TRIBUTACAO DesCodigoTributacao,
								BASE_ICM BaseIcm,
								SUBSTITUICAO Substituicao,
								CODIGO_NF CodigoNf,
								OPERACAO_FISCAL OperacaoFiscal,
								CODIGO_ECF_DE CodigoEcfDe,
								CODIGO_ECF_FE CodigoEcfFe,
								CODIGO_ECF_EX CodigoEcfEx,
								ALIQUOTA_ISSQN AliquotaIssqn,
								BCRED_ISEN_OUT BcredIsenOut,
								CODIGO_CST CodigoCst,
								ORIGEM Origem,
								CODIGO_CST_OUTRO CodigoCstOutro,
								BASE_ICMS_NORMAL BaseIcmsNormal,
								PCT_BASE_ICMS_RETIDO PctBaseIcmsRetido,
								OBRIGAR_CST_OUTRO_VEIC_USADOS ObrigarCstOutroVeicUsados,
								PERC_RED_BASE_ICM PercRedBaseIcm,
								GRAVA_ISENTO_OUTROS GravaIsentoOutros,
								REDUZ_IPI_COM_BASEICMSTST ReduzIpiComBaseicmstst
				FROM GER_CODIGO_TRIBUTACAO  WHERE EMPRESA = :empresa 
					AND CODIGO_TRIBUTACAO = :codigoTributacao ";

            return DbContext.Obter<GerCodigoTributacaoCompletoModel>(sql, new { empresa, codigoTributacao }, transaction);
        }


        /// <summary>
        /// Returns the company's codes that are referenced for the given dealer, transaction type,
        /// state and category in either of two tables. FAT_REF_CODIGO_FISCAL is matched on its
        /// CODIGO_TRIBUTACAO, and FAT_REF_NCM_COD_TRIB on its COD_TRIBUTACAO_ORI. The matching is
        /// done with IN on the base table, so a code referenced in both tables still appears once.
        /// No ORDER BY is given.
        /// </summary>
        public List<RetornaCodigoTributacao> RetornaListaCodigoTributacaoNotaEntrada(int empresa, int revenda, string uf, string transacao, int? categoria)
        {
            string sql = @"select 
						  CODIGO_TRIBUTACAO CodigoTributacao, DES_CODIGO_TRIBUTACAO DesCodigoTributacao
						from 
						  GER_CODIGO_TRIBUTACAO 
						where 
						  EMPRESA = :empresa 
						  and (
							CODIGO_TRIBUTACAO in (
							  select 
								CODIGO_TRIBUTACAO 
							  from 
								FAT_REF_CODIGO_FISCAL 
							  where 
								EMPRESA = :empresa 
								and REVENDA = :revenda
								and TIPO_TRANSACAO = :transacao 
								and UF = :uf 
								and CATEGORIA = :categoria
							) 
							or CODIGO_TRIBUTACAO in (
							  select 
								COD_TRIBUTACAO_ORI 
							  from 
								FAT_REF_NCM_COD_TRIB 
							  where 
								EMPRESA = :empresa 
								and REVENDA = :revenda 
								and TIPO_TRANSACAO = :transacao 
								and UF = :uf 
								and CATEGORIA = :categoria
							)
						  )
";

            // Each named value is bound once and used wherever the name appears. For example,
            // :empresa appears three times and :uf twice.
            object param = new { empresa, revenda, uf, transacao, categoria };
            List<RetornaCodigoTributacao> listaCodTribEntrada = DbContext.ObterLista<RetornaCodigoTributacao>(sql, param);

            return listaCodTribEntrada;
        }


        /// <summary>
        /// Checks that the company and code pair exists through the generic table and condition
        /// helper, with both values bound as parameters.
        /// </summary>
        public bool ExisteRegistro(int empresa, int codigoTributacao)
        {
            return this.ExisteRegistro("GER_CODIGO_TRIBUTACAO",
                "EMPRESA = :empresa AND CODIGO_TRIBUTACAO = :codigoTributacao",
                new
                {
                    empresa,
                    codigoTributacao
                });
        }

        /// <summary>
        /// Reads only BASE_ICM for the company and code. The nullable return type lets a NULL in
        /// that column come back as null instead of zero.
        /// </summary>
        public decimal? RetornaBaseIcm(int empresa, int codigoTributacao)
        {
            return DbContext.ObterScalar<decimal?>(@"SELECT BASE_ICM
                                                        from GER_CODIGO_TRIBUTACAO
                                                       where EMPRESA = :empresa
                                                         and CODIGO_TRIBUTACAO = :codigoTributacao", new
            {
                empresa,
                codigoTributacao
            });
        }

    }
}
