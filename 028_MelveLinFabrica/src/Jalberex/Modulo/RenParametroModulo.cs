/*
 * Reads per-dealer configuration from the REN_PARAMETRO table, where each row is keyed by the pair
 * EMPRESA and REVENDA. Most methods fetch one column for that pair and turn the flag 'S' into
 * true; a NULL, a missing row or any other value gives false. The two lookups by DN number and by
 * external ids first fetch only the pair, then call ObterRenParametro(int, int) to load the full
 * row. SelTamanhoFrota and SelecionaEmpresaRevenda fill a SelRegistro with a query and its
 * settings and run it, returning it with the loaded data. Most queries bind ':name' placeholders
 * from anonymous objects through DbContext, but GetAgendaOnline goes through Conexao.GetInstance()
 * instead.
 */
namespace MelveLin.Fabrica.Renault.Modulo
{
    using MelveLin.DTO.Models.Fabrica.Renault;
    using MelveLin.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Dynamic;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// parametros jalberex
    /// </summary>
    public class RenParametroModulo : BaseModulo
    {
        /// <summary>
        /// Helper instance used only by UtilizaAgendaOnline for BuscaParametros;
        /// SelecionaEmpresaRevenda creates its own FuncoesGerais instead.
        /// </summary>
        FuncoesGerais funcoes = new FuncoesGerais();

        public RenParametroModulo()
            : base()
        {
        }

        /// <summary>
        /// Passes the given context on to BaseModulo; the DbContext used by the queries below comes
        /// from the base class.
        /// </summary>
        public RenParametroModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext _dbContext)
            : base(_dbContext)
        {
        }

        /// <summary>
        /// Pre-selected keys for a selection list. SelTamanhoFrota reads this from the filter
        /// object it receives, not from the instance it is called on.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// Identifica se a revenda utiliza agenda online
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <returns>retorna numero DN</returns>
        public string UtilizaAgendaOnline(int Empresa, int Revenda)
        {
            // This empty DataSet is replaced straight away by the result of BuscaParametros.
            var tb = new DataSet();
            // The filter is built as text from the two integers plus a fixed flag test, so a row
            // matches only when UTILIZA_AGENDA_ONLINE is exactly 'S'; 'N' or NULL yields no rows.
            tb = funcoes.BuscaParametros(new string[] { "NUMERO_DN" },
                "REN_PARAMETRO",
                new string[] {" EMPRESA = " + Empresa +
                              " and REVENDA = " + Revenda +
                              " and UTILIZA_AGENDA_ONLINE = 'S'" });

            // Returns the first matching row's NUMERO_DN, or null when no row matched, so null
            // here means the pair does not use online scheduling rather than being an error.
            return tb.Tables[0].Rows.Count > 0 ? tb.Tables[0].Rows[0]["NUMERO_DN"].ToString() : null;
        }

        public RenParametroModel ObterRenParametro(int empresa, int revenda)
        {
            // Each column is aliased to the RenParametroModel property it fills, so
            // DbContext.Obter can map by name; a new column needs an alias that matches a model
            // property. GRAVA_LOG_PLR_API is coalesced to 'N', so a row found here never gives
            // null for GravaLogPlrApi, while other columns may be null.
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_DN NumeroDn,
						PREFIXO_ARQ_PECA PrefixoArqPeca,
						PREFIXO_ARQ_VEICULO PrefixoArqVeiculo,
						DIR_ENTRADA DirEntrada,
						DIR_SAIDA DirSaida,
						USU_LEADS UsuLeads,
						DEPARTAMENTO_LEADS DepartamentoLeads,
						NAVEGADOR_ICM NavegadorIcm,
						URL_ICM UrlIcm,
						FUNCAO_PAIS FuncaoPais,
						FUNCAO_MAX_KM FuncaoMaxKm,
						FUNCAO_MAX_TEMPO FuncaoMaxTempo,
						FUNCAO_NUM_NIVEIS FuncaoNumNiveis,
						DTA_ALTERACAO DtaAlteracao,
						NAVEGADOR Navegador,
						URL Url,
						UTILIZA_CONSULTA_ICM UtilizaConsultaIcm,
						ICM_AUTOMATICO IcmAutomatico,
						FUNCAO_TAXA_EXIBICAO FuncaoTaxaExibicao,
						ULT_FATURA_GERADA UltFaturaGerada,
						FATURA_AUTOMATICA FaturaAutomatica,
						CATEGORIA_SERVICO CategoriaServico,
						CODIGO_TRIBUTACAO_SERVICO CodigoTributacaoServico,
						CODIGO_MUNICIPAL CodigoMunicipal,
						ACRESCIMO_DESCONTO AcrescimoDesconto,
						NOVA_GARANTIA NovaGarantia,
						TRANSACAO_REEMBOLSO TransacaoReembolso,
						TRANSACAO_REPOSICAO TransacaoReposicao,
						PLR2_EMPRESA Plr2Empresa,
						PLR2_FILIAL Plr2Filial,
						PEDIDO_OBS_PADRAO PedidoObsPadrao,
						PEDIDO_TIPO PedidoTipo,
						PEDIDO_COND_PGTO PedidoCondPgto,
						PEDIDO_CLIENTE PedidoCliente,
						PEDIDO_VIA_TRANS PedidoViaTrans,
						PEDIDO_COMPRADOR PedidoComprador,
						PEDIDO_VENDEDOR PedidoVendedor,
						UTILIZA_SALES_FORCE UtilizaSalesForce,
						USUARIO_SALES_FORCE UsuarioSalesForce,
						SENHA_SALES_FORCE SenhaSalesForce,
						TOKEN_SALES_FORCE TokenSalesForce,
						USUARIOS_NOTIFIC_SALES UsuariosNotificSales,
						BLOQ_COMERCIAL_SALES BloqComercialSales,
						BLOQ_QUALIDADE_SALES BloqQualidadeSales,
						INF_DTA_ENTREGA InfDtaEntrega,
						PLR2_WEBSERVICE Plr2Webservice,
						PLR2_CHAVE_SEGURANCA Plr2ChaveSeguranca,
						DTA_OS_EXTERNA_GARANTIA DtaOsExternaGarantia,
						PLR2_TIPO_ENVIO Plr2TipoEnvio,
						USUARIO_NOTIFIC_SALES UsuarioNotificSales,
						TIPO_CONTATO_PLR2 TipoContatoPlr2,
						SUB_TIPO_CONTATO_PLR2 SubTipoContatoPlr2,
						FORMA_CONTATO_PLR2 FormaContatoPlr2,
						ORIGEM_TRAFEGO_PLR2 OrigemTrafegoPlr2,
						VENDEDOR_PLR2 VendedorPlr2,
						TRANSACAO Transacao,
						ENVIO_OPCIONAIS_SALESFORCE EnvioOpcionaisSalesforce,
						UTILIZA_SALES_FORCE_FULL UtilizaSalesForceFull,
						USUARIO_SALES_FORCE_FULL UsuarioSalesForceFull,
						SENHA_SALES_FORCE_FULL SenhaSalesForceFull,
						TOKEN_SALES_FORCE_FULL TokenSalesForceFull,
						USUARIOS_NOTIFIC_SALES_FULL UsuariosNotificSalesFull,
						BLOQ_COMERCIAL_SALES_FULL BloqComercialSalesFull,
						BLOQ_QUALIDADE_SALES_FULL BloqQualidadeSalesFull,
						USUARIO_NOTIFIC_SALES_FULL UsuarioNotificSalesFull,
						ENVIO_OPCIONAIS_SALES_FULL EnvioOpcionaisSalesFull,
						UTILIZA_NOVO_PLR UtilizaNovoPlr,
						DTA_ULT_FATURAMENTO DtaUltFaturamento,
						INTEGRA_OS IntegraOs,
						CATEGORIAS_OS CategoriasOs,
						USUARIO_NOTIFIC_WEBSERVICE_OS UsuarioNotificWebserviceOs,
						INTEGRA_KCOMMERCE IntegraKcommerce,
						VENDEDOR_KCOMMERCE VendedorKcommerce,
						BLOQUEIO_BIRCAR BloqueioBircar,
						DTA_OS_REVISAO DtaOsRevisao,
						TIPO_SERVICO_MONTADORA TipoServicoMontadora,
						TIPO_SERVICO_REDE TipoServicoRede,
						TIPO_SERVICO_CLIENTE TipoServicoCliente,
						UTILIZA_AGENDA_ONLINE UtilizaAgendaOnline,
						USUARUIO_AGENDA_ONLINE UsuaruioAgendaOnline,
						SENHA_AGENDA_ONLINE SenhaAgendaOnline,
						TOKEN_AGENDA_ONLINE TokenAgendaOnline,
						CLIENT_SECRET_AGENDA_ONLINE ClientSecretAgendaOnline,
						CLIENT_ID_AGENDA_ONLINE ClientIdAgendaOnline,
						USUARIO_NOTIF_AGENDA_ONLINE UsuarioNotifAgendaOnline,
						URL_AGENDA_ONLINE UrlAgendaOnline,
						TIPO_SERVICO_AGENDA_ONLINE TipoServicoAgendaOnline,
						USUARIO_NOTIFIC_PLR4 UsuarioNotificPlr4,
						DTA_ULT_COMUNIC_CARGA_PLR4 DtaUltComunicCargaPlr4,
						DTA_ULT_COMUNIC_ESTSELL_PLR4 DtaUltComunicEstsellPlr4,
						DTA_ULT_COMUNIC_PEND_PLR4 DtaUltComunicPendPlr4,
						DTA_ULT_COMUNIC_ORDEM_PLR4 DtaUltComunicOrdemPlr4,
						DTA_ULT_COMUNIC_TRANS_PLR4 DtaUltComunicTransPlr4,
						DTA_ULT_COMUNIC_STAT_PLR4 DtaUltComunicStatPlr4,
						PEDIDO_OBS_PADRAO_PLR4 PedidoObsPadraoPlr4,
						PEDIDO_COND_PGTO_PLR4 PedidoCondPgtoPlr4,
						PEDIDO_VIA_TRANS_PLR4 PedidoViaTransPlr4,
						PEDIDO_CLIENTE_PLR4 PedidoClientePlr4,
						PEDIDO_COMPRADOR_PLR4 PedidoCompradorPlr4,
						PEDIDO_VENDEDOR_PLR4 PedidoVendedorPlr4,
						PEDIDO_TIPO_PLR4 PedidoTipoPlr4,
						WEBSERVICE_PLR4 WebservicePlr4,
						USUARIO_PLR4 UsuarioPlr4,
						SENHA_PLR4 SenhaPlr4,
						TIPO_ENVIO_PLR4 TipoEnvioPlr4,
						TIPO_CONTATO_PLR4 TipoContatoPlr4,
						SUB_TIPO_CONTATO_PLR4 SubTipoContatoPlr4,
						FORMA_CONTATO_PLR4 FormaContatoPlr4,
						ORIGEM_TRAFEGO_PLR4 OrigemTrafegoPlr4,
						VENDEDOR_PLR4 VendedorPlr4,
						TRANSACAO_PLR4 TransacaoPlr4,
						CLIENTE_DIF_RESERVA_SALES ClienteDifReservaSales,
						NRO_DIAS_AGENDA_ONLINE NroDiasAgendaOnline,
						DTA_ULT_ENVIO_AGENDA_ONLINE DtaUltEnvioAgendaOnline,
						HORARIO_PADRAO_AGENDA_ONLINE HorarioPadraoAgendaOnline,
						UTILIZA_CHECKLIST_REN UtilizaChecklistRen,
						UTILIZA_OPT_INOUT UtilizaOptInout,
						OPTI_EMAIL_NOT OptiEmailNot,
						OPTI_BELTARO_URL OptiBeltaroUrl,
						OPTI_BELTARO_USUARIO OptiBeltaroUsuario,
						OPTI_BELTARO_SENHA OptiBeltaroSenha,
						OPTI_AWS_ASSCESS_KEY OptiAwsAsscessKey,
						OPTI_AWS_SECURET OptiAwsSecuret,
						OPTI_FILA_ENTRADA OptiFilaEntrada,
						OPTI_FILA_SAIDA OptiFilaSaida,
						OPTI_AWS_REGIAO OptiAwsRegiao,
						UTILIZA_PLR_API UtilizaPlrApi,
						URL_BASE_COMUNICACAO_PLR_API UrlBaseComunicacaoPlrApi,
						USUARIO_PLR_API UsuarioPlrApi,
						SENHA_PLR_API SenhaPlrApi,
						COALESCE(GRAVA_LOG_PLR_API, 'N') GravaLogPlrApi,
						CAMINHO_LOG_PLR_API CaminhoLogPlrApi,
						ID_CONCESSIONARIA_MUVSTOK IdConcessionariaMuvstok,
						ID_FILIAL_MUVSTOK IdFilialMuvstok,
						CODIGO_EXTERNO_MUVSTOK CodigoExternoMuvstok,
						OBSERVACAO_PADRAO_PLR_API ObservacaoPadraoPlrApi,
						CONDICAO_PLR_API CondicaoPlrApi,
						VIA_TRANSPORTE_PLR_API ViaTransportePlrApi,
						TIPO_PEDIDO_PLR_API TipoPedidoPlrApi,
						FORNECEDOR_PLR_API FornecedorPlrApi,
						COMPRADOR_PLR_API CompradorPlrApi,
						VENDEDOR_PLR_API VendedorPlrApi,
						TIPO_CONTATO_PLR_API TipoContatoPlrApi,
						SUB_TIPO_CONTATO_PLR_API SubTipoContatoPlrApi,
						FORMA_CONTATO_PLR_API FormaContatoPlrApi,
						ORIGEM_TRAFEGO_PLR_API OrigemTrafegoPlrApi,						
						HABILITA_INTEGRACAO_RDCS AS HabilitaIntegracaoRdcs,
                        URL_TOKEN_RDCS AS UrlTokenRdcs,
                        URL_INTEGRACAO_RDCS AS UrlIntegracaoRdcs,
                        CLIENT_ID_RDCS AS ClientIdRdcs,
                        CERTIFICADO_KID_RDCS AS CertificadoKidRdcs,
                        PRIVATE_KEY_RDCS AS PrivateKeyRdcs,
                        SENHA_CERTIFICADO_RDCS AS SenhaCertificadoRdcs,
                        API_KEY_RDCS AS ApiKeyRdcs,
						URL_INTEGRACAO_OPTIN_DMSDI as UrlIntegracaoOptinDmsdi,
						API_KEY_OPTIN_DMSDI as ApiKeyOptinDmsdi,
						API_PASSWORD_OPTIN_DMSDI AS ApiPasswordOptinDmsdi,
						VENDEDOR_PADRAO_BALCAO_PLR VendedorPadraoAtendiBalcao,
						TRANSACAO_PADRAO_BALCAO_PLR TransacaoPadraoAtendiBalcao,
						GRUPO_PECAS_PLR_API GrupoPecasPlrApi,
                        FORNECEDOR_PADRAO_PLR_API FornecedorPadraoPlrApi

					FROM REN_PARAMETRO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's property names bind :empresa and :revenda. The overloads
            // below check this result for null when no row exists.
            return DbContext.Obter<RenParametroModel>(sql, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Two-step lookup: the first query only resolves NUMERO_DN to its Empresa and Revenda,
        /// then the int overload loads every column. For example, a DN stored on pair (1, 3) ends
        /// up as ObterRenParametro(1, 3).
        /// </summary>
        public RenParametroModel ObterRenParametro(string numeroDn)
        {
            var sql = @"SELECT 
								EMPRESA Empresa,
								REVENDA Revenda
                                FROM REN_PARAMETRO
                                WHERE NUMERO_DN = :numeroDn";

            var parametros = DbContext.Obter<RenParametroModel>(sql, new { numeroDn });

            // No row for this DN, so the full-row query is skipped and the caller gets null.
            if (parametros is null)
            {
                return null;
            }

            return ObterRenParametro(parametros.Empresa, parametros.Revenda);
        }

        /// <summary>
        /// Same two-step pattern as the DN lookup, matching codigoGrupoEmpresa against
        /// ID_CONCESSIONARIA_MUVSTOK and codigoEmpresa against ID_FILIAL_MUVSTOK; null when neither
        /// pair matches a row.
        /// </summary>
        public RenParametroModel ObterRenParametroByMuvstokId(int codigoGrupoEmpresa, int codigoEmpresa)
        {
            var sql = @"SELECT 
								EMPRESA Empresa,
								REVENDA Revenda
                                FROM REN_PARAMETRO
                                WHERE ID_CONCESSIONARIA_MUVSTOK = :codigoGrupoEmpresa
                                AND ID_FILIAL_MUVSTOK = :codigoEmpresa";

            var parametros = DbContext.Obter<RenParametroModel>(sql, new { codigoGrupoEmpresa, codigoEmpresa });

            if (parametros is null)
            {
                return null;
            }

            return ObterRenParametro(parametros.Empresa, parametros.Revenda);
        }

        /// <summary>
        /// Loads only the online scheduling credentials and URL. Two aliases
        /// (ClienteSecretAgendaOnline, ClienteIdAgendaOnline) differ from the column names and must
        /// match AgendaOnlineModel properties. The two integers are written into the SQL text
        /// itself rather than bound as parameters.
        /// </summary>
        public AgendaOnlineModel GetAgendaOnline(int Empresa, int Revenda)
        {
            string sQuery = @$"select 
                      USUARUIO_AGENDA_ONLINE as UsuaruioAgendaOnline,  
                      SENHA_AGENDA_ONLINE as SenhaAgendaOnline,       
                      TOKEN_AGENDA_ONLINE as TokenAgendaOnline,      
                      CLIENT_SECRET_AGENDA_ONLINE as ClienteSecretAgendaOnline, 
                      CLIENT_ID_AGENDA_ONLINE as ClienteIdAgendaOnline,     
                      URL_AGENDA_ONLINE as UrlAgendaOnline
                   from REN_PARAMETRO
                   where EMPRESA = {Empresa}
                     and REVENDA = {Revenda}";


            // Runs through Conexao.GetInstance() rather than DbContext, so it does not use a
            // context passed to the constructor.
            return Conexao.GetInstance().Obter<AgendaOnlineModel>(sQuery, false);
        }


        /// <summary>
        /// Builds the fleet-size selection list from REN_TABELA_INTERNA rows tagged 'TAMFRO'.
        /// CODIGO is cast to a number so that ORDER BY sorts numerically, for example 2 before 10
        /// instead of '10' before '2'. The numeric key also fits fChaveTipoString = false.
        /// </summary>
        public SelRegistro SelTamanhoFrota(RenParametroModulo pFiltro)
        {
            string sSQL;
            // Only the type name differs: Oracle uses NUMBER, the other database uses NUMERIC.
            if (DbContext.IsOracle())
            {
                sSQL = @"SELECT cast(CODIGO as number) CODIGO, DESCRICAO
                from REN_TABELA_INTERNA
                where IDENTIF = 'TAMFRO'
                order by CODIGO";
            }
            else
            {
                sSQL = @"SELECT cast(CODIGO as numeric) CODIGO, DESCRICAO
                from REN_TABELA_INTERNA
                where IDENTIF = 'TAMFRO'
                order by CODIGO";
            }

            // Key column Codigo and description Descricao; '.' separates the fields of a key and
            // ',' separates records when selections are encoded.
            SelRegistro selreg = new SelRegistro();
            selreg.fChaveTipoString = false;
            selreg.fCampoChave = "Codigo";
            selreg.fCampoDescricao = "Descricao";
            selreg.fSeparadorCampo = ".";
            selreg.fSeparadorRegistro = ",";
            selreg.fCommandText = sSQL;
            selreg.Colunas = new string[] { "Codigo", "Descricao" };
            selreg.fIndice = 0;
            // Pre-selected keys come from the filter argument, so callers set Selecionados on the
            // object they pass in.
            selreg.fSelecionados = pFiltro.Selecionados;

            //Executa a busca
            selreg.execute();

            return selreg;
        }

        /// <summary>
        /// True only when the column reads exactly "S"; a missing row, NULL, empty string or any
        /// other value gives false.
        /// </summary>
        public bool UtilizaSalesForceFull(int Empresa, int Revenda)
        {
            #region Query

            string qSql = @"SELECT UTILIZA_SALES_FORCE_FULL
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            #endregion

            string retorno = DbContext.ExecuteScalar<string>(qSql, new { Empresa = Empresa, Revenda = Revenda });

            return !string.IsNullOrEmpty(retorno) && retorno.Equals("S");
        }

        /// <summary>
        /// Unlike its siblings, returns the raw flag text, which is null when there is no row or
        /// the column is NULL. The optional transaction is passed through, so the read can run
        /// inside a caller's open transaction.
        /// </summary>
        public string RenUtilizaAgendaOline(int empresa, int revenda, IDbTransaction transaction = null)
        {
            #region Query
            string query = @"SELECT UTILIZA_AGENDA_ONLINE
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda";
            #endregion

            return DbContext.ExecuteScalar<string>(query, new { empresa = empresa, revenda = revenda }, transaction);
        }

        /// <summary>
        /// Read as char? so that a NULL or a missing row becomes null, which never equals 'S', so
        /// the result is false.
        /// </summary>
        public bool UtilizaSalesForce(int Empresa, int Revenda)
        {
            #region Query

            string qSql = @"SELECT UTILIZA_SALES_FORCE
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            #endregion

            return DbContext.ExecuteScalar<char?>(qSql, new { Empresa = Empresa, Revenda = Revenda }) == 'S';

        }


        /// <summary>
        /// Metodo responsálvel por verificar se a empresa/revenda deve integrar com kcomerce
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <returns>Verdadeiro caso integre, Falso caso não integre</returns>
        public bool IntegraKcommerce(int Empresa, int Revenda)
        {
            #region Query

            string qSql = @"SELECT INTEGRA_KCOMMERCE
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            #endregion

            // Same 'S'-only rule as UtilizaSalesForce: NULL, a missing row or any other character
            // returns false.
            return DbContext.ExecuteScalar<char?>(qSql, new { Empresa = Empresa, Revenda = Revenda }) == 'S';
        }

        /// <summary>
        /// Returns the dealer's NUMERO_DN, or null/empty as stored when absent. With
        /// valorComplementar true and a non-empty DN, "076" is prepended; for example DN "12345"
        /// becomes "07612345".
        /// </summary>
        public string BuscaNumeroDN(int empresa, int revenda, bool valorComplementar = false)
        {
            #region Query

            string qSql = @"SELECT NUMERO_DN
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda";

            #endregion

            string retorno = DbContext.ExecuteScalar<string>(qSql, new { empresa = empresa, revenda = revenda });

            // Both operands are plain bools, so & gives the same result here as &&; an empty DN is
            // never prefixed.
            if (!string.IsNullOrEmpty(retorno) & valorComplementar)
            {
                retorno = "076" + retorno;
            }

            return retorno;
        }

        /// <summary>
        /// Boolean form of NOVA_GARANTIA: only "S" is true. RetornaNovaGarantiaJalberex returns the
        /// raw flag instead and also checks the brand.
        /// </summary>
        public bool UtilizaNovaGarantiaJalberex(int Empresa, int Revenda)
        {
            #region Query

            string qSql = @"SELECT NOVA_GARANTIA
                                FROM REN_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            #endregion

            string retorno = DbContext.ExecuteScalar<string>(qSql, new { Empresa = Empresa, Revenda = Revenda });

            return !string.IsNullOrEmpty(retorno) && retorno.Equals("S");
        }

        /// <summary>
        /// True only for "S". Takes a DbTransaction, while UtilizaChecklistCoalesce takes an
        /// IDbTransaction; both return the same boolean for the same row.
        /// </summary>
        public bool UtilizarCheckList(int empresa, int revenda, DbTransaction transaction = null)
        {
            string qSql = @"select UTILIZA_CHECKLIST_REN from REN_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            var retorno = DbContext.ExecuteScalar<string>(qSql, new { empresa = empresa, revenda = revenda }, transaction);

            return retorno == "S";
        }

        public bool UtilizaChecklistCoalesce(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The COALESCE maps a NULL column to 'N' inside SQL; a missing row still gives null
            // from ExecuteScalar, which is also false.
            string qSql = @"select coalesce(UTILIZA_CHECKLIST_REN, 'N')
													    from REN_PARAMETRO
													   where EMPRESA = :empresa
															 and REVENDA = :revenda";

            var retorno = DbContext.ExecuteScalar<string>(qSql, new { empresa = empresa, revenda = revenda }, transaction);

            return retorno == "S";
        }



        /// <summary>
        /// Uses ObterScalar rather than ExecuteScalar; a NULL or missing value becomes null and
        /// compares false against 'S'.
        /// </summary>
        public bool GetBloqueioBircarRen(int empresa, int revenda)
        {

            #region Query

            string qSql = @" select BLOQUEIO_BIRCAR 
                                 from REN_PARAMETRO 
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda";

            #endregion

            return DbContext.ObterScalar<char?>(qSql, new { empresa = empresa, revenda = revenda }) == 'S';
        }

        /// <summary>
        /// Defaults to 'N'. The table is read only when GerRevendaModulo.ObterMarca returns "RENA"
        /// for the pair; then a non-empty NOVA_GARANTIA is converted with ToChar, and otherwise 'N'
        /// is kept.
        /// </summary>
        public char RetornaNovaGarantiaJalberex(int empresa, int revenda)
        {
            GerRevendaModulo revendaModulo = new GerRevendaModulo();

            char retorno = 'N';

            //Verifica se a revenda é do grupo jalberex
            if (revendaModulo.ObterMarca(empresa, revenda) == "RENA")
            {
                //Busca parametro na tabela REN_PARAMETRO
                string novaGarantia = DbContext.Obter<string>(@"select NOVA_GARANTIA from REN_PARAMETRO 
											where EMPRESA = :empresa and REVENDA = :revenda",
                    new { empresa = empresa, revenda = revenda });

                if (!string.IsNullOrEmpty(novaGarantia))
                {
                    retorno = novaGarantia.ToChar();
                }
            }

            return retorno;
        }



        /// <summary>
        /// COALESCE covers a NULL column, and GetValueOrDefault('N') covers the case where no row
        /// exists and the scalar comes back null. Both paths end in false.
        /// </summary>
        public bool UtilizaPlrApi(int Empresa, int Revenda)
        {
            string qSql = @"SELECT COALESCE(UTILIZA_PLR_API, 'N' )
                                  FROM REN_PARAMETRO
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda";

            var retorno = DbContext.ExecuteScalar<char?>(qSql, new { Empresa = Empresa, Revenda = Revenda });

            return retorno.GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Lists every pair whose UTILIZA_PLR_API is 'S'. NULL counts as 'N', so those rows are
        /// left out; only Empresa and Revenda are filled in each model.
        /// </summary>
        public async Task<List<RenParametroModel>> RetornaEmpresasRevendasPlrApiAtivo()
        {
            string qSql = @" SELECT EMPRESA Empresa,
                                    REVENDA Revenda
                               FROM REN_PARAMETRO                              
                                WHERE COALESCE(UTILIZA_PLR_API, 'N') = 'S'";

            return await DbContext.ObterListaAsync<RenParametroModel>(qSql);
        }

        /// <summary>
        /// Selection list of dealers of model.Marca that have PLR API enabled. When model.Usuario
        /// is positive and PermissaoFuncao denies function 284 to that user, the list is narrowed
        /// to the model's own Empresa and Revenda. A Usuario of zero or less skips the check and
        /// lists all matching dealers.
        /// </summary>
        public SelRegistro SelecionaEmpresaRevenda(SelRegistroEmpresaRevendaMarcaModel model)
        {
            var sql = new StringBuilder(@" SELECT GR.EMPRESA,
                                    GR.REVENDA, 
                                    GR.NOME_FANTASIA 
                               FROM GER_REVENDA GR 
                         INNER JOIN REN_PARAMETRO RP ON (RP.EMPRESA = GR.EMPRESA AND
                                                         RP.REVENDA = GR.REVENDA)
                         WHERE GR.MARCA = :Marca
                           AND COALESCE (RP.UTILIZA_PLR_API, 'N' ) = 'S' ");

            // ExpandoObject lets parameters be added conditionally, so :Empresa and :Revenda exist
            // only when the matching SQL text was appended.
            var parameters = new ExpandoObject();

            parameters.TryAdd("Marca", model.Marca);

            if (model.Usuario > 0 && !new FuncoesGerais().PermissaoFuncao(model.Usuario, 284, null))
            {
                sql.Append(" AND GR.EMPRESA = :Empresa");
                sql.Append(" AND GR.REVENDA = :Revenda");

                parameters.TryAdd("Empresa", model.Empresa);
                parameters.TryAdd("Revenda", model.Revenda);
            }

            // Appended after the optional filters so that ORDER BY stays last in the statement.
            sql.Append(" ORDER BY GR.EMPRESA, GR.REVENDA");

            var selReg = new SelRegistro();
            // With no selection given, the model's own pair becomes the default, written in the
            // '.' field format; for example Empresa 1 and Revenda 3 give "1.3". This assigns to
            // the caller's model.
            model.Selecionados ??= model.Empresa + "." + model.Revenda;
            selReg.fChaveTipoString = false;
            // The key is composite: the two field names are listed with ';', while selected values
            // are encoded with '.' between fields and ',' between records, matching the defaulted
            // Selecionados above.
            selReg.fCampoChave = "Empresa;Revenda";
            selReg.fCampoDescricao = "Razão Social";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";
            selReg.fCommandText = sql.ToString();
            selReg.Parameters = parameters;
            // Three column labels for the three selected columns, in query order.
            selReg.Colunas = new string[] { "Empresa", "Revenda", "Razão Social" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = model.MultiplaEscolha;
            selReg.fSelecionados = model.Selecionados;
            selReg.execute();
            return selReg;
        }
    }
}
