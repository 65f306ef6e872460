/*
 * Sends workshop service orders to a customer portal over REST, one request per service type
 * (CIT), and stores the last status sent so that only changes are posted again. EnviaOS loads the
 * parameter record and selects eligible orders. For each order it normalizes the street address
 * with BuscaTipoVia, derives a status per service type from service-line counts, builds the
 * payload with PreparaRequisicao, posts it and saves the sent status through GravaStatusOsCit.
 * Service types stored earlier but no longer present are posted as 'X'. The parameter model lives
 * in a field that EnviaOS sets and PreparaRequisicao reads, so the helpers depend on EnviaOS
 * having run first.
 */
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MelveLin.Geral;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaIntegracaoPortalClientesModulo : BaseModulo
    {
        /// <summary>
        /// Reads the per-company/per-dealer parameter record at the start of each EnviaOS call.
        /// </summary>
        private readonly RENNOTIAParametroModulo rennoTiaParametroModulo;
        /// <summary>
        /// Performs the HTTP POST to the portal, using settings taken from the parameter model.
        /// </summary>
        private readonly RennotiaIntegracaoRestModulo rennotiaIntegracaoRestModulo;
        /// <summary>
        /// Reads, inserts and updates the per-order, per-service-type rows that remember the last
        /// status sent.
        /// </summary>
        private readonly RennotiaPortalClientesOsCitModulo rennotiaPortalClientesOsCitModulo;
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Database kind taken from ConexaoDat; it is passed with every date literal so the date is
        /// formatted for that database's SQL.
        /// </summary>
        private readonly string BancoDados;
        /// <summary>
        /// Not readonly because EnviaOS replaces it on every call; PreparaRequisicao reads
        /// ContaConcessao from it, so it must be loaded before any request is built.
        /// </summary>
        private RennotiaParametroModel rennotiaParametroModel;

        /// <summary>
        /// Chains to the main constructor with a null context, leaving the base class to decide
        /// which context is used.
        /// </summary>
        public RennotiaIntegracaoPortalClientesModulo() : this(null) { }

        /// <summary>
        /// Every collaborator is created here with its own default constructor; only the base class
        /// receives the given context.
        /// </summary>
        public RennotiaIntegracaoPortalClientesModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            rennoTiaParametroModulo = new RENNOTIAParametroModulo();
            rennotiaIntegracaoRestModulo = new RennotiaIntegracaoRestModulo();
            rennotiaPortalClientesOsCitModulo = new RennotiaPortalClientesOsCitModulo();
            funcoesGerais = new FuncoesGerais();
            BancoDados= ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Returns true whenever it returns normally. Even when individual orders fail, their
        /// errors are only logged, and the loop continues. The only exception thrown out of this
        /// method is the one for a missing client-category setting.
        /// </summary>
        public bool EnviaOS(int empresa
                           ,int revenda)
        {
            // One log buffer per call. Entries accumulate in listaLog and are written by GravaLog
            // after each order.
            RennotiaPortalClientesLogModulo rennotiaPortalClientesLogModulo = new RennotiaPortalClientesLogModulo(empresa, revenda);
            List<RennotiaRegistroLog> listaLog = new List<RennotiaRegistroLog>();

            // Loads the parameters for this company and dealer. Every later step reads this model:
            // the feature switch, the category and service-type filters, the start date, the
            // logging flag and the account.
            rennotiaParametroModel = rennoTiaParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel { Empresa = empresa, Revenda = revenda}, null);
            // With the portal switched off, nothing is queried or sent, and the call counts as a
            // success.
            if (rennotiaParametroModel.UtilizaPortalClientes=='N')
            {
                return true;
            }

            // The category list is inserted directly into an IN (...) clause below, so an empty
            // value would produce invalid SQL. The run is stopped before any query is made.
            if (string.IsNullOrEmpty(rennotiaParametroModel.CategoriaCliPortalClientes))
            {
                if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                {
                    rennotiaPortalClientesLogModulo.AdicionaListaLog("N", $"Falha na parametrização do Portal de Clientes, " +
                                                            $"não foi infomado a(s) categoria(s) de cliente, no FabricaRENNOTIA"
                                                            , MensagemDirecao.In, MensagemStatus.Erro, MensagemTipo.PossivelSolucao
                                                            , "", "", "", null
                                                            , ref listaLog, true);
                }
                // This exception leaves EnviaOS, unlike per-order failures, which are caught
                // inside the loop.
                throw new BeltaroParametrosRequestInvalidos($"Falha na parametrização do Portal de Clientes, " +
                                                         $"não foi infomado a(s) categoria(s) de cliente, no FabricaRENNOTIA");
            }

            // With no start date configured, the current date is used. Closed and cancelled orders
            // then only qualify if they were issued from that day on. Open orders ignore this
            // date.
            DateTime dataInicioPortal = rennotiaParametroModel.DtaInicioPortalClientes ?? DateTime.Now;
            // Selects orders in three groups. The first is every open order, with situation 0 or
            // 1. The second is closed orders (9) issued since the start date whose header is not
            // yet marked 'E'. The third is cancelled orders (7) issued since the start date that
            // already have at least one sent CIT row and whose header is not yet marked 'X'. The
            // header mark written at the end of the loop is what drops an order out of later runs.
            // CategoriaCliPortalClientes must be a comma-separated SQL list, for example 1,3 or
            // 'A','B'.
            string sqlSelect = $@"select OOS.NRO_OS as NroOs,
                                   OOS.CONTATO as Contato,
                                   OOS.SITUACAO_OS as SituacaoOS,
                                   OOS.DTA_EMISSAO as DtaEmissao,
                                   OOS.DTA_ENCERRAMENTO as DtaEncerramento,
                                   OOS.DTA_HORA_ENCERRAMENTO as DtaHoraEncerramento, 
                                   OOS.KILOMETRAGEM as Kilometragem, 
                                   FC.NOME as NomeCliente, 
                                   case FC.FISJUR 
                                     when 'J' then FPJ.CGC 
                                     else cast(FPF.CPF as VARCHAR(14)) 
                                   end as CpfCnpj,
                                   FC.ENDERECO_MALA as EnderecoMala,
                                   FC.MUNICIPIO_COBRANCA as MunicipoCobranca,
                                   FC.UF_COBRANCA as UfCobranca,
                                   FC.COMPLEMENTO_COBRANCA as ComplementoCobranca,
                                   FC.TIPOVIA_COBRANCA as TipoViaCobranca,
                                   FC.LOGRADOURO_COBRANCA as LogradouroCobranca,
                                   FC.BAIRRO_COBRANCA as BairroCobranca,
                                   FC.CEP_COBRANCA as CepCobranca,       
                                   FC.MUNICIPIO_ENTREGA as MunicipoEntrega,
                                   FC.UF_ENTREGA as UfEntrega,
                                   FC.COMPLEMENTO_ENTREGA as ComplementoEntrega,
                                   FC.TIPOVIA_ENTREGA as TipoViaEntrega,
                                   FC.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                   FC.BAIRRO_ENTREGA as BairroEntrega,
                                   FC.CEP_ENTREGA as CepEntrega,
                                   case 
                                     when FC.E_MAIL_TRABALHO is null then FC.E_MAIL_CASA 
                                     else FC.E_MAIL_TRABALHO 
                                   end as EMailCliente,
                                   OA.NOME_CONTATO as NomeContato,
                                   OA.CHASSI as Chassi,
                                   OA.MODELO as Modelo, 
                                   OA.ANO_FABRICACAO as AnoFabricacao,
                                   OA.ANO_MODELO as AnoModelo,
                                   OA.PLACA as Placa,
                                   FV.NOME as NomeConsultor
                              from OFI_ORDEM_SERVICO OOS 
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA 
                                                       and CC.REVENDA = OOS.REVENDA 
                                                       and CC.CONTATO = OOS.CONTATO)
                             inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE)
                              left join OFI_ATENDIMENTO OA on (OA.EMPRESA = CC.EMPRESA 
                                                           and OA.REVENDA = CC.REVENDA 
                                                           and OA.CONTATO = CC.CONTATO)
                              left join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA
                                                        and FV.REVENDA = OA.REVENDA 
                                                        and FV.VENDEDOR = OA.VENDEDOR)
                              left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
                              left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                             where  OOS.EMPRESA = {empresa}
                               and  OOS.REVENDA = {revenda}
                               and (OOS.SITUACAO_OS in (0, 1)
                                or (OOS.SITUACAO_OS = 9
                               and  OOS.DTA_EMISSAO >= { CNPUtils.DataHoraPSql(dataInicioPortal.PrimeiraHora(), BancoDados)}
                               and  COALESCE(OOS.STATUS_PORTAL_CLIENTES_RENNOTIA, ' ') <> 'E') 
                                or (OOS.SITUACAO_OS = 7 
                               and  OOS.DTA_EMISSAO >= { CNPUtils.DataHoraPSql(dataInicioPortal.PrimeiraHora(), BancoDados)}
                               and  exists (select 1 from RENNOTIA_PORTAL_CLIENTES_OS_CIT MPCOC
                                             where MPCOC.EMPRESA = OOS.EMPRESA
                                               and MPCOC.REVENDA = OOS.REVENDA
                                               and MPCOC.NRO_OS = OOS.NRO_OS)
                               and  COALESCE(OOS.STATUS_PORTAL_CLIENTES_RENNOTIA, ' ') <> 'X'))
                               and  FC.CATEGORIA in ({rennotiaParametroModel.CategoriaCliPortalClientes})
                             order by OOS.NRO_OS";

            // Rows map to DadosOS by column alias. Each order is handled independently, so a
            // failure in one does not stop the others.
            foreach (DadosOS dadosOs in DbContext.ObterLista<DadosOS>(sqlSelect, null, null, true, null, null, false))
            {
                try
                {
                    
                    // Collects the quoted service types sent in this pass, so they can be excluded
                    // when cancelled CITs are looked for further down.
                    List<string> aListaTipoServico = new List<string>();

                    // Starts with ' ', which is the same value the queries use for "nothing sent
                    // yet". A closed order without a closing date keeps ' ', and its header is
                    // never marked, so it is selected again on later runs.
                    char status = ' ';
                    // Closed orders report 'E' only once a closing date exists.
                    if (dadosOs.SituacaoOS == 9 && dadosOs.DtaEncerramento != null)
                    {
                        status = 'E';
                    }
                    else if (dadosOs.SituacaoOS == 7)
                    {
                        // Cancelled orders report 'X' for all their service types.
                        status = 'X';
                    }
                   
                    #region Endereco

                    // The address is split into street type, street name and number, because the
                    // portal request carries them as separate fields.
                    string tipoVia = "";
                    string endereco = "";
                    string numero = "";

                    // EnderecoMala equal to 2 picks the billing address; any other value picks the
                    // delivery address. PreparaRequisicao applies the same test, so both always
                    // use the same address.
                    if (dadosOs.EnderecoMala == 2)
                    {
                        tipoVia = dadosOs.TipoViaCobranca;
                        endereco = dadosOs.LogradouroCobranca;
                        numero = "";
                        // BuscaTipoVia must run first. It strips the recognized type prefix from
                        // the street before BuscaNroVia works on it and fills numero by reference.
                        BuscaTipoVia(ref tipoVia, ref endereco);
                        funcoesGerais.BuscaNroVia(ref endereco, ref numero);
                    }
                    else
                    {   
                        tipoVia = dadosOs.TipoViaEntrega;
                        endereco = dadosOs.LogradouroEntrega;
                        numero = "";
                        BuscaTipoVia(ref tipoVia, ref endereco);
                        funcoesGerais.BuscaNroVia(ref endereco, ref numero);
                    }
                    #endregion

                    // Reads this order's requests in situations 6, 7 or 9 for the order's contact.
                    // For each request it adds counts of its service lines in progress (A, E),
                    // stopped (O, P or null) and finished (F, N). It also adds the status last
                    // stored for that order and service type, with ' ' when none was stored.
                    sqlSelect = $@"SELECT OS.TIPO_SERVICO as TipoServico,
                                          OS.DES_SOLICITACAO as DesSolicitacao,
                                          COALESCE(OSO.TemServicoAndamento,0) as TemServicoAndamento,
                                          COALESCE(OSO.TemServicoParado,0) as TemServicoParado,
                                          COALESCE(OSO.TemServicoFinalizado,0) as TemServicoFinalizado,
                                          COALESCE(MPCOC.STATUS_PORTAL_CLIENTES_RENNOTIA,' ') as UltimoStatusEnviadoCit
                                     FROM OFI_ORDEM_SERVICO OOS 
                                    inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA
                                                                  and OS.REVENDA = OOS.REVENDA
                                                                  and OS.CONTATO = OOS.CONTATO)
                                     left join (select count(case when OSO.SITUACAO in ('A','E') then 1 else null end) as TemServicoAndamento,
                                                       count(case when coalesce(OSO.SITUACAO,'P') in ('O','P') then 1 else null end) as TemServicoParado,
                                                       count(case when OSO.SITUACAO in ('F','N') then 1 else null end) as TemServicoFinalizado,
                                                       OSO.EMPRESA,
                                                       OSO.REVENDA,
                                                       OSO.CONTATO,
                                                       OSO.NRO_SOLICITACAO
                                                  from OFI_SERVICO_OS OSO
                                                 group by OSO.EMPRESA,
                                                          OSO.REVENDA,
                                                          OSO.CONTATO,
                                                          OSO.NRO_SOLICITACAO) OSO on (OSO.EMPRESA = OS.EMPRESA
                                                                                   and OSO.REVENDA = OS.REVENDA
                                                                                   and OSO.CONTATO = OS.CONTATO
                                                                                   and OSO.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                                     left join RENNOTIA_PORTAL_CLIENTES_OS_CIT MPCOC on (MPCOC.EMPRESA = OOS.EMPRESA
                                                                                and MPCOC.REVENDA = OOS.REVENDA
                                                                                and MPCOC.NRO_OS = OOS.NRO_OS
                                                                                and MPCOC.TIPO_SERVICO = OS.TIPO_SERVICO)
                                    where OS.EMPRESA = {empresa}
                                      and OS.REVENDA = {revenda}
                                      and OS.CONTATO = {dadosOs.Contato}
                                      and OS.SITUACAO in (6,7,9)";
                    // The optional service-type filter is, like the category list, inserted
                    // literally as an SQL list.
                    if (!string.IsNullOrEmpty(rennotiaParametroModel.TipoServicoPortalClientes))
                    {
                        sqlSelect += $" and OS.TIPO_SERVICO in ({rennotiaParametroModel.TipoServicoPortalClientes})";
                    }
                    sqlSelect += "order by OS.TIPO_SERVICO, OS.NRO_SOLICITACAO";
                    List<DadosSolicitacao> dadosSolicitacoes = DbContext.ObterLista<DadosSolicitacao>(sqlSelect, null, null, true);

                    // An order without matching requests sends nothing in this block. Its stored
                    // CITs are still checked for cancellation below.
                    if (dadosSolicitacoes.Count > 0)
                    {
                        // Merges every request of the same service type into one portal entry.
                        // Descriptions are joined with " - " and counts are summed. Min picks the
                        // stored status, which is identical on every row of a group because the
                        // CIT join includes the service type.
                        var dadosSolicitacoesList =  from dados in dadosSolicitacoes
                                                    group dados by new { dados.TipoServico } into dadosGroup
                                                    orderby dadosGroup.Key.TipoServico
                                                    select  new DadosSolicitacao
                                                            {
                                                                TipoServico = dadosGroup.Key.TipoServico,
                                                                DesSolicitacao = string.Join(" - ", from i in dadosGroup select i.DesSolicitacao),
                                                                TemServicoAndamento = dadosGroup.Sum(x => x.TemServicoAndamento),
                                                                TemServicoParado = dadosGroup.Sum(x => x.TemServicoParado),
                                                                TemServicoFinalizado = dadosGroup.Sum(x => x.TemServicoFinalizado),
                                                                UltimoStatusEnviadoCit = dadosGroup.Min(x => x.UltimoStatusEnviadoCit)
                                                            };
                             
                                                              
                        foreach (DadosSolicitacao dadosSolicitacao in dadosSolicitacoesList)
                        {
                            // Doubles single quotes so the value can be placed safely inside the
                            // NOT IN list. For example, O'K becomes 'O''K'.
                            aListaTipoServico.Add($"'{dadosSolicitacao.TipoServico?.Replace("'", "''")}'");
                            // Only open orders derive their status from the service lines. Closed
                            // and cancelled orders keep E, X or ' ' for every service type. Status
                            // is reset to 'C' for each group, so the value from one group never
                            // carries into the next.
                            if (dadosOs.SituacaoOS == 0 || dadosOs.SituacaoOS == 1)
                            {
                                // Status C - abriu 
                                status = 'C';
                                // The order of the tests sets the priority: in progress beats
                                // stopped, which beats finished. For example, counts of 0 in
                                // progress, 2 stopped and 1 finished give 'P'.
                                if (dadosSolicitacao.TemServicoAndamento > 0) 
                                {
                                    // Status S - comecou a  analisar/trabalhar
                                    status = 'S';
                                }
                                else if (dadosSolicitacao.TemServicoParado > 0) 
                                {
                                    // Status P - Tem parada
                                    status = 'P';
                                }
                                else if (dadosSolicitacao.TemServicoFinalizado > 0) 
                                {
                                    // Status L - Pronta
                                    status = 'L';
                                }
                            }

                            // Posting only when the status differs from the stored one keeps
                            // repeated runs from resending unchanged service types.
                            if (status != dadosSolicitacao.UltimoStatusEnviadoCit)
                            {

                                RennotiaOSPortalClientesRequest rennotiaOSPortalClientesRequest = PreparaRequisicao(dadosOs
                                                                                                         , dadosSolicitacao.TipoServico
                                                                                                         , dadosSolicitacao.DesSolicitacao
                                                                                                         , tipoVia
                                                                                                         , endereco
                                                                                                         , numero
                                                                                                         , status);

                                // Logging happens only when GravarLogPortalClientes is 'S'; both
                                // the request and the response objects are attached to the
                                // entries.
                                if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                                {
                                    rennotiaPortalClientesLogModulo.AdicionaListaLog("S"
                                                                            , $"Envio de OS ao Portal de Clientes - OS {rennotiaOSPortalClientesRequest.numero_os} " +
                                                                            $"Status {rennotiaOSPortalClientesRequest.status_os} CIT {dadosSolicitacao.TipoServico}"
                                                                            , MensagemDirecao.Out, MensagemStatus.Solicitacao, MensagemTipo.Envio
                                                                            , "", "", "", rennotiaOSPortalClientesRequest
                                                                            , ref listaLog);
                                }


                                // If the post throws, the status is not stored and the rest of
                                // this order is skipped. The stored status still differs, so the
                                // same request is attempted again on the next run.
                                RennotiaOSPortalClientesResult rennotiaOSPortalClientesResult = rennotiaIntegracaoRestModulo.IntegracaoPost<RennotiaOSPortalClientesResult>(rennotiaParametroModel
                                                                                                                                             , "/OrdemServico"
                                                                                                                                             , rennotiaOSPortalClientesRequest);


                                if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                                {
                                    rennotiaPortalClientesLogModulo.AdicionaListaLog("S"
                                                                            , $"Retorno do envio de OS ao Portal de Clientes - OS {rennotiaOSPortalClientesRequest.numero_os} " +
                                                                            $"Status {rennotiaOSPortalClientesRequest.status_os} CIT {dadosSolicitacao.TipoServico}"
                                                                            , MensagemDirecao.In, MensagemStatus.Recebimento, MensagemTipo.Recebimento
                                                                            , "", "", "", rennotiaOSPortalClientesResult
                                                                            , ref listaLog);
                                }

                                // Saves the status after a successful post, so the next run's
                                // comparison sees it.
                                GravaStatusOsCit(empresa, revenda, dadosOs.NroOs, dadosSolicitacao.TipoServico, dadosSolicitacao.DesSolicitacao, status);
                            }
                        }
                    }

                    // Finds CIT rows stored for this order whose service type no longer appears in
                    // the current requests. The portal still holds those entries, so they are
                    // treated as cancelled.
                    sqlSelect = $@"select MPCOC.EMPRESA Empresa,
                                    MPCOC.REVENDA Revenda,
                                    MPCOC.NRO_OS NroOs,
                                    MPCOC.TIPO_SERVICO TipoServico,
                                    MPCOC.DES_SOLICITACAO DesSolicitacao,
                                    MPCOC.STATUS_PORTAL_CLIENTES_RENNOTIA StatusPortalClientesRennotia,
                                    MPCOC.DTA_ENVIO_RENNOTIA DtaEnvioRennotia
                               from RENNOTIA_PORTAL_CLIENTES_OS_CIT MPCOC
                              where MPCOC.EMPRESA = {empresa}
                                and MPCOC.REVENDA = {revenda}
                                and MPCOC.NRO_OS = {dadosOs.NroOs}";

                    /* CIT que não é enviado na requisição  */
                    if (aListaTipoServico.Count > 0)
                    {
                        // Without this exclusion, every stored CIT would be cancelled, including
                        // the ones just sent.
                        sqlSelect += $" and MPCOC.TIPO_SERVICO not in ({string.Join(",", aListaTipoServico)})";
                    }

                    // Applies the same service-type filter as above, so CITs outside the
                    // configured types are never cancelled here.
                    if (!string.IsNullOrEmpty(rennotiaParametroModel.TipoServicoPortalClientes))
                    {
                        sqlSelect += $" and MPCOC.TIPO_SERVICO in ({rennotiaParametroModel.TipoServicoPortalClientes})";
                    }
                    List<RennotiaPortalClientesOsCitModel> cits = DbContext.ObterLista<RennotiaPortalClientesOsCitModel>(sqlSelect, null, null, true);
                    foreach(RennotiaPortalClientesOsCitModel cit in cits)
                    {
                        // Rows already stored as 'X' are skipped, so each removed service type is
                        // cancelled only once.
                        if (cit.StatusPortalClientesRennotia != 'X')
                        {
                            // The address and order details come from the current order row, and
                            // the description comes from the stored CIT.
                            RennotiaOSPortalClientesRequest rennotiaOSPortalClientesRequest = PreparaRequisicao(dadosOs
                                                                                                     , cit.TipoServico
                                                                                                     , cit.DesSolicitacao
                                                                                                     , tipoVia
                                                                                                     , endereco
                                                                                                     , numero
                                                                                                     , 'X');

                            if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                            {
                                rennotiaPortalClientesLogModulo.AdicionaListaLog("S"
                                                                        , $"Envio de OS ao Portal de Clientes - OS {rennotiaOSPortalClientesRequest.numero_os} " +
                                                                        $"Status {rennotiaOSPortalClientesRequest.status_os} CIT {cit.TipoServico}"
                                                                        , MensagemDirecao.Out, MensagemStatus.Solicitacao, MensagemTipo.Envio
                                                                        , "", "", "", rennotiaOSPortalClientesRequest
                                                                        , ref listaLog);
                            }
                            // Same endpoint as the status updates; the cancellation is expressed
                            // only through status 'X'.
                            RennotiaOSPortalClientesResult rennotiaOSPortalClientesResult = rennotiaIntegracaoRestModulo.IntegracaoPost<RennotiaOSPortalClientesResult>(rennotiaParametroModel
                                                                                                                                                   , "/OrdemServico"
                                                                                                                                                   , rennotiaOSPortalClientesRequest);

                            if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                            {
                                rennotiaPortalClientesLogModulo.AdicionaListaLog("S"
                                                                        , $"Retorno do envio de OS ao Portal de Clientes - OS {rennotiaOSPortalClientesRequest.numero_os} " +
                                                                        $"Status {rennotiaOSPortalClientesRequest.status_os} CIT {cit.TipoServico}"
                                                                        , MensagemDirecao.In, MensagemStatus.Recebimento, MensagemTipo.Recebimento
                                                                        , "", "", "", rennotiaOSPortalClientesResult
                                                                        , ref listaLog);
                            }

                            // Stores 'X', taken from the request just sent, so the row is skipped
                            // on later runs.
                            GravaStatusOsCit(empresa, revenda, dadosOs.NroOs, cit.TipoServico, cit.DesSolicitacao, rennotiaOSPortalClientesRequest.status_os);

                        }

                    }

                    // Atualiza cabecalho da OS como Encerrada/Excluída
                    if (status == 'E' || status == 'X')
                    {
                        // Marking the header with 'E' or 'X' makes the main query's COALESCE test
                        // exclude this order from now on. The status variable here still holds the
                        // order-level value, because the group loop only changes it for open
                        // orders.
                        sqlSelect = $@"update OFI_ORDEM_SERVICO set STATUS_PORTAL_CLIENTES_RENNOTIA = '{status}'
                                        where EMPRESA = {empresa}
                                        and REVENDA = {revenda}
                                        and NRO_OS = {dadosOs.NroOs}";
                        DbContext.Execute(sqlSelect);

                    }
                    if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                    {
                        // Writes the entries buffered for this order before the next order is
                        // processed.
                        rennotiaPortalClientesLogModulo.GravaLog(ref listaLog);
                    }

                }
                catch (Exception ex)
                {
                    // Catches any failure for this order, whether from a query, the address
                    // helpers or the post. It logs the failure with the stack trace only when
                    // logging is on, and then continues with the next order.
                    if (rennotiaParametroModel.GravarLogPortalClientes == 'S')
                    {
                        rennotiaPortalClientesLogModulo.AdicionaListaLog("N"
                                                                , $"Falha ao enviar OS ao Portal de Clientes"
                                                                , MensagemDirecao.In, MensagemStatus.Erro, MensagemTipo.PossivelSolucao
                                                                , BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message
                                                                , null                                                            
                                                                , ref listaLog, true);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works out the street type from either the separate type field or the start of the street
        /// text. It sets tipoVia to a normalized code and removes the recognized prefix from
        /// endereco. Example: tipoVia empty and endereco "Rua das Flores 10". Both passes find
        /// "Rua", tipoVia becomes "RUA" and endereco becomes "das Flores 10".
        /// </summary>
        private void BuscaTipoVia(ref string tipoVia, ref string endereco)
        {
            // Default code. When pass 0 finds a first word that matches no pattern, tipoVia still
            // receives this value, so unrecognized types become "RUA".
            string tipoViaNormalizada = "RUA";
            string tipoViaEncontrada = "";

            // Pass 0 looks at the type field joined with the street. Pass 1 looks at the street
            // alone and decides which prefix is stripped at the end.
            for (int tipo = 0; tipo < 2; tipo++)
            {
                string enderecoFrase;
                if (tipo == 0)
                {
                    enderecoFrase = $"{tipoVia} {endereco}".Trim();
                }
                else
                {
                    enderecoFrase = endereco.Trim();
                }

                // Reset on each pass. The prefix stripped at the end is the one found on the last
                // pass that reached the matching step; if pass 1 stops early, nothing is stripped.
                tipoViaEncontrada = "";
                // separando por expace em uma frase
                int cntIndex = enderecoFrase.IndexOf(" ");
                // A single word has no prefix to separate, and the street is left as it is for
                // this pass.
                if (cntIndex < 0)
                {
                    // se não possui espaco vai para o proximo tipo (endereco)
                    continue;
                }

                int cntIndex2 = enderecoFrase.IndexOf(".");
                // A dot before the first space ends the prefix there. For example, "AV.PAULISTA
                // 10" gives "AV", while a dot at position 0 is ignored.
                if (cntIndex2 < cntIndex && cntIndex2 > 0)
                {
                    // colocar ponto antes do expaco
                    cntIndex = cntIndex2;
                }

                if (cntIndex > 0)
                {
                    tipoViaEncontrada = enderecoFrase.Substring(0, cntIndex).Trim();

                    // Patterns are anchored and case-insensitive, so the whole first word must
                    // match, as in "r", "Rua" or "R.".
                    if (tipoViaEncontrada.Match("^(RUA|R|R\\.)$", RegexOptions.IgnoreCase).Success)
                    {
                        tipoViaNormalizada = "RUA";
                    }
                    else if (tipoViaEncontrada.Match("^(AV|AVENIDA|AV\\.)$", RegexOptions.IgnoreCase).Success)
                    {
                        tipoViaNormalizada = "AV";
                    }
                    else if (tipoViaEncontrada.Match("^(AL|ALAMEDA|AL\\.)$", RegexOptions.IgnoreCase).Success)
                    {
                        tipoViaNormalizada = "AL";
                    }
                    else if (tipoViaEncontrada.Match("^(PC|PRACA|PRAÇA|PC\\.)$", RegexOptions.IgnoreCase).Success)
                    {
                        tipoViaNormalizada = "PC";
                    }
                    else if (tipoViaEncontrada.Match("^(ROD|ROD\\.|BR|RO|AC|AM|RR|PA|AP|TO|MA|PI|CE|RN|PB|PE|AL|SE|BA|MG|ES|RJ|SP|PR|SC|RS|MS|MT|GO|DF)$", RegexOptions.IgnoreCase).Success)
                    {
                        tipoViaNormalizada = "ROD";
                    }
                    else
                    {
                        // An unrecognized first word is not stripped from the street.
                        tipoViaEncontrada = "";
                    }

                    // Only pass 0 writes tipoVia. Pass 1 only decides what is removed from
                    // endereco.
                    if (tipo == 0)
                    {
                        tipoVia = tipoViaNormalizada;
                    }
                }
            }

            string enderecoAjustado = endereco.Trim();
            // The prefix is removed only when the trimmed street really starts with it. The
            // comparison is case-sensitive, so the original street is kept when the text differs,
            // such as a prefix found only in the type field.
            endereco = string.IsNullOrEmpty(tipoViaEncontrada) || !enderecoAjustado.StartsWith(tipoViaEncontrada) ? endereco : enderecoAjustado.Substring(tipoViaEncontrada.Length).Trim();
        }        
    
        /// <summary>
        /// Builds one portal payload for an order, a service type and a status. It reads
        /// ContaConcessao from the parameter field, so it relies on EnviaOS having loaded it.
        /// </summary>
        private RennotiaOSPortalClientesRequest PreparaRequisicao(DadosOS dadosOs
                                                           , string tipoServico
                                                           , string desSolicitacao
                                                           , string tipoVia
                                                           , string endereco
                                                           , string numero
                                                           , char statusPortalClientesRennotia)
        {
            
            RennotiaOSPortalClientesRequest OsRequest =  new RennotiaOSPortalClientesRequest();

            OsRequest.conta = rennotiaParametroModel.ContaConcessao;
            OsRequest.CNPJCPF = dadosOs.CpfCnpj;
            OsRequest.cliente = dadosOs.NomeCliente;
            OsRequest.contato = dadosOs.NomeContato ?? "";
            // Must use the same EnderecoMala test as EnviaOS, because tipoVia, endereco and numero
            // were derived from the address chosen there.
            if (dadosOs.EnderecoMala == 2)
            {
                // A null CEP turns into an empty string here, because a Nullable without a value
                // returns "" from ToString.
                OsRequest.cep = dadosOs.CepCobranca.ToString();
                OsRequest.tipo_endereco = tipoVia;
                OsRequest.endereco_completo = endereco;
                OsRequest.numero = numero;
                OsRequest.complemento = dadosOs.ComplementoCobranca;
                OsRequest.bairro = dadosOs.BairroCobranca;
                OsRequest.cidade = dadosOs.MunicipoCobranca;
                OsRequest.estado = dadosOs.UfCobranca;
            }
            else
            {
                OsRequest.cep = dadosOs.CepEntrega.ToString();
                OsRequest.tipo_endereco = tipoVia;
                OsRequest.endereco_completo = endereco;
                OsRequest.numero = numero;
                OsRequest.complemento = dadosOs.ComplementoEntrega;
                OsRequest.bairro = dadosOs.BairroEntrega;
                OsRequest.cidade = dadosOs.MunicipoEntrega;
                OsRequest.estado = dadosOs.UfEntrega;
            }

            OsRequest.email_principal = dadosOs.EMailCliente;
            OsRequest.chassi = dadosOs.Chassi;
            OsRequest.modelo = dadosOs.Modelo;
            // Missing years are sent as 0, and a missing plate or contact is sent as an empty
            // string.
            OsRequest.ano_fabricacao = dadosOs.AnoFabricacao ?? 0;
            OsRequest.ano_modelo = dadosOs.AnoModelo ?? 0;
            OsRequest.placa = dadosOs.Placa ?? "";
            OsRequest.km = dadosOs.Kilometragem.ToString();
            OsRequest.numero_os = dadosOs.NroOs.ToString();
            OsRequest.cit = tipoServico;
            // Closing date and time are sent as empty strings while the order has none. Dates use
            // day/month/year, and times use the 24-hour hour:minute format.
            OsRequest.data_fechamento_os = dadosOs.DtaEncerramento != null ? dadosOs.DtaEncerramento.Value.ToString("dd/MM/yyyy") : "";
            OsRequest.descricao_servico = desSolicitacao;
            OsRequest.consultor = dadosOs.NomeConsultor;
            OsRequest.status_os = statusPortalClientesRennotia;
            OsRequest.data_abertura_os = dadosOs.DtaEmissao.ToString("dd/MM/yyyy");
            OsRequest.hr_abertura_os = dadosOs.DtaEmissao.ToString("HH:mm"); 
            OsRequest.hr_fechamento_os = dadosOs.DtaHoraEncerramento != null ? dadosOs.DtaHoraEncerramento.Value.ToString("HH:mm") : "";

            return OsRequest;

        }

        /// <summary>
        /// Records the status last sent for one order and service type. It inserts a new row the
        /// first time and updates the existing row afterwards. EnviaOS compares against these rows
        /// to decide what to resend or cancel.
        /// </summary>
        private void GravaStatusOsCit(int empresa, int revenda, int nroOs, string tipoServico, string desSolicitacao, char statusPortalClientesRennotia)
        {
            // Key for the lookup and the update: company, dealer, order number and service type.
            RennotiaPortalClientesOsCitBaseModel rennotiaPortalClientesOsCitBaseModel = new RennotiaPortalClientesOsCitBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,                
                TipoServico = tipoServico
            };

            // A null result means this service type was never sent for this order.
            RennotiaPortalClientesOsCitModel rennotiaPortalClientesOsCitModel = rennotiaPortalClientesOsCitModulo.ObterRegistroRennotiaPortalClientesOsCit(rennotiaPortalClientesOsCitBaseModel);

            if (rennotiaPortalClientesOsCitModel == null)
            { 
                // Inserir
                rennotiaPortalClientesOsCitModel = new RennotiaPortalClientesOsCitModel
                { 
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                    TipoServico = tipoServico,
                    DesSolicitacao  = desSolicitacao.Truncate(1000),
                    StatusPortalClientesRennotia = statusPortalClientesRennotia,
                    DtaEnvioRennotia = DateTime.Now
                };
                // The send date is set to the current time on insert, and again on every update.
                rennotiaPortalClientesOsCitModulo.CriaRegistroRennotiaPortalClientesOsCit(rennotiaPortalClientesOsCitModel);
            }
            else
            {
                // Alterar CIT
                rennotiaPortalClientesOsCitModel.DesSolicitacao = desSolicitacao.Truncate(1000);
                rennotiaPortalClientesOsCitModel.StatusPortalClientesRennotia = statusPortalClientesRennotia;
                rennotiaPortalClientesOsCitModel.DtaEnvioRennotia = DateTime.Now;
                // The same base model is passed as the key, so the row matching the lookup is the
                // one changed.
                rennotiaPortalClientesOsCitModulo.AlteraRegistroRennotiaPortalClientesOsCit(rennotiaPortalClientesOsCitModel, rennotiaPortalClientesOsCitBaseModel);
            }
         
        }


        /// <summary>
        /// Row shape of the main order query, filled by column alias. Nullable properties match
        /// columns that may be null or come from left joins. EnderecoMala chooses between the
        /// billing and delivery address fields.
        /// </summary>
        private class DadosOS
        {
            public int NroOs { get; set; }
            public long Contato { get; set; }
            public int SituacaoOS { get; set; }
            public DateTime DtaEmissao { get; set; }
            public DateTime? DtaEncerramento { get; set; }
            public DateTime? DtaHoraEncerramento { get; set; }
            public int Kilometragem { get; set; }
            public string NomeCliente { get; set; }
            public string CpfCnpj { get; set; }
            public int EnderecoMala { get; set; }
            public string MunicipoCobranca { get; set; }
            public string UfCobranca{ get; set; }
            public string ComplementoCobranca { get; set; }
            public string TipoViaCobranca { get; set; }
            public string LogradouroCobranca { get; set; }
            public string BairroCobranca { get; set; }
            public int? CepCobranca { get; set; }
            public string MunicipoEntrega { get; set; }
            public string UfEntrega { get; set; }
            public string ComplementoEntrega { get; set; }
            public string TipoViaEntrega { get; set; }
            public string LogradouroEntrega { get; set; }
            public string BairroEntrega { get; set; }
            public int? CepEntrega { get; set; }
            public string EMailCliente { get; set; }
            public string NomeContato { get; set; }
            public string Chassi { get; set; }
            public string Modelo { get; set; }
            public int? AnoFabricacao { get; set; }
            public int? AnoModelo { get; set; }
            public string Placa { get; set; }
            public string NomeConsultor { get; set; }
        }

        /// <summary>
        /// Row shape of the request query, also reused as the merged result per service type.
        /// UltimoStatusEnviadoCit is ' ' when no CIT row exists yet, and is otherwise the status
        /// stored by GravaStatusOsCit.
        /// </summary>
        private class DadosSolicitacao
        {
            public string DesSolicitacao { get; set; }
            public string TipoServico { get; set; }
            public int TemServicoAndamento { get; set; }
            public int TemServicoParado { get; set; }
            public int TemServicoFinalizado { get; set; }

            public char UltimoStatusEnviadoCit { get; set; }
        }   
    }
}
