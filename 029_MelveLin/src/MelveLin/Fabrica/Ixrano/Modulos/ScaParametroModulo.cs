/*
 * Reads and writes the SCA_PARAMETRO table, whose rows of integration settings are keyed by
 * EMPRESA and REVENDA. Most access goes through the inherited DbContext; a few flag checks go
 * through the Conexao singleton instead. Queries return mapped models, single columns or scalars,
 * and writes return Portuguese status messages, with database errors wrapped in BeltaroException
 * only on the update and delete paths. The wide SELECTs leave out the SENHA and CLIENT_SEC
 * columns, which separate getters read one at a time, and the full UPDATE writes those columns
 * only when a new value is supplied. Before that UPDATE runs, schedules tied to integrations
 * switched to 'N' are deactivated through a GerAgendamentoBaseModulo built at construction, and
 * four builders only assemble SelRegistro lookup descriptors for related tables without running
 * them.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Inherits DbContext from BaseModulo and overrides its Inicializa hook. Every data method here
    /// uses either that context or the Conexao singleton, and none opens its own transaction, so
    /// callers that need several steps to succeed or fail together pass an IDbTransaction through
    /// the optional parameters where a method offers one.
    /// </summary>
    public class ScaParametroModulo : BaseModulo
    {
        /// <summary>
        /// Menu identifier handed to DesativarAgendamentosParametros on every call made by
        /// DesativaAgendamentos; changing it changes which schedule entries those calls address,
        /// for all three integrations at once.
        /// </summary>
        private const int MenuAgendamentoParametros = -44841;

        /// <summary>
        /// Scheduling module used only by DesativaAgendamentos. It is assigned in Inicializa, so
        /// the update path depends on construction having gone through a constructor that calls
        /// Inicializa before AlteraRegistroScaParametro is invoked.
        /// </summary>
        private GerAgendamentoBaseModulo moduloAgendamento { get; set; }

        /// <summary>
        /// Builds the scheduling module on the context passed in, or on the inherited DbContext
        /// when the argument is null, so that when the caller supplies no context the schedule
        /// deactivation and the parameter update use the same context object.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            moduloAgendamento = new GerAgendamentoBaseModulo(dbContext ?? DbContext);
        }

        /// <summary>
        /// Chains to the context constructor with null, which hands null to BaseModulo and runs
        /// Inicializa(null); the body then calls Inicializa with its default argument. Both calls
        /// resolve to the inherited DbContext, and the module from the last call is the one kept in
        /// moduloAgendamento.
        /// </summary>
        public ScaParametroModulo() : this(null) 
        {
            this.Inicializa();
        }

        /// <summary>
        /// Passes the context to BaseModulo first and only then calls Inicializa, so the fallback
        /// to DbContext inside Inicializa sees whatever value the base constructor established.
        /// </summary>
        public ScaParametroModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            this.Inicializa(dbContext);
        }

        /// <summary>
        /// Lists every row of SCA_PARAMETRO. The null literal resolves to the (string,
        /// IDbTransaction) overload, which forwards to the full query with no revenda; the empty
        /// company filter there skips all WHERE conditions.
        /// </summary>
        public List<ScaParametroModel> ObterListaScaParametro(IDbTransaction transaction = null)
        {
            return ObterListaScaParametro(null, transaction);
        }

        /// <summary>
        /// Converts the company code to its decimal string, for example 3 becomes "3", and forwards
        /// with a null revenda, so every row of that company is returned whatever its revenda.
        /// </summary>
        public List<ScaParametroModel> ObterListaScaParametro(int empresa, IDbTransaction transaction = null)
        {
            return ObterListaScaParametro(empresa.ToString(), null, transaction);
        }

        /// <summary>
        /// Company-only form: forwards a null revenda, so only the EMPRESA condition is appended in
        /// the full query.
        /// </summary>
        public List<ScaParametroModel> ObterListaScaParametro(string empresa, IDbTransaction transaction = null)
        {
            return ObterListaScaParametro(empresa, null, transaction);
        }

        /// <summary>
        /// Central list query that every other ObterListaScaParametro overload reaches. It narrows
        /// by EMPRESA, then optionally by REVENDA, and maps the joined columns into
        /// ScaParametroModel. The revenda filter is only honoured when empresa is non-empty; a
        /// revenda passed with a null or empty empresa is ignored and the whole table comes back.
        /// </summary>
        public List<ScaParametroModel> ObterListaScaParametro(string empresa, string revenda = null, IDbTransaction transaction = null)
        {
            // The column list leaves out every SENHA and CLIENT_SEC column, so models from this
            // query carry those properties unset; the dedicated getters further down read them.
            // The LEFT JOIN keeps parameter rows whose ID_TIPO_ORDEM_SERVICO has no match in
            // SCA_CAD_TIPO_ORDEM_SERVICO, leaving CodTipoOrdemServico null for them. WHERE 1 = 1
            // lets the filters below be appended uniformly with AND.
            string sqlCommand = @"SELECT sp.EMPRESA Empresa,
                               sp.REVENDA Revenda,
                               sp.NUMERO_DN NumeroDn,
                               sp.UTILIZA_INTEGRACAO_DD UtilizaIntegracaoDd,
                               sp.ORGANIZACAO_ID_DD OrganizacaoIdDd,
                               sp.URL_TOKEN_DD UrlTokenDd,
                               sp.USUARIO_TOKEN_DD UsuarioTokenDd,
                               sp.CERTIFICADO_DD CertificadoDd,
                               sp.LINK_KAFKA_DD LinkKafkaDd,
                               sp.URL_API_DD UrlApiDd,
                               sp.NVEZES_REPROCESSO_ENTRADA_DD NvezesReprocessoEntradaDd,
                               sp.NVEZES_REPROCESSO_SAIDA_DD NvezesReprocessoSaidaDd,
                               sp.FREQUENCIA_LEITURA_KAFKA_DD FrequenciaLeituraKafkaDd,
                               sp.FREQUENCIA_ENVIO_DD FrequenciaEnvioDd,
                               sp.INTERVALO_REPROCESSO_ENTRAD_DD IntervaloReprocessoEntradDd,
                               sp.INTERVALO_REPROCESSO_SAIDA_DD IntervaloReprocessoSaidaDd,
                               sp.TIPO_SERVICO_MANUTENCAO TipoServicoManutencao,
                               sp.TIPO_SERVICO_MANUTENCAO_CORRE TipoServicoManutencaoCorre,
                               sp.TIPO_SERVICO_REPARO TipoServicoReparo,
                               sp.TIPO_SERVICO_VHC TipoServicoVhc,
                               sp.TIPO_SERVICO_OUTROS TipoServicoOutros,
                               sp.VENDEDOR_PADRAO_DD VendedorPadraoDd,
                               sp.DEPARTAMENTO_PADRAO_DD DepartamentoPadraoDd,
                               sp.CATEGORIA_OS_PADRAO_DD CategoriaOsPadraoDd,
                               sp.MOTIVO_CANCELAMENTO MotivoCancelamento,
                               sp.WEBSERVICE_LEITURA_WHI WebserviceLeituraWhi,
                               sp.WEBSERVICE_GRAVACAO_WHI WebserviceGravacaoWhi,
                               sp.UTILIZA_INTEGRACAO_CORES UtilizaIntegracaoCores,
                               sp.CAMINHO_SFTP CaminhoSftp,
                               sp.PORTA_COMUNICACAO_SFTP PortaComunicacaoSftp,
                               sp.USUARIO_SFTP UsuarioSftp,
                               sp.DIR_SAIDA_SFTP DiretorioSaidaSftp,
                               sp.DIR_SAIDA_SFTP_ENVIADOS DiretorioSaidaSftpEnviados,
                               sp.DIR_ENTRADA_SFTP DiretorioEntradaSftp,
                               sp.DIR_ENTRADA_SFTP_LIDOS DiretorioEntradaSftpLidos,
                               sp.INT_SVC_ENTRADA_ARQUIVOS_H InterServicosEntradaArquivos,
                               sp.PROTOCOLO Protocolo,
                               sp.UTILIZA_INTEGRACAO_WHI UtilizaIntegracaoWhi,
                               sp.DIR_CORES_ENTRADA DiretorioCoresEntrada,
                               sp.DIR_CORES_SAIDA DiretorioCoresSaida,
                               sp.UTILIZA_INTEGRACAO_PMS UtilizaIntegracaoPms,
                               sp.AMBIENTE_ATIVO_PMS AmbienteAtivoPms,
                               sp.LINK_WS_CONSULTA_PROD_PMS LinkWsConsultaProdPms,
                               sp.LINK_WS_CONSULTA_HOMO_PMS LinkWsConsultaHomoPms,
                               sp.METODO_CONSULTA_PMS MetodoConsultaPms,
                               sp.LINK_WS_GRAVA_PROD_PMS LinkWsGravaProdPms,
                               sp.LINK_WS_GRAVA_HOMO_PMS LinkWsGravaHomoPms,
                               sp.METODO_GRAVA_PMS MetodoGravaPms,
                               sp.USUARIO_WHI UsuarioWhi,
                               sp.PROTOCOLO_WHI ProtocoloWhi,
                               sp.PORTA_COMUNICACAO_SFTP_WHI PortaComunicacaoSftpWhi,
                               sp.CAMINHO_SFTP_WHI CaminhoSftpWhi,
                               sp.USUARIO_SFTP_WHI UsuarioSftpWhi,
                               sp.DIR_SAIDA_SFTP_WHI DirSaidaSftpWhi,
                               sp.DIR_FALHA_SFTP_WHI DirFalhaSftpWhi,
                               sp.DIR_SAIDA_SFTP_ENVIADOS_WHI DirSaidaSftpEnviadosWhi,
                               sp.ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
                               sp.SEQUENCIAL_RR SequencialRr,
                               sp.UTILIZA_INTEGRACAO_SAINT UtilizaIntegracaoSaint,
                               sp.AMBIENTE_ATIVO_SAINT AmbienteAtivoSaint,
                               sp.LINK_WS_PROD_SAINT LinkWsProdSaint,
                               sp.LINK_WS_HOMO_SAINT LinkWsHomoSaint,
                               sp.USUARIO_SAINT UsuarioSaint,
                               sp.VALOR_SAINT ValorSaint,
                               sp.DTA_ATUALIZACAO_VALOR DtaAtualizacaoValor,
                               sp.UTILIZA_INTEGRACAO_APIVEC UtilizaIntegracaoApivec, 
                               sp.AMBIENTE_ATIVO_APIVEC AmbienteAtivoApivec, 
                               sp.LINK_TOKEN_PROD_APIVEC LinkTokenProdApivec,
                               sp.LINK_TOKEN_HOMO_APIVEC LinkTokenHomoApivec,
                               sp.LINK_WS_PROD_APIVEC LinkWsProdApivec,
                               sp.LINK_WS_HOMO_APIVEC LinkWsHomoApivec,
                               sp.METODO_APIVEC MetodoApivec, 
                               sp.USUARIO_APIVEC UsuarioApivec,
                               sp.CRM_UTILIZA_INTEGRACAO CrmUtilizaIntegracao,
                               sp.CRM_AMBIENTE_ATIVO CrmAmbienteAtivo,
                               sp.CRM_LINK_WS_CLIENTE_PROD CrmLinkWsClienteProd,
                               sp.CRM_LINK_WS_CLIENTE_HOMO CrmLinkWsClienteHomo,
                               sp.CRM_LINK_WS_VEICULO_PROD CrmLinkWsVeiculoProd,
                               sp.CRM_LINK_WS_VEICULO_HOMO CrmLinkWsVeiculoHomo,
                               sp.CRM_USUARIO CrmUsuario,
                               sp.CRM_DIR_ARQUIVOS_ENVIAR CrmDirArquivosEnviar,
                               sp.CRM_DIR_ARQUIVOS_ENVIADOS CrmDirArquivosEnviados,
                               sp.DSM_UTILIZA_INTEGRACAO DsmUtilizaIntegracao,
                               sp.DSM_AMBIENTE_ATIVO DsmAmbienteAtivo,
                               sp.DSM_LINK_WS_PROD DsmLinkWsProd,
                               sp.DSM_LINK_WS_HOMO DsmLinkWsHomo,
                               sp.DSM_USUARIO DsmUsuario,
                               sp.DSM_DIRETORIO_ENVIAR DsmDiretorioEnviar,
                               sp.DSM_DIRETORIO_ENVIADO DsmDiretorioEnviado,
                               sp.DSM_AOP DsmAop,
                               sp.DSM_WAREHOUSE DsmWarehouse,
                               sp.DSM_DELIVER_CUSTOMER DsmDeliverCustomer,
                               sp.DSM_CATEGORIA_PECA DsmCategoriaPeca,
                               sp.PMS_DIRETORIO_ARQUIVOS PmsDiretorioArquivos,
                               sctos.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
                               sp.BI_FTP_HOST BiFtpHost,
                               sp.BI_FTP_PORTA BiFtpPorta,
                               sp.BI_FTP_USUARIO BiFtpUsuario,                               
                               sp.BI_FTP_DIRETORIO_ARQUIVOS BiFtpDiretorioArquivos,
                               sp.BI_FTP_DIRETORIO_ENVIO BiFtpDiretorioEnvio,
                               sp.DSM_DIR_ENTRADA_RECEBIDOS DsmDiretorioEntradaRecebidos,
                               sp.DSM_DIR_ENTRADA_LIDOS DsmDiretorioEntradaLidos,
                               sp.CLAW_USUARIO ClawUsuario,
                               sp.CLAW_AMBIENTE_ATIVO ClawAmbienteAtivo,
                               sp.CLAW_LINK_WS_HOMO ClawLinkWsHomo,
                               sp.CLAW_LINK_WS_PROD ClawLinkWsProd,
						       sp.CLAW_DIR_GERADOS ClawDirGerados,
						       sp.CLAW_DIR_ENVIADOS ClawDirEnviados,
						       sp.CLAW_DIR_RECEBIDOS ClawDirRecebidos,
						       sp.CLAW_UTILIZA_INTEGRACAO ClawUtilizaIntegracao,
                               sp.CT_UTILIZA_INTEGRACAO CtUtilizaIntegracao,
                               sp.CT_AMBIENTE_ATIVO CtAmbienteAtivo,
                               sp.CT_API_CONTRATO_CLIENT_ID CtApiContratoClientId,
                               sp.CT_API_CONTRATO_CLIENT_SCOPE CtApiContratoClientScope,
                               sp.CT_API_CONTRATO_GRANT_TYPE CtApiContratoGrantType,
                               sp.CT_API_CONTRATO_TOKEN_HOMO CtApiContratoTokenHomo,
                               sp.CT_API_CONTRATO_TOKEN_PROD CtApiContratoTokenProd,
                               sp.CT_API_CONTRATO_WS_HOMO CtApiContratoWsHomo,
                               sp.CT_API_CONTRATO_WS_PROD CtApiContratoWsProd,
                               sp.CT_API_MANUT_CLIENT_ID CtApiManutClientId,
                               sp.CT_API_MANUT_USUARIO CtApiManutUsuario,
                               sp.CT_API_MANUT_GRANT_TYPE CtApiManutGrantType,
                               sp.CT_API_MANUT_TOKEN_HOMO CtApiManutTokenHomo,
                               sp.CT_API_MANUT_TOKEN_PROD CtApiManutTokenProd,
                               sp.CT_API_MANUT_WS_HOMO CtApiManutWsHomo,
                               sp.CT_API_MANUT_WS_PROD CtApiManutWsProd,						       
                               sp.CWS_CAIXA CwsCaixa,
						       sp.CWS_BANCO CwsBanco,
						       sp.CWS_COND_PAGTO_REMESSA CwsCondPagtoRemessa,
						       sp.CWS_COND_PAGTO_NF_ENTRADA CwsCondPagtoNfEntrada,
                               sp.CWS_DIR_GERADOS CwsDirGerados,
                               sp.NPS_OF_VENDAS_HOST NpsOfVendasHost,
                               sp.NPS_OF_VENDAS_PORTA NpsOfVendasPorta,
                               sp.NPS_OF_VENDAS_USUARIO NpsOfVendasUsuario,
                               sp.NPS_OF_VENDAS_DIRETORIO NpsOfVendasDiretorio,
                               sp.NPS_OF_VENDAS_DIRETORIO_SFTP NpsOfVendasDiretorioSftp,
                               sp.NPS_OF_SERVICOS_HOST NpsOfServicosHost,
                               sp.NPS_OF_SERVICOS_PORTA NpsOfServicosPorta,
                               sp.NPS_OF_SERVICOS_USUARIO NpsOfServicosUsuario,
                               sp.NPS_OF_SERVICOS_DIRETORIO NpsOfServicosDiretorio,
                               sp.NPS_OF_SERVICOS_DIRETORIO_SFTP NpsOfServicosDiretorioSftp,
                               sp.NPS_DF_HOST NpsDfHost,
                               sp.NPS_DF_PORTA NpsDfPorta,
                               sp.NPS_DF_USUARIO NpsDfUsuario,
                               sp.NPS_DF_DIRETORIO NpsDfDiretorio,
                               sp.NPS_DF_DIRETORIO_SFTP NpsDfDiretorioSftp,
                               sp.CORES_ACRESCIMO_DESCONTO CoresAcrescimoDesconto,
                               sp.CORES_CATEGORIA_SERVICO CoresCategoriaServico,
                               sp.CORES_COD_MUNICIPAL CoresCodMunicipal,
                               sp.CORES_CODIGO_TRIBUTACAO CoresCodigoTributacao,
                               sp.RESERVA_AUTOMATICA_PECA ReservaAutomaticaPeca,
                               sp.DESFAZ_RESERVA_PECA DesfazReservaPeca,
                               sp.PERMITE_FECHAR_OS PermiteFecharOs,
                               sp.DIAS_ANALISE_SOLICITACAO_PECA DiasAnaliseSolicitacaoPeca,
                               sp.DIAS_TOLERANCIA_POSTERGACAO DiasToleranciaPostergacao,
                               sp.ANALISE_CREDITO_AUTOMATICO AnaliseCreditoAutomatico,
                               sp.DESFAZ_RESERVA_CREDITO DesfazReservaCredito,
                               sp.DIAS_ANALISE_CREDITO_PREVIA DiasAnaliseCreditoPrevia,
                               sp.DIAS_TOLERANCIA_CREDITO DiasToleranciaCredito
                          FROM SCA_PARAMETRO sp 
                          LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO sctos ON (sp.ID_TIPO_ORDEM_SERVICO = sctos.ID_TIPO_ORDEM_SERVICO) 
                         WHERE 1 = 1 ";

            // Null or empty company: no condition is added and the whole table is returned. No
            // parameter object is passed because the SQL then has no bind variables.
            if (string.IsNullOrEmpty(empresa))
            {
                // The transaction is passed by name here because the positional slot for
                // parameters is left empty.
                return DbContext.ObterLista<ScaParametroModel>(sqlCommand, transaction: transaction, convertArrayBase64: true);
            }

            // The leading space keeps the appended condition separate from the 1 = 1 that ends the
            // base text.
            sqlCommand += @" AND EMPRESA = :empresa";
            
            // Example: empresa "1" with revenda "2" produces WHERE 1 = 1  AND EMPRESA = :empresa
            // AND REVENDA = :revenda.
            if (!string.IsNullOrEmpty(revenda))
            {
                sqlCommand += @" AND REVENDA = :revenda";
                // The anonymous object's property names, empresa and revenda, match the lowercase
                // placeholders exactly, which is what binds them.
                return DbContext.ObterLista<ScaParametroModel>(sqlCommand, new { empresa, revenda }, transaction, convertArrayBase64: true);
            }

            // Revenda null or empty: only the company condition applies, so all rows stored for
            // that company come back.
            return DbContext.ObterLista<ScaParametroModel>(sqlCommand, new { empresa }, transaction, convertArrayBase64: true);
        }

        /// <summary>
        /// Returns the UTILIZA_INTEGRACAO_DD flag of every row, unfiltered, so callers decide
        /// themselves whether any row is enabled. It reads through the Conexao singleton rather
        /// than DbContext and has no transaction parameter.
        /// </summary>
        public List<UtilizaIntegracao> UtilizaIntegracadoDigitalDealer()
        {
            string sqlCommand = @"SELECT UTILIZA_INTEGRACAO_DD as UtilizaIntegracaoDd
                    FROM SCA_PARAMETRO";

            // setInternal(true) is called on the singleton right before the read, so the query
            // runs with whatever mode that switch selects.
            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<UtilizaIntegracao>(sqlCommand);
        }

        /// <summary>
        /// Same pattern as the method above for the UTILIZA_INTEGRACAO_CORES column: all rows, no
        /// filter, read through the Conexao singleton after setInternal(true). The list has one
        /// entry per table row, and an empty table gives an empty list.
        /// </summary>
        public List<UtilizaIntegracao> UtilizaIntegracaoCores()
        {
            string sqlCommand = @"SELECT UTILIZA_INTEGRACAO_CORES as UtilizaIntegracaoCores
                    FROM SCA_PARAMETRO";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<UtilizaIntegracao>(sqlCommand);
        }

        /// <summary>
        /// Checks the CORES flag for one company and revenda. The integer arguments are formatted
        /// straight into the SQL text rather than bound, and the scalar is read through Conexao
        /// without setInternal being called in this method.
        /// </summary>
        public bool UtilizaIntegracaoCores(int empresa, int revenda)
        {
            string sqlCommand =
                $@"select UTILIZA_INTEGRACAO_CORES as UtilizaIntegracaoCores
                        from SCA_PARAMETRO 
                        where EMPRESA = {empresa}
                          and REVENDA = {revenda}";

            // Example: empresa 1 and revenda 2 give where EMPRESA = 1 and REVENDA = 2 in the
            // finished text.
            var resultado = Conexao.GetInstance().GetScalar<string>(sqlCommand);
            // Only an exact, case-sensitive "S" counts as enabled; "N", "s", a null value or
            // anything else gives false.
            return resultado == "S";
        }

        /// <summary>
        /// Returns one interval for all enabled rows: the smallest FREQUENCIA_ENVIO_DD among rows
        /// with UTILIZA_INTEGRACAO_DD = 'S'. Rows flagged otherwise are ignored even when their
        /// value is smaller.
        /// </summary>
        public int RetornaIntervaloIntegracaoDigitalDealer(IDbTransaction transaction = null)
        {
            string sqlCommand = @"select MIN(FREQUENCIA_ENVIO_DD)
                            from SCA_PARAMETRO
                            where UTILIZA_INTEGRACAO_DD = 'S'";

            // MIN over no qualifying rows, or over rows whose column is null, yields NULL, which
            // int? carries as null and the ?? replaces with 60. Example: enabled rows holding 30
            // and 15 give 15; no enabled row gives 60.
            return DbContext.ExecuteScalar<int?>(sqlCommand, transaction: transaction) ?? 60;
        }

        /// <summary>
        /// Same rule as the send interval but over FREQUENCIA_LEITURA_KAFKA_DD. The enable filter
        /// still uses UTILIZA_INTEGRACAO_DD, so both intervals depend on the same flag.
        /// </summary>
        public int RetornaIntervaloIntegracaoKafka(IDbTransaction transaction = null)
        {
            string sqlCommand = @"select MIN(FREQUENCIA_LEITURA_KAFKA_DD)
                            from SCA_PARAMETRO
                            where UTILIZA_INTEGRACAO_DD = 'S'";

            // Falls back to 60 when no enabled row has a value, for example when every row is
            // flagged 'N' or the column is null everywhere.
            return DbContext.ExecuteScalar<int?>(sqlCommand, transaction: transaction) ?? 60;
        }

        /// <summary>
        /// Adapter from the key-only base model: copies Empresa and Revenda into a fresh
        /// ScaParametroModel and delegates to the overload below. No other field is copied, so
        /// NumeroDn only narrows the search if ScaParametroModel itself gives it a non-empty
        /// initial value.
        /// </summary>
        public ScaParametroModel ObterRegistroScaParametro(ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            ScaParametroModel registroScaParametro = new ScaParametroModel
            {
                Empresa = identificadorRegistro.Empresa,
                Revenda = identificadorRegistro.Revenda
            };

            return ObterRegistroScaParametro(registroScaParametro, transaction);
        }

        /// <summary>
        /// Reads one parameter row by EMPRESA and REVENDA, optionally also by NUMERO_DN. The model
        /// itself is the parameter object, so :Empresa, :Revenda and :NumeroDn bind to its
        /// properties of the same names.
        /// </summary>
        public ScaParametroModel ObterRegistroScaParametro(ScaParametroModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Same column list and LEFT JOIN as the list query, so the SENHA and CLIENT_SEC
            // columns are again not loaded. When those properties stay null, a model read here and
            // passed back into AlteraRegistroScaParametro leaves the stored secrets unchanged.
            string sqlCommand = @"SELECT sp.EMPRESA Empresa,
                               sp.REVENDA Revenda,
                               sp.NUMERO_DN NumeroDn,
                               sp.UTILIZA_INTEGRACAO_DD UtilizaIntegracaoDd,
                               sp.ORGANIZACAO_ID_DD OrganizacaoIdDd,
                               sp.URL_TOKEN_DD UrlTokenDd,
                               sp.USUARIO_TOKEN_DD UsuarioTokenDd,
                               sp.CERTIFICADO_DD CertificadoDd,
                               sp.LINK_KAFKA_DD LinkKafkaDd,
                               sp.URL_API_DD UrlApiDd,
                               sp.NVEZES_REPROCESSO_ENTRADA_DD NvezesReprocessoEntradaDd,
                               sp.NVEZES_REPROCESSO_SAIDA_DD NvezesReprocessoSaidaDd,
                               sp.FREQUENCIA_LEITURA_KAFKA_DD FrequenciaLeituraKafkaDd,
                               sp.FREQUENCIA_ENVIO_DD FrequenciaEnvioDd,
                               sp.INTERVALO_REPROCESSO_ENTRAD_DD IntervaloReprocessoEntradDd,
                               sp.INTERVALO_REPROCESSO_SAIDA_DD IntervaloReprocessoSaidaDd,
                               sp.TIPO_SERVICO_MANUTENCAO TipoServicoManutencao,
                               sp.TIPO_SERVICO_MANUTENCAO_CORRE TipoServicoManutencaoCorre,
                               sp.TIPO_SERVICO_REPARO TipoServicoReparo,
                               sp.TIPO_SERVICO_VHC TipoServicoVhc,
                               sp.TIPO_SERVICO_OUTROS TipoServicoOutros,
                               sp.VENDEDOR_PADRAO_DD VendedorPadraoDd,
                               sp.DEPARTAMENTO_PADRAO_DD DepartamentoPadraoDd,
                               sp.CATEGORIA_OS_PADRAO_DD CategoriaOsPadraoDd,
                               sp.MOTIVO_CANCELAMENTO MotivoCancelamento,
                               sp.WEBSERVICE_LEITURA_WHI WebserviceLeituraWhi,
                               sp.WEBSERVICE_GRAVACAO_WHI WebserviceGravacaoWhi,
                               sp.UTILIZA_INTEGRACAO_CORES UtilizaIntegracaoCores,
                               sp.CAMINHO_SFTP CaminhoSftp,
                               sp.PORTA_COMUNICACAO_SFTP PortaComunicacaoSftp,
                               sp.USUARIO_SFTP UsuarioSftp,
                               sp.DIR_SAIDA_SFTP DiretorioSaidaSftp,
                               sp.DIR_SAIDA_SFTP_ENVIADOS DiretorioSaidaSftpEnviados,
                               sp.DIR_ENTRADA_SFTP DiretorioEntradaSftp,
                               sp.DIR_ENTRADA_SFTP_LIDOS DiretorioEntradaSftpLidos,
                               sp.INT_SVC_ENTRADA_ARQUIVOS_H InterServicosEntradaArquivos,
                               sp.PROTOCOLO Protocolo,
                               sp.UTILIZA_INTEGRACAO_WHI UtilizaIntegracaoWhi,
                               sp.DIR_CORES_ENTRADA DiretorioCoresEntrada,
                               sp.DIR_CORES_SAIDA DiretorioCoresSaida,
                               sp.UTILIZA_INTEGRACAO_PMS UtilizaIntegracaoPms,
                               sp.AMBIENTE_ATIVO_PMS AmbienteAtivoPms,
                               sp.LINK_WS_CONSULTA_PROD_PMS LinkWsConsultaProdPms,
                               sp.LINK_WS_CONSULTA_HOMO_PMS LinkWsConsultaHomoPms,
                               sp.METODO_CONSULTA_PMS MetodoConsultaPms,
                               sp.LINK_WS_GRAVA_PROD_PMS LinkWsGravaProdPms,
                               sp.LINK_WS_GRAVA_HOMO_PMS LinkWsGravaHomoPms,
                               sp.METODO_GRAVA_PMS MetodoGravaPms,
                               sp.USUARIO_WHI UsuarioWhi,
                               sp.PROTOCOLO_WHI ProtocoloWhi,
                               sp.PORTA_COMUNICACAO_SFTP_WHI PortaComunicacaoSftpWhi,
                               sp.CAMINHO_SFTP_WHI CaminhoSftpWhi,
                               sp.USUARIO_SFTP_WHI UsuarioSftpWhi,
                               sp.DIR_SAIDA_SFTP_WHI DirSaidaSftpWhi,
                               sp.DIR_FALHA_SFTP_WHI DirFalhaSftpWhi,
                               sp.DIR_SAIDA_SFTP_ENVIADOS_WHI DirSaidaSftpEnviadosWhi,
                               sp.ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
                               sp.SEQUENCIAL_RR SequencialRr,
                               sp.UTILIZA_INTEGRACAO_SAINT UtilizaIntegracaoSaint,
                               sp.AMBIENTE_ATIVO_SAINT AmbienteAtivoSaint,
                               sp.LINK_WS_PROD_SAINT LinkWsProdSaint,
                               sp.LINK_WS_HOMO_SAINT LinkWsHomoSaint,
                               sp.USUARIO_SAINT UsuarioSaint,
                               sp.VALOR_SAINT ValorSaint,
                               sp.DTA_ATUALIZACAO_VALOR DtaAtualizacaoValor,
                               sp.UTILIZA_INTEGRACAO_APIVEC UtilizaIntegracaoApivec, 
                               sp.AMBIENTE_ATIVO_APIVEC AmbienteAtivoApivec, 
                               sp.LINK_TOKEN_PROD_APIVEC LinkTokenProdApivec,
                               sp.LINK_TOKEN_HOMO_APIVEC LinkTokenHomoApivec,
                               sp.LINK_WS_PROD_APIVEC LinkWsProdApivec,
                               sp.LINK_WS_HOMO_APIVEC LinkWsHomoApivec,
                               sp.METODO_APIVEC MetodoApivec, 
                               sp.USUARIO_APIVEC UsuarioApivec,
                               sp.CRM_UTILIZA_INTEGRACAO CrmUtilizaIntegracao,
                               sp.CRM_AMBIENTE_ATIVO CrmAmbienteAtivo,
                               sp.CRM_LINK_WS_CLIENTE_PROD CrmLinkWsClienteProd,
                               sp.CRM_LINK_WS_CLIENTE_HOMO CrmLinkWsClienteHomo,
                               sp.CRM_LINK_WS_VEICULO_PROD CrmLinkWsVeiculoProd,
                               sp.CRM_LINK_WS_VEICULO_HOMO CrmLinkWsVeiculoHomo,
                               sp.CRM_USUARIO CrmUsuario,
                               sp.CRM_DIR_ARQUIVOS_ENVIAR CrmDirArquivosEnviar,
                               sp.CRM_DIR_ARQUIVOS_ENVIADOS CrmDirArquivosEnviados,
                               sp.DSM_UTILIZA_INTEGRACAO DsmUtilizaIntegracao,
                               sp.DSM_AMBIENTE_ATIVO DsmAmbienteAtivo,
                               sp.DSM_LINK_WS_PROD DsmLinkWsProd,
                               sp.DSM_LINK_WS_HOMO DsmLinkWsHomo,
                               sp.DSM_USUARIO DsmUsuario,
                               sp.DSM_DIRETORIO_ENVIAR DsmDiretorioEnviar,
                               sp.DSM_DIRETORIO_ENVIADO DsmDiretorioEnviado,
                               sp.DSM_AOP DsmAop,
                               sp.DSM_WAREHOUSE DsmWarehouse,
                               sp.DSM_DELIVER_CUSTOMER DsmDeliverCustomer,
                               sp.DSM_CATEGORIA_PECA DsmCategoriaPeca,
                               sp.PMS_DIRETORIO_ARQUIVOS PmsDiretorioArquivos,
                               sctos.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
                               sp.BI_FTP_HOST BiFtpHost,
                               sp.BI_FTP_PORTA BiFtpPorta,
                               sp.BI_FTP_USUARIO BiFtpUsuario,                               
                               sp.BI_FTP_DIRETORIO_ARQUIVOS BiFtpDiretorioArquivos,
                               sp.BI_FTP_DIRETORIO_ENVIO BiFtpDiretorioEnvio,
                               sp.DSM_DIR_ENTRADA_RECEBIDOS DsmDiretorioEntradaRecebidos,
                               sp.DSM_DIR_ENTRADA_LIDOS DsmDiretorioEntradaLidos,
							   sp.CLAW_USUARIO ClawUsuario,
							   sp.CLAW_AMBIENTE_ATIVO ClawAmbienteAtivo,
							   sp.CLAW_LINK_WS_HOMO ClawLinkWsHomo,
							   sp.CLAW_LINK_WS_PROD ClawLinkWsProd,
							   sp.CLAW_DIR_GERADOS ClawDirGerados,
							   sp.CLAW_DIR_ENVIADOS ClawDirEnviados,
							   sp.CLAW_DIR_RECEBIDOS ClawDirRecebidos,
							   sp.CLAW_UTILIZA_INTEGRACAO ClawUtilizaIntegracao,             
                               sp.CT_UTILIZA_INTEGRACAO CtUtilizaIntegracao,
                               sp.CT_AMBIENTE_ATIVO CtAmbienteAtivo,
                               sp.CT_API_CONTRATO_CLIENT_ID CtApiContratoClientId,
                               sp.CT_API_CONTRATO_CLIENT_SCOPE CtApiContratoClientScope,
                               sp.CT_API_CONTRATO_GRANT_TYPE CtApiContratoGrantType,
                               sp.CT_API_CONTRATO_TOKEN_HOMO CtApiContratoTokenHomo,
                               sp.CT_API_CONTRATO_TOKEN_PROD CtApiContratoTokenProd,
                               sp.CT_API_CONTRATO_WS_HOMO CtApiContratoWsHomo,
                               sp.CT_API_CONTRATO_WS_PROD CtApiContratoWsProd,
                               sp.CT_API_MANUT_CLIENT_ID CtApiManutClientId,
                               sp.CT_API_MANUT_USUARIO CtApiManutUsuario,
                               sp.CT_API_MANUT_GRANT_TYPE CtApiManutGrantType,
                               sp.CT_API_MANUT_TOKEN_HOMO CtApiManutTokenHomo,
                               sp.CT_API_MANUT_TOKEN_PROD CtApiManutTokenProd,
                               sp.CT_API_MANUT_WS_HOMO CtApiManutWsHomo,
                               sp.CT_API_MANUT_WS_PROD CtApiManutWsProd,						       
                               sp.CWS_CAIXA CwsCaixa,
						       sp.CWS_BANCO CwsBanco,
						       sp.CWS_COND_PAGTO_REMESSA CwsCondPagtoRemessa,
						       sp.CWS_COND_PAGTO_NF_ENTRADA CwsCondPagtoNfEntrada,
                               sp.CWS_DIR_GERADOS CwsDirGerados,
                               sp.NPS_OF_VENDAS_HOST NpsOfVendasHost,
                               sp.NPS_OF_VENDAS_PORTA NpsOfVendasPorta,
                               sp.NPS_OF_VENDAS_USUARIO NpsOfVendasUsuario,
                               sp.NPS_OF_VENDAS_DIRETORIO NpsOfVendasDiretorio,
                               sp.NPS_OF_VENDAS_DIRETORIO_SFTP NpsOfVendasDiretorioSftp,
                               sp.NPS_OF_SERVICOS_HOST NpsOfServicosHost,
                               sp.NPS_OF_SERVICOS_PORTA NpsOfServicosPorta,
                               sp.NPS_OF_SERVICOS_USUARIO NpsOfServicosUsuario,
                               sp.NPS_OF_SERVICOS_DIRETORIO NpsOfServicosDiretorio,
                               sp.NPS_OF_SERVICOS_DIRETORIO_SFTP NpsOfServicosDiretorioSftp,
                               sp.NPS_DF_HOST NpsDfHost,
                               sp.NPS_DF_PORTA NpsDfPorta,
                               sp.NPS_DF_USUARIO NpsDfUsuario,
                               sp.NPS_DF_DIRETORIO NpsDfDiretorio,
                               sp.NPS_DF_DIRETORIO_SFTP NpsDfDiretorioSftp,
                               sp.CORES_ACRESCIMO_DESCONTO CoresAcrescimoDesconto,
                               sp.CORES_CATEGORIA_SERVICO CoresCategoriaServico,
                               sp.CORES_COD_MUNICIPAL CoresCodMunicipal,
                               sp.CORES_CODIGO_TRIBUTACAO CoresCodigoTributacao,
                               sp.RESERVA_AUTOMATICA_PECA ReservaAutomaticaPeca,
                               sp.DESFAZ_RESERVA_PECA DesfazReservaPeca,
                               sp.PERMITE_FECHAR_OS PermiteFecharOs,
                               sp.DIAS_ANALISE_SOLICITACAO_PECA DiasAnaliseSolicitacaoPeca,
                               sp.DIAS_TOLERANCIA_POSTERGACAO DiasToleranciaPostergacao,
                               sp.ANALISE_CREDITO_AUTOMATICO AnaliseCreditoAutomatico,
                               sp.DESFAZ_RESERVA_CREDITO DesfazReservaCredito,
                               sp.DIAS_ANALISE_CREDITO_PREVIA DiasAnaliseCreditoPrevia,
                               sp.DIAS_TOLERANCIA_CREDITO DiasToleranciaCredito
                          FROM SCA_PARAMETRO sp
                          LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO sctos ON (sp.ID_TIPO_ORDEM_SERVICO = sctos.ID_TIPO_ORDEM_SERVICO)
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";

            // NUMERO_DN is added only for a non-empty value. Example: NumeroDn "123" appends AND
            // NUMERO_DN = :NumeroDn; null or "" leaves the lookup on company and revenda alone.
            if (!string.IsNullOrEmpty(identificadorRegistro.NumeroDn))
            {
                sqlCommand += @" AND NUMERO_DN = :NumeroDn";
            }

            // Obter returns a single mapped model for the assembled SQL; how zero or several
            // matching rows are handled is decided inside DbContext.
            return DbContext.Obter<ScaParametroModel>(sqlCommand, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts a minimal row: the key, the UTILIZA_INTEGRACAO_DD flag, the reprocess counts,
        /// frequencies and intervals, INT_SVC_ENTRADA_ARQUIVOS_H, VALOR_SAINT and
        /// ID_TIPO_ORDEM_SERVICO. Every other column gets whatever the table defines for omitted
        /// columns. There is no catch here, so a failing insert, such as one the database rejects,
        /// surfaces as the original exception rather than a BeltaroException.
        /// </summary>
        public string CriaRegistroInicialScaParametro(ScaParametroModel registro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"INSERT INTO SCA_PARAMETRO (EMPRESA,
                                                   REVENDA,                                                   
                                                   UTILIZA_INTEGRACAO_DD,
						           NVEZES_REPROCESSO_ENTRADA_DD,
                                                   NVEZES_REPROCESSO_SAIDA_DD,
						           FREQUENCIA_LEITURA_KAFKA_DD,
                                                   FREQUENCIA_ENVIO_DD,
						           INTERVALO_REPROCESSO_ENTRAD_DD,
                                                   INTERVALO_REPROCESSO_SAIDA_DD,
						           INT_SVC_ENTRADA_ARQUIVOS_H,
						           VALOR_SAINT,
						           ID_TIPO_ORDEM_SERVICO)
                                           VALUES (:Empresa,
                                                   :Revenda,                                                   
                                                   :UtilizaIntegracaoDd,
                                                   :NvezesReprocessoEntradaDd,
                                                   :NvezesReprocessoSaidaDd, 
						           :FrequenciaLeituraKafkaDd,
                                                   :FrequenciaEnvioDd,
                                                   :IntervaloReprocessoEntradDd,
                                                   :IntervaloReprocessoSaidaDd,
						           :InterServicosEntradaArquivos,
						           :ValorSaint,
						           :IdTipoOrdemServico)";

            // Execute returns the affected row count; a count above zero yields the success
            // message and anything else the no-row message, so this outcome reaches callers as a
            // string, not as an error.
            if (DbContext.Execute(sqlCommand, registro, transaction, convertArrayBase64: true) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Full insert of every column handled here, including the SENHA and CLIENT_SEC secrets
        /// that the SELECTs leave out. Each :Name placeholder binds to the ScaParametroModel
        /// property of that name, so a column added here needs a matching property, and the column
        /// and VALUES lists must stay in the same order and count.
        /// </summary>
        public string CriaRegistroScaParametro(ScaParametroModel registro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"INSERT INTO SCA_PARAMETRO (EMPRESA,
                                                   REVENDA,
                                                   NUMERO_DN,
                                                   UTILIZA_INTEGRACAO_DD,
                                                   ORGANIZACAO_ID_DD,
                                                   URL_TOKEN_DD,
                                                   USUARIO_TOKEN_DD,
                                                   SENHA_TOKEN_DD,
                                                   CERTIFICADO_DD,
                                                   LINK_KAFKA_DD,
                                                   URL_API_DD,
                                                   NVEZES_REPROCESSO_ENTRADA_DD,
                                                   NVEZES_REPROCESSO_SAIDA_DD,
                                                   FREQUENCIA_LEITURA_KAFKA_DD,
                                                   FREQUENCIA_ENVIO_DD,
                                                   INTERVALO_REPROCESSO_ENTRAD_DD,
                                                   INTERVALO_REPROCESSO_SAIDA_DD,
                                                   TIPO_SERVICO_MANUTENCAO,
                                                   TIPO_SERVICO_MANUTENCAO_CORRE,
                                                   TIPO_SERVICO_REPARO,
                                                   TIPO_SERVICO_VHC,
                                                   TIPO_SERVICO_OUTROS,
                                                   VENDEDOR_PADRAO_DD,
                                                   DEPARTAMENTO_PADRAO_DD,
                                                   CATEGORIA_OS_PADRAO_DD,
                                                   MOTIVO_CANCELAMENTO,
                                                   WEBSERVICE_LEITURA_WHI,
                                                   WEBSERVICE_GRAVACAO_WHI,
                                                   UTILIZA_INTEGRACAO_WHI,
                                                   UTILIZA_INTEGRACAO_CORES,
                                                   CAMINHO_SFTP,
                                                   PORTA_COMUNICACAO_SFTP,
                                                   USUARIO_SFTP,
                                                   SENHA_SFTP,
                                                   DIR_SAIDA_SFTP,
                                                   DIR_SAIDA_SFTP_ENVIADOS,
                                                   DIR_ENTRADA_SFTP,
                                                   DIR_ENTRADA_SFTP_LIDOS,
                                                   INT_SVC_ENTRADA_ARQUIVOS_H,
                                                   PROTOCOLO,
                                                   DIR_CORES_ENTRADA,
                                                   DIR_CORES_SAIDA,
                                                   UTILIZA_INTEGRACAO_PMS,
                                                   AMBIENTE_ATIVO_PMS,
                                                   LINK_WS_CONSULTA_PROD_PMS,
                                                   LINK_WS_CONSULTA_HOMO_PMS,
                                                   METODO_CONSULTA_PMS,
                                                   LINK_WS_GRAVA_PROD_PMS,
                                                   LINK_WS_GRAVA_HOMO_PMS,
                                                   METODO_GRAVA_PMS,
                                                   USUARIO_WHI,
                                                   SENHA_WHI,
                                                   PORTA_COMUNICACAO_SFTP_WHI,
                                                   CAMINHO_SFTP_WHI,
                                                   USUARIO_SFTP_WHI,
                                                   SENHA_SFTP_WHI,
                                                   DIR_SAIDA_SFTP_WHI,
                                                   DIR_FALHA_SFTP_WHI,
                                                   DIR_SAIDA_SFTP_ENVIADOS_WHI,
                                                   ID_TIPO_ORDEM_SERVICO,
                                                   SEQUENCIAL_RR,
                                                   UTILIZA_INTEGRACAO_SAINT,
                                                   AMBIENTE_ATIVO_SAINT,
                                                   LINK_WS_PROD_SAINT,
                                                   LINK_WS_HOMO_SAINT,
                                                   USUARIO_SAINT,
                                                   SENHA_SAINT,
                                                   VALOR_SAINT,
                                                   UTILIZA_INTEGRACAO_APIVEC, 
                                                   AMBIENTE_ATIVO_APIVEC, 
                                                   LINK_TOKEN_PROD_APIVEC,
                                                   LINK_TOKEN_HOMO_APIVEC,
                                                   LINK_WS_PROD_APIVEC,
                                                   LINK_WS_HOMO_APIVEC,
                                                   METODO_APIVEC,
                                                   USUARIO_APIVEC,
                                                   SENHA_APIVEC,
                                                   CRM_UTILIZA_INTEGRACAO,
                                                   CRM_AMBIENTE_ATIVO,
                                                   CRM_LINK_WS_CLIENTE_PROD,
                                                   CRM_LINK_WS_CLIENTE_HOMO,
                                                   CRM_LINK_WS_VEICULO_PROD ,
                                                   CRM_LINK_WS_VEICULO_HOMO ,
                                                   CRM_USUARIO, 
                                                   CRM_SENHA,
                                                   CRM_DIR_ARQUIVOS_ENVIAR,
                                                   CRM_DIR_ARQUIVOS_ENVIADOS,
                                                   DTA_ATUALIZACAO_VALOR,
                                                   DSM_UTILIZA_INTEGRACAO,
                                                   DSM_AMBIENTE_ATIVO,
                                                   DSM_LINK_WS_PROD,
                                                   DSM_LINK_WS_HOMO,
                                                   DSM_USUARIO,
                                                   DSM_SENHA,
                                                   DSM_DIRETORIO_ENVIAR,
                                                   DSM_DIRETORIO_ENVIADO,
                                                   DSM_AOP,
                                                   DSM_WAREHOUSE,
                                                   DSM_DELIVER_CUSTOMER,
                                                   DSM_CATEGORIA_PECA,
                                                   PMS_DIRETORIO_ARQUIVOS,
                                                   BI_FTP_HOST,
                                                   BI_FTP_PORTA,
                                                   BI_FTP_USUARIO,
                                                   BI_FTP_SENHA,
                                                   BI_FTP_DIRETORIO_ARQUIVOS,
                                                   BI_FTP_DIRETORIO_ENVIO,
                                                   DSM_DIR_ENTRADA_RECEBIDOS,
                                                   DSM_DIR_ENTRADA_LIDOS,
						   CLAW_USUARIO,
						   CLAW_SENHA,
						   CLAW_AMBIENTE_ATIVO,
						   CLAW_LINK_WS_HOMO,
						   CLAW_LINK_WS_PROD,
						   CLAW_DIR_GERADOS,
						   CLAW_DIR_ENVIADOS,
						   CLAW_DIR_RECEBIDOS,
						   CLAW_UTILIZA_INTEGRACAO,
                                                   CT_UTILIZA_INTEGRACAO,
                                                   CT_AMBIENTE_ATIVO,
                                                   CT_API_CONTRATO_CLIENT_ID,
                                                   CT_API_CONTRATO_CLIENT_SEC,
                                                   CT_API_CONTRATO_CLIENT_SCOPE,
                                                   CT_API_CONTRATO_GRANT_TYPE,
                                                   CT_API_CONTRATO_TOKEN_HOMO,
                                                   CT_API_CONTRATO_TOKEN_PROD,
                                                   CT_API_CONTRATO_WS_HOMO,
                                                   CT_API_CONTRATO_WS_PROD,
                                                   CT_API_MANUT_CLIENT_ID,
                                                   CT_API_MANUT_CLIENT_SEC,
                                                   CT_API_MANUT_USUARIO,
                                                   CT_API_MANUT_SENHA,
                                                   CT_API_MANUT_GRANT_TYPE,
                                                   CT_API_MANUT_TOKEN_HOMO,
                                                   CT_API_MANUT_TOKEN_PROD,
                                                   CT_API_MANUT_WS_HOMO,
                                                   CT_API_MANUT_WS_PROD,						       
                                                   CWS_CAIXA,
						   CWS_BANCO,
						   CWS_COND_PAGTO_REMESSA,
						   CWS_COND_PAGTO_NF_ENTRADA,
                                                   CWS_DIR_GERADOS,
                                                   NPS_OF_VENDAS_HOST,
                                                   NPS_OF_VENDAS_PORTA,
                                                   NPS_OF_VENDAS_USUARIO,
                                                   NPS_OF_VENDAS_SENHA,
                                                   NPS_OF_VENDAS_DIRETORIO,
                                                   NPS_OF_VENDAS_DIRETORIO_SFTP,
                                                   NPS_OF_SERVICOS_HOST,
                                                   NPS_OF_SERVICOS_PORTA,
                                                   NPS_OF_SERVICOS_USUARIO,
                                                   NPS_OF_SERVICOS_SENHA,
                                                   NPS_OF_SERVICOS_DIRETORIO,
                                                   NPS_OF_SERVICOS_DIRETORIO_SFTP,
                                                   NPS_DF_HOST,
                                                   NPS_DF_PORTA,
                                                   NPS_DF_USUARIO,
                                                   NPS_DF_SENHA,
                                                   NPS_DF_DIRETORIO,
                                                   NPS_DF_DIRETORIO_SFTP,
                                                   CORES_ACRESCIMO_DESCONTO,
                                                   CORES_CATEGORIA_SERVICO,
                                                   CORES_COD_MUNICIPAL,
                                                   CORES_CODIGO_TRIBUTACAO,
                                                   RESERVA_AUTOMATICA_PECA,
                                                   DESFAZ_RESERVA_PECA,
                                                   PERMITE_FECHAR_OS,
                                                   DIAS_ANALISE_SOLICITACAO_PECA,
                                                   DIAS_TOLERANCIA_POSTERGACAO,
                                                   ANALISE_CREDITO_AUTOMATICO,
                                                   DESFAZ_RESERVA_CREDITO,
                                                   DIAS_ANALISE_CREDITO_PREVIA,
                                                   DIAS_TOLERANCIA_CREDITO)
                                           VALUES (:Empresa,
                                                   :Revenda,
                                                   :NumeroDn,
                                                   :UtilizaIntegracaoDd,
                                                   :OrganizacaoIdDd,
                                                   :UrlTokenDd,
                                                   :UsuarioTokenDd,
                                                   :SenhaTokenDd,
                                                   :CertificadoDd,
                                                   :LinkKafkaDd,
                                                   :UrlApiDd,
                                                   :NvezesReprocessoEntradaDd,
                                                   :NvezesReprocessoSaidaDd,
                                                   :FrequenciaLeituraKafkaDd,
                                                   :FrequenciaEnvioDd,
                                                   :IntervaloReprocessoEntradDd,
                                                   :IntervaloReprocessoSaidaDd,
                                                   :TipoServicoManutencao,
                                                   :TipoServicoManutencaoCorre,
                                                   :TipoServicoReparo,
                                                   :TipoServicoVhc,
                                                   :TipoServicoOutros,
                                                   :VendedorPadraoDd,
                                                   :DepartamentoPadraoDd,
                                                   :CategoriaOsPadraoDd,
                                                   :MotivoCancelamento,
                                                   :WebserviceLeituraWhi,
                                                   :WebserviceGravacaoWhi,
                                                   :UtilizaIntegracaoWhi,
                                                   :UtilizaIntegracaoCores,
                                                   :CaminhoSftp,
                                                   :PortaComunicacaoSftp,
                                                   :UsuarioSftp,
                                                   :SenhaSftp,
                                                   :DiretorioSaidaSftp,
                                                   :DiretorioSaidaSftpEnviados,
                                                   :DiretorioEntradaSftp,
                                                   :DiretorioEntradaSftpLidos,
                                                   :InterServicosEntradaArquivos,
                                                   :Protocolo,
                                                   :DiretorioCoresEntrada,
                                                   :DiretorioCoresSaida,
                                                   :UtilizaIntegracaoPms,
                                                   :AmbienteAtivoPms,
                                                   :LinkWsConsultaProdPms,
                                                   :LinkWsConsultaHomoPms,
                                                   :MetodoConsultaPms,
                                                   :LinkWsGravaProdPms,
                                                   :LinkWsGravaHomoPms,
                                                   :MetodoGravaPms,
                                                   :UsuarioWhi,
                                                   :SenhaWhi,
                                                   :PortaComunicacaoSftpWhi,
                                                   :CaminhoSftpWhi,
                                                   :UsuarioSftpWhi,
                                                   :SenhaSftpWhi,
                                                   :DirSaidaSftpWhi,
                                                   :DirFalhaSftpWhi,
                                                   :DirSaidaSftpEnviadosWhi,
                                                   :IdTipoOrdemServico,
                                                   :SequencialRr,
                                                   :UtilizaIntegracaoSaint,
                                                   :AmbienteAtivoSaint,
                                                   :LinkWsProdSaint,
                                                   :LinkWsHomoSaint,
                                                   :UsuarioSaint,
                                                   :SenhaSaint,
                                                   :ValorSaint,
                                                   :UtilizaIntegracaoApivec, 
                                                   :AmbienteAtivoApivec, 
                                                   :LinkTokenProdApivec,
                                                   :LinkTokenHomoApivec,
                                                   :LinkWsProdApivec,
                                                   :LinkWsHomoApivec,
                                                   :MetodoApivec, 
                                                   :UsuarioApivec,
                                                   :SenhaApivec, 
                                                   :CrmUtilizaIntegracao,
                                                   :CrmAmbienteAtivo,
                                                   :CrmLinkWsClienteProd,
                                                   :CrmLinkWsClienteHomo,
                                                   :CrmLinkWsVeiculoProd,
                                                   :CrmLinkWsVeiculoHomo,
                                                   :CrmUsuario,
                                                   :CrmSenha, 
                                                   :CrmDirArquivosEnviar,
                                                   :CrmDirArquivosEnviados,
                                                   :DtaAtualizacaoValor,
                                                   :DsmUtilizaIntegracao,
                                                   :DsmAmbienteAtivo,
                                                   :DsmLinkWsProd,
                                                   :DsmLinkWsHomo,
                                                   :DsmUsuario,
                                                   :DsmSenha,
                                                   :DsmDiretorioEnviar,
                                                   :DsmDiretorioEnviado,
                                                   :DsmAop,
                                                   :DsmWarehouse,
                                                   :DsmDeliverCustomer,
                                                   :DsmCategoriaPeca,
                                                   :PmsDiretorioArquivos,
                                                   :BiFtpHost,
                                                   :BiFtpPorta,
                                                   :BiFtpUsuario,
                                                   :BiFtpSenha,
                                                   :BiFtpDiretorioArquivos,
                                                   :BiFtpDiretorioEnvio,
                                                   :DsmDiretorioEntradaRecebidos,
                                                   :DsmDiretorioEntradaLidos,
						   :ClawUsuario,
						   :ClawSenha,
						   :ClawAmbienteAtivo,
						   :ClawLinkWsHomo,
						   :ClawLinkWsProd,
						   :ClawDirGerados,
						   :ClawDirEnviados,
						   :ClawDirRecebidos,
						   :ClawUtilizaIntegracao,
                                                   :CtUtilizaIntegracao,
                                                   :CtAmbienteAtivo,
                                                   :CtApiContratoClientId,
                                                   :CtApiContratoClientSec,
                                                   :CtApiContratoClientScope,
                                                   :CtApiContratoGrantType,
                                                   :CtApiContratoTokenHomo,
                                                   :CtApiContratoTokenProd,
                                                   :CtApiContratoWsHomo,
                                                   :CtApiContratoWsProd,
                                                   :CtApiManutClientId,
                                                   :CtApiManutClientSec,
                                                   :CtApiManutUsuario,
                                                   :CtApiManutSenha,
                                                   :CtApiManutGrantType,
                                                   :CtApiManutTokenHomo,
                                                   :CtApiManutTokenProd,
                                                   :CtApiManutWsHomo,
                                                   :CtApiManutWsProd,						       
                                                   :CwsCaixa,
						   :CwsBanco,
						   :CwsCondPagtoRemessa,
						   :CwsCondPagtoNfEntrada,
                                                   :CwsDirGerados,
                                                   :NpsOfVendasHost,
                                                   :NpsOfVendasPorta,
                                                   :NpsOfVendasUsuario,
                                                   :NpsOfVendasSenha,
                                                   :NpsOfVendasDiretorio,
                                                   :NpsOfVendasDiretorioSftp,
                                                   :NpsOfServicosHost,
                                                   :NpsOfServicosPorta,
                                                   :NpsOfServicosUsuario,
                                                   :NpsOfServicosSenha,
                                                   :NpsOfServicosDiretorio,
                                                   :NpsOfServicosDiretorioSftp,
                                                   :NpsDfHost,
                                                   :NpsDfPorta,
                                                   :NpsDfUsuario,
                                                   :NpsDfSenha,
                                                   :NpsDfDiretorio,
                                                   :NpsDfDiretorioSftp,
                                                   :CoresAcrescimoDesconto,
                                                   :CoresCategoriaServico,
                                                   :CoresCodMunicipal,
                                                   :CoresCodigoTributacao,
                                                   :ReservaAutomaticaPeca,
                                                   :DesfazReservaPeca,
                                                   :PermiteFecharOs,
                                                   :DiasAnaliseSolicitacaoPeca,
                                                   :DiasToleranciaPostergacao,
                                                   :AnaliseCreditoAutomatico,
                                                   :DesfazReservaCredito,
                                                   :DiasAnaliseCreditoPrevia,
                                                   :DiasToleranciaCredito)";

            // As in the initial insert, success is judged by a positive row count and errors are
            // not wrapped, so database exceptions reach the caller unchanged.
            if (DbContext.Execute(sqlCommand, registro, transaction, convertArrayBase64: true) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Rewrites a row found by the key in identificadorRegistro with the values in registro.
        /// EMPRESA and REVENDA are themselves in the SET list, so the key can move to new values
        /// while the WHERE still matches the old ones. The parameter object built from both
        /// arguments must therefore expose OriginalEmpresa and OriginalRevenda beside the new
        /// values.
        /// </summary>
        public string AlteraRegistroScaParametro(ScaParametroModel registro, ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Each PreparaUpdateSenhas slot expands to its full COLUMN = :Param text, trailing
            // comma included, only for a non-empty value, and to nothing otherwise, so a blank
            // value leaves that column as stored. Example: SenhaSftp "" omits SENHA_SFTP and
            // SenhaSftp "abc" writes it. The same rule covers LINK_WS_PROD_SAINT,
            // LINK_WS_HOMO_SAINT and USUARIO_SAINT. Every slot sits before a fixed assignment and
            // DIAS_TOLERANCIA_CREDITO closes the list unconditionally, which keeps the commas
            // valid for any mix of blank and filled values.
            string sqlCommand = $@"UPDATE SCA_PARAMETRO SET EMPRESA = :Empresa,
                                REVENDA = :Revenda,
                                NUMERO_DN = :NumeroDn,
                                UTILIZA_INTEGRACAO_DD = :UtilizaIntegracaoDd,
                                ORGANIZACAO_ID_DD = :OrganizacaoIdDd,
                                URL_TOKEN_DD = :UrlTokenDd,
                                USUARIO_TOKEN_DD = :UsuarioTokenDd,
                                {PreparaUpdateSenhas(registro.SenhaTokenDd, " SENHA_TOKEN_DD = :SenhaTokenDd, ")}
                                CERTIFICADO_DD = :CertificadoDd,
                                LINK_KAFKA_DD = :LinkKafkaDd,
                                URL_API_DD = :UrlApiDd,
                                NVEZES_REPROCESSO_ENTRADA_DD = :NvezesReprocessoEntradaDd,
                                NVEZES_REPROCESSO_SAIDA_DD = :NvezesReprocessoSaidaDd,
                                FREQUENCIA_LEITURA_KAFKA_DD = :FrequenciaLeituraKafkaDd,
                                FREQUENCIA_ENVIO_DD = :FrequenciaEnvioDd,
                                INTERVALO_REPROCESSO_ENTRAD_DD = :IntervaloReprocessoEntradDd,
                                INTERVALO_REPROCESSO_SAIDA_DD = :IntervaloReprocessoSaidaDd,
                                TIPO_SERVICO_MANUTENCAO = :TipoServicoManutencao,
                                TIPO_SERVICO_MANUTENCAO_CORRE = :TipoServicoManutencaoCorre,
                                TIPO_SERVICO_REPARO = :TipoServicoReparo,
                                TIPO_SERVICO_VHC = :TipoServicoVhc,
                                TIPO_SERVICO_OUTROS = :TipoServicoOutros,
                                VENDEDOR_PADRAO_DD = :VendedorPadraoDd,
                                CATEGORIA_OS_PADRAO_DD = :CategoriaOsPadraoDd,
                                DEPARTAMENTO_PADRAO_DD = :DepartamentoPadraoDd,
                                MOTIVO_CANCELAMENTO = :MotivoCancelamento,
                                WEBSERVICE_LEITURA_WHI = :WebserviceLeituraWhi,
                                WEBSERVICE_GRAVACAO_WHI = :WebserviceGravacaoWhi,
                                UTILIZA_INTEGRACAO_WHI = :UtilizaIntegracaoWhi,
                                UTILIZA_INTEGRACAO_CORES = :UtilizaIntegracaoCores,
                                CAMINHO_SFTP = :CaminhoSftp,
                                PORTA_COMUNICACAO_SFTP = :PortaComunicacaoSftp,
                                USUARIO_SFTP = :UsuarioSftp,
                                {PreparaUpdateSenhas(registro.SenhaSftp, " SENHA_SFTP = :SenhaSftp, ")}
                                DIR_SAIDA_SFTP = :DiretorioSaidaSftp,
                                DIR_SAIDA_SFTP_ENVIADOS = :DiretorioSaidaSftpEnviados,
                                DIR_ENTRADA_SFTP = :DiretorioEntradaSftp,
                                DIR_ENTRADA_SFTP_LIDOS = :DiretorioEntradaSftpLidos,
                                INT_SVC_ENTRADA_ARQUIVOS_H = :InterServicosEntradaArquivos,
                                PROTOCOLO = :Protocolo,
                                DIR_CORES_ENTRADA = :DiretorioCoresEntrada,
                                DIR_CORES_SAIDA = :DiretorioCoresSaida,
                                UTILIZA_INTEGRACAO_PMS = :UtilizaIntegracaoPms,
                                AMBIENTE_ATIVO_PMS = :AmbienteAtivoPms,
                                LINK_WS_CONSULTA_PROD_PMS = :LinkWsConsultaProdPms,
                                LINK_WS_CONSULTA_HOMO_PMS = :LinkWsConsultaHomoPms,
                                METODO_CONSULTA_PMS = :MetodoConsultaPms,
                                LINK_WS_GRAVA_PROD_PMS = :LinkWsGravaProdPms,
                                LINK_WS_GRAVA_HOMO_PMS = :LinkWsGravaHomoPms,
                                METODO_GRAVA_PMS = :MetodoGravaPms,
                                USUARIO_WHI = :UsuarioWhi,
                                {PreparaUpdateSenhas(registro.SenhaWhi, " SENHA_WHI = :SenhaWhi, ")}
                                PORTA_COMUNICACAO_SFTP_WHI = :PortaComunicacaoSftpWhi,
                                CAMINHO_SFTP_WHI = :CaminhoSftpWhi,
                                USUARIO_SFTP_WHI = :UsuarioSftpWhi,
                                DIR_SAIDA_SFTP_WHI = :DirSaidaSftpWhi,
                                DIR_FALHA_SFTP_WHI = :DirFalhaSftpWhi,
                                DIR_SAIDA_SFTP_ENVIADOS_WHI = :DirSaidaSftpEnviadosWhi,
                                ID_TIPO_ORDEM_SERVICO = :IdTipoOrdemServico,
                                {PreparaUpdateSenhas(registro.SenhaSftpWhi, " SENHA_SFTP_WHI = :SenhaSftpWhi, ")}
                                SEQUENCIAL_RR = :SequencialRr,
                                UTILIZA_INTEGRACAO_SAINT = :UtilizaIntegracaoSaint,
                                AMBIENTE_ATIVO_SAINT = :AmbienteAtivoSaint,
                                {PreparaUpdateSenhas(registro.LinkWsProdSaint, " LINK_WS_PROD_SAINT = :LinkWsProdSaint, ")}
                                {PreparaUpdateSenhas(registro.LinkWsHomoSaint, " LINK_WS_HOMO_SAINT = :LinkWsHomoSaint, ")}
                                {PreparaUpdateSenhas(registro.UsuarioSaint, " USUARIO_SAINT = :UsuarioSaint, ")}
                                {PreparaUpdateSenhas(registro.SenhaSaint, " SENHA_SAINT = :SenhaSaint, ")}
                                VALOR_SAINT = :ValorSaint,
                                UTILIZA_INTEGRACAO_APIVEC = :UtilizaIntegracaoApivec, 
                                AMBIENTE_ATIVO_APIVEC = :AmbienteAtivoApivec, 
                                LINK_TOKEN_PROD_APIVEC = :LinkTokenProdApivec,
                                LINK_TOKEN_HOMO_APIVEC = :LinkTokenHomoApivec,
                                LINK_WS_PROD_APIVEC = :LinkWsProdApivec,
                                LINK_WS_HOMO_APIVEC = :LinkWsHomoApivec,
                                METODO_APIVEC = :MetodoApivec,
                                USUARIO_APIVEC = :UsuarioApivec,
                                {PreparaUpdateSenhas(registro.SenhaApivec, " SENHA_APIVEC = :SenhaApivec, ")}
                                DSM_UTILIZA_INTEGRACAO = :DsmUtilizaIntegracao,
                                DSM_AMBIENTE_ATIVO = :DsmAmbienteAtivo,
                                DSM_LINK_WS_PROD = :DsmLinkWsProd,
                                DSM_LINK_WS_HOMO = :DsmLinkWsHomo,
                                DSM_USUARIO = :DsmUsuario,
                                DSM_DIRETORIO_ENVIAR = :DsmDiretorioEnviar,
                                DSM_DIRETORIO_ENVIADO = :DsmDiretorioEnviado,
                                DSM_AOP  =  :DsmAop,
                                DSM_WAREHOUSE  = :DsmWarehouse, 
                                DSM_DELIVER_CUSTOMER = :DsmDeliverCustomer, 
                                DSM_CATEGORIA_PECA = :DsmCategoriaPeca,
                                {PreparaUpdateSenhas(registro.DsmSenha, " DSM_SENHA = :DsmSenha, ")}
                                CRM_UTILIZA_INTEGRACAO = :CrmUtilizaIntegracao, 
                                CRM_AMBIENTE_ATIVO = :CrmAmbienteAtivo, 
                                CRM_LINK_WS_CLIENTE_PROD = :CrmLinkWsClienteProd, 
                                CRM_LINK_WS_CLIENTE_HOMO = :CrmLinkWsClienteHomo, 
                                CRM_LINK_WS_VEICULO_PROD = :CrmLinkWsVeiculoProd, 
                                CRM_LINK_WS_VEICULO_HOMO = :CrmLinkWsVeiculoHomo, 
                                CRM_USUARIO = :CrmUsuario,
                                {PreparaUpdateSenhas(registro.CrmSenha, " CRM_SENHA = :CrmSenha, ")}
                                CRM_DIR_ARQUIVOS_ENVIAR = :CrmDirArquivosEnviar, 
                                CRM_DIR_ARQUIVOS_ENVIADOS = :CrmDirArquivosEnviados, 
                                PMS_DIRETORIO_ARQUIVOS = :PmsDiretorioArquivos, 
                                DTA_ATUALIZACAO_VALOR = :DtaAtualizacaoValor, 
                                BI_FTP_HOST = :BiFtpHost, 
                                BI_FTP_PORTA = :BiFtpPorta, 
                                BI_FTP_USUARIO = :BiFtpUsuario,
                                {PreparaUpdateSenhas(registro.BiFtpSenha, " BI_FTP_SENHA = :BiFtpSenha, ")}
                                BI_FTP_DIRETORIO_ARQUIVOS = :BiFtpDiretorioArquivos,
                                BI_FTP_DIRETORIO_ENVIO = :BiFtpDiretorioEnvio, 
                                DSM_DIR_ENTRADA_RECEBIDOS = :DsmDiretorioEntradaRecebidos, 
                                DSM_DIR_ENTRADA_LIDOS = :DsmDiretorioEntradaLidos,
						        CLAW_USUARIO = :ClawUsuario,
                                {PreparaUpdateSenhas(registro.ClawSenha, " CLAW_SENHA = :ClawSenha, ")}
						        CLAW_AMBIENTE_ATIVO = :ClawAmbienteAtivo, 
						        CLAW_LINK_WS_HOMO = :ClawLinkWsHomo, 
						        CLAW_LINK_WS_PROD = :ClawLinkWsProd, 
						        CLAW_DIR_GERADOS = :ClawDirGerados, 
						        CLAW_DIR_ENVIADOS = :ClawDirEnviados, 
						        CLAW_DIR_RECEBIDOS = :ClawDirRecebidos, 
						        CLAW_UTILIZA_INTEGRACAO = :ClawUtilizaIntegracao,
                                {PreparaUpdateSenhas(registro.CtApiContratoClientSec, " CT_API_CONTRATO_CLIENT_SEC = :CtApiContratoClientSec, ")}
                                {PreparaUpdateSenhas(registro.CtApiManutClientSec, " CT_API_MANUT_CLIENT_SEC = :CtApiManutClientSec, ")}
                                {PreparaUpdateSenhas(registro.CtApiManutSenha, " CT_API_MANUT_SENHA = :CtApiManutSenha, ")}
                                CT_UTILIZA_INTEGRACAO = :CtUtilizaIntegracao,
                                CT_AMBIENTE_ATIVO = :CtAmbienteAtivo,
                                CT_API_CONTRATO_CLIENT_ID = :CtApiContratoClientId,
                                CT_API_CONTRATO_CLIENT_SCOPE = :CtApiContratoClientScope,
                                CT_API_CONTRATO_GRANT_TYPE = :CtApiContratoGrantType,
                                CT_API_CONTRATO_TOKEN_HOMO = :CtApiContratoTokenHomo,
                                CT_API_CONTRATO_TOKEN_PROD = :CtApiContratoTokenProd,
                                CT_API_CONTRATO_WS_HOMO = :CtApiContratoWsHomo,
                                CT_API_CONTRATO_WS_PROD = :CtApiContratoWsProd,
                                CT_API_MANUT_CLIENT_ID = :CtApiManutClientId,
                                CT_API_MANUT_USUARIO = :CtApiManutUsuario,
                                CT_API_MANUT_GRANT_TYPE = :CtApiManutGrantType,
                                CT_API_MANUT_TOKEN_HOMO = :CtApiManutTokenHomo,
                                CT_API_MANUT_TOKEN_PROD = :CtApiManutTokenProd,
                                CT_API_MANUT_WS_HOMO = :CtApiManutWsHomo,
                                CT_API_MANUT_WS_PROD = :CtApiManutWsProd,
                                CWS_CAIXA = :CwsCaixa,
                                CWS_BANCO = :CwsBanco,
                                CWS_COND_PAGTO_REMESSA = :CwsCondPagtoRemessa,
                                CWS_COND_PAGTO_NF_ENTRADA = :CwsCondPagtoNfEntrada,
                                CWS_DIR_GERADOS = :CwsDirGerados,
                                NPS_OF_VENDAS_HOST = :NpsOfVendasHost,
                                NPS_OF_VENDAS_PORTA = :NpsOfVendasPorta,
                                NPS_OF_VENDAS_USUARIO = :NpsOfVendasUsuario,
                                {PreparaUpdateSenhas(registro.NpsOfVendasSenha, " NPS_OF_VENDAS_SENHA = :NpsOfVendasSenha, ")}
                                NPS_OF_VENDAS_DIRETORIO = :NpsOfVendasDiretorio,
                                NPS_OF_VENDAS_DIRETORIO_SFTP = :NpsOfVendasDiretorioSftp,
                                NPS_OF_SERVICOS_HOST = :NpsOfServicosHost,
                                NPS_OF_SERVICOS_PORTA = :NpsOfServicosPorta,
                                NPS_OF_SERVICOS_USUARIO = :NpsOfServicosUsuario,
                                {PreparaUpdateSenhas(registro.NpsOfServicosSenha, " NPS_OF_SERVICOS_SENHA = :NpsOfServicosSenha, ")}
                                NPS_OF_SERVICOS_DIRETORIO = :NpsOfServicosDiretorio,
                                NPS_OF_SERVICOS_DIRETORIO_SFTP = :NpsOfServicosDiretorioSftp,
                                NPS_DF_HOST = :NpsDfHost,
                                NPS_DF_PORTA = :NpsDfPorta,
                                NPS_DF_USUARIO = :NpsDfUsuario,
                                {PreparaUpdateSenhas(registro.NpsDfSenha, " NPS_DF_SENHA = :NpsDfSenha, ")}
                                NPS_DF_DIRETORIO = :NpsDfDiretorio,
                                NPS_DF_DIRETORIO_SFTP = :NpsDfDiretorioSftp,
                                CORES_ACRESCIMO_DESCONTO = :CoresAcrescimoDesconto,
                                CORES_CATEGORIA_SERVICO = :CoresCategoriaServico,
                                CORES_COD_MUNICIPAL = :CoresCodMunicipal,
                                CORES_CODIGO_TRIBUTACAO = :CoresCodigoTributacao,
                                RESERVA_AUTOMATICA_PECA = :ReservaAutomaticaPeca,
                                DESFAZ_RESERVA_PECA = :DesfazReservaPeca,
                                PERMITE_FECHAR_OS = :PermiteFecharOs,
                                DIAS_ANALISE_SOLICITACAO_PECA = :DiasAnaliseSolicitacaoPeca,
                                DIAS_TOLERANCIA_POSTERGACAO = :DiasToleranciaPostergacao,
                                ANALISE_CREDITO_AUTOMATICO = :AnaliseCreditoAutomatico,
                                DESFAZ_RESERVA_CREDITO = :DesfazReservaCredito,
                                DIAS_ANALISE_CREDITO_PREVIA = :DiasAnaliseCreditoPrevia,
                                DIAS_TOLERANCIA_CREDITO = :DiasToleranciaCredito
                          WHERE EMPRESA = :OriginalEmpresa
                            AND REVENDA = :OriginalRevenda ";

            // Called before the statement is attempted and outside the try, with no transaction
            // argument, so the deactivation does not depend on the update's outcome, and an
            // exception raised inside it propagates unwrapped and prevents the update from
            // running.
            DesativaAgendamentos(registro);

            try
            {
                // Any database error is rethrown as BeltaroException. The full original exception
                // text is appended to the hint about the table being in use or a foreign key.
                if (DbContext.Execute(sqlCommand, new ScaParametroUpdateModel(registro, identificadorRegistro), transaction, convertArrayBase64: true) > 0)
                {
                    // The same message is returned for any positive count, so callers cannot tell
                    // from it how many rows matched the original key.
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    // Zero affected rows, such as an original key that no longer exists, give this
                    // message instead of an exception; the schedule deactivation above has already
                    // run by then.
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                // Unlike the delete path, no status code or other constructor arguments are
                // passed, so BeltaroException receives only the combined message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_PARAMETRO'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + 
                                        ex.ToString());
            }
        }

        /// <summary>
        /// Deletes every row matching the company and revenda. The key travels in a
        /// ScaParametroModel with only Empresa and Revenda set, since those are the only bind names
        /// in the statement. Schedules are not touched here, unlike the update.
        /// </summary>
        public string ExcluiRegistroScaParametro(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"DELETE FROM SCA_PARAMETRO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";

            try
            {
                int retorno = DbContext.Execute(sqlCommand, new ScaParametroModel { Empresa = Empresa, Revenda = Revenda }, transaction);

                if (retorno > 0)
                {
                    // Reports the actual count. Example: retorno 1 gives "1 registro(s)
                    // excluído(s) com sucesso".
                    return retorno + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    // No matching row is not treated as an error; the fixed message is returned
                    // and nothing is raised.
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception ex)
            {
                // Any failure becomes a BeltaroException with the original text appended, plus a
                // null StackTrace, 412, an empty string and null as the remaining constructor
                // arguments, whose meaning is defined by BeltaroException.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_PARAMETRO'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }

        /// <summary>
        /// Builds, but does not run, a lookup descriptor for FAT_VENDEDOR limited to one company
        /// and revenda. A seller is listed when ATIVO is 'S' or null and INATIVO_CONSULTAS is
        /// anything but 'S', a null counting as 'N' through coalesce. Rows come ordered by
        /// VENDEDOR.
        /// </summary>
        public SelRegistro ObterRegistroVendedorPadrao(int empresa, int revenda)
        {
            SelRegistro registroConsulta = new SelRegistro();
            registroConsulta.fChaveTipoString = false;
            // Two header names separated by a semicolon, matching Colunas below; this lookup
            // labels its key column Usuario while the other three use Código.
            registroConsulta.fCampoChave = "Usuario;Nome";
            // The integer company and revenda are formatted in when the descriptor is built, so it
            // carries a finished query with no bind variables. Example: empresa 1 and revenda 2
            // give WHERE EMPRESA = 1 AND REVENDA = 2.
            registroConsulta.fCommandText = $@"SELECT VENDEDOR, NOME
                                         FROM FAT_VENDEDOR
                                         WHERE EMPRESA = {empresa}
                                         AND REVENDA = {revenda}
                                         AND(ATIVO = 'S' OR ATIVO IS NULL)
                                         AND(coalesce(INATIVO_CONSULTAS, 'N') <> 'S') ORDER BY VENDEDOR";
            registroConsulta.Colunas = new string[] { "Usuario", "Nome" };
            // These flags take the same values in all four lookup builders: fIndice 0,
            // fMultiplaEscolha false and fSelecionados null, alongside fChaveTipoString false
            // above.
            registroConsulta.fIndice = 0;
            registroConsulta.fMultiplaEscolha = false;
            registroConsulta.fSelecionados = null;

            return registroConsulta;
        }

        /// <summary>
        /// Department lookup over GER_DEPARTAMENTO for one company and revenda, hiding rows whose
        /// INATIVO_CONSULTAS is 'S' and ordering by DEPARTAMENTO. Unlike the seller lookup, there
        /// is no ATIVO condition.
        /// </summary>
        public SelRegistro ObterRegistroDepartamento(int empresa, int revenda)
        {
            SelRegistro registroConsulta = new SelRegistro();
            registroConsulta.fChaveTipoString = false;
            registroConsulta.fCampoChave = "Código;Nome";
            // Same formatting of the two integer keys into the text as the seller lookup.
            registroConsulta.fCommandText = $@"SELECT DEPARTAMENTO, NOME
                                         FROM GER_DEPARTAMENTO
                                         WHERE EMPRESA = {empresa}
                                         AND REVENDA = {revenda}
                                         AND(coalesce(INATIVO_CONSULTAS, 'N') <> 'S') ORDER BY DEPARTAMENTO";
            registroConsulta.Colunas = new string[] { "Código", "Nome" };
            registroConsulta.fIndice = 0;
            registroConsulta.fMultiplaEscolha = false;
            registroConsulta.fSelecionados = null;

            return registroConsulta;
        }

        /// <summary>
        /// Category lookup over OFI_CATEGORIA_OS with the same filter shape as the department
        /// lookup, returning CATEGORIA_OS and DES_CATEGORIA ordered by code.
        /// </summary>
        public SelRegistro ObterRegistroCategoriaOs(int empresa, int revenda)
        {
            SelRegistro registroConsulta = new SelRegistro();
            registroConsulta.fChaveTipoString = false;
            registroConsulta.fCampoChave = "Código;Nome";
            registroConsulta.fCommandText = $@"SELECT CATEGORIA_OS, DES_CATEGORIA
                                         FROM OFI_CATEGORIA_OS
                                         WHERE EMPRESA = {empresa}
                                         AND REVENDA = {revenda}
                                         AND(coalesce(INATIVO_CONSULTAS, 'N') <> 'S') ORDER BY CATEGORIA_OS";
            registroConsulta.Colunas = new string[] { "Código", "Nome" };
            registroConsulta.fIndice = 0;
            registroConsulta.fMultiplaEscolha = false;
            registroConsulta.fSelecionados = null;

            return registroConsulta;
        }

        /// <summary>
        /// Lookup over GER_MOTIVO with the same filter shape, returning MOTIVO and DES_MOTIVO
        /// ordered by MOTIVO.
        /// </summary>
        public SelRegistro ObterRegistroMotivoCancelamento(int empresa, int revenda)
        {
            SelRegistro registroConsulta = new SelRegistro();
            registroConsulta.fChaveTipoString = false;
            registroConsulta.fCampoChave = "Código;Nome";
            registroConsulta.fCommandText = $@"SELECT MOTIVO, DES_MOTIVO
                                         FROM GER_MOTIVO
                                         WHERE EMPRESA = {empresa}
                                         AND REVENDA = {revenda}
                                         AND(coalesce(INATIVO_CONSULTAS, 'N') <> 'S') ORDER BY MOTIVO";
            registroConsulta.Colunas = new string[] { "Código", "Nome" };
            registroConsulta.fIndice = 0;
            registroConsulta.fMultiplaEscolha = false;
            registroConsulta.fSelecionados = null;

            return registroConsulta;
        }

        /// <summary>
        /// Lists company, revenda and ORGANIZACAO_ID_DD for rows flagged UTILIZA_INTEGRACAO_DD =
        /// 'S' that also have an organisation id. An enabled row with a null id is left out, so
        /// callers never receive a null ORGANIZACAO_ID_DD from this list.
        /// </summary>
        public List<ScaIntegracaoKafka> ObterIntegracaoKafka(IDbTransaction transaction = null)
        {
            string sqlCommand = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               ORGANIZACAO_ID_DD OrganizacaoIdDd
                        from SCA_PARAMETRO
                        where UTILIZA_INTEGRACAO_DD = 'S'
                          and ORGANIZACAO_ID_DD is not null";

            return DbContext.ObterLista<ScaIntegracaoKafka>(sqlCommand, transaction: transaction, convertArrayBase64: true);
        }

        /// <summary>
        /// Reads VALOR_SAINT and its DTA_ATUALIZACAO_VALOR for one company and revenda. Both key
        /// arguments default to 1, so a call with no arguments reads the row for company 1, revenda
        /// 1.
        /// </summary>
        public ScaParametroValorSaintResult ObterValorSaint(int empresa = 1, int revenda = 1, IDbTransaction transaction = null)
        {
            string sqlCommand = @"SELECT
                            VALOR_SAINT ValorSaint,
                            DTA_ATUALIZACAO_VALOR DtaAtualizacaoValor
                        FROM SCA_PARAMETRO
                        WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                        ";
            // Bound from an anonymous object whose Empresa and Revenda names match the
            // placeholders.
            return DbContext.Obter<ScaParametroValorSaintResult>(sqlCommand, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Returns NUMERO_DN as a string for one company and revenda. What happens when no row
        /// matches depends on DbContext.Obter.
        /// </summary>
        public string ObterNumeroDn(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select NUMERO_DN NumeroDn                            
                          from SCA_PARAMETRO
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Reads the SENHA_TOKEN_DD secret, which the broad SELECTs never load. As in
        /// ObterValorSaint, the key defaults to company 1, revenda 1.
        /// </summary>
        public string ObterSenhaTokenDdScaParametro(int empresa = 1, int revenda = 1, IDbTransaction transaction = null)
        {
            string sqlCommand = @"SELECT SENHA_TOKEN_DD SenhaTokenDd
                          FROM SCA_PARAMETRO
                        WHERE
                            EMPRESA = :Empresa AND 
                            REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Reads CRM_SENHA with the request object itself as the parameter source, so
        /// ScaIntegracaoScrmVeiculosRequest must expose Empresa and Revenda properties. This getter
        /// has no transaction parameter.
        /// </summary>
        public string ObterSenhaScrm(ScaIntegracaoScrmVeiculosRequest pFiltro)
        {
            string sqlCommand = @"select CRM_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, pFiltro);
        }

        /// <summary>
        /// Reads DSM_SENHA for the key in the base model; the broad SELECTs exclude this secret, so
        /// callers get it here.
        /// </summary>
        public string ObterSenhaDsm(ScaParametroBaseModel filtro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select DSM_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, filtro, transaction);
        }

        /// <summary>
        /// Reads SENHA_SFTP for the key in the base model; AlteraRegistroScaParametroSenhaSftp
        /// below is the matching single-column write.
        /// </summary>
        public string ObterSenhaSftp(ScaParametroBaseModel filtro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select SENHA_SFTP 
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, filtro, transaction);
        }

        /// <summary>
        /// Overwrites only SENHA_SFTP for one company and revenda. Unlike the full update, the
        /// value is written as given, so a null or empty senhaSftp replaces the stored password
        /// rather than keeping it.
        /// </summary>
        public string AlteraRegistroScaParametroSenhaSftp(int empresa, int revenda, string senhaSftp, IDbTransaction transaction = null)
        {
            string sqlCommand = @"UPDATE SCA_PARAMETRO SET SENHA_SFTP = :SenhaSftp 
                        WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda ";

            try
            {
                if (DbContext.Execute(sqlCommand, new { Empresa = empresa, Revenda = revenda, SenhaSftp = senhaSftp }, transaction, convertArrayBase64: true) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                // Errors are wrapped with the same message text as the full update, with the
                // original exception text appended.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the next SEQUENCIAL_RR value without storing it: the column plus one, a null
        /// counting as 0. Example: stored 41 gives 42 and null gives 1. The read does not change
        /// the stored value; that changes only when AtualizaSequencialRr runs, and neither method
        /// takes a transaction.
        /// </summary>
        public int ObterProximoSequencialRr(ScaParametroBaseModel pFiltro)
        {
            string sqlCommand = @"select coalesce(SEQUENCIAL_RR, 0) + 1 SequencialRr 
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            // ObterScalar maps the single computed column straight to int.
            return DbContext.ObterScalar<int>(sqlCommand, pFiltro);
        }

        /// <summary>
        /// Writes the sequence value back. The bind name is spelled :SequancialRr, so
        /// ScaDadosAtualizacaoSequencialRr must supply a property with that exact name alongside
        /// Empresa and Revenda.
        /// </summary>
        public string AtualizaSequencialRr(ScaDadosAtualizacaoSequencialRr filtro)
        {
            string sqlCommand = @"update SCA_PARAMETRO
                           set SEQUENCIAL_RR = :SequancialRr
                         where EMPRESA = :Empresa
	                       and REVENDA = :Revenda";

            try
            {
                // Zero affected rows, such as an unknown key, return the no-row message rather
                // than raising.
                if (DbContext.Execute(sqlCommand, filtro) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_PARAMETRO'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
                                        ex.ToString());
            }
        }

        /// <summary>
        /// Reads BI_FTP_SENHA for one company and revenda; like the other secret getters, it exists
        /// because the broad SELECTs skip this column.
        /// </summary>
        public string ObterSenhaFtpBi(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select BI_FTP_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Reads CLAW_SENHA for one company and revenda, bound from an anonymous object with
        /// Empresa and Revenda.
        /// </summary>
        public string ObterSenhaClaw(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select CLAW_SENHA  
						  from SCA_PARAMETRO 
						 where EMPRESA = :Empresa 
						   and REVENDA = :Revenda";
            return DbContext.Obter<string>(sqlCommand, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Loads only the APIVEC settings, including SENHA_APIVEC, which the broad SELECTs omit. A
        /// caller therefore gets the credential, both token and WS links, the active environment
        /// and the enable flag in one read.
        /// </summary>
        public ScaApiVeiculosModel ObterDadosApiViculos(ScaParametroBaseModel filtro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"SELECT 
                            sp.LINK_TOKEN_PROD_APIVEC LinkTokenProdApivec, 
                            sp.LINK_TOKEN_HOMO_APIVEC LinkTokenHomoApivec, 
                            sp.USUARIO_APIVEC UsuarioApivec, 
                            sp.SENHA_APIVEC SenhaApivec,
                            sp.LINK_WS_PROD_APIVEC LinkWsProdApivec,
                            sp.LINK_WS_HOMO_APIVEC LinkWsHomoApivec,
                            sp.AMBIENTE_ATIVO_APIVEC AmbienteAtivoApivec,
                            sp.UTILIZA_INTEGRACAO_APIVEC UtilizaIntegracaoApivec
                        FROM SCA_PARAMETRO sp
                        WHERE sp.EMPRESA = :Empresa 
						AND sp.REVENDA = :Revenda";

            return DbContext.Obter<ScaApiVeiculosModel>(sqlCommand, filtro, transaction);
        }

        /// <summary>
        /// The three NPS password getters bind from an anonymous object whose lowercase property
        /// names match the lowercase :empresa and :revenda placeholders.
        /// </summary>
        public string ObterSenhaSftpNpsOfVendas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select NPS_OF_VENDAS_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :empresa 
						   and REVENDA = :revenda";
            return DbContext.Obter<string>(sqlCommand, new { empresa, revenda }, transaction);
        }

        public string ObterSenhaSftpNpsOfServicos(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select NPS_OF_SERVICOS_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :empresa 
						   and REVENDA = :revenda";
            return DbContext.Obter<string>(sqlCommand, new { empresa, revenda }, transaction);
        }

        public string ObterSenhaSftpNpsDf(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlCommand = @"select NPS_DF_SENHA 
						  from SCA_PARAMETRO 
						 where EMPRESA = :empresa 
						   and REVENDA = :revenda";
            return DbContext.Obter<string>(sqlCommand, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Deactivates scheduled entries for each integration whose flag is 'N' in the incoming
        /// record, using the shared menu identifier and the record's company and revenda. The three
        /// checks are independent: a record with Saint 'N', CRM 'S' and WHI 'N' triggers two calls.
        /// Only the exact character 'N' matters; any other value leaves schedules alone, and
        /// setting a flag back to 'S' reactivates nothing here.
        /// </summary>
        private void DesativaAgendamentos(ScaParametroModel registro)
        {
            if (registro.UtilizaIntegracaoSaint == 'N')
            {
                // The two names passed for the Saint flag, handed to
                // DesativarAgendamentosParametros as one list.
                var parametros = new List<string>
                {
                    "ObterAgendamentosValorGOP",
                    "AtualizarListaBranca"
                };
                moduloAgendamento
                    .DesativarAgendamentosParametros(
                        MenuAgendamentoParametros,
                        registro.Empresa,
                        registro.Revenda,
                        parametros);
            }
            // CRM flag: its two export entries are switched off together in a single call.
            if (registro.CrmUtilizaIntegracao == 'N')
            {
                var parametros = new List<string>
                {
                    "ExportarClientes",
                    "ExportarVeiculosScrm"
                };
                moduloAgendamento
                    .DesativarAgendamentosParametros(
                        MenuAgendamentoParametros, 
                        registro.Empresa, 
                        registro.Revenda, 
                        parametros);
            }
            // WHI flag: three entries are switched off in one call.
            if (registro.UtilizaIntegracaoWhi == 'N')
            {
                var parametros = new List<string>
                {
                    "ExecutaEnvioWHI",
                    "ExecutaReenvioWHI",
                    "ExecutaApuracaoWHI"
                };
                moduloAgendamento
                    .DesativarAgendamentosParametros(
                        MenuAgendamentoParametros, 
                        registro.Empresa,
                        registro.Revenda,
                        parametros);
            }
        }

        /// <summary>
        /// Returns the given SET fragment when the value is non-empty and an empty string
        /// otherwise, which is how the full update skips blank secrets and the other guarded
        /// columns. Whitespace counts as a value: " " returns the fragment, so it is written.
        /// </summary>
        private string PreparaUpdateSenhas(string senha, string textoUpdate)
        {
            if (!string.IsNullOrEmpty(senha) && senha.Length > 0)
            {
                return textoUpdate;
            }
            return "";
        }
    }
}
