/*
 * Helpers for a partial service class that keeps workshop orders in step with work orders, jobs
 * and parts from events carried with an IdKafka. When a work order is reissued under a new id,
 * GravaCancelamentoDD records the old ids in cancellation rows and leaves each new id empty. When
 * later events bring the new ids, the validation methods fill those empty ids in, or report the
 * event as a loop of data already held. The loaders share state and must run in order:
 * CarregaPropriedadesClasse sets Parametro and the user fields, CarregaPropriedadesAtendimento
 * sets ScaOfiAtendimento, and CarregaPropriedadesSolicitacao reads it to set ScaOfiSolicitacao.
 * The price helpers pick a unit value from the service type letter of the order.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Utils;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Every write passes the same Transacao, so when the caller supplies one, the header, the
        /// attendance update and the job, part and labour rows commit or roll back together. The
        /// header id is taken first so that each job row can point to it.
        /// </summary>
        private void GravaCancelamentoDD(long contato, int nroOs, long seqAtendimento, string workOrderOld, string workOrderNew, string tagId, IDbTransaction Transacao = null)
        {
            var IdCancelaDd = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "SCA_CANCELAMENTO_DD", "ID_CANCELA_DD", 1, "", 0, Transacao);

            // Each new-id field is left empty in this row and the child rows. AtualizaJobIdNew and
            // AtualizaPartIdNew fill them in later, when events with the new ids arrive.
            ScaCancelamentoDdModulo.CriaRegistroScaCancelamentoDd(new ScaCancelamentoDdModel
            {
                IdCancelaDd = IdCancelaDd,
                Empresa = Parametro.Empresa,
                Revenda = Parametro.Revenda,
                Contato = (int)contato,
                NrOs = nroOs,
                WorkorderOld = workOrderOld,
                WorkorderNew = workOrderNew,
                Origem = 'A',
                DtaEvento = DateTime.Now,
            }, Transacao);

            // Moves the attendance row to the new work order id and tag. The second model carries
            // only SeqAtendimento.
            ScaOfiAtendimentoModulo.AlteraRegistroScaOfiAtendimento(new ScaOfiAtendimentoModel
            {
                Empresa = Parametro.Empresa,
                Revenda = Parametro.Revenda,
                Contato = contato,
                NroOs = nroOs,
                SeqAtendimento = (int)seqAtendimento,
                WorkorderId = workOrderNew,
                TagId = tagId
            }, new ScaOfiAtendimentoBaseModel { SeqAtendimento = seqAtendimento, }, Transacao);


            var listSolicitacoes = ScaSolicitacaoModulo.ObterListaScaOfiSolicitacaoPorSeq(seqAtendimento, Transacao);

            foreach (var itSolicitacao in listSolicitacoes)
            {
                // A job row id is taken for each solicitation before its part and labour rows are
                // written, so those rows can reference it.
                var IdCancelaJobDd = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "SCA_CANCELAMENTO_JOB_DD", "ID_CANCELA_JOB_DD", 1, "", 0, Transacao);

                ScaCancelamentoJobDdModulo.CriaRegistroScaCancelamentoJobDd(new ScaCancelamentoJobDdModel
                {
                    IdCancelaJobDd = IdCancelaJobDd,
                    IdCancelaDd = IdCancelaDd,
                    JobidOld = itSolicitacao.JobId,
                    JobidNew = null,
                    DtaEvento = DateTime.Now
                }, Transacao);

                var listPecas = ScaPecaModulo.ObterRegistroScaOfiPecaOsPorSeq(seqAtendimento, itSolicitacao.SeqSolicitacao, Transacao);

                foreach (var itPeca in listPecas)
                {
                    // A part with no PartId is stored under its LabourId. This matches the later
                    // lookup in AtaulizaNovoIdCancelementoPart, which searches by PartId or
                    // LabourId depending on which one the event carries.
                    ScaCancelamentoPartDModulo.CriaRegistroScaCancelamentoPartDd(new ScaCancelamentoPartDdModel
                    {
                        IdCancelaPartDd = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "SCA_CANCELAMENTO_PART_DD", "ID_CANCELA_PART_DD", 1, "", 0, Transacao),
                        IdCancelaJobDd = IdCancelaJobDd,
                        PartidOld = string.IsNullOrEmpty(itPeca.PartId) ? itPeca.LabourId : itPeca.PartId,
                        PartidNew = null,
                        DtaEvento = DateTime.Now
                    }, Transacao);
                }

                var listServicos = ScaServicoModulo.ObterRegistroScaOfiServicoOsPorSeq(seqAtendimento, itSolicitacao.SeqSolicitacao, Transacao);

                foreach (var itServico in listServicos)
                {
                    // Labour rows come from the service list of the same solicitation, each with
                    // its own generated id and an empty new id.
                    ScaCancelamentoLabourDdModulo.CriaRegistroScaCancelamentoLabourDd(new ScaCancelamentoLabourDdModel
                    {
                        IdCancelaLabourDd = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "SCA_CANCELAMENTO_LABOUR_DD", "ID_CANCELA_LABOUR_DD", 1, "", 0, Transacao),
                        IdCancelaJobDd = IdCancelaJobDd,
                        LabouridOld = itServico.LabourId,
                        LabouridNew = null,
                        DtaEvento = DateTime.Now
                    }, Transacao);
                }
            }
        }

        /// <summary>
        /// The tag is created with origin DD and the event id as sequence. A null result or any
        /// Erro is turned into a BeltaroException, so callers only ever receive a tag without an
        /// error.
        /// </summary>
        private ScaTagResult CriaTagNroOs(string workOrderId, long idKafka, string nroOs)
        {
            var agTag = ScaTagModulo.CriaTag(new ScaOrigemRequest { Id = workOrderId, Origem = ScaOrigem.DD, Sequencia = idKafka } , Parametro, nroOs);

            if (agTag == null)
            {
                throw new BeltaroException($"Não foi possível Atualizar a O.S. (Tag) no DD. O.S.: {nroOs}");
            }
            else if (agTag.Erro != null)
            {
                throw new BeltaroException($"Não foi possível Atualizar a O.S. (Tag) no DD. StatusCode: {agTag.Erro.StatusCode} Mensagem: {agTag.Erro.Mensagem}");
            }

            return agTag;
        }

        /// <summary>
        /// The value starts as the public price, and any letter not listed keeps it. Only 'G' and
        /// 'C' switch to the warranty price, and only 'I' switches to the cost price. For example,
        /// 'G' returns PrecoGarantia, while 'X' returns PrecoPublicoAtual.
        /// </summary>
        private decimal RetornaValorUnitario(char tipoServicoOs, PecItemEstoqueCompletoModel pecItemEstoque)
        {
            var valorBruto = pecItemEstoque.PrecoPublicoAtual;
            switch (tipoServicoOs)
            {
                case 'E': valorBruto = pecItemEstoque.PrecoPublicoAtual; break; //Expressa Compra
                case 'G': valorBruto = pecItemEstoque.PrecoGarantia; break; //Garantia
                case 'I': valorBruto = pecItemEstoque.PrecoCusto; break; //Internamente
                case 'C': valorBruto = pecItemEstoque.PrecoGarantia; break; //Campanha
                case 'D': valorBruto = pecItemEstoque.PrecoPublicoAtual; break; //PUBLICO
                case 'F': valorBruto = pecItemEstoque.PrecoPublicoAtual; break; //FUNDICO
                case 'H': valorBruto = pecItemEstoque.PrecoPublicoAtual; break; //Expressa Pagamento
                case 'R': valorBruto = pecItemEstoque.PrecoPublicoAtual; break; //Recall
            }

            return valorBruto;
        }

        /// <summary>
        /// The letter is first mapped to a service type. OrcamentoPublico is the default, and 'D',
        /// 'F', 'H' and any unlisted letter keep it. The price is then looked up with a policy
        /// resolved for this contact, not with the PoliticaPreco loaded by
        /// CarregaPropriedadesClasse.
        /// </summary>
        private decimal RetornaValorUnitarioServico(long contato, char tipoServicoOs, int servico)
        {
            TipoServicoOficinaEnum tipoServico = TipoServicoOficinaEnum.OrcamentoPublico;
            switch (tipoServicoOs)
            {
                case 'E': tipoServico = TipoServicoOficinaEnum.OrcamentoPublico; break; //Expressa Compra
                case 'R': tipoServico = TipoServicoOficinaEnum.Revisao; break; //Recall
                case 'G': tipoServico = TipoServicoOficinaEnum.Garantia; break; //Garantia
                case 'I': tipoServico = TipoServicoOficinaEnum.Interno; break; //Internamente
                case 'C': tipoServico = TipoServicoOficinaEnum.Cortesia; break; //Campanha
                case 'D': break; //PUBLICO
                case 'F': break;//FUNDICO
                case 'H': break; //Expressa Pagamento
            }

            var politicaPreco = FuncoesGeraisOficina.ObterPoliticaPrecoServico(Parametro.Empresa, Parametro.Revenda, 0, contato);

            var valorBruto = FuncoesGeraisOficina.BuscaPrecoServico(
                 Parametro.Empresa, Parametro.Revenda, servico, tipoServico, null, false, politicaPreco
            );

            return valorBruto;
        }

        /// <summary>
        /// Must run before the other helpers, because they read Parametro, Usuario, Departamento
        /// and the related fields. ValidaParametros runs before the default vendor and department
        /// are read and cast.
        /// </summary>
        private void CarregaPropriedadesClasse(ScaParametroModel parametro)
        {
            Parametro = parametro;

            // The token password is written into the same parametro object the caller passed in.
            Parametro.SenhaTokenDd = ScaParametroModulo.ObterSenhaTokenDdScaParametro(parametro.Empresa, parametro.Revenda);

            ValidaParametros();

            // A vendor with a null Usuario gives user 0. A value that is not numeric makes
            // int.Parse throw.
            Usuario = int.Parse(FatVendedorModulo.GetFatMntVendedor(Parametro.Empresa, Parametro.Revenda, (int)Parametro.VendedorPadraoDd).Usuario ?? "0");
            Departamento = (int)Parametro.DepartamentoPadraoDd;

            GerDepartamentoOfi = GerDepartamentoModulo.GetGerDepartamento(Parametro.Empresa, Parametro.Revenda, Departamento);

            // The default department must exist and have identification "O"; otherwise loading
            // stops.
            if (GerDepartamentoOfi == null || GerDepartamentoOfi.Identificacao != "O")
            {
                throw new BeltaroException($"Parâmetro de Departamento não é de oficina {Departamento}.");
            }

            OfiParametrosNovoContato = OfiParametroModulo.ObterPadroesNovoContatoOficina(
                Parametro.Empresa, Parametro.Revenda);

            // All three contact defaults must have values, or loading stops with an exception.
            if (
                !OfiParametrosNovoContato.FormaContato.HasValue ||
                !OfiParametrosNovoContato.TipoContato.HasValue ||
                !OfiParametrosNovoContato.SubTipoContato.HasValue)
            {
                throw new BeltaroException("Preencha os campos (Forma de Contato, Origem de Trafego, Tipo de Trafego e Subtipo de Trafego) na manutenção de parâmetros de Oficina.");
            }

            Mecanico = OfiMecanicoModulo.MecanicoUsuario(Parametro.Empresa, Parametro.Revenda, Usuario);

            Vendedor = FatVendedorModulo.ObterVendedor(Parametro.Empresa, Parametro.Revenda, Usuario);

            // A policy value of 0 is treated as not configured and stops loading.
            PoliticaPreco = DbContext.ObterScalar<int>("select POLITICA_PADRAO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda",
                new { Parametro.Empresa, Parametro.Revenda });

            if (PoliticaPreco == 0)
            {
                throw new BeltaroException($"Não encontrou Politica Padrão de Preços nos parâmetros de Oficina");
            }
        }

        /// <summary>
        /// Needs Parametro to be loaded. The Sca attendance must exist and have a Contato value,
        /// because Contato.Value is read to find the workshop attendance.
        /// </summary>
        private void CarregaPropriedadesAtendimento(string workOrderId)
        {
            ScaOfiAtendimento = ScaOfiAtendimentoModulo.ObterRegistroScaOfiAtendimento(
                Parametro.Empresa, Parametro.Revenda, workOrderId);

            if (ScaOfiAtendimento == null)
            {
                throw new BeltaroException("Não encontrou Atendimento (Sca_Ofi_atendimento)");
            }

            OfiAtendimento = OfiAtendimentoModulo.ObterAtendimento(
                 Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value);

            if (OfiAtendimento == null)
            {
                throw new BeltaroException($"Não encontrou agendamento aberto (Ofi_atendimento). Contato: {ScaOfiAtendimento.Contato}.");
            }
        }

        private void CarregaPropriedadesSolicitacao(string jobId, bool validaSituacao = false, IDbTransaction Transacao = null, bool usarJobIdAntigo = false)
        {
            // usarJobIdAntigo: an event may name the job by the id it got when it was sent again to a
            // new work order; the request is kept under its old id, paired in the cancellation record.
            if (usarJobIdAntigo)
            {
                // When no cancellation row has this id as its new job id, the id is used
                // unchanged.
                jobId = ScaCancelamentoJobDdModulo.ObterRegistroScaCancelamentoJobDdPorJobIdNew(jobId, Transacao)?.JobidOld ?? jobId;
            }

            // Reads ScaOfiAtendimento, so CarregaPropriedadesAtendimento must have run before
            // this.
            ScaOfiSolicitacao = ScaSolicitacaoModulo.ObterRegistroScaOfiSolicitacao(
                ScaOfiAtendimento.SeqAtendimento, jobId, Transacao);

            if (ScaOfiSolicitacao == null)
            {
                throw new BeltaroException($"Não encontrou Solicitação (Sca_Ofi_Solicitacao). Contato: {ScaOfiAtendimento.Contato}.");
            }

            OfiSolicitacao = OfiSolicitacaoModulo.ObterOfiSolicitacao(
                 Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, ScaOfiSolicitacao.NroSolicitacao.Value, Transacao);

            if (OfiSolicitacao == null)
            {
                throw new BeltaroException($"Não encontrou solicitação (Ofi_Solicitacao). Contato: {ScaOfiAtendimento.Contato}");
            }

            // Only when validaSituacao is set is a cancelled solicitation rejected. By default,
            // cancelled ones are still loaded.
            if (validaSituacao && OfiSolicitacao.Situacao == (int)MelveLin.Application.Oficina.Modulo.TipoSituacaoSolicitacaoEnum.CANCELADO)
            {
                throw new BeltaroException($"Não foi possível processar a peça. Solicitação está cancelada no DMS. Contato: {ScaOfiAtendimento.Contato}.");
            }
        }

        private OfiFichaSeguimento ValidaChassi(string chassi)
        {
            if (string.IsNullOrEmpty(chassi))
            {
                throw new BeltaroException($"Chassis não informado no DD. Product.Vin \'{chassi}\'");
            }

            // The record is looked up by chassis alone.
            var seguimento = OfiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest
            {
                Chassi = chassi
            });

            if (seguimento == null)
            {
                throw new BeltaroException($"Ficha de seguimento para o Chassis {chassi} não encontrado no MelveLin.");
            }
            else
            {
                return seguimento;
            }
        }

        /// <summary>
        /// A non-empty name is looked up directly. Otherwise the first current owner of the chassis
        /// is used. A result of 0 from either path throws.
        /// </summary>
        private int ValidaCliente(string nomeCliente, string chassi)
        {
            var cliente = 0;

            if (!string.IsNullOrEmpty(nomeCliente))
            {
                cliente = FatClienteModulo.ObterCliente(nomeCliente, "", "");
            }
            else
            {
                OfiFichaProprietarioModulo ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo();
                List<BuscaClienteAtendimentoBalcaoModel> clientesVeiculo = ofiFichaProprietarioModulo.ProcurarClientesDoVeiculo(new ClientesVeiculoRequest()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    ApenasProprietarioAtual = true,
                    Chassi = chassi
                });
                cliente = clientesVeiculo != null && clientesVeiculo.Count > 0 ? clientesVeiculo[0].Cliente : 0;
            }

            if (cliente == 0)
            {
                // With a null name the message shows 'sem nome' inside quotes. With an empty name
                // it shows empty quotes.
                throw new BeltaroException($"Cliente '{nomeCliente ?? "'sem nome'"}' não encontrado no MelveLin.");
            }

            return cliente;
        }

        /// <summary>
        /// Returns true when the event needs no further work. There are three cases. If the work
        /// order is a reissued one, the attendance is loaded and TipoServico is set, a solicitation
        /// of that type and description either gets the new job id or is logged as a loop. If there
        /// is no such solicitation, the event counts as a loop only when its job id is already
        /// known. If the work order was not reissued, a known job id means a loop. Every other case
        /// returns false.
        /// </summary>
        private bool ValidaCancelamentoOsJob(ScaKafkaServiceCancelamentoOsJobRequest request)
        {
            var jaFuiTratado = false;

            var cancelamento = ScaCancelamentoDdModulo.ObterScaCancelamentoDdPorWorkOrderNew(Parametro.Empresa, Parametro.Revenda, request.WorkOrderId);
            if (cancelamento != null)
            {
                if (ScaOfiAtendimento != null && !string.IsNullOrEmpty(request.TipoServico))
                {
                    var servico = ScaSolicitacaoModulo.ObterScaOfiSolicitacaoPorTipoDescricao(ScaOfiAtendimento.SeqAtendimento, request.TipoServico, request.DesSolicitacao);

                    if (servico != null)
                    {
                        if (servico.JobId != request.JobId)
                        {
                            // The cancellation job row is found by the old JobId, so this lookup
                            // must come before servico.JobId is overwritten.
                            var cancelamentoJob = ScaCancelamentoJobDdModulo.ObterRegistroScaCancelamentoJobDdPorJobId(servico.JobId);

                            servico.JobId = request.JobId;
                            ScaSolicitacaoModulo.AtualizaJobId(servico);

                            if (cancelamentoJob != null)
                            {
                                ScaCancelamentoJobDdModulo.AtualizaJobIdNew(cancelamentoJob.IdCancelaJobDd, request.JobId);
                            }

                            // The event is marked as a success instead of a loop, because data was
                            // changed.
                            AlteraRegistroScaKafkaSucesso(request.IdKafka, $"Solicitação atualizada com sucesso. Contato: {ScaOfiAtendimento.Contato}");
                        }
                        else
                        {
                            LogLoopSucesso(request.WorkOrderId, request.IdKafka, $"Solicitação já foi criada. Contato: {ScaOfiAtendimento.Contato} (Loop DMS - Job added)(1).");
                        }

                        jaFuiTratado = true;
                    }
                    else
                    {
                        if (PossuiJobId(request.JobId))
                        {
                            LogLoopSucesso(request.WorkOrderId, request.IdKafka, $"Solicitação já foi criada. Contato: {ScaOfiAtendimento.Contato} (Loop DMS - Job added)(2).");

                            jaFuiTratado = true;
                        }
                    }
                }
            }
            else if (PossuiJobId(request.JobId))
            {
                LogLoopSucesso(request.WorkOrderId, request.IdKafka, $"Solicitação já foi criada. Contato: {ScaOfiAtendimento.Contato} (Loop DMS - Job added)(3).");

                jaFuiTratado = true;
            }

            return jaFuiTratado;
        }

        /// <summary>
        /// consideraPartId is true when LabourId is empty, so the event is then matched by part id
        /// and quantity. Otherwise it is matched by labour id, either on a labour row or on a part
        /// row.
        /// </summary>
        private bool ValidaCancelamentoOSPart(ScaKafkaServiceCancelamentoOSPartRequest request, string msgPeca)
        {
            var jaFuiTratado = false;

            var consideraPartId = String.IsNullOrEmpty(request.LabourId);

            var itCancelaJobDd = ScaCancelamentoJobDdModulo.ObterRegistroScaCancelamentoJobDdPorJobIdNew(request.JobId);

            // If the job is a copy made by a work order reissue, the part is remapped to its new
            // id. Otherwise, a match with existing data means the event is a loop.
            if (itCancelaJobDd != null)
            {
                jaFuiTratado = AtaulizaNovoIdCancelementoPart(request, consideraPartId, msgPeca);
            }
            else if ((consideraPartId && PossuiPecaQuantidade(request.PartId, null, request.Qtde.ToString())) || (!consideraPartId && (PossuiLabourId(request.LabourId) || PossuiPecaQuantidade(null, null, null, request.LabourId))))
            {
                LogLoopSucesso(request.WorkOrderId, request.IdKafka, $"Peça já adiocionada. Contato: {ScaOfiAtendimento.Contato}. {msgPeca} (Loop DMS)(2).");
                jaFuiTratado = true;
            }

            return jaFuiTratado;
        }

        /// <summary>
        /// Needs ScaOfiAtendimento and ScaOfiSolicitacao to be loaded. The local part is matched by
        /// ItemEstoquePub and quantity within the current solicitation.
        /// </summary>
        private bool AtaulizaNovoIdCancelementoPart(ScaKafkaServiceCancelamentoOSPartRequest request, bool consideraPartId, string msgPeca)
        {
            var jaFuiTratado = false;

            var peca = ScaPecaModulo.ObterRegistroScaOfiPecaOsPorCodigoQuantidade(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, request.ItemEstoquePub, request.Qtde);

            if (peca != null)
            {
                // && binds tighter than ||, so this is (consideraPartId && PartId differs) ||
                // (!consideraPartId && LabourId differs). For example, with an empty LabourId,
                // only a PartId change counts.
                if ((consideraPartId && peca.PartId != request.PartId) || (!consideraPartId) && peca.LabourId != request.LabourId)
                {
                    // The cancellation row is looked up by the old id before the part is
                    // overwritten, for the same reason as for jobs.
                    var cancelaPartDd = ScaCancelamentoPartDModulo.ObterRegistroScaCancelamentoPartDdPorPartId(consideraPartId ? peca.PartId : peca.LabourId);

                    // Both ids are taken from the request, so the id that the event does not carry
                    // is overwritten too.
                    peca.PartId = request.PartId;
                    peca.LabourId = request.LabourId;
                    ScaPecaModulo.AtualizaPartId(peca);

                    if (cancelaPartDd != null)
                    {
                        ScaCancelamentoPartDModulo.AtualizaPartIdNew(cancelaPartDd.IdCancelaPartDd, consideraPartId ? request.PartId : request.LabourId);
                    }

                    AlteraRegistroScaKafkaSucesso(request.IdKafka, $"Peça atualizado com sucesso. Contato: {ScaOfiAtendimento.Contato}. {msgPeca}");
                }
                else
                {
                    LogLoopSucesso(request.WorkOrderId, request.IdKafka, $"Peça já adiocionada. Contato: {ScaOfiAtendimento.Contato}. {msgPeca} (Loop DMS)(1).");
                }

                // Returns true whenever a matching part exists, whether it was updated or logged
                // as a loop. With no match it returns false and the caller goes on.
                jaFuiTratado = true;
            }

            return jaFuiTratado;
        }
    }
}
