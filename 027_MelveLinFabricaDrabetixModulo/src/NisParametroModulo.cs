/*
 * Reads per-company, per-dealership settings from NIS_PARAMETRO, where each row is identified by
 * EMPRESA and REVENDA. Most methods run one SELECT through the inherited DbContext. They either
 * return a single column, raw or turned into a bool, or map a whole row onto a model through
 * column aliases. ObterListaDdt and ObterParametroIntegracao join GER_REVENDA to filter by brand
 * or to pull the CNPJ. Only some methods accept an optional transaction. VerificarMarcaUsoDrabetix
 * builds helper modules on this instance's DbContext so their queries share the caller's
 * transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisParametroModulo : BaseModulo
    {
        #region [ Construtores ]

        /// <summary>
        /// Leaves DbContext to whatever BaseModulo's parameterless constructor supplies.
        /// </summary>
        public NisParametroModulo()
        {
        }

        /// <summary>
        /// Hands an existing context to BaseModulo so this instance queries through it.
        /// VerificarMarcaUsoDrabetix relies on this to reuse its own context.
        /// </summary>
        public NisParametroModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        #endregion

        #region [ UtilizaRimDrabetix ]

        /// <summary>
        /// Returns the column text as stored, without turning it into a flag, so callers decide
        /// which values mean yes. The optional transaction lets the read run inside the caller's
        /// open work.
        /// </summary>
        public string UtilizaRimDrabetix(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            return DbContext.ExecuteScalar<string>("select UTILIZA_RIM_DRABETIX from NIS_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda }, transaction);
        }

        #endregion

        #region [ UtilizaEcommerce ]

        /// <summary>
        /// The nullable char lets a NULL column come back as null rather than a default character.
        /// No transaction is accepted, so the read runs outside any transaction the caller holds.
        /// </summary>
        public char? UtilizaEcommerce(int Empresa, int Revenda)
        {
            var Sql = $"select UTILIZA_ECOMMERCE from NIS_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<char?>(Sql, new { Empresa, Revenda });
        }

        #endregion

        #region [ EnviaPrecoEcoomerce ]

        public char? EnviaPrecoEcommerce(int empresa, int revenda)
        {
            // Same shape as UtilizaEcommerce, but reads ENVIA_PRECO_ECOMMERCE with lower-case
            // parameter names that match the anonymous object's members.
            var Sql = $"select ENVIA_PRECO_ECOMMERCE from NIS_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.ExecuteScalar<char?>(Sql, new
            {
                empresa,
                revenda
            });
        }

        #endregion

        #region [ UtilizaDrabetixDi ]

        public bool UtilizaDrabetixDi(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            var SQL = $@"SELECT UTILIZA_DRABETIX_DI FROM NIS_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            // The value is read as a nullable int and reduced to a bool: 1 or any other positive
            // value gives true, while 0, negatives and null give false.
            var utilizaDi = DbContext.ExecuteScalar<int?>(SQL, new { Empresa, Revenda }, transaction);
            return utilizaDi != null && utilizaDi > 0;
        }

        #endregion

        #region [ VerificarMarcaUsoDrabetix ]

        /// <summary>
        /// True only when the dealership's brand passes the NISS check and UtilizaDrabetixDi is on;
        /// both lookups share the caller's transaction.
        /// </summary>
        public bool VerificarMarcaUsoDrabetix(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The brand helper is built on this instance's DbContext and given the same
            // transaction, so its read sees the caller's uncommitted changes.
            var GerRevendaModulo = new GerRevendaModulo(DbContext);
            var marca = GerRevendaModulo.ObterMarca(empresa, revenda, transaction);
            // Calls UtilizaDrabetixDi through a second instance built on the same context; calling
            // it on this instance would give the same result.
            var NisParametroModulo = new NisParametroModulo(DbContext);

            // This query runs before the brand test, so both lookups always execute, even when the
            // brand check will fail.
            var utilizaDi = NisParametroModulo.UtilizaDrabetixDi(empresa, revenda, transaction);

            // The brand must pass CNPMarcas.VerificaMarca against NISS and the DI flag must be on.
            // For example, a dealership whose brand passes the NISS check but has
            // UTILIZA_DRABETIX_DI = 0 still returns false.
            return CNPMarcas.VerificaMarca(marca, "NISS") && utilizaDi;
        }

        #endregion

        #region [ ObterNumeroDN ]

        public string ObterNumeroDN(int empresa, int revenda)
        {
            // Reads only NUMERO_DN, with no transaction. ObterParametroIntegracao reads the same
            // column together with the dealership CNPJ.
            string SQL = @"SELECT NUMERO_DN FROM NIS_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            var retorno = DbContext.ExecuteScalar<string>(SQL
            , new { empresa, revenda });

            return retorno;
        }
        #endregion
        #region [ NisPerMinPrecoEcommerce ]

        /// <summary>
        /// Percentual minimo sobre o preco do NIS para utilizar no Ecommerce
        /// </summary>
        public decimal? ObterPerMinPrecoEcommerce(int empresa, int revenda)
        {
            // The percentage comes back as a nullable decimal, so a NULL column is kept as null
            // instead of being read as zero.
            string SQL = @"SELECT PERC_MIN_PRECO_ECOMMERCE FROM NIS_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            var retorno = DbContext.ExecuteScalar<decimal?>(SQL
            , new { empresa, revenda });

            return retorno;
        }
        #endregion

        #region [ Obter Origem do Item de Pedido ]

        public char? ObterOrigemItemPedido(int Empresa, int Revenda)
        {
            // Follows the UtilizaEcommerce pattern, reading ORIGEM_ITEM_PEDIDO as a nullable char
            // without a transaction.
            var Sql = $"select ORIGEM_ITEM_PEDIDO from NIS_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<char?>(Sql, new { Empresa, Revenda });
        }

        #endregion

        #region [ ObterParametrosDdt ]
        
        /// <summary>
        /// Retorna os parametros para consulta do DDT (Dossie de todo do cliente)
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="transaction">Transaction do usuario do banco de dados</param>
        public ParametrosIntegracaoNisModel ObterParametrosDdt(int empresa,
                                                               int revenda,
                                                               IDbTransaction transaction = null)
        {
            #region Montagem da query
            // Aliases rename the DDT columns to ParametrosIntegracaoNisModel properties. The
            // credentials, production flag, traffic origin and message user arrive already mapped
            // for the given company and dealership pair.
            var SQL = @" SELECT  EMPRESA               Empresa,
                                          REVENDA               Revenda,
                                          USUARIO_DDT           Usuario,
                                          SENHA_DDT             Senha,
                                          IS_PROD_DDT           IsProducaoDB,
                                          ORIGEM_TRAFEGO_DDT    OrigemTrafego,
                                          USUARIO_MSG_DDT       UsuarioMensagem
                                    FROM NIS_PARAMETRO
                                    WHERE EMPRESA = :empresa
                                      AND REVENDA = :revenda";
            #endregion

            // The optional transaction is passed through so the read can run inside the caller's
            // unit of work.
            return DbContext.Obter<ParametrosIntegracaoNisModel>(SQL, new
            {
                empresa,
                revenda
            }, transaction);
        }
        
        /// <summary>
        /// Retorna os parametros de multiplas concessoes para consulta do DDT (Dossie de todo do cliente)
        /// </summary>
        /// <param name="transaction">Transaction do usuario do banco de dados</param>
        public List<ParametrosIntegracaoNisModel> ObterListaDdt(IDbTransaction transaction = null)
        {
            #region Montagem da query
            // Lists every dealership configured for DDT. The inner join drops parameter rows with
            // no matching GER_REVENDA row, and the MARCA filter keeps only 'NISS' dealerships.
            // Rows lacking either USUARIO_DDT or SENHA_DDT are left out. USUARIO_MSG_DDT is not
            // selected here.
            var SQL = @" 
                                SELECT  
                                    NP.EMPRESA               Empresa,
                                    NP.REVENDA               Revenda,
                                    NP.USUARIO_DDT           Usuario,
                                    NP.SENHA_DDT             Senha,
                                    NP.IS_PROD_DDT           IsProducao,
                                    NP.ORIGEM_TRAFEGO_DDT    OrigemTrafego
                                FROM 
                                    NIS_PARAMETRO NP
                                INNER JOIN 
                                    GER_REVENDA GR ON
                                        (NP.EMPRESA = GR.EMPRESA 
                                        AND NP.REVENDA = GR.REVENDA)
                                WHERE 
                                    GR.MARCA       = 'NISS'
                                AND NP.USUARIO_DDT IS NOT NULL
                                AND NP.SENHA_DDT   IS NOT NULL";
            #endregion

            // Null is passed as the parameter object because the query has no bind variables.
            return DbContext.ObterLista<ParametrosIntegracaoNisModel>(SQL, null, transaction);
        }
        #endregion

        #region [ ObterParametroIntegracao ]

        /// <summary>
        /// Obtem CNPJ do cliente e o numero da DN da drabetix
        /// </summary>
        /// <param name="empresa">Empresa do cliente</param>
        /// <param name="revenda">Revenda do cliente</param>
        public ObterParametroIntegracaoResult ObterParametroIntegracao(int empresa, int revenda)
        {
            // The inner join takes the CNPJ from the matching GER_REVENDA row. A parameter row
            // whose dealership has no GER_REVENDA entry yields no result row.
            var sql = $@"SELECT 
                                REV.CNPJ Cnpj,
									PAR.NUMERO_DN NumeroDn
						FROM NIS_PARAMETRO PAR 
						INNER JOIN GER_REVENDA REV 
						ON (PAR.EMPRESA = REV.EMPRESA AND PAR.REVENDA = REV.REVENDA) 
						WHERE PAR.EMPRESA = :empresa AND PAR.REVENDA = :revenda ";

            return DbContext.Obter<ObterParametroIntegracaoResult>(sql, new { empresa, revenda });
        }
        #endregion
        #region [ ObterBloqueioBircarNis ]
        /// <summary>
        /// Obtem o bloqueio de bircar drabetix
        /// </summary>
        /// <param name="empresa">Empresa do cliente</param>
        /// <param name="revenda">Revenda do cliente</param>
        public bool GetBloqueioBircarNis(int empresa, int revenda)
        {
            var sql = $@" select BLOQUEIO_BIRCAR 
                                 from NIS_PARAMETRO 
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda";

            // The nullable char is compared with the code of 'S' through lifted int comparison.
            // 'S' gives true, while 'N', lowercase 's' or null give false.
            return DbContext.ObterScalar<char?>(sql, new
            {
                empresa,
                revenda,
            })
            == (int)'S';

        }
        #endregion
        #region [ Obter Parametros Test Drive ]

        public List<NisParametrosTestDriveModel> ObterNisParametrosTestDrive()
        {
            // Has no WHERE clause, so it returns the test-drive settings of every company and
            // dealership, including rows where UTILIZA_TEST_DRIVE is off. Any filtering is left to
            // the caller.
            string sql = $@"SELECT NPR.EMPRESA                     AS Empresa,
                                  NPR.REVENDA                     AS Revenda,
                                  NPR.NUMERO_DN                   AS NumeroDn,
                                  NPR.UTILIZA_TEST_DRIVE          AS UtilizaTestDrive,
                                  NPR.USUARIO_TEST_DRIVE          AS UsuarioTestDrive,
                                  NPR.SENHA_TEST_DRIVE            AS SenhaTestDrive,
                                  NPR.AMBIENTE_TEST_DRIVE         AS AmbienteTestDrive,
                                  NPR.URL_HOMOLOGACAO_TEST_DRIVE  AS UrlHomologacaoTestDrive,
                                  NPR.URL_PRODUCAO_TEST_DRIVE     AS UrlProducaoTestDrive,
                                  NPR.HORARIO_EXECUCAO_TEST_DRIVE AS HorarioExecucaoTestDrive,
                                  NPR.NUMERO_DIAS_TEST_DRIVE      AS NumeroDiasTestDrive,
                                  NPR.INTERVALO_TEST_DRIVE        AS IntervaloTestDrive,
                                  NPR.ULT_ENVIO_TEST_DRIVE        AS UltEnvioTestDrive
                           FROM NIS_PARAMETRO NPR";

            // ObterLista is called with only the SQL, since the query has no parameters and no
            // transaction.
            return DbContext.ObterLista<NisParametrosTestDriveModel>(sql);
        }
        #endregion
        #region [ ObterNisParametro ]

        public NisParametroModel ObterNisParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Maps the whole parameter row onto NisParametroModel, one alias per property. A
            // column added to the model also needs an alias here before it is filled.
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_DN NumeroDn,
						PREFIXO_ARQ_PECA PrefixoArqPeca,
						PREFIXO_ARQ_VEICULO PrefixoArqVeiculo,
						DIR_ENTRADA DirEntrada,
						DIR_SAIDA DirSaida,
						TOKEN Token,
						CONDICAO_DINHEIRO CondicaoDinheiro,
						CONDICAO_CHEQUE CondicaoCheque,
						CONDICAO_FINANCIAMENTO CondicaoFinanciamento,
						CONDICAO_USADO CondicaoUsado,
						INTEGRA_SIN_PECA IntegraSinPeca,
						CONDICAO_OUTROS CondicaoOutros,
						PLR2_EMPRESA Plr2Empresa,
						PLR2_FILIAL Plr2Filial,
						PEDIDO_OBS_PADRAO PedidoObsPadrao,
						PEDIDO_TIPO PedidoTipo,
						PEDIDO_COND_PGTO PedidoCondPgto,
						PEDIDO_CLIENTE PedidoCliente,
						PEDIDO_VIA_TRANS PedidoViaTrans,
						PEDIDO_COMPRADOR PedidoComprador,
						PEDIDO_VENDEDOR PedidoVendedor,
						INF_DTA_ENTREGA InfDtaEntrega,
						INTEGRA_SIN_AGENDAMENTO IntegraSinAgendamento,
						INTEGRA_SIN_PEDIDO IntegraSinPedido,
						PLR2_TIPO_ENVIO Plr2TipoEnvio,
						PLR2_WEBSERVICE Plr2Webservice,
						PLR2_CHAVE_SEGURANCA Plr2ChaveSeguranca,
						INTEGRA_SIN_SERVICO IntegraSinServico,
						INTEGRA_SIN_OS IntegraSinOs,
						TIPO_CONTATO_SIP TipoContatoSip,
						SUB_TIPO_CONTATO_SIP SubTipoContatoSip,
						FORMA_CONTATO_SIP FormaContatoSip,
						ORIGEM_TRAFEGO_SIP OrigemTrafegoSip,
						VENDEDOR_SIP VendedorSip,
						TRANSACAO Transacao,
						MULTIPLAS_SOLICITACOES_SIN MultiplasSolicitacoesSin,
						UTILIZA_NOVO_SIP UtilizaNovoSip,
						BLOQUEIO_BIRCAR BloqueioBircar,
						UTILIZA_DRABETIX_DI UtilizaDrabetixDi,
						UTILIZA_RIM_DRABETIX UtilizaRimDrabetix,
						UTILIZA_OUTRO_CRM UtilizaOutroCrm,
						USUARIO_DDT UsuarioDdt,
						SENHA_DDT SenhaDdt,
						IS_PROD_DDT IsProdDdt,
						ORIGEM_TRAFEGO_DDT OrigemTrafegoDdt,
						USUARIO_MSG_DDT UsuarioMsgDdt,
						USUARIO_SB UsuarioSb,
						SENHA_SB SenhaSb,
						EMAIL_SB EmailSb,
						URL_SB UrlSb,
						USUARIO_PADRAO_SB UsuarioPadraoSb,
						TIPO_SERVICO_RECALL TipoServicoRecall,
						TIPO_SERVICO_SB TipoServicoSb,
						NIS_SB_DMAIS NisSbDmais,
						TIMER_INTEGRACAO TimerIntegracao,
						UTILIZA_ECOMMERCE UtilizaEcommerce,
						ENVIA_PRECO_ECOMMERCE EnviaPrecoEcommerce,
						PERC_MIN_PRECO_ECOMMERCE PercMinPrecoEcommerce,
						ESTOQUE_AUTOMATICO EstoqueAutomatico,
						ORIGEM_ITEM_PEDIDO OrigemItemPedido,
						CNPJ_RIM CnpjRim,
						TIPO_TRANSACAO_SCRAP TipoTransacaoScrap,
						TIPO_TRANSACAO_DEVOLUCAO TipoTransacaoDevolucao,
						CLIENTE_DEVOLUCAO ClienteDevolucao,
						SUBST_AUTOMATICA SubstAutomatica,
						USUARIO_SUBSTITUICAO UsuarioSubstituicao,
						TIPO_TRANSACAO_RETORNO TipoTransacaoRetorno,
						TIPO_ATENDIMENTO_ECOM TipoAtendimentoEcom,
						VENDEDOR_PADRAO_ECOM VendedorPadraoEcom,
						USUARIO_GERENTE UsuarioGerente,
						DTA_ECOM_RESERVA DtaEcomReserva,
						CONDICAO_SINAL_ECOM CondicaoSinalEcom,
						DEPARTAMENTO_SINAL_ECOM DepartamentoSinalEcom,
						ORIGEM_SINAL_ECOM OrigemSinalEcom,
						ORIGEM_CARTAO_ECOM OrigemCartaoEcom,
						BANCO_CARTAO_ECOM BancoCartaoEcom,
						ORIGEM_PIX_ECOM OrigemPixEcom,
						BANCO_PIX_ECOM BancoPixEcom,
						UTILIZA_TEST_DRIVE UtilizaTestDrive,
						USUARIO_TEST_DRIVE UsuarioTestDrive,
						SENHA_TEST_DRIVE SenhaTestDrive,
						AMBIENTE_TEST_DRIVE AmbienteTestDrive,
						URL_HOMOLOGACAO_TEST_DRIVE UrlHomologacaoTestDrive,
						URL_PRODUCAO_TEST_DRIVE UrlProducaoTestDrive,
						HORARIO_EXECUCAO_TEST_DRIVE HorarioExecucaoTestDrive,
						NUMERO_DIAS_TEST_DRIVE NumeroDiasTestDrive,
						CONDICAO_ENTRADA_SALDO_ECOM CondicaoEntradaSaldoEcom,
						NAME_RESP_DOCUSIGN NameRespDocusign,
						EMAIL_RESP_DOCUSIGN EmailRespDocusign,
						CPF_RESP_DOCUSIGN CpfRespDocusign,
						ULT_ENVIO_TEST_DRIVE UltEnvioTestDrive,
						INTERVALO_TEST_DRIVE IntervaloTestDrive
					FROM NIS_PARAMETRO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // Unlike most reads here, this one accepts a transaction, so the full row can be read
            // inside the caller's open work.
            return DbContext.Obter<NisParametroModel>(sql, new { empresa, revenda }, transaction);
        }
        #endregion
    }
}
