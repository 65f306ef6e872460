/*
 * Adds or removes the vehicle health check service on a workshop contact and, when an order number
 * is given, on its service order. It also passes plain reads and writes of order detail records
 * through to a data module. The constructor builds one module per table area over the same
 * database context, so their calls can share the transaction handed to each method.
 * AlocarCheckListNaOS reads the Scania parameters, finds or creates the solicitation typed with
 * the health check service type, inserts the solicited service and its order line at the default
 * policy price, and records each change in the order integration queue. Removal deletes each
 * matching entry's order line, solicited record and budget record, queuing one event per entry.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// The DbContext handed to every module below comes from BaseModulo.
    /// </summary>
    public class ScaOrdemServicoDetalheService : BaseModulo
    {
        /// <summary>
        /// Data module behind every pass-through method in the standard region and the checklist
        /// queries.
        /// </summary>
        private readonly ScaOrdemServicoDetalheModulo moduloBd;
        /// <summary>
        /// Built without the database context, unlike the other modules, and called with no
        /// transaction in AlocarCheckListNaOS.
        /// </summary>
        private readonly ScaParametroService scaParametroModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly OfiPoliticaPrecoModulo ofiPoliticaPrecoModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo;
        private readonly OfiServicoOSModulo ofiServicoOSModulo;
        private readonly OrdemServicoModulo ordemServicoModulo;
        private readonly OfiServicoOrcamentoModulo ofiServicoOrcamentoModulo;

        /// <summary>
        /// Chains to the main constructor with a null context; what DbContext then holds is settled
        /// by BaseModulo.
        /// </summary>
        public ScaOrdemServicoDetalheService() : this(null)
        {
        }

        /// <summary>
        /// Every module except the parameter service receives DbContext, so reads and writes made
        /// through them can use the transaction passed to each method.
        /// </summary>
        public ScaOrdemServicoDetalheService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloBd = new ScaOrdemServicoDetalheModulo(DbContext);
            scaParametroModulo = new ScaParametroService();
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            ofiPoliticaPrecoModulo = new OfiPoliticaPrecoModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo(DbContext);
            ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            ordemServicoModulo = new OrdemServicoModulo(DbContext);
            ofiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(DbContext);
        }

        #region RequisicoesPadrao
        /// <summary>
        /// The methods in this region forward their arguments unchanged to moduloBd and return its
        /// result, including the string messages from create, update and delete.
        /// </summary>
        public List<ScaOrdemServicoDetalheCodModel> ObterListaScaOrdemServicoDetalhe(IDbTransaction transaction = null)
        {
            return moduloBd.ObterListaScaOrdemServicoDetalhe(transaction);
        }

        public ScaOrdemServicoDetalheCodModel ObterRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBd.ObterRegistroScaOrdemServicoDetalhe(identificadorRegistro, transaction);
        }

        public ScaOrdemServicoDetalheCodModel ObterRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheIdRequest identificador, IDbTransaction transaction = null)
        {
            return moduloBd.ObterRegistroScaOrdemServicoDetalhe(identificador, transaction);
        }

        public string CriaRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheCodModel registro, IDbTransaction transaction = null)
        {
            return moduloBd.CriaRegistroScaOrdemServicoDetalhe(registro, transaction);
        }

        public string AlteraRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheCodModel registro, ScaOrdemServicoDetalheBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBd.AlteraRegistroScaOrdemServicoDetalhe(registro, identificadorRegistro, transaction);
        }

        public string ExcluiRegistroScaOrdemServicoDetalhe(long IdOsDetalhe, IDbTransaction transaction = null)
        {
            return moduloBd.ExcluiRegistroScaOrdemServicoDetalhe(IdOsDetalhe, transaction);
        }
        #endregion

        public string AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(ScaOrdemServicoDetalheAlocarCheckListRequest request, IDbTransaction transaction = null)
        {
            return moduloBd.AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(request, transaction);
        }

        /// <summary>
        /// AlocarCheckListNaOS treats a zero result as no checklist service, and on removal it
        /// passes a non-zero result on as the solicitation number.
        /// </summary>
        public int TemServicoCheckListNaOS(ScaOrdemServicoDetalheIdRequest request, IDbTransaction transaction = null)
        {
            return moduloBd.TemServicoCheckListNaOS(request, transaction);
        }

        /// <summary>
        /// Both branches of AlocarCheckListNaOS treat a null result as a missing service
        /// registration and throw.
        /// </summary>
        public ScaOrdemServicoDetalheResult ObterServicoCheckList(ScaOrdemServicoDetalheIdRequest request, IDbTransaction transaction = null)
        {
            return moduloBd.ObterServicoCheckList(request, transaction);
        }

        /// <summary>
        /// With AlocarChecklist equal to 'S' it adds the checklist service when none exists; with
        /// any other value it removes it when one exists. Each path returns a message string, and a
        /// missing service registration or price policy throws a BeltaroException with code 412.
        /// Every write is handed the given transaction.
        /// </summary>
        public string AlocarCheckListNaOS(ScaOrdemServicoDetalheAlocarCheckListRequest request, IDbTransaction transaction = null)
        {
            // Created per call over the same context; it writes the queue entries for the request,
            // service and removal events.
            ScaOsEnviarService serviceOsEnviar = new ScaOsEnviarService(DbContext);

            // Read with no transaction; the parameters supply the default seller, used to find the
            // acting user, and the health check service type.
            ScaParametroModel scaParametro = scaParametroModulo.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = request.Empresa, Revenda = request.Revenda }, null);

            // The default seller's Usuario is parsed as the acting user, with null becoming 0.
            // Value throws when no default seller is set, and int.Parse throws on a non-numeric
            // user. The user later selects the mechanic and is sent with each order line removal.
            var usuario = int.Parse(fatVendedorModulo.GetFatMntVendedor(request.Empresa, request.Revenda, scaParametro.VendedorPadraoDd.Value).Usuario ?? "0");

            string retorno = "";
            // Zero means no checklist service yet; on the add path the variable is then reused to
            // hold the solicitation number the service belongs to.
            int existeCheckListOs = TemServicoCheckListNaOS(request, transaction);

            if (request.AlocarChecklist == 'S')
            {
                // Only the add path with no existing checklist service writes anything; a second
                // 'S' call just reports the service as already present.
                if (existeCheckListOs == 0)
                {
                    // An existing solicitation of the health check service type is reused instead
                    // of opening another one.
                    OfiSolicitacaoResultModel solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacaoPorTipoServico(request.Empresa, request.Revenda, request.Contato, scaParametro.TipoServicoVhc, transaction);

                    if (solicitacao == null)
                    {
                        // Cria a solicitação
                        var atendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, null);
                        // Only the first character of this code is stored on the solicitation. An
                        // empty or null code stores null and also skips the order update below.
                        string tipoServicoOs = new OfiTipoServicoModulo().GetOfiTipoServico(request.Empresa, request.Revenda, scaParametro.TipoServicoVhc, null).TipoServicoOS;

                        // The value returned by the insert becomes the solicitation number used
                        // for every later record and queue event. Situacao 6, BrirazoPeca 1 and
                        // ProximoServico 1 are fixed for the new request.
                        existeCheckListOs = ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            NroSolicitacao = Convert.ToInt32(atendimento.BrirazoSolicitacao),
                            DesSolicitacao = "Vehicle Health Check",
                            Situacao = 6,
                            BrirazoPeca = 1,
                            ProximoServico = 1,
                            TipoServicoOs = String.IsNullOrEmpty(tipoServicoOs) ? null : tipoServicoOs[0],
                            TipoServico = scaParametro.TipoServicoVhc,
                            DtaInclusao = DateTime.Now,
                        }, transaction, null, false);

                        // BrirazoSolicitacao was read before the insert and is advanced only
                        // afterwards. Reversing these steps would give the new request a number
                        // one higher than the counter the next request starts from.
                        ofiAtendimentoModulo.AtualizaBrirazoSolicitacao(request.Empresa, request.Revenda, request.Contato, transaction);

                        // The order's service type is changed only when an order number was given
                        // and the service type has an order code.
                        if (!string.IsNullOrEmpty(tipoServicoOs) && request.NroOs > 0)
                        {
                            ofiOrdemServicoModulo.AtualizaTipoServicoOS(request.Empresa, request.Revenda, request.Contato, request.NroOs, tipoServicoOs, transaction);
                        }

                        // Publica na fila de integração da OS
                        serviceOsEnviar.GravaFilaOSEnviar(new ScaOsEnviarRequest { Empresa = request.Empresa, Revenda = request.Revenda, Contato = request.Contato, NroOs = request.NroOs, Acao = 0, Evento = 'R', NroSolicitacao = existeCheckListOs, NroLancamento = 0, Quantidade = 0, DesItemEstoque = "", ItemEstoquePub = "" }, transaction);
                    }
                    else
                    {
                        // The solicitation already exists, so no request event is queued and its
                        // number is taken as is.
                        existeCheckListOs = solicitacao.NroSolicitacao;
                    }

                    // Looked up after the solicitation step but before any service row is written,
                    // so a missing registration aborts with only the solicitation changes made.
                    ScaOrdemServicoDetalheResult servicoCheckList = ObterServicoCheckList(request, transaction);

                    if (servicoCheckList == null)
                    {
                        throw new BeltaroException("Não encontrou o cadastro do serviço de check list. Verifique o cadastro de serviço para esse veículo", "", null, 412, "", null);
                    }

                    // A default price policy of zero or less stops the operation before any
                    // service row is written.
                    int politicaPreco = ofiParametroModulo.ObterPoliticaPadrao(request.Empresa, request.Revenda, transaction);

                    if (politicaPreco <= 0)
                    {
                        throw new BeltaroException("Não encontrou Politica Padrão de Preços nos parametros de Oficina", "", null, 412, "", null);
                    }

                    // The public price of the default policy becomes the unit price. A null price
                    // gives 0, so the service is inserted with a zero price rather than failing.
                    decimal PrecoPolitica = ofiPoliticaPrecoModulo.GetOfiPoliticaPreco(request.Empresa, request.Revenda, politicaPreco, null).PrcPublico ?? 0;

                    // Entries are numbered per contact and solicitation: contact 1234 with
                    // solicitation 2 draws the next number under the key "1234|2".
                    int numLancto = funcoesGerais.BuscaProximoNumeroTran(request.Empresa, request.Revenda, "OFI_SERVICO_SOLICITADO", request.Contato + "|" + existeCheckListOs, 1, "", 0, transaction);

                    // May be null; the value is stored as is on both the solicited entry and the
                    // order line.
                    int? mecanico = ofiMecanicoModulo.MecanicoUsuario(request.Empresa, request.Revenda, usuario, transaction);

                    // Quantity is the service's time unit converted to double. Situation 2, no
                    // discount and not scheduled are fixed for the checklist entry.
                    OfiServicoSolicitadoModel ofiServico = new OfiServicoSolicitadoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = existeCheckListOs,
                        NroLancamento = numLancto,
                        Servico = servicoCheckList.Servico,
                        Situacao = 2,
                        Quantidade = Convert.ToDouble(servicoCheckList.UnidadeTempo),
                        ValUnitario = (double)PrecoPolitica,
                        ValDesconto = 0,
                        PerDesconto = 0,
                        TipoDesconto = 'N',
                        Agendado = 'N',
                        Descricao = servicoCheckList.Descricao.Truncate(40),
                        Mecanico = mecanico
                    };

                    // The order line built below points back to this entry through
                    // NroLancamentoSOL, which holds numLancto.
                    ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(ofiServico, transaction);

                    // Grava no OFI_SERVICO_OS

                    if (request.NroOs > 0)
                    {
                        // Order lines have their own sequence keyed by the order number alone,
                        // separate from the solicited entry number.
                        int lanctoOs = funcoesGerais.BuscaProximoNumeroTran(request.Empresa, request.Revenda, "OFI_SERVICO_OS", request.NroOs.ToString(), 1, "", 0, transaction);

                        // Carries the same service, mechanic, time and price as the solicited
                        // entry, with situation "O" and request type 2; the contact is cast to int
                        // here.
                        OfiServicoOSModel servicoOS = new OfiServicoOSModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            NroOS = request.NroOs,
                            NroLancamento = lanctoOs,
                            Contato = (int)request.Contato,
                            NroSolicitacao = existeCheckListOs,
                            NroLancamentoSOL = numLancto,
                            Mecanico = mecanico,
                            Servico = servicoCheckList.Servico,
                            TipoServico = scaParametro.TipoServicoVhc,
                            DtaRequisicao = DateTime.Now,
                            Quantidade = servicoCheckList.UnidadeTempo,
                            ValServico = PrecoPolitica,
                            ValDesconto = 0,
                            PerDesconto = 0,
                            TipoDesconto = 'N',
                            TipoRequisicao = 2,
                            Situacao = "O",
                            Descricao = servicoCheckList.Descricao.Truncate(40)
                        };

                        ofiServicoOSModulo.PostOfiServicoOS(servicoOS, transaction);
                    }

                    // Runs on both the order and no-order paths, once the solicited entry exists.
                    ofiSolicitacaoModulo.AtualizaProximoServicooOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, existeCheckListOs, transaction);

                    // Publica na fila de integração da OS
                    serviceOsEnviar.GravaFilaOSEnviar(new ScaOsEnviarRequest { Empresa = request.Empresa, Revenda = request.Revenda, Contato = request.Contato, NroOs = request.NroOs, Acao = 0, Evento = 'S', NroSolicitacao = existeCheckListOs, NroLancamento = numLancto, Quantidade = 0, DesItemEstoque = "", ItemEstoquePub = "" }, transaction);

                    retorno = "Serviço de Check list adicionado com sucesso.";
                }
                else
                {
                    // Nothing is written on this path.
                    retorno = $"Serviço de Check list já inserido na OS {request.NroOs}.";
                }
            }
            else
            {
                // Removal acts only when TemServicoCheckListNaOS returned non-zero; that value is
                // passed unchanged as the solicitation filter below.
                if (existeCheckListOs > 0)
                {
                    ScaOrdemServicoDetalheResult servicoCheckList = ObterServicoCheckList(request, transaction);

                    if (servicoCheckList == null)
                    {
                        throw new BeltaroException("Não encontrou o cadastro do serviço de check list. Verifique o cadastro de serviço para esse veículo", "", null, 412, "", null);
                    }

                    // Lists the contact's attendance services for that solicitation and keeps only
                    // entries whose service code matches the checklist registration, so other
                    // services on the same solicitation are left alone.
                    var lstServicosSolicitados = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(request.Empresa, request.Revenda, request.Contato, null, true, transaction, null, true, existeCheckListOs)
                        .Where(x => x.Servico == servicoCheckList.Servico).ToList();

                    // Each matching entry is removed from the order when one is given, then from
                    // the solicited and budget tables, and one event with Acao 2 is queued for it.
                    // If none match, the loop is skipped and the success message is still
                    // returned.
                    foreach (var solicitado in lstServicosSolicitados)
                    {
                        try
                        {
                            if (request.NroOs > 0)
                            {
                                // The entry's own order number wins, falling back to the
                                // request's, and ReabreServicoParaCancelamento runs before
                                // ExcluirServico on the same line. The casts to DbTransaction
                                // throw if the caller passed another IDbTransaction type, while a
                                // null transaction stays null.
                                ofiServicoOSModulo.ReabreServicoParaCancelamento(solicitado.Empresa, solicitado.Revenda, solicitado.NroOs ?? request.NroOs, solicitado.NroLancamento, (DbTransaction)transaction);
                                // Removes the order line, sending the acting user derived from the
                                // default seller.
                                ordemServicoModulo.ExcluirServico(new OrdemServicoExcluirServicoRequest
                                {
                                    Usuario = usuario,
                                    Empresa = solicitado.Empresa,
                                    Revenda = solicitado.Revenda,
                                    Contato = solicitado.Contato,
                                    NroOs = solicitado.NroOs ?? request.NroOs,
                                    NroLancamento = solicitado.NroLancamento,
                                    NroSolicitacao = solicitado.NroSolicitacao
                                }, (DbTransaction)transaction);
                            }

                            // Only the key fields are filled, and this model is all the two delete
                            // calls receive.
                            var ofiServicoSolModel = new OfiServicoSolicitadoModel
                            {
                                Empresa = solicitado.Empresa,
                                Revenda = solicitado.Revenda,
                                Contato = solicitado.Contato,
                                NroSolicitacao = solicitado.NroSolicitacao,
                                NroLancamento = solicitado.NroLancamento
                            };

                            ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(ofiServicoSolModel, transaction);
                            ofiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(ofiServicoSolModel, (DbTransaction)transaction);

                            // The event reuses the removed entry's order, solicitation and entry
                            // numbers.
                            serviceOsEnviar.GravaFilaOSEnviar(new ScaOsEnviarRequest
                            {
                                Empresa = solicitado.Empresa,
                                Revenda = solicitado.Revenda,
                                Contato = solicitado.Contato,
                                NroOs = solicitado.NroOs ?? request.NroOs,
                                Acao = 2,
                                Evento = 'S',
                                NroSolicitacao = solicitado.NroSolicitacao,
                                NroLancamento = solicitado.NroLancamento,
                                Quantidade = 0,
                                DesItemEstoque = "",
                                ItemEstoquePub = ""
                            }, transaction);
                        }
                        catch (Exception)
                        {
                            // Rethrows with the original stack, so a failure on one entry stops
                            // the loop with earlier entries already removed within the caller's
                            // transaction.
                            throw;
                        }
                    }

                    retorno = "Serviço de Check list excluído com sucesso.";
                }
                else
                {
                    // Nothing is written when no checklist service was found.
                    retorno = $"Serviço de Check list não foi encontrado na OS {request.NroOs} para exclusão.";
                }
            }

            return retorno;
        }
    }
}
