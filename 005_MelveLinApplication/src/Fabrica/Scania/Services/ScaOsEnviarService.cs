/*
 * Queues outbound service-order (OS) events for an integration. GravaFilaOSEnviar validates a
 * request and checks the company/branch parameter flag. It then writes a header row and, depending
 * on the event, a solicitation, part or service detail row that reuses the header's sequence
 * number. An OS event with action 3 and no stored attendance tag also queues a separate
 * ATENDIMENTO header, and service and OS events refresh the checklist flag on the order's detail
 * record. The other methods read pending rows, record the outcome of a processing attempt and list
 * rows by a date filter.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using System.Net;
using System.Diagnostics;
using MelveLin.Infra.Interfaces;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Geral;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaOsEnviarService : BaseModulo, IScaOsEnviarService
    {
        private readonly ScaParametroService scaParametroModulo;
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Writes and reads the queue header rows; the three detail services below write the rows
        /// that hang off a header's sequence.
        /// </summary>
        private readonly ScaOsEnviarModulo scaOsEnviarBDModulo;
        private readonly ScaOsEnviarSolicitacaoService scaOsEnviarSolicitacaoModulo;
        private readonly ScaOsEnviarPecaService scaOsEnviarPecaModulo;
        private readonly ScaOsEnviarServicoService scaOsEnviarServicoModulo;
        private readonly ScaOfiAtendimentoService scaOfiAtendimentoModulo;

        /// <summary>
        /// Delegates to the context overload with null, so the sub-services are built from
        /// base.DbContext exactly as in that overload.
        /// </summary>
        public ScaOsEnviarService() : this(null)
        {

        }

        public ScaOsEnviarService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaParametroModulo = new ScaParametroService();
            funcoesGerais = new FuncoesGerais();

            // The header, detail and attendance services all receive base.DbContext and so share
            // one context, while the parameter service and FuncoesGerais are created without one.
            scaOsEnviarBDModulo = new ScaOsEnviarModulo(base.DbContext);
            scaOsEnviarSolicitacaoModulo = new ScaOsEnviarSolicitacaoService(DbContext);
            scaOsEnviarPecaModulo = new ScaOsEnviarPecaService(DbContext);
            scaOsEnviarServicoModulo = new ScaOsEnviarServicoService(DbContext);
            scaOfiAtendimentoModulo = new ScaOfiAtendimentoService(DbContext);
        }

        /// <summary>
        /// Pending rows come straight from the database module, with no filtering here.
        /// </summary>
        public List<ScaOsEnviarPendente> SelecionaOSEnviarPendentes(IDbTransaction transaction = null)
        {
            return scaOsEnviarBDModulo.SelecionaOSEnviarPendentes(transaction);
        }
        /// <summary>
        /// Marks a row as processed. Status goes to 1 (rows are created with 0 and failures get 2),
        /// the attempt count goes up by one, and the message is the given text or the default
        /// success text when it is null or empty. The update runs in the caller's transaction when
        /// one is passed.
        /// </summary>
        public void AtualizaProcessoStatusTentativa(ScaOsEnviarModel OSenviar, string mensagem = null, IDbTransaction transaction = null)
        {

            OSenviar.Status = 1;
            OSenviar.Tentativa++;
            if (!string.IsNullOrEmpty(mensagem))
            {
                OSenviar.Mensagem = mensagem;
            }
            else
            {
                OSenviar.Mensagem = "Processado com sucesso";
            }

            scaOsEnviarBDModulo.AlteraRegistroScaOsEnviarTentativa(OSenviar, transaction);
        }
        /// <summary>
        /// Marks a pending row as failed with status 2, adds one attempt and schedules the next try
        /// IntervaloReprocessoSaidaDd minutes from now. For example, an interval of 30 at 10:00
        /// sets DtaBrirazoTentativa to 10:30. Unlike the success path, the update is always given a
        /// null transaction.
        /// </summary>
        public void AtualizaProcessoErro(ScaOsEnviarPendente OSenviar, string mensagem = null)
        {

            OSenviar.Status = 2;
            OSenviar.Tentativa++;
            OSenviar.DtaBrirazoTentativa = DateTime.Now.AddMinutes(OSenviar.IntervaloReprocessoSaidaDd);
            if (!string.IsNullOrEmpty(mensagem))
            {
                OSenviar.Mensagem = mensagem;
            }
            else
            {
                OSenviar.Mensagem = "Erro no processamento";
            }

            scaOsEnviarBDModulo.AlteraRegistroScaOsEnviarTentativa(OSenviar, null);
        }

        /// <summary>
        /// Returns true both when the event is queued and when the integration is switched off for
        /// the company/branch. Problems surface as exceptions, never as false.
        /// </summary>
        public bool GravaFilaOSEnviar(ScaOsEnviarRequest request, IDbTransaction transaction = null)
        {

            ScaGeralService scaGeralService = new ScaGeralService();
            ScaOrigemRequest requestOrigem = new ScaOrigemRequest()
            {
                Origem = ScaOrigem.BACKEND,
                Descricao = "NroOs:" + request.NroOs + " - Contato:" + request.Contato + " - Evento:" + request.Evento
            };
            // The call is logged before validation, so requests that later fail validation are
            // still recorded with their OS, contact and event.
            SisLogSingleton.GravarLogAsync(scaGeralService.GeraSisLogBaseModel(requestOrigem), EnumListaSeveridades.EXCEPTION);

            // Validation runs before the parameter flag is read, so an invalid request is rejected
            // even for a company/branch that does not use the integration.
            ValidaRequest(request);

            // The parameter record is looked up by Empresa and Revenda only, without the caller's
            // transaction.
            var registroScaParametro = scaParametroModulo.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = request.Empresa, Revenda = request.Revenda }, null);

            //validar se existe registro na scaparametros e se a coluna UtilizaIntegracaoDd esta S; se nao esta, nao inserir na fila e deixar o processo normal das oss
            if (registroScaParametro.UtilizaIntegracaoDd != 'S')
                return true;
            try
            {
                // gera a sequencia 
                int sequencia = funcoesGerais.BuscaProximoNumero(1, 1, "SCA_OS_ENVIAR", "SEQUENCIA");

                // The header starts at status 0 with zero attempts. The sequence drawn just above
                // becomes the key that links it to the detail row written below.
                var OsEnviarModel = new ScaOsEnviarModel()
                {
                    Sequencia = sequencia,
                    DtaLog = DateTime.Now,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    Evento = request.Evento,
                    Acao = request.Acao,
                    Status = 0,
                    Tentativa = 0,
                    Mensagem = "",
                    Contato = request.Contato
                };

                // The header is written before any detail row, and all of them receive the same
                // transaction argument.
                scaOsEnviarBDModulo.CriaRegistroScaOsEnviar(OsEnviarModel, transaction);

                // Each event is identified by comparing the string form of the request value with
                // that of the enum member.
                if (request.Evento.ToString() == ScaOsEnviarEvento.SOLICITACAO.ToString())
                {

                    // ValidaRequest already rejects SOLICITACAO requests whose NroSolicitacao is
                    // null or zero, so .Value has a value here.
                    var OsEnviarSolicitacaoModel = new ScaOsEnviarSolicitacaoModel()
                    {
                        Sequencia = sequencia,
                        Acao = request.Acao,
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao.Value
                    };

                    scaOsEnviarSolicitacaoModulo.CriaRegistroScaOsEnviarSolicitacao(OsEnviarSolicitacaoModel, transaction);
                }

                // The part detail also reads NroSolicitacao.Value, which validation requires
                // for this event.
                if (request.Evento.ToString() == ScaOsEnviarEvento.PEPECA.ToString())
                {
                    // NroLancamento, ItemEstoquePub, DesItemEstoque and the presence of Quantidade
                    // are likewise required by ValidaRequest for this event.
                    var OsEnviarPecaModel = new ScaOsEnviarPecaModel()
                    {
                        Sequencia = sequencia,
                        NroSolicitacao = request.NroSolicitacao.Value,
                        Acao = request.Acao,
                        NroLancamento = request.NroLancamento.Value,
                        DesItemEstoque = request.DesItemEstoque,
                        ItemEstoquePub = request.ItemEstoquePub,
                        Quantidade = request.Quantidade,

                    };

                    scaOsEnviarPecaModulo.CriaRegistroScaOsEnviarPeca(OsEnviarPecaModel, transaction);

                }
                if (request.Evento.ToString() == ScaOsEnviarEvento.SERVICO.ToString())
                {
                    // For SERVICO, ValidaRequest requires both NroSolicitacao and NroLancamento,
                    // which this detail reads through .Value.
                    var OsEnviarServicoModel = new ScaOsEnviarServicoModel()
                    {
                        Sequencia = sequencia,
                        NroSolicitacao = request.NroSolicitacao.Value,
                        Acao = request.Acao,
                        NroLancamento = request.NroLancamento.Value,
                    };

                    scaOsEnviarServicoModulo.CriaRegistroScaOsEnviarServico(OsEnviarServicoModel, transaction);

                    // Recomputes the OS detail checklist flag, which does nothing when the request
                    // has no positive NroOs.
                    AtualizaCheckList(request, transaction);
                }

                // Only an OS event with action 3 takes this branch; any other OS action queues
                // just the header row.
                if (request.Evento.ToString() == ScaOsEnviarEvento.OS.ToString() && request.Acao == 3)
                {

                    var tagIdAtendimento = scaOfiAtendimentoModulo.ObterTagIdScaOfiAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);

                    // When the contact has no attendance tag (null or empty), an extra ATENDIMENTO
                    // header with action 0 and no detail row is queued.
                    if (string.IsNullOrEmpty(tagIdAtendimento))
                    {
                        var OsEnviarModel_OS = new ScaOsEnviarModel()
                        {
                            Sequencia = funcoesGerais.BuscaProximoNumero(1, 1, "SCA_OS_ENVIAR", "SEQUENCIA"),
                            DtaLog = DateTime.Now,
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            NroOs = request.NroOs,
                            Evento = ScaOsEnviarEvento.ATENDIMENTO.ToString().ToChar(),
                            Acao = 0,
                            Status = 0,
                            Tentativa = 0,
                            Mensagem = "",
                            Contato = request.Contato
                        };

                        scaOsEnviarBDModulo.CriaRegistroScaOsEnviar(OsEnviarModel_OS, transaction);
                    }

                    // Runs whether or not the attendance row was queued.
                    AtualizaCheckList(request, transaction);
                }

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Adds a message to one ExceptionList for each failed rule, then hands the list to
        /// RaiseBeltaroException with HTTP 412 (PreconditionFailed). A null NroOs, NroSolicitacao
        /// or NroLancamento counts as 0 through GetValueOrDefault. Empresa and Revenda share one
        /// message, so Empresa 5 with Revenda 0 fails too.
        /// </summary>
        private void ValidaRequest(ScaOsEnviarRequest request)
        {
            var exceptions = new ExceptionList();
            if (request.Empresa == 0 || request.Revenda == 0)
                exceptions.AddMessage("Empresa/Revenda deve ser informada");
            if (request.Contato == 0)
                exceptions.AddMessage("Contato deve ser informado");
            // Only OS events require NroOs; the other events may leave it empty.
            if (request.Evento.ToString() == ScaOsEnviarEvento.OS.ToString())
            {
                if (request.NroOs.GetValueOrDefault() == 0)
                    exceptions.AddMessage("Nro OS deve ser informado");
            }
            // All three detail-carrying events need a solicitation number, because their detail
            // rows read it through .Value.
            if (request.Evento.ToString() == ScaOsEnviarEvento.SOLICITACAO.ToString() || request.Evento.ToString() == ScaOsEnviarEvento.SERVICO.ToString() || request.Evento.ToString() == ScaOsEnviarEvento.PEPECA.ToString())
            {
                if (request.NroSolicitacao.GetValueOrDefault() == 0)
                    exceptions.AddMessage("Nro Solicitação deve ser informado");
            }
            // Only the service and part events need a launch number, matching the detail rows that
            // read NroLancamento.
            if ((request.Evento.ToString() == ScaOsEnviarEvento.SERVICO.ToString() || (request.Evento.ToString() == ScaOsEnviarEvento.PEPECA.ToString())))
            {
                if (request.NroLancamento.GetValueOrDefault() == 0)
                    exceptions.AddMessage("Nro Lançamento deve ser informado");
            }
            // Quantidade is checked only for presence, so a quantity of 0 passes.
            if (request.Evento.ToString() == ScaOsEnviarEvento.PEPECA.ToString())
            {
                if (string.IsNullOrEmpty(request.ItemEstoquePub))
                    exceptions.AddMessage("Codigo da Peça deve ser informado");
                if (string.IsNullOrEmpty(request.DesItemEstoque))
                    exceptions.AddMessage("Descrição da Peça deve ser informado");
                if (!request.Quantidade.HasValue)
                    exceptions.AddMessage("Quantidade da Peça deve ser informado");
            }

            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, (StackTrace)null);
        }

        /// <summary>
        /// The date range is checked by CNPUtils.ValidarIntervaloDatas before the query runs.
        /// </summary>
        public List<ScaOsEnviarFiltroModel> ObterListaScaOsEnviarFiltro(ScaOsEnviarFiltroRequest filtro, IDbTransaction transaction = null)
        {
            CNPUtils.ValidarIntervaloDatas(filtro.DataInicio, filtro.DataFinal);
            return scaOsEnviarBDModulo.ObterListaScaOsEnviar(filtro, transaction);
        }
        /// <summary>
        /// Passes the reprocessing list straight to the database module and returns its string
        /// result.
        /// </summary>
        public string AlteraTentativaStatusScaOsEnviar(ScaListaReprocessarOsEnviarDD Sequencia, IDbTransaction transaction = null)
        {
            return scaOsEnviarBDModulo.AlteraTentativaStatusScaOsEnviar(Sequencia, transaction);
        }
        public string CriaRegistroScaOsEnviar(ScaOsEnviarModel registro, IDbTransaction transaction = null) { return scaOsEnviarBDModulo.CriaRegistroScaOsEnviar(registro, transaction); }

        /// <summary>
        /// Sets the OS detail's AlocarChecklist to 'S' when TemServicoCheckListNaOS returns a count
        /// above zero and to 'N' otherwise, so a count of 2 gives 'S' and 0 gives 'N'. Requests
        /// whose NroOs is null, zero or negative change nothing.
        /// </summary>
        public void AtualizaCheckList(ScaOsEnviarRequest request, IDbTransaction transaction = null)
        {
            // A new detail service is built on every call over the shared base.DbContext.
            var scaOrdemServicoDetalheService = new ScaOrdemServicoDetalheService(base.DbContext);

            if (request.NroOs.GetValueOrDefault(0) > 0)
            {
                var identificadorRegistro = new ScaOrdemServicoDetalheIdRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroOs = request.NroOs.Value
                };

                var alocarChecklist = scaOrdemServicoDetalheService.TemServicoCheckListNaOS(identificadorRegistro, transaction) > 0 ? 'S' : 'N';

                // An existing detail row only has its checklist flag updated; otherwise a new row
                // is created.
                if (scaOrdemServicoDetalheService.ObterRegistroScaOrdemServicoDetalhe(identificadorRegistro) != null)
                {
                    scaOrdemServicoDetalheService.AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(new ScaOrdemServicoDetalheAlocarCheckListRequest
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroOs = request.NroOs.Value,
                        AlocarChecklist = alocarChecklist
                    }, transaction);
                }
                else
                {
                    // A new row also needs CodTipoOrdemServico, which is read from the
                    // company/branch parameter record.
                    scaOrdemServicoDetalheService.CriaRegistroScaOrdemServicoDetalhe(new ScaOrdemServicoDetalheCodModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroOs = request.NroOs.Value,
                        CodTipoOrdemServico = scaParametroModulo.ObterRegistroScaParametro(new ScaParametroBaseModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda
                        }).CodTipoOrdemServico,
                        AlocarChecklist = alocarChecklist
                    }, transaction);
                }
            }
        }
    }
}
