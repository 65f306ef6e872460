/*
 * Adds and removes kits (a stored set of parts and services) on a workshop attendance or service
 * order, and fetches promotion options for one service. Insertion has two paths:
 * AutoShopInserirKit turns each kit part into a parts-selection model for InserirPeca, while
 * InserirKitAtendimentoOfi turns it into a solicited-part model for InserirPecaAtendimentoOfi.
 * Both paths then build one service item per kit service and pass it to InserirServico. ExcluirKit
 * picks MelveLinExcluirKit or AutoShopExcluirKit from CodigoOrigem. The four methods that write
 * kits open their own transaction only when the caller passes none, and only then commit or roll
 * back; a transaction the caller passes in is left for the caller to finish.
 */
#nullable disable
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Application.BeltaroPromo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Compartilhado.Modulo.SelKit;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using System.Transactions;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Rejects a kit that is already recorded, then inserts every kit part and then every kit
        /// service under one transaction. Each quantity is the kit's own quantity times
        /// Kit.Quantidade, with 1 used when Kit.Quantidade is null.
        /// </summary>
        private void AutoShopInserirKit(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null, MelveLin.DTO.Interfaces.IFuncoesGeraisOficinaApplicationModulo oficina = null)
        {

            // The duplicate check runs before any transaction is opened here, so the throw below
            // has nothing to roll back.
            var listaKit = ofiAtendimentoModulo.ObterManutencaoAtendimentoKit(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, Kit.CodigoOrigem, Kit.Kit, dbTransaction);
            if (listaKit != null && listaKit.Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos($"Kit [{Kit.Kit}] já gravado no Atendimento/Ordem de Serviço. Para ajustar a quantidade do kit é necessário remover o kit e seleciona-lo novamente com a quantidade correta.");
            }
            // The order number is read once, outside the transaction, and the same value is
            // stamped on every part's selection parameters and every service's NroOs.
            var nroOS = new OfiOrdemServicoModulo().ObterNroOs(Kit.Empresa, Kit.Revenda, Kit.Contato);
            bool commit = false;
            // commit records whether this method owns the transaction. Only the owner may commit
            // or roll back, so a caller's larger transaction is never ended here.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }
            try
            {
                // This path passes true as the last argument, where InserirKitAtendimentoOfi
                // passes false for the same lookup.
                selKitPecaModulo.ObterSelKitPecas(new SelKitPecaRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Usuario = Kit.Usuario,
                    EmpresaKit = Kit.Empresa,
                    Kit = Kit.Kit,
                    TipoServicoOS = Kit.TipoServicoOS
                }, dbTransaction, oficina, true).ForEach(peca =>
                {
                    SelPecaPaiInsereNaSelecaoModel item = new SelPecaPaiInsereNaSelecaoModel();
                    item.dadosDoItem = new SelPecaPaiDadosOrigemParaSelecao()
                    {
                        ContadorItem = -1,
                        ItemEstoque = peca.ItemEstoque,
                        Quantidade = (double)(peca.Quantidade * (Kit.Quantidade ?? 1)),
                        Desconto = 0,
                        DescontoBeltaroPromo = 0,
                        ValorUnitario = (double)peca.ValUnitario,
                        NroSolicitacao = Kit.NroSolicitacao
                    };

                    item.dadosOrigem = new SelPecaPaiConfiguraOrigemModel()
                    {
                        configuracaoOrigem = new DTO.Models.Geral.IdentificadorBaseAtendimentoModel()
                        {
                            Empresa = Kit.Empresa,
                            Revenda = Kit.Revenda,
                            Usuario = Kit.Usuario,
                            CodigoOrigem = Kit.CodigoOrigem
                        },
                        parametrosSelecao = new ParametrosSelecaoPecasModel()
                        {
                            Empresa = Kit.Empresa,
                            Revenda = Kit.Revenda,
                            Contato = Kit.Contato,
                            Solicitacao = Kit.NroSolicitacao,
                            CodigoKit = Kit.Kit,
                            OrdemServico = nroOS
                        }
                    };
                    // All discount percentages start at zero, so the kit parts go in at their unit
                    // price with no manual or promotion discount.
                    item.detalhesDesconto = new SelPecaPaiDetalhesDescontoRentabilidadeModel()
                    {
                        descontoPercentual = 0,
                        descontoPercentualBeltaroPromo = 0,
                        descontoPercentualTotal = 0
                    };
                    item.contato = Kit.Contato;
                    // Each part is inserted in the shared transaction. If a later part or service
                    // fails and this method owns the transaction, the parts already inserted are
                    // rolled back too.
                    InserirPeca(item, false, dbTransaction, null);
                });

                // Kit services are fetched and inserted only after every part has gone in.
                selKitServicoModulo.ObterSelKitServicos(new SelKitServicoRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Usuario = Kit.Usuario,
                    EmpresaKit = Kit.Empresa,
                    Kit = Kit.Kit,
                    Contato = Kit.Contato,
                    TipoServicoOS = Kit.TipoServicoOS
                }, dbTransaction).ForEach(servico =>
                {

                    ManutencaoAtendimentoServicosItem servicoModel = new ManutencaoAtendimentoServicosItem()
                    {
                        Empresa = Kit.Empresa,
                        Revenda = Kit.Revenda,
                        Contato = (int)Kit.Contato,
                        NroSolicitacao = Kit.NroSolicitacao,
                        NroLancamento = 0,
                        Kit = servico.Kit,
                        Servico = servico.Servico,
                        Quantidade = (double)(servico.UnidadeTempo * (Kit.Quantidade ?? 1)),
                        MaoDeObra = servico.MaoDeObra,
                        Descricao = servico.DesResumida,
                        ValUnitario = (double)servico.ValUnitario,
                        ValDesconto = 0,
                        NroOs = nroOS,
                    };
                    // This path passes true as the third argument, where InserirKitAtendimentoOfi
                    // passes false.
                    InserirServico(servicoModel, dbTransaction, true, true);
                });

                if (commit)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // The rollback happens only when this method opened the transaction. The bare
                // throw then rethrows the original exception with its stack trace intact.
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }
        /// <summary>
        /// Validates the kit, then sends it to one delete path by origin code. Attendance, service
        /// order, budget and ExpressCard origins use MelveLinExcluirKit. The two AutoSHOP origins
        /// use AutoShopExcluirKit. Any other origin is rejected.
        /// </summary>
        public void ExcluirKit(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null)
        {
            ValidarKit(Kit, false);
            if ((Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.Atendimento) || (Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.OrdemServico) || (Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.Orcamento) || (Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.ExpressCard))
            {
                MelveLinExcluirKit(Kit, dbTransaction);
                return;
            }

            if ((Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.DMSAutoSHOP) || (Kit.CodigoOrigem == (int)DTO.Enums.TipoRegistroOrigemEnum.MobileAutoSHOP))
            {
                AutoShopExcluirKit(Kit, dbTransaction);
                return;
            }
            // Reached only when CodigoOrigem matches none of the six origins above.
            throw new BeltaroParametrosRequestInvalidos("Sistema não está preparado para exclusão de Kit com o código de origem informado.");
        }
        /// <summary>
        /// Runs its checks in order: permission for budgeted requests, an open-order guard, and the
        /// kit code range. It then removes the kit from revision contracts, queues brand-specific
        /// cancellation events, and finally deletes the kit's parts and services. Every step shares
        /// one transaction.
        /// </summary>
        public void MelveLinExcluirKit(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null)
        {
            bool commit = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }
            try
            {
                // The solicitation is read here only for its budget number.
                var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, dbTransaction);
                // A request linked to a budget (NroOrcamento set) can lose items only if the user
                // holds permission function 97.
                if ((solicitacao.NroOrcamento != null) && !(funcoesGerais.PermissaoFuncao(Kit.Usuario, 97)))
                {
                    throw new BeltaroParametrosRequestInvalidos(String.Format("Usuário não possui permissão para excluir item orçado. Função ({0}).", 97));
                }
                // A negative result from ObterOSContato is treated as an order already being open,
                // and the deletion stops.
                if (ofiOrdemServicoModulo.ObterOSContato(Kit.Empresa, Kit.Revenda, Kit.Contato, dbTransaction) < 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço já aberta");
                }
                // Accepts kit codes 1 through 99999 inclusive. This check also ensures a kit code
                // of 0 cannot reach the comparisons below.
                if (Kit.Kit < 1 || Kit.Kit > 99999)
                {
                    throw new BeltaroParametrosRequestInvalidos("Informe o valor do Kit maior que 1 e menor que 99999");
                }

                // Contract links for the kit's services and parts are removed before the items
                // themselves, in the same transaction.
                ofiContratoRevisaoServicoModulo.RemoverKitContratado(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.Kit, dbTransaction);
                ofiContratoRevisaoPecaModulo.RemoverKitContratado(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.Kit, dbTransaction);

     
                //Scania - Enviar cancelamento de peça/serviço para OsEnviar
                if (Utils.CNPComponentes.CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(Kit.Empresa, Kit.Revenda), "SCA"))
                {
                    // Only for the brand code "SCA": each requested part that belongs to this kit
                    // gets one delete event (Acao 2, Evento 'P') in the outgoing order queue.
                    // NroOs is left null.
                    foreach (OfiPecaSolicitadaAtendimentoModel pecaKit in ofiPecaSolicitadaModulo.ObterOfiPecaSolicitadaPorSolicitacao(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, dbTransaction))
                    {
                        int? kitPecaNullable = pecaKit.Kit;
                        int kitRequest = Kit.Kit;
                        // A null part kit reads as 0 through GetValueOrDefault. HasValue excludes
                        // it explicitly, so only parts that carry this exact kit code are queued.
                        if ((kitPecaNullable.GetValueOrDefault() == kitRequest) && kitPecaNullable.HasValue)
                        {
                            scaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                            {
                                Empresa = Kit.Empresa,
                                Revenda = Kit.Revenda,
                                Contato = Kit.Contato,
                                NroOs = null,
                                Acao = 2,//Excluir
                                NroSolicitacao = Kit.NroSolicitacao,
                                NroLancamento = pecaKit.NroLancamento,
                                Evento = 'P',
                                DesItemEstoque = pecaKit.DesItemEstoque,
                                ItemEstoquePub = pecaKit.ItemEstoquePub,
                                Quantidade = pecaKit.Quantidade
                            }, dbTransaction);
                        }
                    }

                    // Does the same for requested services, with Evento 'S'. Item description and
                    // code are empty and quantity is 0, because a service has no stock item.
                    foreach (OfiServicoSolicitacoAtendimentoModel servicoKit in ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorSolicitacao(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, dbTransaction))
                    {
                        int? kitPecaNullable = servicoKit.Kit;
                        int kitRequest = Kit.Kit;
                        if ((kitPecaNullable.GetValueOrDefault() == kitRequest) && kitPecaNullable.HasValue)
                        {
                            scaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                            {
                                Empresa = Kit.Empresa,
                                Revenda = Kit.Revenda,
                                Contato = Kit.Contato,
                                NroOs = null,
                                Acao = 2,//Excluir
                                NroSolicitacao = Kit.NroSolicitacao,
                                NroLancamento = servicoKit.NroLancamento,
                                Evento = 'S',
                                DesItemEstoque = "",
                                ItemEstoquePub = "",
                                Quantidade = 0
                            }, dbTransaction);
                        }
                    }
                }
                //Scania - Enviar cancelamento de peça/serviço para OsEnviar

                var request = new CancelarOrdemServicoRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Contato = Kit.Contato,
                    Usuario = Kit.Usuario
                };
                // The queue entries above come from the rows read before these calls, so they are
                // gathered before the parts and services are deleted. Parts are deleted with the
                // kit's origin code and services after them.
                ExcluirPecas(request, dbTransaction, Kit.Kit, null, Kit.CodigoOrigem);
                ExcluirServicos(request, dbTransaction, Kit.Kit);

                if (commit)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }
        /// <summary>
        /// Deletes only the kit's parts and services. Unlike MelveLinExcluirKit, it makes no
        /// permission, open-order, range, contract or brand-queue checks.
        /// </summary>
        public void AutoShopExcluirKit(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null)
        {
            bool commit = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }
            try
            {
                var request = new CancelarOrdemServicoRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Contato = Kit.Contato,
                    Usuario = Kit.Usuario
                };
                // Passes 0 as the origin code, where MelveLinExcluirKit passes Kit.CodigoOrigem.
                ExcluirPecas(request, dbTransaction, Kit.Kit, null, 0);
                ExcluirServicos(request, dbTransaction, Kit.Kit);

                if (commit)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }



        /// <summary>
        /// Inserts a kit into the workshop solicitation: each kit part becomes a requested part
        /// tagged with the kit code, and each kit service becomes a service item without an order
        /// number. For the brand code "TOYO" and service type "CSP", it also rewrites the
        /// solicitation description.
        /// </summary>
        private void InserirKitAtendimentoOfi(ManutencaoAtendimentoKit Kit, DbTransaction dbTransaction = null, MelveLin.DTO.Interfaces.IFuncoesGeraisOficinaApplicationModulo oficina = null)
        {
            bool commit = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }
            // The duplicate check runs after the transaction is opened but outside the try, so
            // when this method opened the transaction, it is rolled back before the throw.
            var listaKit = ofiAtendimentoModulo.ObterManutencaoAtendimentoKit(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, Kit.CodigoOrigem, Kit.Kit, dbTransaction);
            if (listaKit != null && listaKit.Count > 0)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroParametrosRequestInvalidos($"Kit [{Kit.Kit}] já gravado no Atendimento/Ordem de Serviço. Para ajustar a quantidade do kit é necessário remover o kit e seleciona-lo novamente com a quantidade correta.");
            }
            try
            {
                // False here selects the other mode of ObterSelKitPecas from the one
                // AutoShopInserirKit uses.
                selKitPecaModulo.ObterSelKitPecas(new SelKitPecaRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Usuario = Kit.Usuario,
                    EmpresaKit = Kit.Empresa,
                    Kit = Kit.Kit,
                    TipoServicoOS = Kit.TipoServicoOS
                }, dbTransaction, oficina, false).ForEach(peca =>
                {
                    OfiPecaSolicitadaInsereModel item = new OfiPecaSolicitadaInsereModel()
                    {
                        Empresa = Kit.Empresa,
                        Revenda = Kit.Revenda,
                        Contato = Kit.Contato,
                        NroSolicitacao = Kit.NroSolicitacao,
                        NroLancamento = 0,
                        ItemEstoque = peca.ItemEstoque,
                        Quantidade = peca.Quantidade * (Kit.Quantidade ?? 1),
                        ValUnitario = (decimal)peca.ValUnitario,
                        ValDesconto = 0,
                        PerDesconto = 0,
                        TipoDesconto = "N",
                        Usuario = Kit.Usuario,
                        Kit = Kit.Kit,
                        Mecanico = null
                    };
                    // Kit.CodigoOrigem is passed through, so the part insert can follow
                    // origin-specific rules.
                    InserirPecaAtendimentoOfi(item, dbTransaction, false, Kit.CodigoOrigem);
                });

                selKitServicoModulo.ObterSelKitServicos(new SelKitServicoRequest()
                {
                    Empresa = Kit.Empresa,
                    Revenda = Kit.Revenda,
                    Usuario = Kit.Usuario,
                    EmpresaKit = Kit.Empresa,
                    Kit = Kit.Kit,
                    Contato = Kit.Contato,
                    TipoServicoOS = Kit.TipoServicoOS
                }, dbTransaction).ForEach(servico =>
                {

                    ManutencaoAtendimentoServicosItem servicoModel = new ManutencaoAtendimentoServicosItem()
                    {
                        Empresa = Kit.Empresa,
                        Revenda = Kit.Revenda,
                        Contato = (int)Kit.Contato,
                        NroSolicitacao = Kit.NroSolicitacao,
                        NroLancamento = 0,
                        Kit = servico.Kit,
                        Servico = servico.Servico,
                        Quantidade = (double)(servico.UnidadeTempo * (Kit.Quantidade ?? 1)),
                        MaoDeObra = servico.MaoDeObra,
                        Descricao = servico.DesResumida,
                        ValUnitario = (double)servico.ValUnitario,
                        ValDesconto = 0
                    };

                    // This path passes false as the third argument, where AutoShopInserirKit
                    // passes true.
                    InserirServico(servicoModel, dbTransaction, false, true);
                });
                // Read after all inserts, inside the transaction, so TipoServico reflects the
                // solicitation as it stands now.
                var ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, dbTransaction);

                if (Utils.CNPComponentes.CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(Kit.Empresa, Kit.Revenda), "TOYO") && ofiSolicitacao.TipoServico == "CSP")
                {
                    string desSolicitacao = "CLIENTE SERVIÇOS MANUTENÇÃO PERIÓDICA (REVISÃO)";
                    // A null or empty kit description keeps the default text. Otherwise the kit's
                    // own description replaces it.
                    if (!string.IsNullOrEmpty(Kit.DesKit))
                    {
                        desSolicitacao = Kit.DesKit;
                    }
                    ofiSolicitacaoModulo.AtualizaDescricaoOfiSolicitacao(Kit.Empresa, Kit.Revenda, Kit.Contato, Kit.NroSolicitacao, desSolicitacao);

                }

                if (commit)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Attaches promotion options to a service and returns the same instance, modified. The
        /// promotion engine is queried only when promotions are active for the company and the
        /// service type is 'E'. In every other case the options are replaced with an empty model,
        /// so no earlier promotion carries over.
        /// </summary>
        public ManutencaoAtendimentoServicosItem SelecionaNovoServico(ManutencaoAtendimentoServicosItem servico, char tipoServicoOS)
        {
            if (BeltaroPromoUtils.BeltaroPromoAtivo(servico.Empresa) && tipoServicoOS == 'E')
            {
                // The request mirrors the service. The origin is OrdemServico when NroOs is above
                // 0, otherwise Atendimento; for example, NroOs 0 gives Atendimento. Any option
                // already chosen is sent back so the engine can keep it, and the null-conditional
                // yields null when there was no earlier option.
                servico.BeltaroPromoOpcao = beltaroPromoMotorModulo.ObterOpcoes(new BeltaroPromoBaseRequest()
                {
                    Empresa = servico.Empresa,
                    Revenda = servico.Revenda,
                    Usuario = servico.Usuario,
                    CodigoOrigem = servico.NroOs > 0 ? (int)DTO.Enums.TipoRegistroOrigemEnum.OrdemServico : (int)DTO.Enums.TipoRegistroOrigemEnum.Atendimento,
                    Contato = servico.Contato,
                    Devolucao = false,
                    Servico = new BeltaroPromoItemModel
                    {
                        CodigoItem = servico.Servico,
                        Quantidade = servico.Quantidade,
                        ValorUnitario = servico.ValUnitario,
                        RemoverItem = false
                    },
                    NroSolicitacao = servico.NroSolicitacao == 0 ? 1 : servico.NroSolicitacao,
                    NroOs = servico.NroOs,
                    OpcaoSelecionada = servico.BeltaroPromoOpcao?.OpcaoSelecionada,
                    InitTck = false,
                    NroLancamentoSol = servico.NroLancamento,
                    TipoServicoOS = tipoServicoOS.ToString()
                });
                // Promotion discount fields are copied only when the engine returned a selected
                // option. Otherwise they keep whatever values the service already had.
                if (servico.BeltaroPromoOpcao.OpcaoSelecionada is not null)
                {
                    servico.ValDescontoBeltaroPromo = servico.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;
                    servico.PerDescontoBeltaroPromo = servico.BeltaroPromoOpcao.OpcaoSelecionada.PercentualDesconto;
                }
            }
            else
            {
                servico.BeltaroPromoOpcao = new BeltaroPromoItemPromocaoModel();
            }
            return servico;
        }
    }

}
