/*
 * Adds and removes service and part items on a workshop solicitation and mirrors them onto the
 * linked work order when the attendance has one. Each item also gets a companion record that is
 * created or updated alongside it. The two inclusion methods read shared state from the partial
 * class: Parametro for company and branch, ScaOfiAtendimento, OfiSolicitacao, ScaOfiSolicitacao,
 * Mecanico, Vendedor and Usuario, so that state must be loaded before they run. New row keys come
 * from FuncoesGerais.BuscaProximoNumeroTran, and the solicitation entry number it returns is
 * reused as the link from the work-order row and from the companion record. The two removal
 * methods take contact, solicitation, an optional entry and an optional work order explicitly.
 * They filter the attendance listings to find what to delete, and every step receives the same
 * optional DbTransaction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.Oficina.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Adds one service in up to four steps: the solicited-service row, then the work-order row
        /// and checklist flag when NroOs is above zero, then a bump of the solicitation's service
        /// counter, and last the companion record. When scaOfiServicoOsModel is passed, that
        /// existing companion record is repointed at the new entry instead of a new one being
        /// created. ScaOfiAtendimento.Contato is read through .Value, so it must hold a value or an
        /// InvalidOperationException is thrown.
        /// </summary>
        private void IncluiServicosSolicitacao(ScaKafkaServicoRequest request, ScaOfiServicoOsModel scaOfiServicoOsModel = null, DbTransaction transaction = null)
        {
            // The key sequence is scoped per contact and solicitation. For example, contact 150
            // and solicitation 3 give the scope string "150|3", so entry numbers restart for each
            // solicitation.
            int nroLancamento = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "OFI_SERVICO_SOLICITADO", $"{ScaOfiAtendimento.Contato}|{OfiSolicitacao.NroSolicitacao}", 1, "", 0, transaction);
            
            //Insere servico solicitado
            OfiServicoSolicitadoModel ofiServicoSolicitadoModel = new OfiServicoSolicitadoModel
            {
                Empresa = Parametro.Empresa,
                Revenda = Parametro.Revenda,
                Contato = ScaOfiAtendimento.Contato.Value,
                NroSolicitacao = OfiSolicitacao.NroSolicitacao,
                NroLancamento = nroLancamento,
                Servico = request.Servico,
                Situacao = 2,
                Quantidade = Decimal.ToDouble(request.Qtde),
                ValUnitario = Decimal.ToDouble(request.ValUnitario),
                ValDesconto = 0,
                PerDesconto = 0,
                TipoDesconto = 'N',
                Agendado = 'N',
                Descricao = request.DescServico.Truncate(40),
                Mecanico = this.Mecanico
            };
            OfiServicoSolicitadoModulo.InsereOfiServicoSolicitado(ofiServicoSolicitadoModel, transaction);

            //Se a solicitação está amarrada a uma OS insere na OS também
            if (ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
            {
                //Gera a chave para o serviço na OS
                int nroLancamentoOS = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "OFI_SERVICO_OS", ScaOfiAtendimento.NroOs.GetValueOrDefault(0).ToString(), 1, "", 0, transaction);

                //Insere servico na OS
                OfiServicoOSModel ofiServicoOSModel = new OfiServicoOSModel
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    NroOS = ScaOfiAtendimento.NroOs.GetValueOrDefault(0),
                    NroLancamento = nroLancamentoOS,
                    Contato = (int)ScaOfiAtendimento.Contato.Value,
                    NroSolicitacao = OfiSolicitacao.NroSolicitacao,
                    NroLancamentoSOL = nroLancamento,
                    Mecanico = this.Mecanico,
                    Servico = request.Servico,
                    TipoServico = OfiSolicitacao.TipoServico,
                    DtaRequisicao = DateTime.Now,
                    Quantidade = request.Qtde,
                    ValServico = request.ValUnitario,
                    ValDesconto = 0,
                    PerDesconto = 0,
                    TipoDesconto = 'N',
                    TipoRequisicao = 2,
                    Situacao = "O",
                    Descricao = request.DescServico.Truncate(40)
                };
                OfiServicoOSModulo.PostOfiServicoOS(ofiServicoOSModel, transaction);

                // The checklist service is looked up only when a work order exists, and the result
                // may be null. When it is null, the flag below is left untouched.
                ScaOrdemServicoDetalheResult servicoCheckList = ScaOrdemServicoDetalheModulo.ObterServicoCheckList(new ScaOrdemServicoDetalheIdRequest
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = ScaOfiAtendimento.Contato!.Value,
                    NroOs = ScaOfiAtendimento.NroOs.GetValueOrDefault(0)
                }, transaction);

                //se o serviço é o servico que está em checklist marca o flag de AlocarChecklist
                if((servicoCheckList != null) && (request.Servico == servicoCheckList.Servico))
                {
                    // The flag is set to 'S' only when the incoming service code equals the one
                    // checklist service returned for this contact and work order. Any other
                    // service leaves the flag as it was.
                    ScaOrdemServicoDetalheModulo.AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(new ScaOrdemServicoDetalheAlocarCheckListRequest 
                    { 
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = ScaOfiAtendimento.Contato!.Value,
                        NroOs = ScaOfiAtendimento.NroOs.GetValueOrDefault(0),
                        AlocarChecklist = 'S'
                    }, transaction);
                }                
            }

            //Atualiza numerador de serviço da solicitação
            OfiSolicitacaoModulo.AtualizaProximoServicooOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato!.Value, OfiSolicitacao.NroSolicitacao, transaction);

            // A null model means no companion record exists yet, so one is created. Its SeqServico
            // comes from its own sequence, scoped by SeqAtendimento and called with fixed company
            // and branch values of 1 rather than Parametro. The new record stores the solicitation
            // entry number plus LabourId and the groups.
            if(scaOfiServicoOsModel == null)
            {
                //Insere tabela Scania SCA_OFI_SERVICO_OS 
                ScaServicoModulo.CriaRegistroScaOfiServicoOs(new ScaOfiServicoOsModel()
                {
                    SeqAtendimento = ScaOfiAtendimento!.SeqAtendimento,
                    SeqSolicitacao = ScaOfiSolicitacao.SeqSolicitacao,
                    SeqServico = FuncoesGerais.BuscaProximoNumeroTran(1, 1, "SCA_OFI_SERVICO_OS", ScaOfiAtendimento!.SeqAtendimento.ToString(), 1, "", 0, transaction),
                    NroLancamento = nroLancamento,
                    LabourId = request.LabourId,
                    Maingroup = request.MainGroup,
                    Subgroup = request.SubGroup
                }, transaction);
                // The return stops the creation path from falling through into the update of an
                // existing record below.
                return;
            }

            //Se o registro já existe altera registro na tableam de serviços Scania
            scaOfiServicoOsModel.NroLancamento = nroLancamento;
            // The update path refreshes only the entry number and the main and sub groups.
            // LabourId and the Seq keys keep their stored values.
            scaOfiServicoOsModel.Maingroup = request.MainGroup;
            scaOfiServicoOsModel.Subgroup = request.SubGroup;
            // The second argument is the key of the row to change. It is built from the existing
            // model's SeqAtendimento, SeqSolicitacao and SeqServico, so those fields must be
            // filled on the model passed in.
            ScaServicoModulo.AlteraRegistroScaOfiServicoOs(
                scaOfiServicoOsModel,
                new()
                {
                    SeqAtendimento = scaOfiServicoOsModel.SeqAtendimento,
                    SeqSolicitacao = scaOfiServicoOsModel.SeqSolicitacao,
                    SeqServico = scaOfiServicoOsModel.SeqServico
                },transaction);
        }

        /// <summary>
        /// Adds one part. Its situation starts at 1 and becomes 4 only when a work order exists and
        /// stock is short. Situation 4 sends the part to the pending list; otherwise it is written
        /// to the work order and items are committed. In every case the solicitation's part counter
        /// is updated and the companion record is then created or updated.
        /// </summary>
        private void IncluiPecasSolicitacao(ScaKafkaPecaRequest request, ScaOfiPecaOsModel scaOfiPecaOsModel = null, DbTransaction transaction = null)
        {
            //Gera chave para peca solicitada
            int nroLancamento = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "OFI_PECA_SOLICITADA", $"{ScaOfiAtendimento.Contato}|{OfiSolicitacao.NroSolicitacao}", 1, "", 0, transaction);

            //Verifica disponibilidade do estoque para definir a situação da peça
            int situacao = 1;
            // Without a work order, no stock check runs and the situation stays 1. The
            // MovimentaItem return is compared as the available quantity with a 0.001 tolerance.
            // With Qtde 2, an available 1.9995 is not below 1.999, so the situation stays 1; an
            // available 1.998 is below it, so the situation becomes 4.
            if (ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
            {
                //Se não tem estoque suficiente muda o status da peça para 'Aguardando Alocação'
                if (MovimentaItemModulo.MovimentaItem(Parametro.Empresa, Parametro.Revenda, request.ItemEstoque, "DISPONIVEL", "OFICINA", 0, null, transaction) < (double)request.Qtde - 0.001)
                    situacao = 4;
            }

            //Insere peca solicitada
            OfiPecaSolicitadaModel ofiPecaSolicitadaModel = new OfiPecaSolicitadaModel()
            {
                Empresa = Parametro.Empresa,
                Revenda = Parametro.Revenda,
                Contato = ScaOfiAtendimento.Contato!.Value,
                NroSolicitacao = OfiSolicitacao.NroSolicitacao,
                NroLancamento = nroLancamento,
                Situacao = situacao,
                ItemEstoque = request.ItemEstoque,
                Quantidade = request.Qtde,
                QtdAlocada = 0,
                ValUnitario = request.ValUnitario,
                ValDesconto = 0,
                PerDesconto = 0,
                TipoDesconto = "N",
                DtaSolicitacao = DateTime.Now

            };
            // The solicited-part row starts with QtdAlocada 0 and stores the situation chosen
            // above. Quantity and price stay decimal here.
            OfiPecaSolicitadaModulo.CriaRegistroOfiPecaSolicitada(ofiPecaSolicitadaModel, transaction);

            //Verifica se a solicitação está amarrada a uma OS
            if (ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
            {
                //se tiver situacao = 4    Se a peca esta na situacao 'Aguardando Alocacao' (cai na regra de ter ou nao item em estoque)
                if (situacao == 4)
                {
                    //Insere em peças pendentes
                    FuncoesGeraisOficina.GravaPecaPendente(Parametro.Empresa, Parametro.Revenda, (int)ScaOfiAtendimento.Contato!.Value, OfiSolicitacao.NroSolicitacao, nroLancamento, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), Decimal.ToDouble(request.Qtde), "Integração Digital Dealer", null, this.Usuario, transaction);
                }
                else
                {
                    // Gera a chave para a peca solicitada
                    int nroLancamentoOS = FuncoesGerais.BuscaProximoNumeroTran(Parametro.Empresa, Parametro.Revenda, "OFI_PECA_OS", ScaOfiAtendimento.NroOs.GetValueOrDefault(0).ToString(), 1, "", 0, transaction);

                    //Insere peca na OS
                    OfiPecaOSModel ofiPecaOSModel = new OfiPecaOSModel
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        NroOS = ScaOfiAtendimento.NroOs.GetValueOrDefault(0),
                        NroLancamento = nroLancamentoOS,
                        Contato = (int)ScaOfiAtendimento.Contato!.Value,
                        NroSolicitacao = OfiSolicitacao.NroSolicitacao,
                        NroLancamentoSOL = nroLancamento,
                        ItemEstoque = request.ItemEstoque,
                        Vendedor = (int)this.Vendedor!.GetValueOrDefault(0),
                        Mecanico = this.Mecanico,
                        TipoServico = OfiSolicitacao.TipoServico,
                        Quantidade = (decimal)request.Qtde,
                        ValDesconto = 0,
                        PerDesconto = 0,
                        ValUnitario = (decimal)request.ValUnitario,
                        TipoDesconto = "N",
                        TipoLancamento = 1,
                        TipoAtendimento = "1",
                        Situacao = "A"
                    };
                    // The work-order part row links back to the solicitation through
                    // NroLancamentoSOL and uses its own key, scoped by the work order number. A
                    // null Vendedor is stored as 0.
                    OfiPecaOSModulo.InsertOfiPecaOS(ofiPecaOSModel, transaction);

                    // This call takes only company, branch and contact, not the part just
                    // inserted. It runs once for every part that reaches this branch, after the
                    // row is written.
                    AberturaOSModulo.ComprometeItens(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato!.Value, transaction);
                }
            }

            //Atualiza numerador de peca da solicitação
            OfiSolicitacaoModulo.AtualizaBrirazoPecaoOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato!.Value, OfiSolicitacao.NroSolicitacao, transaction);

            // This follows the same create-or-update split as services. A new record gets SeqPeca
            // from a sequence scoped by SeqAtendimento with fixed company and branch values of 1,
            // and it copies the descriptive part and labour fields from the request.
            if (scaOfiPecaOsModel == null)
            {
                //Insere em SCA_OFI_PECA_OS
                ScaPecaModulo.CriaRegistroScaOfiPecaOs(new ScaOfiPecaOsModel()
                {
                    SeqAtendimento = ScaOfiAtendimento!.SeqAtendimento,
                    SeqSolicitacao = ScaOfiSolicitacao.SeqSolicitacao,
                    SeqPeca = FuncoesGerais.BuscaProximoNumeroTran(1, 1, "SCA_OFI_PECA_OS", ScaOfiAtendimento!.SeqAtendimento.ToString(), 1, "", 0, transaction),
                    NroLancamento = nroLancamento,
                    PartId = request.PartId,
                    DesItemEstoque = request.DesItemEstoque,
                    ItemEstoquePub = request.ItemEstoquePub,
                    Quantidade = (double)request.Qtde,
                    LabourId = request.LabourId,
                    LabourDescription = request.LabourDescription,
                    PartFluido = request.PartFluido,
                    PartDescription = request.PartDescription
                }, transaction);
            }
            else
            {
                //Se já existe altera chave e quantidade do registro
                scaOfiPecaOsModel.NroLancamento = nroLancamento;
                // On update, only the entry number and the quantity change. Description, labour
                // and fluid fields keep their stored values.
                scaOfiPecaOsModel.Quantidade = (double)request.Qtde;
                // The row to change is identified by the existing model's SeqAtendimento,
                // SeqSolicitacao and SeqPeca.
                ScaPecaModulo.AlteraRegistroScaOfiPecaOs(
                    scaOfiPecaOsModel,
                    new()
                    {
                        SeqAtendimento = scaOfiPecaOsModel.SeqAtendimento,
                        SeqSolicitacao = scaOfiPecaOsModel.SeqSolicitacao,
                        SeqPeca = scaOfiPecaOsModel.SeqPeca
                    }, transaction);
            }
        }

        /// <summary>
        /// Removes services from one solicitation. An nroLancamento of 0 removes all of them, and
        /// an nroOs of 0 skips every work-order step, leaving only the solicited and budget rows to
        /// delete.
        /// </summary>
        private void ExcluiServicosSolicitacao(long contato, int nroSolicitacao, int nroLancamento = 0, int nroOs = 0, DbTransaction transaction = null)
        {
            //Obtem a lista de serviços a deletar
            ScaOrdemServicoDetalheResult servicoCheckList = null;
            // The checklist service is fetched once before the loop, and only when a work order is
            // given, so each deleted service is compared against the same value.
            if (nroOs > 0)
            {
                servicoCheckList = ScaOrdemServicoDetalheModulo.ObterServicoCheckList(new ScaOrdemServicoDetalheIdRequest
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = contato,
                    NroOs = nroOs
                }, transaction);
            }
            // The listing is fetched for the whole contact and then narrowed in memory to this
            // solicitation. An empty result makes the loop below do nothing.
            List<ManutencaoAtendimentoServicosItem> listaServicoDeletar = OfiAtendimentoModulo.ObterManutencaoAtendimentoServicos(Parametro.Empresa, Parametro.Revenda, contato, null, true, transaction, null, true, null).Where(x => x.NroSolicitacao == nroSolicitacao).ToList();
            if (nroLancamento > 0)
            {
                // A positive entry number narrows the list to that single service.
                listaServicoDeletar = listaServicoDeletar.Where(x => x.NroLancamento == nroLancamento).ToList();
            }

            // For each service, any work-order removal and the checklist reset come first, and
            // then the solicited and budget rows are deleted.
            foreach (ManutencaoAtendimentoServicosItem servicoDeletar in listaServicoDeletar)
            {
                //Se existe OS deleta objeto e reativa mao de obra para cancelamento
                if (nroOs > 0)
                {
                    // The item's own work order number is preferred, and the nroOs parameter is
                    // used only when the item's is null. The service is reopened before
                    // ExcluirServico runs within the same transaction.
                    OfiServicoOSModulo.ReabreServicoParaCancelamento(servicoDeletar.Empresa, servicoDeletar.Revenda, servicoDeletar.NroOs ?? nroOs, servicoDeletar.NroLancamento, transaction);
                    OrdemServicoModulo.ExcluirServico(new()
                    {
                        Usuario = this.Usuario,
                        Empresa = servicoDeletar.Empresa,
                        Revenda = servicoDeletar.Revenda,
                        Contato = servicoDeletar.Contato,
                        NroOs = servicoDeletar.NroOs ?? nroOs,
                        NroLancamento = servicoDeletar.NroLancamento,
                        NroSolicitacao = servicoDeletar.NroSolicitacao
                    }, transaction);

                    //se o serviço é o servicoAlocarChecklist desvincula-se o flag
                    if ((servicoCheckList != null) && (servicoDeletar.Servico == servicoCheckList.Servico))
                    {
                        // Clearing the flag uses the contato and nroOs parameters rather than the
                        // item's values. It runs only when the deleted service's code matches the
                        // checklist service.
                        ScaOrdemServicoDetalheModulo.AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(new ScaOrdemServicoDetalheAlocarCheckListRequest
                        {
                            Empresa = servicoDeletar.Empresa,
                            Revenda = servicoDeletar.Revenda,
                            Contato = contato,
                            NroOs = nroOs,
                            AlocarChecklist = 'N'
                        }, transaction);
                    }
                }

                //Deleta objeto de mao de obra da solicitação
                OfiServicoSolicitadoModel ofiServicoSolicitadoModel = new OfiServicoSolicitadoModel
                {
                    Empresa = servicoDeletar.Empresa,
                    Revenda = servicoDeletar.Revenda,
                    Contato = servicoDeletar.Contato,
                    NroSolicitacao = servicoDeletar.NroSolicitacao,
                    NroLancamento = servicoDeletar.NroLancamento
                };
                // The same key object, made of company, branch, contact, solicitation and entry,
                // drives both this delete and the budget delete that follows.
                OfiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(ofiServicoSolicitadoModel, transaction);

                //Deleta objeto de mao de obra do orçamento
                OfiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(ofiServicoSolicitadoModel, transaction);
            }
        }

        /// <summary>
        /// Removes parts from one solicitation. An nroLancamento of 0 takes every part of that
        /// solicitation. Each part is handled by one of two routes, depending on whether a
        /// work-order part row is found for it.
        /// </summary>
        private void ExcluiPecasSolicitacao(long contato, int nroSolicitacao, int nroLancamento = 0, int nroOs = 0, DbTransaction transaction = null)
        {
            //Obtem a lista de peças a deletar
            List<ManutencaoAtendimentoPecasItem> listaPecaDeletar = OfiAtendimentoModulo.ObterManutencaoAtendimentoPecas(Parametro.Empresa, Parametro.Revenda, contato, null, transaction, null, null).Where(x => x.NroSolicitacao == nroSolicitacao).ToList();
            if (nroLancamento > 0)
            {
                // A positive entry number narrows the list to that single part.
                listaPecaDeletar = listaPecaDeletar.Where(x => x.NroLancamento == nroLancamento).ToList();
            }

            foreach (ManutencaoAtendimentoPecasItem pecaDeletar in listaPecaDeletar)
            {
                // A null result means no work-order row exists for this work order, solicitation
                // and entry. The part is then removed directly from the pending and solicited
                // tables; otherwise it goes through AtendimentoOficinaModulo.ExcluirPeca.
                if (OfiPecaOSModulo.ObterOfiPecaOS(pecaDeletar.Empresa, pecaDeletar.Revenda, nroOs, nroSolicitacao, pecaDeletar.NroLancamento, transaction) == null)
                {
                    //Verifica em peças pendentes se a peça está em uma situação válida para exclusão
                    var listaOfiPecaPendente = OfiPecaPendenteModulo.RetornaOfiPecaPendente(new[] { $"EMPRESA = {pecaDeletar.Empresa}", $"REVENDA = {pecaDeletar.Revenda}", $"CONTATO = {contato}", $"ITEM_ESTOQUE = {pecaDeletar.ItemEstoque}", "STATUS_PROVIDENCIA in ('3','4','5','6','7')" }, transaction);
                    // Any pending record with status 3 to 7 for this contact and item blocks
                    // deletion by throwing. The throw stops the loop, so parts earlier in the list
                    // have already had their deletes issued on the transaction.
                    if (listaOfiPecaPendente.Length > 0)
                    {
                        // Only the first matching record decides the message: status "3" gives the
                        // awaiting-purchase text, and statuses 4 to 7 give the item-received text.
                        if (listaOfiPecaPendente[0].statusProvidencia == "3")
                        {
                            // The message names the contact, the work order and the public item
                            // code so the blocking part can be found.
                            throw new BeltaroException("Não foi possível excluir a peça. Peça com Pedido de Item na situação 'Aguardando Recebimento de Compra'. Contato " + contato + " OS " + nroOs + " Peça " + pecaDeletar.ItemEstoquePub);
                        }
                        else
                        {
                            throw new BeltaroException("Não foi possível excluir a peça. Peça com Pedido de item na situação 'Item Recebido', aguardando requisição na OS. Contato " + contato + " OS " + nroOs + " Peça " + pecaDeletar.ItemEstoquePub);
                        }
                    }

                    //Deleta peca de ofi_peca _pendente 
                    OfiPecaPendenteModulo.DeletaOfiPecaPendente(new OfiPecaPendenteModel { empresa = pecaDeletar.Empresa, revenda = pecaDeletar.Revenda, contato = contato, itemEstoque = pecaDeletar.ItemEstoque }, transaction);

                    //Deleta objeto de peça
                    OfiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(OfiPecaSolicitadaModulo.ObterOfiPecaSolicitada(pecaDeletar.Empresa, pecaDeletar.Revenda, contato, nroSolicitacao, pecaDeletar.NroLancamento, transaction), transaction);
                }
                else
                {
                    //Prepara objeto de peças para exclusão
                    SelPecaPaiDadosOrigemParaSelecao dadosItem = new SelPecaPaiDadosOrigemParaSelecao
                    {
                        ItemEstoque = pecaDeletar.ItemEstoque,
                        Quantidade = pecaDeletar.Quantidade,
                        ValorUnitario = pecaDeletar.ValUnitario,
                        Desconto = pecaDeletar.ValDesconto,
                        ContadorItem = pecaDeletar.NroLancamento
                    };

                    // The origin settings carry company, branch and the current user for the
                    // selection-based removal.
                    IdentificadorBaseAtendimentoModel configOrigem = new IdentificadorBaseAtendimentoModel
                    {
                        Empresa = pecaDeletar.Empresa,
                        Revenda = pecaDeletar.Revenda,
                        Usuario = this.Usuario,
                        CodigoOrigem = 20 // Oficina
                    };

                    // The selection parameters identify the part by contact, solicitation and kit
                    // code.
                    ParametrosSelecaoPecasModel selOrigem = new ParametrosSelecaoPecasModel
                    {
                        Empresa = pecaDeletar.Empresa,
                        Revenda = pecaDeletar.Revenda,
                        Contato = pecaDeletar.Contato,
                        Solicitacao = pecaDeletar.NroSolicitacao,
                        CodigoKit = pecaDeletar.Kit
                    };

                    SelPecaPaiConfiguraOrigemModel dadosOrigem = new SelPecaPaiConfiguraOrigemModel
                    {
                        configuracaoOrigem = configOrigem,
                        parametrosSelecao = selOrigem
                    };

                    // The item data carries the solicitation entry number as ContadorItem, which
                    // ties this removal to the exact part being deleted.
                    SelPecaPaiInsereNaSelecaoModel excluirSelecao = new SelPecaPaiInsereNaSelecaoModel
                    {
                        dadosDoItem = dadosItem,
                        dadosOrigem = dadosOrigem,
                        contato = pecaDeletar.Contato
                    };
                    // This route handles removal for parts that already have a work-order row,
                    // instead of deleting the solicited row directly.
                    AtendimentoOficinaModulo.ExcluirPeca(excluirSelecao, false, transaction);
                }
            }

        }
    }
}
