/*
 * Adds, updates and removes a service entry on a workshop request, and cancels service orders,
 * keeping the request, its budget, the service order, the mechanic split and promotion records in
 * step. InserirServico loads the request, works out a price and a mechanic, validates, and then
 * writes the new entry using the request's ProximoServico counter as the entry number before
 * advancing that counter. AtualizarServico, ExcluirServico and AlterarMecanicoServico locate an
 * entry by Empresa, Revenda, Contato, NroSolicitacao and NroLancamento and change or delete the
 * matching rows. Methods that take an optional DbTransaction join the caller's transaction, and
 * only open, commit or roll back one themselves when none is passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Pecas.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region Serviço

        /// <summary>
        /// Insere serviço aB/ C/ Requisição (Terceiro)
        /// </summary>
        /// <param name="servico"></param>
        /// <param name="dbTransaction"> Proprieade responsável para o controle transacional no banco</param>
        /// <param name="isAutoshop">Indica se o método esta sendo executado por uma chamada do Autoshop</param>
        /// <return emitido="ManutencaoAtendimentoServicosItem"></return>
        /// A pedido da equipe do Scania mecânico não pode ser pego da solicitação, ele só poderá ser passado para a OS.
        public ManutencaoAtendimentoServicosItem InserirServico(ManutencaoAtendimentoServicosItem servico, DbTransaction transaction = null, bool isAutoshop = true, bool isPromoBeltaro = true)
        {
            #region Captura dados novos
            // A request number of 0 is read as request 1, and that value is used both for the
            // lookup and as the NroSolicitacao of the stored entry.
            long nroSolicitacao = servico.NroSolicitacao == 0 ? 1 : servico.NroSolicitacao;
            OfiSolicitacaoResultModel solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(servico.Empresa, servico.Revenda, servico.Contato, (int)nroSolicitacao, transaction);
            // Every later step needs the request's ProximoServico, TipoServicoOs and NroOrcamento,
            // so nothing runs without it.
            if (solicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.", System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Maps the request's TipoServicoOs character to the service type used for price
            // lookup: 'R' gives Revisao, 'G' Garantia, 'I' Intermedaria and 'C' Terceiro. 'D',
            // 'F', 'H', 'E', null and any other character all end as ServicoBalcao.
            TipoServicoOficinaEnum tipoServicoOficina = TipoServicoOficinaEnum.ServicoBalcao;
            if (solicitacao.TipoServicoOs == 'D' ||
                solicitacao.TipoServicoOs == 'F' ||
                solicitacao.TipoServicoOs == 'H')
            {
                tipoServicoOficina = TipoServicoOficinaEnum.ServicoBalcao;

            }
            else if (solicitacao.TipoServicoOs == 'E' || solicitacao.TipoServicoOs == null)
            {
                tipoServicoOficina = TipoServicoOficinaEnum.ServicoBalcao;
            }
            else if (solicitacao.TipoServicoOs == 'R')
            {
                tipoServicoOficina = TipoServicoOficinaEnum.Revisao;
            }
            else if (solicitacao.TipoServicoOs == 'G')
            {
                tipoServicoOficina = TipoServicoOficinaEnum.Garantia;
            }
            else if (solicitacao.TipoServicoOs == 'I')
            {
                tipoServicoOficina = TipoServicoOficinaEnum.Intermedaria;
            }
            else if (solicitacao.TipoServicoOs == 'C') { tipoServicoOficina = TipoServicoOficinaEnum.Terceiro; }
            // The price policy is always looked up, although it is only used when the unit price
            // below is looked up.
            var politicaPreco = this.moduloFuncoesGeraisOficina.ObterPoliticaPrecoServico(servico.Empresa,
                                                                                            servico.Revenda,
                                                                                            0,
                                                                                            servico.Contato,
                                                                                            transaction);

            // The caller's ValUnitario is kept unless ObterValorUnitario is exactly true and
            // isAutoshop is false; only then is the price fetched by service code, service type
            // and policy. For example, ObterValorUnitario = true with isAutoshop = true keeps the
            // price the caller sent. A null ObterValorUnitario also keeps it.
            servico.ValUnitario = servico.ObterValorUnitario != true || isAutoshop != false ? servico.ValUnitario
                                                                                            : (double)(this.moduloFuncoesGeraisOficina.BuscaPrecoServico(servico.Empresa,
                                                                                                                                                            servico.Revenda,
                                                                                                                                                            servico.Servico,
                                                                                                                                                            tipoServicoOficina,
                                                                                                                                                            null,
                                                                                                                                                            false,
                                                                                                                                                            politicaPreco,
                                                                                                                                                            null,
                                                                                                                                                            transaction));

            #region validações
            // A nonzero NroLancamento means the item already has an entry number, so inserting it
            // again is refused.
            if (servico.NroLancamento != 0)
            {
                throw new BeltaroException("Lançamento já inserido!", System.Net.HttpStatusCode.PreconditionFailed);
            }

            // A kit code, when given, must exist for the company before anything is written. The
            // kit itself is only inserted later, when IncluiKit is true.
            if (servico.Kit != null)
            {

                var kit = pecKitModulo.GetPecKit(servico.Empresa, (int)servico.Kit, transaction);
                if (kit == null)
                {
                    throw new BeltaroException("Kit não cadastrado.", System.Net.HttpStatusCode.PreconditionFailed);
                }
            }


            // The service must be registered. Its TipoRequisicao is used below to pick a mechanic
            // for third-party services.
            var resultServico = ofiServicoModulo.ObterServico(servico.Empresa, servico.Servico, transaction);
            if (resultServico == null)
            {
                throw new BeltaroException("Serviço não cadastrado.", System.Net.HttpStatusCode.PreconditionFailed);
            };

            // The local mecanico, not servico.Mecanico, is what ends up on the stored entry, so
            // the fallbacks below only change this local copy.
            var mecanico = servico.Mecanico;
            // Callers with isAutoshop set skip the permission, service-order, quantity, brand and
            // budget checks of the else branch. They only prepare the mechanic split data, and
            // they fall back to the default mechanic when none, or 0, is given.
            if (isAutoshop)
            {
                ofiRateioServicoMecanicoModulo.PreparaDados(servico, isAutoshop, alterando: false);

                // OFICINA-3366
                // se não informar o mecânico, descobre o mecânico padrão da autoshop
                mecanico = (servico.Mecanico ?? 0) == 0 ? moduloOfiParametro.ObterMecanicoPadraoAutoshop(servico.Empresa, servico.Revenda, servico.Usuario, transaction) : servico.Mecanico;
            }
            else
            {
                // A request that already has a budget number only accepts new items from users who
                // hold the listed function permission.
                if (solicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(servico.Usuario, (int)FunçõesDMS.ORÇAMENTO_BALCÃO__INSERIR_SERVIÇO_PEÇA_EM_ORÇAMENTO_JÁ_VINCULADO, transaction))
                {
                    throw new BeltaroException($"Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função ({(int)FunçõesDMS.ORÇAMENTO_BALCÃO__INSERIR_SERVIÇO_PEÇA_EM_ORÇAMENTO_JÁ_VINCULADO}).", System.Net.HttpStatusCode.PreconditionFailed);
                }

                //Validando se o existe o número da OS
                var osRetorno = ofiOrdemServicoModulo.ObterNroOs(servico.Empresa, servico.Revenda, servico.Contato, transaction);
                // Once the contact has an open service order with a positive number, the caller
                // must name it in NroOs.
                if (osRetorno != null && osRetorno > 0)
                {
                    if (servico.NroOs == null)
                        throw new BeltaroParametrosRequestInvalidos("Necessário informar o número da Ordem de Serviço.");
                }

                //Caso o mecânico venha preenchido
                if (mecanico != null)
                {
                    // A mechanic sent by the caller must exist for the company and branch. A
                    // missing one stops the insert.
                    bool mecanicoExiste = ofiMecanicoModulo.ExisteRegistro(servico.Empresa, servico.Revenda, servico.Mecanico ?? 0, transaction);
                    if (!mecanicoExiste) { throw new BeltaroException("Mecânico não encontrado.", System.Net.HttpStatusCode.PreconditionFailed); }
                }
                else
                {
                    //Se for terceiro, busca o mecânico de terceiro
                    if (resultServico.TipoRequisicao == 2)
                    {
                        // With no mechanic given, a service whose TipoRequisicao is 2 takes the
                        // branch's third-party mechanic.
                        mecanico = ofiMecanicoModulo.ObterMecanicoServicoTerceiro(servico.Empresa, servico.Revenda, transaction);
                    }

                    // If there is still no mechanic, the user's own mechanic is used. This can
                    // still leave mecanico null, and the entry is then stored without one.
                    if (mecanico == null)
                    {
                        //Capturando o mecânico do usuário
                        mecanico = ofiMecanicoModulo.MecanicoUsuario(servico.Empresa, servico.Revenda, servico.Usuario, transaction);
                    }
                }

                // A zero quantity is rejected unless the branch parameter allows services with
                // zero quantity.
                if (moduloOfiParametro.LancarServicoComQtdeZerada(servico.Empresa, servico.Revenda, transaction).Equals(false) && servico.Quantidade.IsEqual(0))
                {
                    throw new BeltaroException("Quantidade de horas do serviço está zerada", System.Net.HttpStatusCode.PreconditionFailed);
                }

                // When the branch's brand matches "SCA", a discount percentage and a warranty
                // factor are applied to servico through ref before its values are copied into the
                // stored entry.
                if (CNPMarcas.VerificaMarca(gerRevendaModulo.ObterMarca(servico.Empresa, servico.Revenda), "SCA"))
                {
                    AplicaPercentualDescontoScania(ref servico, transaction);
                    AplicaFatorGarantiaScania(ref servico, transaction);
                }

                // When the branch blocks unapproved budgets for this service type, the amount
                // being added must fit within the approved budget. For example, ValUnitario 120
                // with Quantidade 1.5 checks 180 against the budget under kind "S". A false answer
                // stops the insert.
                if (moduloOfiParametro.bloquearOrcamentoNaoAprovado(servico.Empresa, servico.Revenda, solicitacao.TipoServicoOs.GetValueOrDefault(), transaction))
                {
                    // Only unit price times quantity is checked; discounts are not subtracted.
                    double DanLancada = servico.ValUnitario * servico.Quantidade;

                    if (ofiOrcamentoModulo.obterLiberacaoOrcamentoServico(servico.Empresa, servico.Revenda, servico.Contato,
                        solicitacao.NroOrcamento.GetValueOrDefault(), DanLancada, "S", transaction) == false)
                    {
                        throw new BeltaroException("O valor do(s) serviço(s) a ser(em) incluido(s)/alterado é maior que o valor " +
                        " aprovado em orçamento. " +
                        "\r\nFaça a inclusão/alteração através do orçamento ou de um orçamento complementar e o envie para aprovação.",
                        System.Net.HttpStatusCode.PreconditionFailed);
                    }
                }
            }
            #endregion
            #endregion

            // commit records whether this method owns the transaction. A transaction passed in is
            // left for the caller to commit or roll back.
            bool commit = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                commit = true;
            }

            // The status is set on the caller's object as well, so the returned item carries
            // status 1.
            servico.ServicoSolicitadoSituacao = 1;

            try
            {
                // The entry number is taken from the request's ProximoServico before that counter
                // is advanced. The stored discount adds the caller's discount to the promotion
                // discount. The percentage is worked out from that sum, for example (10 + 5) * 100
                // / 150 = 10 for a unit price of 150. A price at or below 0.01 gives 0, which
                // avoids dividing by zero. TipoDesconto is 'I' only when the caller's own discount
                // is positive, so a promotion discount alone gives 'N'.
                var item = new OfiServicoSolicitadoModel()
                {
                    Empresa = servico.Empresa,
                    Revenda = servico.Revenda,
                    Contato = servico.Contato,
                    NroSolicitacao = (int)nroSolicitacao,
                    NroLancamento = (int)solicitacao.ProximoServico,
                    Servico = servico.Servico,
                    Situacao = servico.ServicoSolicitadoSituacao,
                    Quantidade = servico.Quantidade,
                    Agendado = 'N',
                    Descricao = servico.Descricao,
                    ValUnitario = (double)servico.ValUnitario,
                    ValDesconto = (double)(servico.ValDesconto + (servico.ValDescontoBeltaroPromo ?? 0)),
                    PerDesconto = servico.ValUnitario > 0.01 ? 100 * (double)(servico.ValDesconto + (servico.ValDescontoBeltaroPromo ?? 0)) / (double)servico.ValUnitario : 0,
                    Kit = servico.Kit,
                    TipoDesconto = servico.ValDesconto > 0 ? 'I' : 'N',
                    Mecanico = mecanico,
                    MaodeobraPaf = servico.MaoDeObraPaf

                };

                //Inserindo o kit agregado ao serviço
                if (servico.Kit != null && servico.IncluiKit == true)
                {
                    // When a kit is given and IncluiKit is true, the kit is inserted in place of
                    // this single service line. The kit carries the request's service type as a
                    // string, empty when null, and servico.NroSolicitacao exactly as received.
                    ManutencaoAtendimentoKit kit = new ManutencaoAtendimentoKit()
                    {
                        Empresa = servico.Empresa,
                        Revenda = servico.Revenda,
                        Contato = servico.Contato,
                        Kit = servico.Kit.Value,
                        Usuario = servico.Usuario,
                        TipoServicoOS = solicitacao.TipoServicoOs == null ? "" : solicitacao.TipoServicoOs.ToString(),
                        NroSolicitacao = servico.NroSolicitacao,
                        CodigoOrigem = (int)AtendimentoOficinaOrigensEnum.Servico
                    };

                    // The kit insertion runs in the same transaction. It gets a new
                    // FuncoesGeraisOficinaApplicationModulo rather than an instance kept by this
                    // class.
                    AutoShopInserirKit(kit, transaction, new FuncoesGeraisOficinaApplicationModulo());
                    if (commit)
                        DbContext.CommitTransaction();
                    // This early return skips inserting the built entry, the promotion records,
                    // the counter increment, the service-order copy, the budget mirror and the
                    // mechanic split. The returned item keeps the NroLancamento it came with.
                    return servico;
                }

                // The built entry is written first; the promotion, counter, service-order and
                // split steps below all refer to it.
                ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(item, transaction);

                // With isPromoBeltaro set, the promotion option is adjusted and a
                // promotion-service record is created for the entry just written.
                if (isPromoBeltaro)
                {
                    beltaroPromoMotorAlteraOpcaoModulo.AlteraOpcaoBeltaroPromo(item, servico, transaction);
                    norvinoPromoServicoModulo.CriaRegistroNorvinoPromoServico(item, servico, transaction);
                }

                // The caller's object gets the final request and entry numbers. The service-order
                // and split steps below read them from servico.
                servico.NroSolicitacao = item.NroSolicitacao;
                servico.NroLancamento = item.NroLancamento;


                // Advancing and saving the counter inside the same transaction makes the next
                // insert on this request take the following entry number. Without this step, the
                // next insert would reuse the same NroLancamento.
                solicitacao.ProximoServico++;
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(solicitacao, transaction);

                // Copies the service into the service order using the numbers just set on servico,
                // so it must run after they are assigned.
                IncluirServicoOrdemServico(servico, transaction);

                // se for orçamento espelho,atualiza ele
                if (solicitacao.NroOrcamento != null && solicitacao.NroOrcamento > 0)
                    new OfiOrcamentoModulo(DbContext).EspelhaSolicitacaoParaOrcamento(solicitacao.Empresa, solicitacao.Revenda, solicitacao.Contato, (long)solicitacao.NroOrcamento, transaction);

                //Inserindo Rateio
                ofiRateioServicoMecanicoModulo.CriaRegistrosOfiRateioServicoMecanico(servico, isAutoshop, transaction);

                // Commits only when this method opened the transaction; otherwise the caller's
                // transaction stays open.
                if (commit)
                    DbContext.CommitTransaction();


            }
            catch (Exception)
            {
                // Rollback also happens only when this method owns the transaction. The exception
                // is rethrown unchanged either way.
                if (commit)
                    DbContext.RollbackTransaction();
                throw;
            }

            return servico;
        }

        /// <summary>
        /// Método responsável por inserir uma lista de serviço.
        /// PS.: Foi criado para evitar conflito com insertServico do mobile.
        /// </summary>
        /// <param name="servico"></param>
        /// <returns></returns>
        public List<ManutencaoAtendimentoServicosItem> InserirListaServico(List<ManutencaoAtendimentoServicosItem> servico, System.Data.Common.DbTransaction transaction = null, bool isAutoshop = true)
        {
            var listServicoReturn = new List<ManutencaoAtendimentoServicosItem>();
            // Calls InserirServico once per item, in list order, with the same transaction and
            // isAutoshop flag, and isPromoBeltaro left at its default of true. With no
            // transaction, each item commits on its own, so a failure midway leaves the earlier
            // items saved. An empty list returns an empty list.
            foreach (var item in servico)
            {
                listServicoReturn.Add(InserirServico(item, transaction, isAutoshop));
            }
            return listServicoReturn;
        }

        /// <summary>
        /// Atualiza o serviço na solicitação
        /// </summary>
        /// <param name="servico"></param>
        public void AtualizarServico(ManutencaoAtendimentoServicosItem servico, bool isAutoshop = true)
        {
            // Unlike the insert, this method always opens its own transaction and does not take
            // one from the caller.
            IDbTransaction dbTransaction = DbContext.IniciaTransacao();
            try
            {
                OfiServicoSolicitadoModel ofiServicoSolicitadoModel = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(servico.Empresa, servico.Revenda, servico.Contato, servico.NroSolicitacao, servico.NroLancamento, dbTransaction);
                // The entry must already exist, found by company, branch, contact, request number
                // and entry number.
                if (ofiServicoSolicitadoModel == null)
                {
                    throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
                }

                // Split data is prepared in update mode, whatever the value of isAutoshop. A
                // missing or zero mechanic is then replaced by the branch's default mechanic, and
                // that value is written back to servico.
                ofiRateioServicoMecanicoModulo.PreparaDados(servico, isAutoshop, alterando: true);

                servico.Mecanico = (servico.Mecanico ?? 0) == 0 ? ofiParametroModulo.ObterMecanicoPadraoAutoshop(servico.Empresa, servico.Revenda, servico.Usuario, dbTransaction) : servico.Mecanico;

                ofiServicoSolicitadoModel.Servico = servico.Servico;
                ofiServicoSolicitadoModel.Situacao = 1;
                ofiServicoSolicitadoModel.Quantidade = servico.Quantidade;
                ofiServicoSolicitadoModel.Descricao = servico.Descricao;
                ofiServicoSolicitadoModel.ValUnitario = (double)servico.ValUnitario;
                // The stored discount value and percentage are replaced by the promotion values
                // alone, 0 when null. The caller's ValDesconto is not used here, unlike in the
                // insert.
                ofiServicoSolicitadoModel.ValDesconto = (double)(servico.ValDescontoBeltaroPromo ?? 0);
                ofiServicoSolicitadoModel.PerDesconto = (double)(servico.PerDescontoBeltaroPromo ?? 0);
                ofiServicoSolicitadoModel.Agendado = 'N';
                ofiServicoSolicitadoModel.Mecanico = servico.Mecanico;

                ofiServicoSolicitadoModulo.AtualizaOfiServicoSolicitado(ofiServicoSolicitadoModel, dbTransaction);
                // The same changed entry is also written to the budget service table, so the
                // budget stays in line with the request.
                ofiServicoOrcamentoModulo.AtualizaOfiServicoOrcamento(ofiServicoSolicitadoModel, dbTransaction);

                // A missing or non-positive NroOs is filled in from the contact's open service
                // order, which may still be null.
                if (servico.NroOs == null || servico.NroOs <= 0)
                {
                    servico.NroOs = ordemServicoModulo.ObterNroOs(servico.Empresa, servico.Revenda, servico.Contato, dbTransaction);
                }

                // The service order's description and quantity for this entry are updated. A null
                // NroOs is sent as 0.
                ordemServicoModulo.AlterarDescricao(new DTO.Requests.Oficina.OrdemServicoAlterarDescricaoServicoRequest()
                {
                    Empresa = servico.Empresa,
                    Revenda = servico.Revenda,
                    Contato = servico.Contato,
                    NroOs = servico.NroOs.GetValueOrDefault(),
                    NroLancamento = servico.NroLancamento,
                    NroSolicitacao = servico.NroSolicitacao,
                    Descricao = servico.Descricao,
                    Quantidade = servico.Quantidade
                }, dbTransaction);

                // The service-order line is found by order number and entry number. When one
                // exists, it gets the same mechanic, promotion discounts and unit price as the
                // request entry.
                OfiServicoOSModel ofiServicoOSModel = ofiServicoOSModulo.ObterOfiServicoOs(servico.Empresa, servico.Revenda, servico.NroOs.GetValueOrDefault(), -1, servico.NroLancamento, (IDbTransaction)dbTransaction);
                if(ofiServicoOSModel != null)
                {
                    ofiServicoOSModel.Mecanico = servico.Mecanico;
                    ofiServicoOSModel.ValDesconto = (decimal)(servico.ValDescontoBeltaroPromo ?? 0);
                    ofiServicoOSModel.PerDesconto = (decimal)(servico.PerDescontoBeltaroPromo ?? 0);
                    // The double unit price is turned into a decimal by way of its string form.
                    ofiServicoOSModel.ValServico = servico.ValUnitario.ToString().ToDecimal();

                    ofiServicoOSModulo.PutOfiServicoOS(ofiServicoOSModel, servico.NroOs.GetValueOrDefault(), servico.NroLancamento, (IDbTransaction)dbTransaction);
                }
                
                // Promotion and split records are updated after the entry and the service order,
                // within the same transaction.
                norvinoPromoServicoModulo.AlteraRegistroNorvinoPromoServico(ofiServicoSolicitadoModel, servico, dbTransaction);
                ofiRateioServicoMecanicoModulo.AlteraRegistrosOfiRateioServicoMecanico(servico, isAutoshop, dbTransaction);
                beltaroPromoMotorAlteraOpcaoModulo.AlteraOpcaoBeltaroPromo(ofiServicoSolicitadoModel, servico, dbTransaction);

                // Commit and rollback both name the transaction opened above; the exception is
                // rethrown after rollback.
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(dbTransaction);
                throw;
            }

        }

        /// <summary>
        /// Exclui o serviço na ofiservicoorcamento e ofiservicosolicitado e ofiservicoos.
        /// </summary>
        /// <param name="ofiServicoSolicitadoModel"></param>
        /// <returns></returns>
        public void ExcluirServico(ManutencaoAtendimentoServicosItem servico, DbTransaction transaction = null, long? topmotiveIdCesta = null)
        {
            // Joins the caller's transaction when one is given; otherwise it opens one and commits
            // or rolls back here.
            bool commit = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                commit = true;
            }
            try
            {
                // If the contact has a service order, the entry is first removed from it through
                // the order module, together with the user for that module's use.
                var numeroOS = ordemServicoModulo.ObterNroOs(servico.Empresa, servico.Revenda, servico.Contato, transaction);

                if (numeroOS != null)
                {
                    ordemServicoModulo.ExcluirServico(new DTO.Requests.Oficina.OrdemServicoExcluirServicoRequest()
                    {
                        Usuario = servico.Usuario,
                        Empresa = servico.Empresa,
                        Revenda = servico.Revenda,
                        Contato = servico.Contato,
                        NroOs = (int)numeroOS,
                        NroLancamento = servico.NroLancamento,
                        NroSolicitacao = servico.NroSolicitacao
                    }, transaction);
                }

                // The delete model only needs the five key fields that identify the entry.
                var ofiServicoSolicitadoModel = new OfiServicoSolicitadoModel()
                {
                    Empresa = servico.Empresa,
                    Revenda = servico.Revenda,
                    Contato = servico.Contato,
                    NroSolicitacao = servico.NroSolicitacao,
                    NroLancamento = servico.NroLancamento
                };
                // Deleta o rateio
                ofiRateioServicoMecanicoModulo.ExcluiRegistroPelaOfiPecaSolicitada(servico, transaction);

                // The entry is removed from the request and from the budget tables with the same
                // key, and then its promotion record is deleted. The mechanic split is deleted
                // before these.
                ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(ofiServicoSolicitadoModel, transaction);
                ofiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(ofiServicoSolicitadoModel, transaction);
                norvinoPromoServicoModulo.ExcluiRegistroNorvinoPromoServico(ofiServicoSolicitadoModel, transaction);

                if (commit)
                    DbContext.CommitTransaction(transaction);

            }
            catch (Exception)
            {
                if (commit)
                    DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Altera o mecânico do serviço na solicitação (OFI_SERVICO_SOLICITADO)
        /// </summary>
        /// <param name="servico"></param>
        public void AlterarMecanicoServico(ManutencaoAtendimentoServicosItem servico, DbTransaction dbTransaction = null)
        {
            // Same ownership rule as the other methods: only a transaction opened here is
            // committed or rolled back here.
            bool commit = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }

            try
            {   
                // The entry must exist, or the call fails before any change is made.
                OfiServicoSolicitadoModel ofiServicoSolicitadoModel = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(servico.Empresa, servico.Revenda, servico.Contato, servico.NroSolicitacao, servico.NroLancamento, dbTransaction);
                if (ofiServicoSolicitadoModel == null)
                {
                    throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
                }

                //Necessário para a tela de Gerenciamento de Dados da Garantia da Scania.
                ofiServicoSolicitadoModel.Mecanico = (servico.Mecanico ?? 0) == 0 ? ofiParametroModulo.ObterMecanicoPadraoAutoshop(servico.Empresa, servico.Revenda, servico.Usuario, dbTransaction) : servico.Mecanico;

                // Only the mechanic column is written. A missing or zero mechanic becomes the
                // branch's default mechanic.
                ofiServicoSolicitadoModulo.AtualizaOfiMecanicoServicoSolicitado(ofiServicoSolicitadoModel, dbTransaction);

                if (commit)
                    DbContext.CommitTransaction(null);
            }
            catch (Exception)
            {
                if (commit)
                    DbContext.RollbackTransaction(null);
                throw;
            }
        }

        /// <summary>
        /// Altera o mecânico do serviço na OS e registra o log do lançamento
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public string AlterarMecanicoServico(AlterarMecanicoServicoRequest request)
        {
            // Checks run in order: a new mechanic is given, the user holds the permission, the
            // service line exists on the order, the order accepts changes, the third-party rule
            // allows it, and the request-closing rule passes. Each failure throws before any
            // write.
            int? mecanicoNovo = request.MecanicoNovo;
            if (mecanicoNovo == null)
            {
                throw new BeltaroException("Informe o novo mecânico!", System.Net.HttpStatusCode.PreconditionFailed);
            }

            // The permission check is made outside any transaction, with null passed in.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)FunçõesDMS.AUTOSHOP___ALTERAR_MECÂNICO, null))
            {
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{(int)FunçõesDMS.AUTOSHOP___ALTERAR_MECÂNICO}].",
                                        System.Net.HttpStatusCode.PreconditionFailed);
            }

            var servicoOSModulo = new OfiServicoOSModulo(DbContext);
            var manipulaOrdemServicoModulo = new OfiOrdemServicoModulo();

            // Loads every service line of the order and takes the first one whose entry number
            // matches the request.
            var servico = manipulaOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs).Find(x => x.NroLancamento == request.NroLancamento);
            
            if (servico == null)
            {
                throw new BeltaroException("Serviço não encontrado!", System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Refuses the change when the order or this service type no longer accepts entries.
            if (!manipulaOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, servico.NroOs, servico.TipoServicoOS.ToString()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", System.Net.HttpStatusCode.PreconditionFailed);
            }


            // A non-empty message from the third-party requisition check is raised as the error
            // text. TipoRequisicao defaults to 0 when null.
            string strErro = new OfiRequisicaoServicoTerceirosModulo(null).PermiteAlterarServico(servico.Empresa,
                                                                                                 servico.Revenda,
                                                                                                 request.Usuario,
                                                                                                 servico.NroOs,
                                                                                                 servico.NroLancamento,
                                                                                                 servico.TipoRequisicao ?? 0);

            if (!string.IsNullOrEmpty(strErro))
            {
                throw new BeltaroException(strErro, System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Further request-closing validation for the "Serviço" kind, run before any
            // transaction is opened.
            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, servico.NroSolicitacao, "Serviço");

            // When the new mechanic equals the current one, nothing is written and the success
            // message is still returned.
            if (mecanicoNovo != servico.Mecanico)
            {
                IDbTransaction transaction = DbContext.IniciaTransacao();
                try
                {
                    servicoOSModulo.AtualizaMecanicoServico(servico.Empresa, servico.Revenda, servico.NroOs, servico.NroLancamento, request.MecanicoNovo, transaction);

                    // Builds the log SQL for an "S" entry with the old and new mechanic numbers.
                    // It is run in the same transaction as the mechanic update, so both are
                    // committed together or neither is.
                    string sqlLog = new FuncoesGeraisOficinaModulo(DbContext).SQLLogLancamento(request.Empresa,
                                                                             request.Revenda,
                                                                             request.Usuario,
                                                                             "S",
                                                                             servico.Contato.ToString(),
                                                                             servico.NroLancamento.ToString(),
                                                                             servico.MaoDeObra,
                                                                             servico.NroSolicitacao.ToString(),
                                                                             "",
                                                                             servico.Mecanico.ToString(),
                                                                             request.MecanicoNovo.ToString(),
                                                                             request.NroOs.ToString(),
                                                                             "D",
                                                                             transaction);

                    // Runs the generated log statement with an empty parameter object in the open
                    // transaction.
                    DbContext.Execute(sqlLog, new { }, transaction, true, false);

                    DbContext.CommitTransaction(transaction);
                }
                catch (Exception)
                {

                    DbContext.RollbackTransaction(transaction);
                    throw;
                }
            }
            // The same success text is returned whether or not the mechanic changed.
            return $"{"Mecânico"} alterado com sucesso!";
        }

        /// <summary>
        /// Chama o metodo no OfiOrdemServicoModulo.
        /// </summary>
        /// <param name="request">Campos necessários para cancelar a OS.</param>
        /// <param name="Autoshop">Precisar ser True se for chamado pelo autoshop</param>
        /// <param name="Transaction"></param>
        /// <returns></returns>
        public void CancelarOrdemServico(CancelarOrdemServicoRequest request, 
                                        bool AutoShop = false, 
                                        DbTransaction Transaction = null)
        {
            // The cancellation joins the caller's transaction or opens its own, which is committed
            // only here.
            bool commit = false;
            if(Transaction == null)
            {
                Transaction = DbContext.BeginTrasaction();
                commit = true;
            }

            try
            {
                //Se for autoshop, incializa as classes 
                if (AutoShop)
                {
                    // In AutoShop mode the request's services and parts are deleted first, and an
                    // existing budget is cancelled, before the order itself is cancelled. All of
                    // this happens in the same transaction.
                    this.ExcluirServicos(request, Transaction);
                    this.ExcluirPecas(request, Transaction);

                    //Carregando a classe do abertura autoshop
                    var modulo = new AberturaOSModulo(DbContext);

                    var manipulaOrcamentoModulo = new ManipulaOrcamentoModulo();
                    // The budget is only cancelled when the request's budget number is positive.
                    if (manipulaOrcamentoModulo.BuscaNroOrcamentoSolicitacao(request.Empresa, request.Revenda, request.Contato) > 0)
                        modulo.CancelarOrcamentoAutoshop(new CancelaOrcamentoModel()
                        {
                            Empresa = request.Empresa,
                            Contato = request.Contato,
                            Revenda = request.Revenda,
                            Usuario = request.Usuario,
                        }, Transaction);
                }

                IOrdemServicoModulo ordemServicoModuloCancelamento = new OrdemServicoModulo(DbContext);
                IConfiguraRomaneioModulo configuraRomaneioModulo = new ConfiguraRomaneioModulo(DbContext);

                // The order module does the actual cancellation. It gets newly built parameter,
                // order and packing-list modules, false and two nulls for its other options.
                this.ofiOrdemServicoModulo.CancelarOrdemServico(request,
                                                                Transaction,
                                                                false,
                                                                null,
                                                                null,
                                                                new PecParametrosDMSModulo(DbContext),
                                                                ordemServicoModuloCancelamento,
                                                                configuraRomaneioModulo);
                
                if(commit)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if(commit)
                    DbContext.RollbackTransaction();
                throw;
            }
        }
        #endregion
    }
}
