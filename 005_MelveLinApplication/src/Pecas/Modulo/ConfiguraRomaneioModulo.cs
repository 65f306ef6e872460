/*
 * Builds, edits and confirms romaneios (the pick or return slips for a contact's parts) and writes
 * their effects to stock, counter, service-order and print tables.
 * GeraListaInterfaceConfiguracaoRomaneio runs the contact's guard checks and produces a
 * PecTipoRomaneioModel, computing per-item quantities from OFI_PECA_SOLICITADA, OFI_PECA_OS and
 * PEC_ROMANEIO. AtualizaListaConfiguracaoRomaneio and AtualizaListaRomaneioQuantidades then change
 * that model's print quantities in memory only. ConfirmaRomaneio persists the model: it numbers
 * the romaneio, writes PEC_ROMANEIO rows, updates PEC_PECA_BALCAO, picks printers, can create WMS
 * orders and queues print records. Origins 27 and 28 branch to ConfirmaRomaneioAutoShop, which
 * goes through InserePecRomaneio and AtualizarPeca against the open service order, and every path
 * reports refusals, PDF requests and confirmation prompts by throwing BeltaroException with an
 * HTTP status.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using MelveLin.Application.Ecommerce;
using MelveLin.Application.Geral;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.VEP.Modulo.Expedicao;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using IntegracaoWMSModel = MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Gets DbContext from BaseModulo; the helper modules below issue their own queries, so which
    /// context they use depends on the constructor that built this instance.
    /// </summary>
    public class ConfiguraRomaneioModulo : BaseModulo, IConfiguraRomaneioModulo
    {
        /// <summary>
        /// Reads and rewrites OFI_PECA_OS lines, both to mark issued lines as requisitioned and to
        /// record returns as negative lines.
        /// </summary>
        private readonly OfiPecaOSModulo ofiPecaOSModulo;

        /// <summary>
        /// Used only to obtain the next OS line number when InsereDevolucaoOfiPecaOs adds a return
        /// line.
        /// </summary>
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo;

        /// <summary>
        /// Supplies the IMPRESSORA_ESPECIAL_ROMANEIO printer in CalculaImpressoraPadrao; both
        /// constructors create it without a context.
        /// </summary>
        private readonly GerUsuarioRevendaModulo gerUsuarioRevendaModulo;

        /// <summary>
        /// Refreshes the e-commerce date of each item or kit whose romaneio quantities were read or
        /// changed.
        /// </summary>
        private readonly EstoqueEcommerceModulo estoqueEcommerceModulo;


        /// <summary>
        /// Sends the order built by GeraPedidoWMS; its reply text becomes part of the confirmation
        /// messages.
        /// </summary>
        private readonly WMSModulo wMS = new WMSModulo();

        /// <summary>
        /// Provides the WMS integration flag that GeraListaInterfaceConfiguracaoRomaneio copies
        /// into the model and ConfirmaRomaneio later compares with 'S'.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        /// <summary>
        /// Shared instance used by OperacaoTipoSimplesRemessaLanreria for the transaction subtype;
        /// GeraListaInterfaceConfiguracaoRomaneio declares a local instance of the same type that
        /// hides this field.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPai = new SelPecaPaiSelectionModulo();

        /// <summary>
        /// Builds every collaborator without a context, so their queries run on whatever connection
        /// each module opens for itself.
        /// </summary>
        public ConfiguraRomaneioModulo()
        {
            ofiPecaOSModulo = new OfiPecaOSModulo();
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            estoqueEcommerceModulo = new EstoqueEcommerceModulo();
            gerUsuarioRevendaModulo = new GerUsuarioRevendaModulo();
            wMS = new WMSModulo();
            gerRevendaModulo = new GerRevendaModulo();
        }

        /// <summary>
        /// Passes the context to the base and to the OS, office-function and e-commerce modules so
        /// their reads and writes share it; the user-dealership module, WMS module and dealership
        /// module are still built without it.
        /// </summary>
        public ConfiguraRomaneioModulo(Infra.Interfaces.IMelveLinDbContext? dbContext)
            : base(dbContext)
        {
            ofiPecaOSModulo = new OfiPecaOSModulo(dbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(dbContext);
            estoqueEcommerceModulo = new EstoqueEcommerceModulo(dbContext);
            gerUsuarioRevendaModulo = new GerUsuarioRevendaModulo();
        }

        /// <summary>
        /// Validates a contact for a romaneio and returns the model the other public methods work
        /// on. A non-null CodigoItemEstoque puts it on the return path, which needs function 581.
        /// Guard checks throw before anything is built. The result either carries only
        /// ItensComComprometimentoPendente, returned early when automatic commitment leaves items
        /// waiting for purchase, or carries ItensRomaneio together with the RomaneioDevolucao and
        /// RomaneioAutomatico flags. When ItensRomaneio is null, or is empty for any origin except
        /// 28, it throws instead.
        /// </summary>
        public PecTipoRomaneioModel? GeraListaInterfaceConfiguracaoRomaneio(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao, bool romaneioEmprestimo)
        {
            // Runs first, so a contact configured for order emission is refused before the
            // AutoBusca or cash-register checks and before any quantities are read.
            VerificaSeAtendimentoUsaNotaOrdem(dadosIdentificacao);

            string observacaoAutoBusca = "";

            // The AutoBusca status is only checked when no single item is named; the observation
            // it returns is later copied into PEC_ROMANEIO rows and WMS order comments.
            if (dadosIdentificacao.CodigoItemEstoque == null)
            {
                observacaoAutoBusca = VerificaIntegracaoAutoBuscaPendente(dadosIdentificacao);
            }

            var selPecaPai = new SelPecaPaiSelectionModulo();

            // Loan romaneios add the ECF-printed DAV check on top of the origin-specific checks
            // below.
            if (romaneioEmprestimo)
            {
                selPecaPai.VerificaDavImpressoPeloEcf(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, false);
            }
            // Origins 89 and 90 only check whether the contact was already sent to front-desk
            // billing, while any other origin checks both the cashier and the expedition hand-off;
            // the cancellation check after this runs for every origin and is the only one given
            // true.
            if (dadosIdentificacao.CodigoOrigem == 89 || dadosIdentificacao.CodigoOrigem == 90)
            {
                selPecaPai.VerificaSeJaFoiEnviadoParaFatFrenteCaixa(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, false);

            }
            else
            {
                selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, false);
                selPecaPai.VerificaSeJaFoiEnviadoParaExpedicao(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, false);

            }

            selPecaPai.VerificaSeAtendimentoFoiCancelado(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, true);


            // Criando a interface do configRomaneio
            var confipRomaneio = new PecTipoRomaneioModel();
            // Stored on the model so ConfirmaRomaneio can decide whether to create WMS orders
            // without querying the dealership again.
            confipRomaneio.WMS = gerRevendaModulo.ObtemIntegracaoWMS(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda);

            // One entry per solicited item and kit, holding the requested, OS and already-issued
            // quantities that decide the mode below and feed the per-origin item list.
            List<BuscaQuantidadesRomaneioRequest> itensRomaneio = BuscaQuantidadesRomaneio(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, dadosIdentificacao.CodigoOrigem);

            // Verifica se as quantidades foram atendidas
            bool pendenteRomaneio = itensRomaneio.FindAll(x => x.QuantidadeSolicitada > x.QuantidadeRomaneio).Count > 0;


            // Ajuste para Auto Shop, que não faz comprometimento.
            if (dadosIdentificacao.CodigoOrigem == 28 || dadosIdentificacao.CodigoOrigem == 89 || dadosIdentificacao.CodigoOrigem == 90)
            {
                // Exactly one flag ends up true here: for example, requested 5 and issued 3 means
                // pending, so the romaneio is automatic, while requested 5 and issued 5 means
                // nothing is pending, so it becomes a return.
                confipRomaneio.RomaneioDevolucao = !pendenteRomaneio;
                confipRomaneio.RomaneioAutomatico = pendenteRomaneio;
            }
            else
            {
                // Outside those origins a return is chosen only when an item code was supplied
                // (which also enforces function 581), and automatic mode is used only when it is
                // not a return and the dealership uses automatic commitment.
                var revendaUsaCompAutomatico = selPecaPai.RevendaUsaComprometimentoAutomatico(dadosIdentificacao);
                confipRomaneio.RomaneioDevolucao = VerificaSePermiteRomaneioDevolucao(dadosIdentificacao);
                confipRomaneio.RomaneioAutomatico = (confipRomaneio.RomaneioDevolucao) ? false : revendaUsaCompAutomatico;
            }
            confipRomaneio.Observacao = observacaoAutoBusca;

            // Allocation of items for purchase is attempted only in automatic issue mode; the
            // returned list is stored only when it has entries, so a model without pending
            // purchases keeps a null list.
            if (confipRomaneio.RomaneioAutomatico && !confipRomaneio.RomaneioDevolucao)
            {
                var compartilhadoRepo = new CompartilhadoPecasCRMModulo();
                var listaItensPendentes = compartilhadoRepo.AlocaItensProvidencia(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato, 0, dadosIdentificacao.Usuario, dadosIdentificacao.CodigoOrigem, 0).ListaItensParaProvidenciaCompra;

                if (listaItensPendentes != null && listaItensPendentes.Count > 0)
                {
                    confipRomaneio.ItensComComprometimentoPendente = listaItensPendentes;
                }

            }

            // This early return leaves ItensRomaneio unset and skips the e-commerce refresh at the
            // end; the edit methods refuse any non-null pending list and ConfirmaRomaneio refuses
            // a non-empty one.
            if (confipRomaneio.ItensComComprometimentoPendente != null && confipRomaneio.ItensComComprometimentoPendente.Count > 0)
            {
                return confipRomaneio;
            }

            // The origin decides which service turns the quantity rows into ItensRomaneio, and the
            // same service is reused if the mode switches to return below.
            var origemService = SelPecaPaiOrigemModulo.TestaOrigem(dadosIdentificacao);

            confipRomaneio.ItensRomaneio = origemService.ObtemListaItensRomaneio(dadosIdentificacao, itensRomaneio, confipRomaneio.RomaneioDevolucao);

            // Because && binds tighter than ||, a null list throws for every origin while an empty
            // list throws only when the origin is not 28.
            if (confipRomaneio.ItensRomaneio == null ||
                confipRomaneio.ItensRomaneio.Count == 0 && dadosIdentificacao.CodigoOrigem != 28)
            {
                // Origins 89 and 90 get the no-pending-items message; every other origin is told
                // to commit the items first.
                if (dadosIdentificacao.CodigoOrigem == 89 || dadosIdentificacao.CodigoOrigem == 90)
                {
                    throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
                }
                throw new BeltaroException("Comprometa os itens antes de emitir romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            if (dadosIdentificacao.CodigoOrigem == 28)
            {
                // For origin 28 the romaneio layout decides PDF output: the flag is true when the
                // configured method name contains PDF in any letter case.
                confipRomaneio.ImprimirRomaneioPDF = new OfiParametroModulo().MetodoModeloLayout(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, DocumentosParaEscolhaDoLayoutEnum.Romaneio, true).Metodo.ToUpper().Contains("PDF");
            }

            // Ajusta as quantidades de itens para romaneio ZERO -> REIMPRIMIR
            if (confipRomaneio.RomaneioAutomatico && dadosIdentificacao.CodigoOrigem != 28)
            {
                // An automatic romaneio with nothing left to print flips to return mode, which
                // first demands function 581 and then rebuilds the item list with the return flag.
                var itensParaImprimir = confipRomaneio.ItensRomaneio.FindAll(x => x.QuantidadeParaImprimir > 0);

                if (itensParaImprimir == null || itensParaImprimir.Count == 0)
                {
                    VerificaSePermiteRomaneioDevolucao(dadosIdentificacao.Usuario);
                    confipRomaneio.RomaneioAutomatico = false;
                    confipRomaneio.RomaneioDevolucao = true;
                    confipRomaneio.ItensRomaneio = origemService.ObtemListaItensRomaneio(dadosIdentificacao, itensRomaneio, confipRomaneio.RomaneioDevolucao);
                }
            }
            // Runs on every path that reaches here, once per quantity row, but not on the early
            // return for pending purchases.
            AtualizaDataEcommerceItens(dadosIdentificacao, itensRomaneio);

            return confipRomaneio;
        }

        /// <summary>
        /// Calls the e-commerce refresh once per item and kit pair read by
        /// BuscaQuantidadesRomaneio, passing the dealership from the identification.
        /// </summary>
        private void AtualizaDataEcommerceItens(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao, List<BuscaQuantidadesRomaneioRequest> itensRomaneio)
        {
            foreach (var item in itensRomaneio)
            {
                estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, item.ItemEstoque, item.Kit);

            }
        }

        /// <summary>
        /// Reports, per type, item and romaneio, how much of the contact's launch type 1 OS
        /// quantity is still pending. Each OS line is repeated once per matching PEC_ROMANEIO row
        /// by the outer join, so type V sums the OS quantities while any other type, including the
        /// null type of lines with no romaneio row, takes the largest OS quantity. For example, an
        /// OS line of 4 with return rows of 1 and 2 yields pending 4 minus 3, which is 1.
        /// </summary>
        public List<QuantidadesPendentesRomaneioModel> ObterQuantidadesRomaneioJaGerado(int empresa, int revenda, long contato)
        {
            string cmd = @"select 
                          aux.Tipo Tipo, 
                          aux.ITEM_ESTOQUE as ItemEstoque, 
                          case aux.Tipo when 'V' then sum(aux.QuantidadeOs) - sum(
                            coalesce(aux.QuantidadeRomaneio, 0)
                          ) else max(aux.QuantidadeOs) - sum(
                            coalesce(aux.QuantidadeRomaneio, 0)
                          ) end as QuantidadePendente, 
                          sum(
                            coalesce(aux.QuantidadeRomaneio, 0)
                          ) QuantidadeRomaneio,
                          aux.Romaneio
                        FROM 
                          (
                            select 
                              ops.NRO_LANCAMENTO, 
                              ops.ITEM_ESTOQUE, 
                              ops.QUANTIDADE as QuantidadeOs, 
                              pr.TIPO as Tipo, 
                              pr.QUANTIDADE as QuantidadeRomaneio,
	                          OPSO.ROMANEIO as Romaneio
                            from 
                              OFI_PECA_OS ops 
                              left outer join pec_romaneio pr on (
                                pr.EMPRESA = ops.EMPRESA 
                                and pr.REVENDA = ops.REVENDA 
                                and pr.NRO_OS = ops.NRO_OS 
                                and pr.NRO_LANCAMENTO = ops.NRO_LANCAMENTO
                              )
	                          inner join OFI_PECA_SOLICITADA OPSO
		                        ON OPSO.EMPRESA = OPS.EMPRESA
		                        AND OPSO.REVENDA = OPS.REVENDA
		                        AND OPSO.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE
		                        AND OPSO.CONTATO = OPS.CONTATO
                            WHERE 
                              ops.EMPRESA = :empresa
                              and ops.REVENDA = :revenda 
                              and ops.CONTATO = :contato 
                              and ops.TIPO_LANCAMENTO = 1
                          ) aux 
                        group by 
                          aux.Tipo, 
                          aux.ITEM_ESTOQUE,
                          aux.Romaneio";

            // The anonymous object's property names match the :empresa, :revenda and :contato
            // placeholders in the query.
            return DbContext.ObterLista<QuantidadesPendentesRomaneioModel>(cmd, new
            {
                empresa,
                revenda,
                contato
            });
        }

        /// <summary>
        /// Gathers the three per-contact quantity sources and merges them into one row per
        /// solicited item and kit. The optional transaction is passed to all three reads so that,
        /// inside a larger write, they see rows already changed in that transaction. An origin of
        /// 28 leaves out solicited rows whose SITUACAO is 4.
        /// </summary>
        public List<BuscaQuantidadesRomaneioRequest> BuscaQuantidadesRomaneio(int Empresa, int Revenda, long Contato, int codOrigem = 0, IDbTransaction dbTransaction = null)
        {
            // Romaneio quantities are kept per launch and direction so CalculaQuantidadeRomaneio
            // can add issues and subtract returns.
            string cmdRomaneio =
                    @"SELECT 
                          PR.ITEM_ESTOQUE ItemEstoque, 
                          PR.NRO_LANCAMENTO NroLancamento, 
                          PR.DIRECAO Direcao, 
                          SUM(PR.QUANTIDADE) Quantidade
                        FROM 
                          PEC_ROMANEIO PR 
                        WHERE 
                          PR.EMPRESA = :Empresa 
                          AND PR.REVENDA = :Revenda
                          AND PR.CONTATO = :Contato 
                        GROUP BY 
                          PR.ITEM_ESTOQUE, 
                          PR.NRO_LANCAMENTO, 
                          PR.DIRECAO";

            // All launch types are read, so the negative type 2 lines that
            // InsereDevolucaoOfiPecaOs inserts on returns reduce the OS total that
            // CalculaQuantidadeOS adds up.
            string cmdOficina =
                    @"SELECT 
                      OPO.ITEM_ESTOQUE ItemEstoque, 
                      OPO.NRO_LANCAMENTO NroLancamento, 
                      OPO.TIPO_LANCAMENTO TipoLancamento, 
                      SUM(OPO.QUANTIDADE) Quantidade, 
                      OPO.KIT Kit
                    FROM 
                      OFI_PECA_OS OPO 
                    WHERE 
                      OPO.EMPRESA = :Empresa
                      AND OPO.REVENDA = :Revenda
                      AND OPO.CONTATO = :Contato 
                    GROUP BY 
                      OPO.ITEM_ESTOQUE, 
                      OPO.NRO_LANCAMENTO, 
                      OPO.TIPO_LANCAMENTO, 
                      OPO.KIT";

            // Solicited quantities define which rows the result has; a contact with no solicited
            // rows yields an empty list even when OS or romaneio rows exist.
            string cmdPecBalc =
                                @"SELECT 
                                      OPS.ITEM_ESTOQUE ItemEstoque, 
                                      OPS.KIT Kit, 
                                      sum(OPS.QUANTIDADE) Quantidade
                                    FROM 
                                      OFI_PECA_SOLICITADA OPS 
                                    WHERE 
                                      OPS.EMPRESA = :Empresa 
                                      AND OPS.REVENDA = :Revenda 
                                      AND OPS.CONTATO = :Contato" + (codOrigem == 28 ? " AND OPS.SITUACAO != 4" : "") + " GROUP BY OPS.ITEM_ESTOQUE, OPS.KIT";

            var listaItensRetorno = new List<BuscaQuantidadesRomaneioRequest>();

            var param = new
            {
                Empresa,
                Revenda,
                Contato
            };

            var resultPecRomaneio = DbContext.ObterLista<ResultPecRomaneio>(cmdRomaneio, param, dbTransaction);
            var resultOfiPecaOS = DbContext.ObterLista<ResultOfiPecaOS>(cmdOficina, param, dbTransaction);
            var listaItensOs = DbContext.ObterLista<ResultOfiPecaSolicitada>(cmdPecBalc, param, dbTransaction);

            foreach (var peca in listaItensOs)
            {
                // QuantidadeSolicitada comes straight from the solicited rows, while Quantidade
                // and QuantidadeRomaneio are derived from the OS and romaneio rows and passed
                // through Arredonda(2).
                var pendenteRomaneio = new BuscaQuantidadesRomaneioRequest
                {
                    ItemEstoque = peca.ItemEstoque,
                    Kit = peca.Kit,
                    QuantidadeSolicitada = peca.Quantidade,
                    Quantidade = CalculaQuantidadeOS(peca, resultOfiPecaOS).Arredonda(2),
                    QuantidadeRomaneio = CalculaQuantidadeRomaneio(peca, resultPecRomaneio, resultOfiPecaOS).Arredonda(2)
                };
                listaItensRetorno.Add(pendenteRomaneio);
            }
            return listaItensRetorno;
        }




        /// <summary>
        /// Finds the OS lines of the same item and kit, then adds every romaneio row on those
        /// launches, subtracting rows whose direction is D. For example, launch 10 with R 3 and D 1
        /// plus launch 11 with R 2 gives 3 minus 1 plus 2, which is 4. Romaneio rows are matched by
        /// launch number only, and a solicited item with no OS lines gives 0.
        /// </summary>
        private double CalculaQuantidadeRomaneio(ResultOfiPecaSolicitada peca, List<ResultPecRomaneio> resultPecRomaneio, List<ResultOfiPecaOS> resultOfiPecaOS)
        {
            double quantidade = 0;

            resultOfiPecaOS.FindAll(x => x.ItemEstoque == peca.ItemEstoque && x.Kit == peca.Kit).ForEach(pecaOs =>
            {
                resultPecRomaneio.FindAll(x => x.NroLancamento == pecaOs.NroLancamento).ForEach(x =>
                {
                    quantidade += x.Direcao == 'D' ? -x.Quantidade : x.Quantidade;
                });
            });
            return quantidade;
        }

        /// <summary>
        /// Sums every OS line of the same item and kit, so negative return lines reduce the total;
        /// no matching line gives 0.
        /// </summary>
        private double CalculaQuantidadeOS(ResultOfiPecaSolicitada peca, List<ResultOfiPecaOS> resultOfiPecaOS)
        {
            double quantidade = 0;

            resultOfiPecaOS.FindAll(x => x.ItemEstoque == peca.ItemEstoque && x.Kit == peca.Kit).ForEach(x =>
            {
                quantidade += x.Quantidade;
            });
            return quantidade;
        }

        /// <summary>
        /// A named item code means return mode: the user must then hold function 581 or this
        /// throws, and without an item code it returns false with no permission check.
        /// </summary>
        private bool VerificaSePermiteRomaneioDevolucao(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao)
        {
            if (dadosIdentificacao.CodigoItemEstoque != null)
            {
                VerificaSePermiteRomaneioDevolucao(dadosIdentificacao.Usuario);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any answer other than S from the function lookup throws PreconditionFailed, with the
        /// function's description in the message.
        /// </summary>
        private void VerificaSePermiteRomaneioDevolucao(int usuario)
        {
            RespostaFuncao verificaFuncao = UsuariosModulo.VerificaFuncao(usuario, 581);

            if (verificaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException($"Você não tem a função 581 - {verificaFuncao.DescricaoFuncao} para solicitar esse serviço.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Returns the AutoBusca observation for the contact's order, or an empty string when the
        /// dealership does not integrate or the contact has no order id. It can also return null
        /// when no FOR_AUTO_BUSCA_PEDIDO row matches. A status equal to integrado_aguardando_boleto
        /// in any letter case stops the romaneio with PreconditionFailed.
        /// </summary>
        private string VerificaIntegracaoAutoBuscaPendente(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao)
        {
            if (RevendaIntegraAutoBusca(dadosIdentificacao))
            {
                var consultaStatusPedido = "SELECT STATUS_AUTO_BUSCA StatusAutoBusca, ORDER_ID_AUTO_BUSCA NumeroDeOrdem FROM CAC_CONTATO \n\t\t\t\t\t\tWHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";
                // The identification model itself supplies the :Empresa, :Revenda and :Contato
                // values.
                var dadosAutoBusca = DbContext.Obter<ConfiguracaoAutoBuscaModel>(consultaStatusPedido, dadosIdentificacao);

                if (dadosAutoBusca.StatusAutoBusca?.ToLower() == "integrado_aguardando_boleto")
                {
                    throw new BeltaroException("O pedido no Auto Busca encontra-se com status <INTEGRADO - AGUARDANDO BOLETO>.\r\nNão será possível emitir o romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
                }

                if (dadosAutoBusca.NumeroDeOrdem != null)
                {
                    return ObservacaoAutoBusca(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, (long)dadosAutoBusca.NumeroDeOrdem);
                }
            }

            return "";
        }

        /// <summary>
        /// Looks up the order by company, dealership and order id and returns the model's
        /// ObservacaoAutoBusca value, or null when no row exists.
        /// </summary>
        private string ObservacaoAutoBusca(int empresa, int revenda, long numeroDeOrdem)
        {
            var cmdBuscaEntrega = @"SELECT PUBLIC_ID IdPublico, SHIPMENT_CODE ModalidadeEntrega, ORDER_INSTRUCTIONS InstrucoesEntrega
						FROM FOR_AUTO_BUSCA_PEDIDO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ORDER_ID = :numeroDeOrdem ";

            IdentificadorAutoBuscaModel dadosAutoBusca = DbContext.Obter<IdentificadorAutoBuscaModel>(cmdBuscaEntrega, new { empresa, revenda, numeroDeOrdem });

            if (dadosAutoBusca == null)
            {
                return null;
            }

            return dadosAutoBusca.ObservacaoAutoBusca;
        }

        /// <summary>
        /// Integration is possible only when the dealership's MARCA equals the brand literal; then
        /// the FOR_PARAMETRO flag must be S, and a missing or null flag counts as N.
        /// </summary>
        private bool RevendaIntegraAutoBusca(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao)
        {
            var marca = GerRevendaModulo.BuscaGerRevenda(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, "MARCA");

            if (marca == "FORD")
            {
                var cmdIntegraAutoBusca = @"SELECT INTEGRA_AUTO_BUSCA FROM FOR_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
                var controleIntegracao = DbContext.ExecuteScalar<char?>(cmdIntegraAutoBusca, dadosIdentificacao);

                return controleIntegracao.GetValueOrDefault('N') == 'S';
            }

            return false;
        }

        /// <summary>
        /// Stops romaneios for contacts whose counter transaction type has NOTA_ORDEM set to S.
        /// Without an item code it always throws, and with an item code it throws only when the
        /// contact already has any CUM_NF_ORDEM_ITEM row, counted for the whole contact rather than
        /// for that item. A null flag counts as N and lets the romaneio go on.
        /// </summary>
        private void VerificaSeAtendimentoUsaNotaOrdem(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao)
        {
            string comandoVerificaNota = @"SELECT FT.NOTA_ORDEM FROM PEC_PECA_BALCAO PPB INNER JOIN FAT_TIPO_TRANSACAO FT ON FT.TIPO_TRANSACAO = PPB.TIPO_TRANSACAO
                        WHERE PPB.EMPRESA = :Empresa AND PPB.REVENDA = :Revenda AND PPB.ATENDE_BALCAO = :Contato";

            var usaNotaOrdem = DbContext.ExecuteScalar<char?>(comandoVerificaNota, dadosIdentificacao);
            if (usaNotaOrdem.GetValueOrDefault('N') == 'S')
            {
                if (dadosIdentificacao.CodigoItemEstoque != null)
                {
                    string comandoVerificaItemNotaOrdem = @"SELECT COUNT(*) FROM CUM_NF_ORDEM_ITEM 
							WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ";
                    var temItemComNotaOrdem = DbContext.ExecuteScalar<int?>(comandoVerificaItemNotaOrdem, dadosIdentificacao);

                    if (temItemComNotaOrdem.GetValueOrDefault(0) > 0)
                    {
                        throw new BeltaroException("[Erro 2635] Não é possível alterar contato com ordem gerado.",
                                        httpStatusCode: HttpStatusCode.PreconditionFailed);
                    }
                }
                else
                {
                    throw new BeltaroException("Não é possível emitir romaneio de contato configurado para emissão de ordem",
                        httpStatusCode: HttpStatusCode.PreconditionFailed);
                }
            }
        }

        /// <summary>
        /// Edits print quantities in the model in memory; nothing is written to the database, and
        /// only the D operation checks function 581. Z clears the print quantities, R switches to
        /// issue mode and prints all that remains, D switches to return mode and prints everything
        /// already issued, and A followed by a number sets one item. It refuses automatic romaneios
        /// and any model whose pending-commitment list is not null, even when that list is empty.
        /// </summary>
        public PecTipoRomaneioModel AtualizaListaConfiguracaoRomaneio(PecTipoRomaneioModel listaRomaneio, int usuario, string tipoOperacao, int? itemEstoque, int? ordem)
        {
            if (listaRomaneio.RomaneioAutomatico)
            {
                throw new BeltaroException("Não é possível fazer ajustes na quantidade de impressão para romaneio automático",
                    httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            if (listaRomaneio.ItensComComprometimentoPendente != null)
            {
                throw new BeltaroException("Não é possível fazer ajustes para impressão de romaneio sem antes encaminhar as pendências de compra",
                    $"Este atendimento possui {listaRomaneio.ItensComComprometimentoPendente.Count} itens com comprometimento pendente por ausência de estoque", httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            if (tipoOperacao.ToUpper() == "Z")
            {
                foreach (var item in listaRomaneio.ItensRomaneio)
                {
                    // Z keeps the current mode and recomputes the balance: with 5 requested and 3
                    // issued, the balance is 2 in issue mode or 3 in return mode, and nothing is
                    // printed.
                    item.QuantidadeSaldo = listaRomaneio.RomaneioDevolucao ? item.QuantidadeRomaneio : item.QuantidadeRequisitada - item.QuantidadeRomaneio;
                    item.QuantidadeParaImprimir = 0;
                }
            }
            else if (tipoOperacao.ToUpper() == "R")
            {
                // R needs no permission and turns off return mode; with 5 requested and 3 issued
                // it prints 2.
                listaRomaneio.RomaneioDevolucao = false;
                foreach (var item in listaRomaneio.ItensRomaneio)
                {
                    item.QuantidadeSaldo = item.QuantidadeRequisitada - item.QuantidadeRomaneio;
                    item.QuantidadeParaImprimir = item.QuantidadeSaldo;
                }
            }
            else if (tipoOperacao.ToUpper() == "D")
            {
                // The permission check comes before the flag changes, so a refused user leaves the
                // model exactly as it was.
                VerificaSePermiteRomaneioDevolucao(usuario);
                listaRomaneio.RomaneioDevolucao = true;
                foreach (var item in listaRomaneio.ItensRomaneio)
                {
                    item.QuantidadeSaldo = item.QuantidadeRomaneio;
                    item.QuantidadeParaImprimir = item.QuantidadeSaldo;
                }
            }
            else if (tipoOperacao.ToUpper().StartsWith('A'))
            {
                if (itemEstoque != null)
                {
                    var output = double.TryParse(tipoOperacao.Substring(1), out var quantidade) ? (quantidade > 0 ? quantidade : 0) : 0;
                    listaRomaneio = AjustaQuantidade(listaRomaneio, output, itemEstoque.Value, ordem);
                }
                else
                {
                    throw new BeltaroException($"Operação {tipoOperacao} inválida",
                        "Código do item precisa ser especificado ao fazer o ajuste de quantidade", httpStatusCode: HttpStatusCode.ServiceUnavailable);
                }
            }
            else
            {
                throw new BeltaroException($"Operação {tipoOperacao} inválida",
                        "Operação deve ser Z, R, D ou A", httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            return listaRomaneio;
        }


        /// <summary>
        /// Applies a batch of per-item print quantities to the model under the same automatic and
        /// pending-commitment refusals. Items that only accept whole numbers but are given a
        /// fraction are collected and skipped, and after the loop one exception lists them all.
        /// Valid items are already changed in the same model object by the time that exception is
        /// thrown. Rows with a null quantity are not adjusted but still get their e-commerce
        /// refresh.
        /// </summary>
        public PecTipoRomaneioModel AtualizaListaRomaneioQuantidades(PecTipoRomaneioModel listaRomaneio, List<PecAjustaQuantidadeItensRomaneioModel> itensParaAjuste, int Empresa)
        {
            if (listaRomaneio.RomaneioAutomatico)
            {
                throw new BeltaroException("Não é possível fazer ajustes na quantidade de impressão para romaneio automático",
                    httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            if (listaRomaneio.ItensComComprometimentoPendente != null)
            {
                throw new BeltaroException("Não é possível fazer ajustes para impressão de romaneio sem antes encaminhar as pendências de compra",
                    $"Este atendimento possui {listaRomaneio.ItensComComprometimentoPendente.Count} itens com comprometimento pendente por ausência de estoque",
                    httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            List<String> itensComQuantidadeInvalida = new List<string>();

            foreach (var itemAjuste in itensParaAjuste)
            {
                if (itemAjuste.QuantidadeParaImprimir != null)
                {
                    if (new SelPecaPaiSelectionModulo().VerificaItemUsaQuantidadeSomenteInteira(Empresa, itemAjuste.CodigoItemEstoque))
                    {
                        // Whole-number check with a tolerance of 0.000001: 2.5 leaves 0.5 and is
                        // rejected, while 2.0000001 leaves about 0.0000001 and passes.
                        if (!((double)(itemAjuste.QuantidadeParaImprimir % 1)).IsEqual(0, 0.000001f))
                        {
                            // The public item code is what goes into the message, so the rejected
                            // code must also appear in the model's ItensRomaneio.
                            string itemEstoquePub = listaRomaneio.ItensRomaneio.Find(x => x.CodigoItemEstoque == itemAjuste.CodigoItemEstoque).ItemEstoquePub;
                            itensComQuantidadeInvalida.Add(itemEstoquePub);
                            continue;
                        }
                    }
                    listaRomaneio = AjustaQuantidade(listaRomaneio, (double)itemAjuste.QuantidadeParaImprimir, itemAjuste.CodigoItemEstoque, itemAjuste.Ordem);
                }
                // Called with dealership 0 and kit 0 for every row that was not skipped as
                // invalid, whether or not a quantity was applied.
                estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(Empresa, 0, itemAjuste.CodigoItemEstoque, 0);
            }
            if (itensComQuantidadeInvalida.Count > 0)
            {
                throw new BeltaroException(MontaMensagemQuantidadeRomaneioInvalida(itensComQuantidadeInvalida), httpStatusCode: HttpStatusCode.PreconditionFailed);
            }
            return listaRomaneio;
        }

        public int InserePecRomaneio(int empresa, int revenda, long contato,
            int nroOs, List<PecItensQuantidadeRomaneioModel> itensRomaneio, bool devolucao, int usuario, int? impressoraPadrao = null, int? impressoraPadraoUsuario = null, bool gravaImpressora = false, DbTransaction dbTransaction = null)
        {
            var funcoes = new FuncoesGerais();
            var nroRomaneio = funcoes.BuscaProximoNumero(empresa, revenda, "PEC_ROMANEIO", "ROMANEIO", 1, "", 0);

            var ordemImpressao = BuscaOrdemImpressaoRomaneioDoContato(empresa, revenda, contato, dbTransaction);

            var pecRomaneio = new PecRomaneioModulo(DbContext);

            // An empty list is refused, while a list whose quantities are all zero passes this
            // check and writes no rows.
            if (itensRomaneio.Count == 0)
            {
                throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            // The ownership check for returns runs before any row is inserted.
            if (devolucao)
            {
                var atendimentoModulo = new AtendimentoBalcaoModulo();
                atendimentoModulo.VerificaAtendimentoDeOutroUsuario(empresa, revenda, contato, usuario);
            }

            // Insere PEC_ROMANEIO e outras movimentações de quantidades necessárias
            foreach (var item in itensRomaneio)
            {
                if (item.QuantidadeParaImprimir > 0)
                {
                    int? impressora = null;

                    if (gravaImpressora)
                    {
                        // A department-level default printer wins for every item; otherwise the
                        // item's shelf location chooses one, with the user's printer and then -1
                        // as fallbacks.
                        impressora = impressoraPadrao ?? CalculaImpressora(empresa, revenda, impressoraPadraoUsuario, item.CodigoItemEstoque);
                    }

                    PecRomaneioModel pecRomaneioModel = new PecRomaneioModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        Romaneio = nroRomaneio,
                        ItemEstoque = item.CodigoItemEstoque,
                        Tipo = devolucao ? 'D' : 'V',
                        Direcao = devolucao ? 'D' : 'R',
                        Solicitante = usuario,
                        Quantidade = (double)item.QuantidadeParaImprimir,
                        Situacao = 'I',
                        NroOs = nroOs,
                        OrdemImpressao = ordemImpressao,
                        DtaRequisicao = DateTime.Now,
                        NroLancamento = ObterNumeroLancamentoDaOS(empresa, revenda, nroOs, contato, item.Ordem.Value, dbTransaction),
                        Impressora = impressora
                    };

                    // The row's launch number is the OS line whose NRO_LANCAMENTO_SOL equals the
                    // item's order, linking the romaneio to the service-order line.
                    pecRomaneio.CriaRegistroPecRomaneio(pecRomaneioModel, dbTransaction);

                    // Marks every solicited row of this item for the contact, whatever its launch,
                    // and runs once for each printed item.
                    AtualizaRomaneioOfiPecaSolicitada(empresa, revenda, contato, item.CodigoItemEstoque, dbTransaction);
                }
            }

            return nroRomaneio;
        }

        /// <summary>
        /// Applies one printed item to stock and the service order, inside the given transaction. A
        /// return moves the quantity out of ALOCADA, adds a negative OS line and shrinks the
        /// solicited row, deleting it and its budget row when nothing remains. An issue moves the
        /// quantity from ORCADA to ALOCADA and marks the OS line as requisitioned under this
        /// romaneio. Both paths end with an e-commerce refresh for the item and kit.
        /// </summary>
        public void AtualizarPeca(int empresa, int revenda, long contato, PecItensQuantidadeRomaneioModel peca, long nroRomaneio, int nroSolicitacao, int nroOs, bool devolucao, DbTransaction dbTransaction = null)
        {
            DadosPecaSolicitadaModel dadosPeca = new DadosPecaSolicitadaModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Solicitacao = nroSolicitacao,
                NroLancamento = peca.Ordem
            };
            var moviItem = new MovimentaItemModulo(DbContext);
            if (devolucao)
            {

                // Read before any stock movement, so a missing solicited row throws before
                // anything is written.
                OfiPecaSolicitadaModel ofiPecaOriginalModel = ObterOfiPecaSolicitadaValida(dadosPeca, dbTransaction);

                // Alterar a quantidade em ofiPecaOriginalModel

                moviItem.MovimentaItem(empresa, revenda, peca.CodigoItemEstoque, "ALOCADA", "OFICINA", peca.QuantidadeParaImprimir * -1, null, dbTransaction);

                InsereDevolucaoOfiPecaOs(dadosPeca, (decimal)peca.QuantidadeParaImprimir, nroRomaneio, nroOs, dbTransaction);

                // For example, a row of 5 allocated and 5 requested returning 2 keeps 3 and 3 with
                // its discounts cleared, while returning all 5 reaches exactly 0 and deletes both
                // rows.
                ofiPecaOriginalModel.QtdAlocada -= (decimal)peca.QuantidadeParaImprimir;
                ofiPecaOriginalModel.Quantidade -= (decimal)peca.QuantidadeParaImprimir;

                if (ofiPecaOriginalModel.Quantidade == 0)
                {
                    new OfiPecaSolicitadaModulo(DbContext).ExcluiOfiPecaSolicitada(ofiPecaOriginalModel, dbTransaction);
                    new OfiPecaOrcamentoModulo(DbContext).ExcluiOfiPecaOrcamento(ofiPecaOriginalModel, dbTransaction);
                }
                else
                {
                    ofiPecaOriginalModel.ValDesconto = 0;
                    ofiPecaOriginalModel.PerDesconto = 0;
                    new OfiPecaSolicitadaModulo(DbContext).AlteraOfiPecaSolicitada(ofiPecaOriginalModel, dbTransaction);
                    new OfiPecaOrcamentoModulo(DbContext).AlteraOfiPecaOrcamento(ofiPecaOriginalModel, dbTransaction);
                }
            }
            else
            {
                // Two equal and opposite moves: returning 3 subtracts 3 from ORCADA and adds 3 to
                // ALOCADA.
                moviItem.MovimentaItem(empresa, revenda, peca.CodigoItemEstoque, "ORCADA", "OFICINA", peca.QuantidadeParaImprimir * -1, null, dbTransaction);
                moviItem.MovimentaItem(empresa, revenda, peca.CodigoItemEstoque, "ALOCADA", "OFICINA", peca.QuantidadeParaImprimir, null, dbTransaction);

                // The OS line is found by OS, solicitation and launch, and a null Ordem becomes
                // launch 0; it then gets situation R, the romaneio number as requisition and the
                // current time.
                var ofiPecaOs = ofiPecaOSModulo.ObterOfiPecaOS(empresa, revenda, nroOs, dadosPeca.Solicitacao, dadosPeca.NroLancamento.GetValueOrDefault(0), dbTransaction);
                ofiPecaOs.DtaRequisicao = DateTime.Now;
                ofiPecaOs.NroRequisicao = (int)nroRomaneio;
                ofiPecaOs.Situacao = "R";
                ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOs, dbTransaction);
            }
            estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(empresa, revenda, peca.CodigoItemEstoque, peca.Kit, dbTransaction);
        }

        /// <summary>
        /// Records a return on the service order in two steps on the same object. First the
        /// original line's returned quantity grows, its discounts are cleared, and it is saved,
        /// dropping its NroLancamentoSOL link once the returned quantity equals the line quantity.
        /// The object is then reused as a new type 2 line with the next OS line number, the negated
        /// quantity, the romaneio number, the current time and no link. For example, returning 1 of
        /// 4 keeps the link and inserts a line of -1.
        /// </summary>
        private void InsereDevolucaoOfiPecaOs(DadosPecaSolicitadaModel dadosPeca, decimal quantidade, long nroRomaneio, int nroOs, DbTransaction dbTransaction = null)
        {
            OfiPecaOSModel ofiPecaOSModel = ofiPecaOSModulo.ObterOfiPecaOS(dadosPeca.Empresa, dadosPeca.Revenda, nroOs, dadosPeca.Solicitacao, dadosPeca.NroLancamento.GetValueOrDefault(0));

            ofiPecaOSModel.QtdDevolvida += quantidade;
            ofiPecaOSModel.ValDesconto = 0;
            ofiPecaOSModel.PerDesconto = 0;

            if (ofiPecaOSModel.QtdDevolvida == ofiPecaOSModel.Quantidade)
            {
                ofiPecaOSModel.NroLancamentoSOL = null;
            }

            ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOSModel, dbTransaction);
            // The update must run before these assignments, because the same object is then
            // changed into the inserted return line.
            ofiPecaOSModel.NroLancamento = funcoesGeraisOficinaModulo.BuscaProximoItemOs(dadosPeca.Empresa, dadosPeca.Revenda, nroOs, true, dbTransaction);
            ofiPecaOSModel.Quantidade = quantidade * -1;
            ofiPecaOSModel.QtdDevolvida = 0;
            ofiPecaOSModel.TipoLancamento = 2;
            ofiPecaOSModel.NroRequisicao = (int)nroRomaneio;
            ofiPecaOSModel.DtaRequisicao = DateTime.Now;
            ofiPecaOSModel.NroLancamentoSOL = null;
            ofiPecaOSModulo.InsertOfiPecaOS(ofiPecaOSModel, dbTransaction);
        }

        /// <summary>
        /// Loads the solicited row for the company, dealership, contact, solicitation and launch;
        /// NroLancamento must have a value for the cast, and a missing row throws error 2656 naming
        /// the launch and contact.
        /// </summary>
        private OfiPecaSolicitadaModel ObterOfiPecaSolicitadaValida(DadosPecaSolicitadaModel dadosPeca, DbTransaction dbTransaction = null)
        {
            var ofiPecaSolicitada =
                new OfiPecaSolicitadaModulo().ObterOfiPecaSolicitada(dadosPeca.Empresa, dadosPeca.Revenda, dadosPeca.Contato, dadosPeca.Solicitacao, (int)dadosPeca.NroLancamento, dbTransaction);

            if (ofiPecaSolicitada == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"[Erro 2656] Lançamento [{dadosPeca.NroLancamento}] não encontrado no atendimento [{dadosPeca.Contato}].");
            }
            return ofiPecaSolicitada;
        }

        /// <summary>
        /// Sets ROMANEIO to S and SITUACAO to 9 on all of the contact's solicited rows for the
        /// item, using the caller's transaction.
        /// </summary>
        private void AtualizaRomaneioOfiPecaSolicitada(int empresa, int revenda, long contato, int itemEstoque, DbTransaction dbTransaction = null)
        {
            var comandoAtualizaRomaneio = @"UPDATE OFI_PECA_SOLICITADA 
	                        SET ROMANEIO = 'S',
                                SITUACAO = 9
	                    WHERE EMPRESA = :Empresa
	                        AND REVENDA = :Revenda
	                        AND CONTATO = :Contato
	                        AND ITEM_ESTOQUE = :ItemEstoque";

            DbContext.Execute(comandoAtualizaRomaneio, new { Empresa = empresa, Revenda = revenda, Contato = contato, ItemEstoque = itemEstoque }, dbTransaction, true, false);
        }

        /// <summary>
        /// Maps a solicited line's order to the OS launch whose NRO_LANCAMENTO_SOL equals it within
        /// the same OS and contact.
        /// </summary>
        private int ObterNumeroLancamentoDaOS(int empresa, int revenda, int nroOs, long contato, int ordem, DbTransaction dbTransaction = null)
        {
            var cmd = @"SELECT NRO_LANCAMENTO FROM OFI_PECA_OS WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs AND CONTATO = :contato AND NRO_LANCAMENTO_SOL = :ordem";
            return DbContext.ObterScalar<int>(cmd, new { empresa, revenda, nroOs, contato, ordem }, dbTransaction);
        }

        /// <summary>
        /// The caller only calls this with a non-empty list; one item gives the singular sentence
        /// with that code, while two or more codes are joined with commas into the plural sentence.
        /// </summary>
        private string MontaMensagemQuantidadeRomaneioInvalida(List<string> itensComQuantidadeInvalida)
        {
            return (itensComQuantidadeInvalida.Count > 1 ? $"Os itens {String.Join(", ", itensComQuantidadeInvalida)} não possuem" : $"O item {itensComQuantidadeInvalida[0]} não possui") + " uma quantidade válida para devolução.";
        }

        /// <summary>
        /// Sets the print quantity of every row whose Ordem and item code both match, where a null
        /// ordem matches rows with a null Ordem, and throws when none match. Only the upper bound
        /// is applied: with a balance of 3, asking for 5 prints 3 and asking for 2 prints 2. The A
        /// operation has already raised negative values to 0 before calling this.
        /// </summary>
        private PecTipoRomaneioModel AjustaQuantidade(PecTipoRomaneioModel listaRomaneio, double quantidade, int itemEstoque, int? ordem)
        {
            bool itemJaAtualizado = false;
            foreach (var item in listaRomaneio.ItensRomaneio)
            {
                if (item.Ordem == ordem && item.CodigoItemEstoque == itemEstoque)
                {
                    item.QuantidadeParaImprimir = quantidade <= item.QuantidadeSaldo ? quantidade : item.QuantidadeSaldo;
                    itemJaAtualizado = true;
                }
            }

            if (!itemJaAtualizado)
            {
                throw new BeltaroException($"Ajuste de quantidade inválido", $"Código do item ({itemEstoque}) + ordem ({ordem}) não localizado na lista do romaneio",
                    httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            return listaRomaneio;
        }

        /// <summary>
        /// Persists an edited romaneio and returns the messages for the user. After the guards it
        /// checks stock for every printable item, numbers the romaneio and resolves printers. Each
        /// item not already fully recorded then gets its PEC_ROMANEIO row and counter update, plus
        /// stock and expedition steps that depend on mode and origin. Afterwards it can clear
        /// commitments, return the expedition to the seller, create WMS orders and create a print
        /// record per printer. The PDF request and a print-record failure are reported by throwing
        /// after the AutoBusca status has been recorded.
        /// </summary>
        public List<string> ConfirmaRomaneio(DadosIdentificacaoAtendimentoModel identificacaoAtendimento, PecTipoRomaneioModel dadosRomaneio, DateTime? dataProcessamento)
        {
            // Ajustes de comportamento para AUTO SHOP e OS
            if (identificacaoAtendimento.CodigoOrigem == 27 || identificacaoAtendimento.CodigoOrigem == 28)
            {
                return ConfirmaRomaneioAutoShop(identificacaoAtendimento, dadosRomaneio);
            }

            // These are the same origins 89 and 90 that GeraListaInterfaceConfiguracaoRomaneio
            // treats specially.
            const int transacaoOrigemExpedicaoEstoquista = 89;
            const int transacaoOrigemExpedicaoEstoquitsaEcommerce = 90;

            // Created before the checks because it is used both inside the item loop for origin 90
            // and after it for origin 89.
            var expedicaoModulo = new ExpedicaoEstoquistaModulo();

            if (identificacaoAtendimento.CodigoOrigem == transacaoOrigemExpedicaoEstoquista || identificacaoAtendimento.CodigoOrigem == transacaoOrigemExpedicaoEstoquitsaEcommerce)
            {
                // Origins 89 and 90 must carry the expedition romaneio; origin 89 returns later
                // dereference RomaneioExpedicao with the null-forgiving operator.
                if (dadosRomaneio.RomaneioExpedicao is null)
                {
                    throw new BeltaroException(
                        $"É necessário enviar o número do romaneio selecionado em Expedição. Erro origem {identificacaoAtendimento.IdentificadorOrigem}", httpStatusCode: HttpStatusCode.ServiceUnavailable);
                }
            }

            List<string> valoresConfirmacaoRomaneio = new List<string>();
            string mensagemDevolucaoExpedicaoEstoque = "";

            // Verifica se ainda existem itens pendentes de romaneio
            if (dadosRomaneio.ItensComComprometimentoPendente != null && dadosRomaneio.ItensComComprometimentoPendente.Count > 0)
            {
                throw new BeltaroException("Não é possível fazer a impressão de romaneio sem antes encaminhar as pendências de compra",
                    $"Este atendimento possui {dadosRomaneio.ItensComComprometimentoPendente.Count} itens com comprometimento pendente por ausência de estoque",
                    httpStatusCode: HttpStatusCode.ServiceUnavailable);
            }

            // Two separate refusals with the same message: first for a missing or empty list, then
            // below for a list where no item has a quantity above zero.
            if (dadosRomaneio.ItensRomaneio == null || dadosRomaneio.ItensRomaneio.Count == 0)
            {
                throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            if (dadosRomaneio.RomaneioDevolucao)
            {
                // Returns go through the other-user check before any stock query or write.
                new AtendimentoBalcaoModulo().VerificaAtendimentoDeOutroUsuario(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato, identificacaoAtendimento.Usuario);
            }

            // Filtra todos os itens com quantidade maior que 0
            var itensParaImprimir = dadosRomaneio.ItensRomaneio.FindAll(x => x.QuantidadeParaImprimir > 0);


            if (itensParaImprimir == null || itensParaImprimir.Count == 0)
            {
                throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }
            var operacaoSimplesRemessaLanreria = OperacaoTipoSimplesRemessaLanreria(identificacaoAtendimento);
            // The stock column checked depends on the operation. LANRERIA simple-remittance operations
            // use the third-party quantity, treating null as 0, and all others use the accounting
            // quantity.
            var queryData = operacaoSimplesRemessaLanreria ? "SELECT COALESCE(QTD_PERTENCE_TERCEIROS, 0) " : "SELECT QTD_CONTABIL ";
            queryData += " FROM PEC_ITEM_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ITEM_ESTOQUE = :CodigoItemEstoque ";
            // A message is added for each item whose stock value is zero or less, and
            // RaiseBeltaroException is called once with PreconditionFailed after every item has
            // been checked, so one refusal can list several items.
            var exceptionVerificacao = new ExceptionList();
            foreach (var item in itensParaImprimir)
            {
                if (DbContext.ObterScalar<double>(queryData, new { identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, item.CodigoItemEstoque }) <= 0)
                {
                    exceptionVerificacao.AddMessage($"O item [{item.ItemEstoquePub}] possui quantidade contábil zerada.\r\nNão é possível emitir o romaneio.");
                }

            }
            exceptionVerificacao.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // Busca o próximo número de romaneio
            var funcoes = new FuncoesGerais();
            // The number is taken after all guards and stock checks, just before the first write.
            var nroRomaneio = funcoes.BuscaProximoNumero(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, "PEC_ROMANEIO", "ROMANEIO", 1, "", 0);

            // Counts the contact's distinct romaneios before this one is written, so a contact
            // with two earlier romaneios gets order 3.
            var ordemImpressao = BuscaOrdemImpressaoRomaneioDoContato(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato);

            var impressoraPadraoUsuario = AchaImpressoraPadraoUsuario(identificacaoAtendimento, "IMPRESSORA");

            // A non-null value here is used as the printer for every item; null lets GravaRomaneio
            // pick a printer per item from its location.
            var impressoraPadrao = CalculaImpressoraPadrao(identificacaoAtendimento, impressoraPadraoUsuario);


            List<int> listaImpressoras = new List<int>();

            var pecRomaneio = new PecRomaneioModulo();

            foreach (var item in itensParaImprimir)
            {
                // Items whose counter line already shows this full quantity under the same mode
                // are skipped entirely: no stock move, row, counter update or printer entry.
                if (!(TestaSeRomaneioTotalJaRegistrado(item, identificacaoAtendimento, dadosRomaneio.RomaneioDevolucao)))
                {

                    // Returns move the negotiated counter quantity back by the returned amount.
                    // LANRERIA simple-remittance returns leave this balance unchanged.
                    if (operacaoSimplesRemessaLanreria == false && dadosRomaneio.RomaneioDevolucao)
                    {
                        var moviItemModulo = new MovimentaItemModulo();
                        moviItemModulo.MovimentaItem(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, item.CodigoItemEstoque, "NEGOCIACAO", "BALCAO", -item.QuantidadeParaImprimir, dataProcessamento);
                    }
                    // Gera registro do romaneio
                    var impressora = GravaRomaneio(pecRomaneio, identificacaoAtendimento, item, dadosRomaneio.RomaneioDevolucao, dadosRomaneio.Observacao, nroRomaneio, ordemImpressao, impressoraPadrao, impressoraPadraoUsuario, dataProcessamento.GetValueOrDefault(DateTime.Now));

                    // GravaRomaneio returns -1 when no printer is found, and -1 is kept as a
                    // printer like any other, so this list is empty only when every item was
                    // skipped.
                    if (!listaImpressoras.Contains(impressora))
                    {
                        listaImpressoras.Add(impressora);
                    }

                    // Atualiza a PEC_PECA_BALCAO de acordo com o romaneio
                    AtualizaRomaneioPecPecaBalcao(identificacaoAtendimento, item, nroRomaneio, dadosRomaneio.RomaneioDevolucao);

                    // For origin 90 returns, each item is closed, the romaneio is handed to
                    // expedition and the FatExpedicao record is deleted, all inside the loop and
                    // so repeated for every item written.
                    if (identificacaoAtendimento.CodigoOrigem == transacaoOrigemExpedicaoEstoquitsaEcommerce && dadosRomaneio.RomaneioDevolucao)
                    {
                        new MovimentaItemModulo().LancaEncerramentoItem(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, item.CodigoItemEstoque, DateTime.Now);
                        
                        var requis = new ExpedicaoEstoquistaSeparacaoRequest
                        {
                            Empresa = identificacaoAtendimento.Empresa,
                            Revenda = identificacaoAtendimento.Revenda,
                            Romaneio = nroRomaneio,
                            Contato = identificacaoAtendimento.Contato,
                            CodigoOrigem = identificacaoAtendimento.CodigoOrigem,
                            Usuario = identificacaoAtendimento.Usuario
                        };

                        expedicaoModulo.EntregarParaExpedicao(requis, false);
                        new FatExpedicaoModulo().Deletar(identificacaoAtendimento, null);
                    }
                }
            }

            // Runs once after all items, over every counter line of the contact rather than only
            // the items in this romaneio.
            if (dadosRomaneio.RomaneioDevolucao)
            {
                DesmarcaComprometimentoDeItensTotalmenteDevolvidos(identificacaoAtendimento);
            }

            if (identificacaoAtendimento.CodigoOrigem == transacaoOrigemExpedicaoEstoquista && dadosRomaneio.RomaneioDevolucao)
            {
                // The seller hand-back message is added to the result only on the printing path;
                // the early return for no printers leaves it out.
                mensagemDevolucaoExpedicaoEstoque = expedicaoModulo.DevolverParaVendedor(identificacaoAtendimento, dadosRomaneio.RomaneioExpedicao!.Value);
            }

            // Used only as the parameter of the confirmation dialog raised when a print record
            // fails.
            var parametroRomaneio = new RomaneioIdentificador()
            {
                Empresa = identificacaoAtendimento.Empresa,
                Revenda = identificacaoAtendimento.Revenda,
                Usuario = identificacaoAtendimento.Usuario,
                Contato = identificacaoAtendimento.Contato,
                Romaneio = nroRomaneio,
                Reimpressao = false
            };

            // Runs after every PEC_ROMANEIO and counter write, so WMS replies, including error
            // messages, never undo the romaneio.
            if (dadosRomaneio.WMS == 'S')
            {
                var retornoWMS = "";
                foreach (var item in itensParaImprimir)
                {
                    // One WMS order is created for each item, all under the same romaneio number,
                    // and each reply message is returned to the caller. The quantity sent is the
                    // quantity being issued, and the cast to int drops any fraction.
                    retornoWMS = GeraPedidoWMS(dadosRomaneio, identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, dadosRomaneio.Observacao, nroRomaneio, item.ItemEstoquePub, (int)item.QuantidadeParaImprimir, dadosRomaneio.ValidaDoca,dadosRomaneio.Estrategia, identificacaoAtendimento.Usuario, identificacaoAtendimento.Contato, dadosRomaneio.DtaEntregaPedidoWms?.Date ?? DateTime.Now.Date, dataProcessamento);
                    valoresConfirmacaoRomaneio.Add(retornoWMS);
                }
            }

            // Returns before the AutoBusca status update and without print records; as noted above
            // this only happens when no item was written.
            if (listaImpressoras.Count == 0)
            {
                valoresConfirmacaoRomaneio.Add($"Romaneio {nroRomaneio} gerado sem identificação de impressora");
                return valoresConfirmacaoRomaneio;
            }

            var msgRet = $"Romaneio {nroRomaneio} do contato {identificacaoAtendimento.Contato} gerado com sucesso! \r\n";
            var falhaNaImpressao = false;


            var impressoraModulo = new GerImpressoraModulo();
            var gerImpressaoRomaneio = new GerImpressaoRomaneioModulo();
            var geraPdf = false;
            foreach (var impressora in listaImpressoras)
            {
                // A single PDF printer is enough to end in the PartialContent exception, but print
                // records are still created for every printer first.
                if (impressoraModulo.ImprimirPdf(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, impressora))
                {
                    geraPdf = true;
                }

                // Gera o registro para impressão de etiqueta
                GerImpressaoRomaneioModel impressaoRomaneio = new GerImpressaoRomaneioModel
                {
                    Empresa = identificacaoAtendimento.Empresa,
                    Revenda = identificacaoAtendimento.Revenda,
                    Impressora = impressora,
                    Contato = identificacaoAtendimento.Contato,
                    Romaneio = nroRomaneio,
                    TipoRomaneio = dadosRomaneio.RomaneioDevolucao ? 'D' : 'V',
                    UsuarioSolicitacao = identificacaoAtendimento.Usuario,
                    DataSolicitacao = DateTime.Now,
                };

                var retGerImpressao = gerImpressaoRomaneio.CriaRegistroGerImpressaoRomaneio(impressaoRomaneio);

                // Success is recognised only by this exact return text; any other text marks a
                // failure and adds the printer to the message.
                if (retGerImpressao != "Registro gravado com sucesso")
                {
                    falhaNaImpressao = true;
                    msgRet += "Falha ao gravar romaneio para impressão: " +
                              $"{identificacaoAtendimento.Empresa}.{identificacaoAtendimento.Revenda} - Impressora {impressora}" +
                              "\r\n";
                }
                else
                {
                    msgRet += $"Impressão enviada para o gerenciador de impressão e impressora {impressora}.\r\n";
                }
            }
            valoresConfirmacaoRomaneio.Add(msgRet);
            if (!string.IsNullOrEmpty(mensagemDevolucaoExpedicaoEstoque))
            {
                valoresConfirmacaoRomaneio.Add(mensagemDevolucaoExpedicaoEstoque);
            }
            // Recorded before the PDF and failure exceptions below, so the status is set even when
            // the call ends by throwing.
            new ForAutoBuscaPedidoStatusModulo(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, "em_separacao_de_estoque")
                .ValidaDadosParaInsercaoForAutoBuscaPedidoStatus(identificacaoAtendimento.Contato, 1);

            if (geraPdf)
            {
                // The PDF check comes before the failure check, so a PDF printer wins even when a
                // print record failed; the exception message is the romaneio number.
                throw new BeltaroException($"{nroRomaneio}", "É necessário executar o endpoint para baixar o pdf.", httpStatusCode: HttpStatusCode.PartialContent);
            }

            if (falhaNaImpressao)
            {
                // The question is added to the messages, which are joined with CRLF into a yes/no
                // dialog and thrown with AlreadyReported.
                valoresConfirmacaoRomaneio.Add("Ocorreu um problema na Impressão do romaneio pela a impressora, deseja obter o PDF? ");
                var dialog1 = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    String.Join("\r\n", valoresConfirmacaoRomaneio),
                    identificacaoParametroComunicacao: parametroRomaneio
                );

                throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: HttpStatusCode.AlreadyReported,
                    informacoesAdicionais: dialog1);
            }

            return valoresConfirmacaoRomaneio;
        }

        /// <summary>
        /// Confirms romaneios for origins 27 and 28 against the contact's open service order. It
        /// requires the user's ROMANEIO_PECAS form, at least one item to print and an OS, then
        /// writes the rows through InserePecRomaneio with printers stored. Each printed row is then
        /// matched to a request item by public code to update the service order and pick a printer.
        /// Unlike ConfirmaRomaneio, this path does no stock check, WMS order or expedition step,
        /// and none of its calls get a transaction.
        /// </summary>
        private List<string> ConfirmaRomaneioAutoShop(DadosIdentificacaoAtendimentoModel identificacaoAtendimento, PecTipoRomaneioModel dadosRomaneio)
        {
            // Only the presence of the user's romaneio form is checked; its value is not used
            // afterwards.
            int? formularioRomaneioPecas = DbContext.ObterScalar<int?>(@"Select ROMANEIO_PECAS from GER_USUARIO_ROMANEIO where EMPRESA = :Empresa and REVENDA = :Revenda and USUARIO = :Usuario", new { identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Usuario });

            if (formularioRomaneioPecas == null)
            {
                throw new BeltaroException("Usuário sem formulário de romaneio de peças configurado para realizar a impressão", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            var itensParaImprimir = dadosRomaneio.ItensRomaneio.FindAll(x => x.QuantidadeParaImprimir > 0);
            if (itensParaImprimir == null || itensParaImprimir.Count == 0)
            {
                throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            // The OS number is required because every written row and every AtualizarPeca call is
            // bound to that OS.
            int? nroOs = new OrdemServicoModulo().ObterNroOs(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato);

            // Both origins 27 and 28 require an open service order.
            if (nroOs == null)
            {
                throw new BeltaroException("É necessário abrir a Ordem de Serviço para gerar o Romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            int? impressoraPadrao, impressoraPadraoUsuario = null;

            impressoraPadraoUsuario = AchaImpressoraPadraoUsuario(identificacaoAtendimento, "IMPRESSORA");
            impressoraPadrao = CalculaImpressoraPadrao(identificacaoAtendimento, impressoraPadraoUsuario);

            // The full list is passed, but InserePecRomaneio writes rows only for quantities above
            // zero; its empty-list refusal cannot trigger here because at least one item was found
            // above.
            int nroRomaneio = InserePecRomaneio(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato, nroOs.Value, dadosRomaneio.ItensRomaneio, dadosRomaneio.RomaneioDevolucao, identificacaoAtendimento.Usuario, impressoraPadrao, impressoraPadraoUsuario, true);

            // TipoOrigem is V for both issue and return romaneios; the origin comes from the same
            // origin service used when building the list.
            PecIdentificadorRomaneioModel identificadorRomaneio = new()
            {
                Empresa = identificacaoAtendimento.Empresa,
                Revenda = identificacaoAtendimento.Revenda,
                Romaneio = nroRomaneio,
                Origem = SelPecaPaiOrigemModulo.TestaOrigem(identificacaoAtendimento).RetornaOrigem(),
                TipoOrigem = 'V',
                Usuario = identificacaoAtendimento.Usuario,
            };

            var listaItensRomaneio = new PecRomaneioModulo().ObtemItensParaImpressao(identificadorRomaneio, null);

            List<int> listaImpressoras = new List<int>();

            int ordemImpressao = BuscaOrdemImpressaoRomaneioDoContato(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato);

            listaItensRomaneio.ForEach(x =>
            {
                // The first request item with the same public code is used and then removed from
                // both lists, so a second printed row with that code finds no match and is not
                // applied twice.
                var item = itensParaImprimir.FirstOrDefault(y => y.ItemEstoquePub == x.ItemEstoquePub);

                if (item != null)
                {
                    // The printed row takes the request's unit value and quantity, replacing what
                    // the print query returned.
                    x.ValorUnitario = item.ValUnitario;
                    x.Quantidade = item.QuantidadeParaImprimir;

                    AtualizarPeca(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato, item, nroRomaneio, x.NroSolicitacao, nroOs.Value, dadosRomaneio.RomaneioDevolucao);

                    // This removes the item from the caller's model too, so after the call the
                    // model keeps only items that were not printed.
                    dadosRomaneio.ItensRomaneio.Remove(item);
                    itensParaImprimir.Remove(item);

                    // Same rule as in InserePecRomaneio: the department default first, otherwise
                    // the location lookup using the printed row's stock code.
                    var impressora = impressoraPadrao ?? CalculaImpressora(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, impressoraPadraoUsuario, x.CodigoEstoque);

                    if (!listaImpressoras.Contains(impressora))
                    {
                        listaImpressoras.Add(impressora);
                    }
                }
            });

            // This check runs after the rows were inserted and the service-order updates made.
            if (listaItensRomaneio.Count == 0)
            {
                throw new BeltaroException("Não existem itens pendentes de romaneio.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            var valoresConfirmacaoRomaneio = new List<string>();

            var parametroRomaneio = new RomaneioIdentificador()
            {
                Empresa = identificacaoAtendimento.Empresa,
                Revenda = identificacaoAtendimento.Revenda,
                Usuario = identificacaoAtendimento.Usuario,
                Contato = identificacaoAtendimento.Contato,
                Romaneio = nroRomaneio,
                Reimpressao = false
            };

            // Empty only when no printed row matched a request item; the result then holds just
            // the no-printer message.
            if (listaImpressoras.Count == 0)
            {
                valoresConfirmacaoRomaneio.Add($"Romaneio {nroRomaneio} gerado sem identificação de impressora");
                return valoresConfirmacaoRomaneio;
            }

            var msgRet = $"Romaneio {nroRomaneio} do contato {identificacaoAtendimento.Contato} gerado com sucesso! \r\n";
            var falhaNaImpressao = false;

            var impressoraModulo = new GerImpressoraModulo();
            var gerImpressaoRomaneio = new GerImpressaoRomaneioModulo();
            bool geraPdf = false;

            foreach (var impressora in listaImpressoras)
            {
                if (impressoraModulo.ImprimirPdf(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, impressora))
                {
                    geraPdf = true;
                }

                // Gera o registro para impressão de etiqueta
                GerImpressaoRomaneioModel impressaoRomaneio = new()
                {
                    Empresa = identificacaoAtendimento.Empresa,
                    Revenda = identificacaoAtendimento.Revenda,
                    Impressora = impressora,
                    Contato = identificacaoAtendimento.Contato,
                    Romaneio = nroRomaneio,
                    TipoRomaneio = dadosRomaneio.RomaneioDevolucao ? 'D' : 'V',
                    UsuarioSolicitacao = identificacaoAtendimento.Usuario,
                    DataSolicitacao = DateTime.Now,
                };

                // Same exact-text success check as ConfirmaRomaneio.
                var retGerImpressao = gerImpressaoRomaneio.CriaRegistroGerImpressaoRomaneio(impressaoRomaneio);

                if (retGerImpressao != "Registro gravado com sucesso")
                {
                    falhaNaImpressao = true;
                    msgRet += "Falha ao gravar romaneio para impressão: " +
                              $"{identificacaoAtendimento.Empresa}.{identificacaoAtendimento.Revenda} - Impressora {impressora}" +
                              "\r\n";
                }
                else
                {
                    msgRet += $"Impressão enviada para o gerenciador de impressão e impressora {impressora}.\r\n";
                }
            }
            valoresConfirmacaoRomaneio.Add(msgRet);
            // As in ConfirmaRomaneio, the AutoBusca status is recorded before the PDF and failure
            // exceptions.
            new ForAutoBuscaPedidoStatusModulo(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, "em_separacao_de_estoque")
                .ValidaDadosParaInsercaoForAutoBuscaPedidoStatus(identificacaoAtendimento.Contato, 1);

            if (geraPdf)
            {
                throw new BeltaroException($"{nroRomaneio}", "É necessário executar o endpoint para baixar o pdf.", httpStatusCode: HttpStatusCode.PartialContent);
            }

            if (falhaNaImpressao)
            {
                valoresConfirmacaoRomaneio.Add("Ocorreu um problema na Impressão do romaneio pela a impressora, deseja obter o PDF? ");
                var dialog1 = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    String.Join("\r\n", valoresConfirmacaoRomaneio),
                    identificacaoParametroComunicacao: parametroRomaneio
                );

                throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: HttpStatusCode.AlreadyReported,
                    informacoesAdicionais: dialog1);
            }

            return valoresConfirmacaoRomaneio;
        }

        /// <summary>
        /// Reads the user's printer from the GER_USUARIO_REVENDA column named by tipoImpressora,
        /// whose text goes straight into the query; both calls in this class pass IMPRESSORA.
        /// </summary>
        public int? AchaImpressoraPadraoUsuario(DadosIdentificacaoAtendimentoModel identificacaoAtendimento, string tipoImpressora)
        {
            var comandoImpressoraPadrao = "SELECT " + tipoImpressora + " FROM GER_USUARIO_REVENDA " +
                     "WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND USUARIO = :Usuario";

            return DbContext.ObterScalar<int?>(comandoImpressoraPadrao, identificacaoAtendimento);
        }

        /// <summary>
        /// Gives a printer for the whole romaneio only when the contact's department is an
        /// expedition department. The user's IMPRESSORA_ESPECIAL_ROMANEIO is tried first, falling
        /// back to the user's default printer, and it is returned only if that printer's
        /// ImpressoraEtiqueta is not N. For example, a special printer marked N gives null even if
        /// the user's default printer exists, because the fallback is used only when the special
        /// printer is missing; null sends callers to the per-item location lookup.
        /// </summary>
        public int? CalculaImpressoraPadrao(DadosIdentificacaoAtendimentoModel identificacaoAtendimento, int? impressoraPadraoUsuario)
        {
            int departamentoAtendimento = AchaDepartamentoAtendimento(identificacaoAtendimento);
            if (GerDepartamentoModulo.DepartamentoTipoExpedicao(identificacaoAtendimento.Empresa,
                    identificacaoAtendimento.Revenda, departamentoAtendimento))
            {

                var impressoraEspecialRomaneio = gerUsuarioRevendaModulo.AchaImpressoraPadraoUsuario(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Usuario, "IMPRESSORA_ESPECIAL_ROMANEIO");

                if (impressoraEspecialRomaneio == null)
                {
                    impressoraEspecialRomaneio = impressoraPadraoUsuario;
                }

                if (impressoraEspecialRomaneio != null)
                {
                    var impressoraEtiqueta = GerImpressoraModulo.GetGerImpressoraParaRomaneio(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, (int)impressoraEspecialRomaneio);

                    if (impressoraEtiqueta.ImpressoraEtiqueta != 'N')
                    {
                        return impressoraEspecialRomaneio;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// The contact's DEPARTAMENTO from CAC_CONTATO is the only input to the
        /// expedition-department test.
        /// </summary>
        private int AchaDepartamentoAtendimento(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            var comandoAchaDepartamento = @"SELECT DEPARTAMENTO FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";
            var departamento = DbContext.ObterScalar<int>(comandoAchaDepartamento, identificacaoAtendimento);
            return departamento;
        }


        /// <summary>
        /// Writes one PEC_ROMANEIO row with Situacao A for the counter path and returns the printer
        /// it stored. Type and direction are D and D for returns, or V and R for issues. A null
        /// Ordem is stored as launch 0. Unlike InserePecRomaneio, it stores the unit value and the
        /// observation, has no OS number, and takes the processing date as the request time.
        /// </summary>
        private int GravaRomaneio(PecRomaneioModulo pecRomaneioModulo, DadosIdentificacaoAtendimentoModel identificacaoAtendimento, PecItensQuantidadeRomaneioModel item, bool romaneioDevolucao, string observacao, long numeroRomaneio, int ordemImpressao, int? impressoraPadrao, int? impressoraPadraoUsuario, DateTime dataProcessamento)
        {
            char tipo = romaneioDevolucao ? 'D' : 'V';
            char direcao = romaneioDevolucao ? 'D' : 'R';
            int impressora = impressoraPadrao ?? this.CalculaImpressora(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, impressoraPadraoUsuario, item.CodigoItemEstoque);
            
            var pecRomaneioModel = new PecRomaneioModel()
            {

                Empresa = identificacaoAtendimento.Empresa,
                Revenda = identificacaoAtendimento.Revenda,
                Contato = identificacaoAtendimento.Contato,
                Tipo = tipo,
                NroLancamento = item.Ordem.GetValueOrDefault(),
                Romaneio = numeroRomaneio,
                Solicitante = identificacaoAtendimento.Usuario,
                ItemEstoque = item.CodigoItemEstoque,
                Quantidade = item.QuantidadeParaImprimir,
                ValUnitario = item.ValUnitario,
                Direcao = direcao,
                Impressora = impressora,
                Situacao = 'A',
                Observacao = observacao,
                OrdemImpressao = ordemImpressao,
                DtaRequisicao = dataProcessamento
            };

            pecRomaneioModulo.CriaRegistroPecRomaneio(pecRomaneioModel);
            return impressora;
        }

        /// <summary>
        /// Picks the printer whose PEC_CONFIG_IMP ranges contain the item's zone, shelf, street,
        /// number and stand, with both ends inclusive. For example, zone 2 and street 5 match a row
        /// with zones 1 to 3 and streets 1 to 10 only if the other three values are also inside
        /// their ranges. With no match it falls back to the user's printer, then to -1. The
        /// transaction is used only for the range query.
        /// </summary>
        public int CalculaImpressora(int empresa, int revenda, int? impressoraPadraoUsuario, int codigoItemEstoque, IDbTransaction dbTransaction = null)
        {
            var impressora = new PecItemRevendaModulo().ObtemLocalizacoes(empresa, revenda, codigoItemEstoque);


            string comandoBuscaImpressora = @"SELECT IMPRESSORA FROM PEC_CONFIG_IMP WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ZONA_INI <= :Zona AND ZONA_FIM >= :Zona
						AND PRATELEIRA_INI <= :Prateleira AND PRATELEIRA_FIM >= :Prateleira AND RUA_INI <= :Rua AND RUA_FIM >= :Rua 
						AND NUMERO_INI <= :Numero AND NUMERO_FIM >= :Numero AND ESTANTE_INI <= :Estante AND ESTANTE_FIM >= :Estante";
            var impressoraEncontrada = DbContext.ObterScalar<int?>(comandoBuscaImpressora, new { Empresa = empresa, Revenda = revenda, impressora.Zona, impressora.Prateleira, impressora.Rua, impressora.Numero, impressora.Estante }, dbTransaction);
            return impressoraEncontrada ?? impressoraPadraoUsuario ?? -1;
        }

        /// <summary>
        /// Lines whose committed quantity has dropped below 0.001 are treated as fully returned and
        /// set to N with a committed quantity of exactly 0, so tiny residues from subtraction are
        /// cleared too.
        /// </summary>
        private void DesmarcaComprometimentoDeItensTotalmenteDevolvidos(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            var comandoDesmarcaItens = @"UPDATE PEC_PECA_BALCAO SET COMPROMETIDO = 'N', QTDE_COMPROMETIDA = 0 WHERE EMPRESA = :Empresa AND REVENDA = :Revenda 
						AND ATENDE_BALCAO = :Contato AND QTDE_COMPROMETIDA < 0.001";

            DbContext.Execute(comandoDesmarcaItens, new { identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato }, null, true, false);
        }

        /// <summary>
        /// A contact with no romaneios gets 1; the distinct count means several rows of one
        /// romaneio count once.
        /// </summary>
        public int BuscaOrdemImpressaoRomaneioDoContato(int empresa, int revenda, long contato, IDbTransaction? dbTransaction = null)
        {
            const string comandoBuscaOrdemImpressao = "SELECT COUNT(DISTINCT ROMANEIO) FROM PEC_ROMANEIO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";

            var ordem = DbContext.ObterScalar<int?>(comandoBuscaOrdemImpressao, new { empresa, revenda, contato }, dbTransaction);

            return (ordem ?? 0) + 1;
        }

        /// <summary>
        /// Updates the counter line of one item after a romaneio. The flag is S for an issue or E
        /// for a return, and the printed quantity is added to QTDE_ROMANEIO or subtracted from it.
        /// Returns also lower QTDE_COMPROMETIDA by the same amount after
        /// DescomprometeItemPecPecaDuasTributacoes, which needs Ordem to have a value. Origin 90
        /// also sets COMPROMETIDO to N. For example, a return of 2 on a line with 5 issued and 5
        /// committed leaves 3 and 3.
        /// </summary>
        private void AtualizaRomaneioPecPecaBalcao(DadosIdentificacaoAtendimentoModel identificacaoAtendimento, PecItensQuantidadeRomaneioModel item, long numeroRomaneio, bool romaneioDevolucao)
        {
            char tipoRomaneio = romaneioDevolucao ? 'E' : 'S';
            char sinal = romaneioDevolucao ? '-' : '+';

            string comandoAtualizaRomaneio =
                            $@"UPDATE PEC_PECA_BALCAO SET ROMANEIO = :tipoRomaneio, NRO_ROMANEIO = :numeroRomaneio, QTDE_ROMANEIO = QTDE_ROMANEIO {sinal} :QuantidadeParaImprimir";

            if (romaneioDevolucao)
            {
                new PecPecaDuasTributacoesModulo().DescomprometeItemPecPecaDuasTributacoes(identificacaoAtendimento.Empresa,
                identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato, item.CodigoItemEstoque, item.Ordem.Value);

                comandoAtualizaRomaneio += ", QTDE_COMPROMETIDA = QTDE_COMPROMETIDA - :QuantidadeParaImprimir";
            }

            if (identificacaoAtendimento.CodigoOrigem == 90)
            {
                comandoAtualizaRomaneio += ", COMPROMETIDO = 'N' ";
            }

            comandoAtualizaRomaneio += " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND ITEM_ESTOQUE = :CodigoItemEstoque ";

            // A null Ordem is matched with IS NULL, since an equality comparison with NULL never
            // matches in SQL.
            comandoAtualizaRomaneio += item.Ordem.HasValue ? " AND ORDEM = :Ordem" : " AND ORDEM IS NULL";

            DbContext.Execute(comandoAtualizaRomaneio, new
            {
                tipoRomaneio,
                numeroRomaneio,
                item.QuantidadeParaImprimir,
                identificacaoAtendimento.Empresa,
                identificacaoAtendimento.Revenda,
                identificacaoAtendimento.Contato,
                item.CodigoItemEstoque,
                Ordem = item.Ordem
            }, null, true, false);
        }


        /// <summary>
        /// Builds and sends one WMS order with one item for the romaneio, and returns a message
        /// describing the result. The seller linked to the user must have a DOCA_DESTINO_WMS, or
        /// this throws before any order is sent. That seller field is only checked for presence;
        /// the order's destination is the docaDestino argument. Counter rows of the contact that
        /// belong to this romaneio supply the strategy, carrier and sale type. A send failure
        /// becomes a message instead of an exception, and a positive carrier with a non-empty reply
        /// is saved to FAT_DADO_ADICIONAL.
        /// </summary>
        private string GeraPedidoWMS(PecTipoRomaneioModel model, int empresa, int revenda, string observacao, int nroRomaneio, string itemEstoquePub, int quantidade, string docaDestino, int? estrategiaExpedicao, long usuario, long contatoRomaneio, DateTime? dataEntregaPedidoWms, DateTime? dataProcessamento)
        {
            var itensPedido = new IntegracaoWMSModel.Itens();
            List<IntegracaoWMSModel.Itens> listItensPedido = new List<IntegracaoWMSModel.Itens>();
            IntegracaoWMSModel.CriaPedidoWMSModel pedido = new IntegracaoWMSModel.CriaPedidoWMSModel();

            string estrategiaEntregaDesc = "", nomeTransportadora = "", retornoIntegracao = "", comentarios = "";
            long? transportadorPedidoWMS = null;
            int? prioridadePedidoWMS = null;
            bool continuaGeracaoPedido = false;
            char? tipoVenda = ' ';
            string retorno = "";
            var sql = $@"SELECT ATENDE_BALCAO as AtendeBalcao,
                                NRO_ROMANEIO as NroRomaneio, 
                                ESTRATEGIA_ENTREGA_WMS as EstrategiaEntregaWMS,
                                TRANSPORTADORA_WMS as TransportadoraWMS,
                                TIPO_VENDA as TipoVenda
                           FROM PEC_PECA_BALCAO 
                          WHERE EMPRESA = {empresa} 
                            AND REVENDA = {revenda}
                            AND ATENDE_BALCAO = {contatoRomaneio}";

            // Values are placed into this and the following queries' text directly rather than
            // bound as parameters.
            var listaPendentes = DbContext.ObterLista<WMSAuxiliar>(sql);

            var queryBuscaVendedor = $@"select VENDEDOR
                                      from FAT_VENDEDOR
                                     where EMPRESA = {empresa}
                                       and REVENDA = {revenda}
                                       and USUARIO = {usuario}";

            var vendedor = DbContext.ObterScalar<long>(queryBuscaVendedor);

            var sqlRetiraDocaDestino = $@"Select DOCA_DESTINO_WMS from FAT_VENDEDOR
                        WHERE EMPRESA = {empresa}
                          AND REVENDA = {revenda}          
                          AND VENDEDOR = {vendedor}";

            var dadosVendedorDoca = DbContext.Obter<string?>(sqlRetiraDocaDestino);

            continuaGeracaoPedido = true;
            if (string.IsNullOrEmpty(dadosVendedorDoca))
            {
                continuaGeracaoPedido = false;
                throw new BeltaroException("Doca de destino não informada no cadastro do vendedor.", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            if (continuaGeracaoPedido)
            {
                if (listaPendentes.Count > 0)
                {
                    transportadorPedidoWMS = 0;
                    nomeTransportadora = "";
                    foreach (WMSAuxiliar item in listaPendentes)
                    {
                        contatoRomaneio = item.AtendeBalcao;
                        // A row with a null romaneio number prints as empty and is given the
                        // current number, so it counts as part of this romaneio; a null carrier
                        // likewise takes the model's Transportadora.
                        if (string.IsNullOrEmpty(item.NroRomaneio.ToString()))
                        {
                            item.NroRomaneio = nroRomaneio;
                        }
                        if (string.IsNullOrEmpty(item.TransportadoraWms.ToString()))
                        {
                            item.TransportadoraWms = model.Transportadora!;
                        }
                        // Processa apenas a linha atual da transação
                        if (nroRomaneio == item.NroRomaneio)
                        {
                            sql = $@"SELECT EMPRESA Empresa,
					                            REVENDA Revenda,
					                            ESTRATEGIA Estrategia,
					                            DES_ESTRATEGIA DescEstrategia,
					                            PRIORIDADE Prioridade,
					                            PADRAO_OFICINA PadraoOficina,
					                            INATIVO Inativo FROM PEC_ESTRATEGIA_EXPEDICAO_WMS  WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND ESTRATEGIA = {estrategiaExpedicao}";

                            var dadosPedidoEstrategiaExpedicao = DbContext.Obter<WMSEstrategiaExpedicao>(sql);

                            // A missing strategy leaves the description empty and the priority
                            // null, and a null priority becomes an empty string when assigned to
                            // pedido.Prioridade.
                            if (dadosPedidoEstrategiaExpedicao != null)
                            {
                                if (string.IsNullOrEmpty(dadosPedidoEstrategiaExpedicao.DescEstrategia))
                                {
                                    dadosPedidoEstrategiaExpedicao.DescEstrategia = "";
                                }
                                estrategiaEntregaDesc = dadosPedidoEstrategiaExpedicao.DescEstrategia;
                                prioridadePedidoWMS = dadosPedidoEstrategiaExpedicao.Prioridade;
                            }

                            // The last matching row with a carrier decides the carrier id and the
                            // name placed in the comments.
                            if (item.TransportadoraWms != null)
                            {
                                transportadorPedidoWMS = item.TransportadoraWms;

                                sql = $"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = {transportadorPedidoWMS}";

                                nomeTransportadora = DbContext.Obter<string?>(sql);
                            }
                            // The single item is the public code with the romaneio quantity,
                            // already cut to an integer by the caller; the client reference is the
                            // company and dealership joined by a dot.
                            itensPedido.ReferenciaCliente = $"{empresa}.{revenda}";
                            itensPedido.ReferenciaLote = "";
                            itensPedido.CodigoProduto = itemEstoquePub;
                            itensPedido.ComentarioAdicional = "";
                            itensPedido.QtdColetada = quantidade;
                            itensPedido.NroOs = "";
                            // itensPedido is created once, outside the loop, so it is added to the
                            // list only on the first matching row.
                            if (!listItensPedido.Contains(itensPedido))
                            {
                                listItensPedido.Add(itensPedido);
                            }

                            tipoVenda = item.TipoVenda;
                        }
                        else
                        {
                            retorno = $"Não foi encontrado dados no romaneio[{nroRomaneio}] referente a WMS.";
                        }
                    }

                    if (listItensPedido.Count > 0)
                    {
                        // The comment text is built as the carrier name, then the consumer's name,
                        // delivery street, city and postal code when found, then ORI with the last
                        // matching sale type, and finally the observation after a semicolon.
                        comentarios = " TRANSP: " + nomeTransportadora + " ";

                        sql = $@"SELECT NOME as Nome,
                                            LOGRADOURO_ENTREGA as LogradouroEntrega,
                                            MUNICIPIO_ENTREGA as MunicipioEntrega,
                                            CEP_ENTREGA as CepEntrega
                                        FROM CAC_CONTATO CCO, FAT_CLIENTE FCL
                                      WHERE CCO.EMPRESA = {empresa}
                                        AND CCO.REVENDA = {revenda}
                                        AND CCO.CONTATO = {contatoRomaneio}
                                        AND FCL.CLIENTE = CCO.CLIENTE";

                        var dadosConsumidor = DbContext.Obter<WMSDadosClientes>(sql);
                        if (dadosConsumidor != null)
                        {
                            comentarios += $" CONSUMIDOR: {dadosConsumidor.Nome} " +
                                          $" END: {dadosConsumidor.LogradouroEntrega} " +
                                          $" CID: {dadosConsumidor.MunicipioEntrega} " +
                                          $" CEP: {dadosConsumidor.CepEntrega} ";
                        }

                        comentarios += $"ORI: {tipoVenda}";
                        if (!string.IsNullOrEmpty(observacao))
                        {
                            comentarios = comentarios + "; " + observacao;
                        }

                        // A delivery date is always present past this point, falling back to the
                        // current time.
                        if (!dataEntregaPedidoWms.HasValue)
                        {
                            dataEntregaPedidoWms = DateTime.Now;
                        }

                        // The month and day are padded to two digits. For example, 5 March 2024
                        // becomes "2024-03-05".
                        string dataCabecalho = $"{dataEntregaPedidoWms.Value.Year}-";
                        if (dataEntregaPedidoWms.Value.Month < 10)
                        {
                            dataCabecalho += $"0{dataEntregaPedidoWms.Value.Month}" + "-" + dataEntregaPedidoWms.Value.Day.ToString("00");
                        }
                        else
                        {
                            dataCabecalho += dataEntregaPedidoWms.Value.Month + "-" + dataEntregaPedidoWms.Value.Day.ToString("00");
                        }

                        // The romaneio number becomes the WMS order number, and the priority
                        // string is empty when no strategy was found.
                        pedido.ReferenciaCliente = $"{empresa}.{revenda}";
                        pedido.NumeroPedido = nroRomaneio.ToString();
                        pedido.DocumentoUrl = "";
                        pedido.RotuloUrl = "";
                        pedido.EnderecoDestino = docaDestino;
                        pedido.EstrategiaExpedicao = estrategiaEntregaDesc;
                        pedido.DataEntrega = dataCabecalho;
                        pedido.Prioridade = prioridadePedidoWMS.ToString();
                        pedido.OrdemIniciadaDiretamente = false;
                        pedido.Completo = false;
                        pedido.Comentario = comentarios;
                        pedido.Tarefa = true;
                        pedido.UsaServico = "false";
                        pedido.UsaAgrupador = "";
                        pedido.ItensPedido = listItensPedido;
                        try
                        {
                            // Quotes are stripped from the reply; an empty reply counts as an
                            // error, while any exception is caught and turned into a message so
                            // the romaneio already written is not interrupted.
                            retornoIntegracao = wMS.CriaPedidoWMS(pedido, empresa, revenda);
                            retornoIntegracao = retornoIntegracao.Replace("\"", "");
                            if (string.IsNullOrEmpty(retornoIntegracao))
                            {
                                retorno = $"Erro ao gerar pedido do romaneio [{nroRomaneio}] : {retornoIntegracao} - WMS.";
                            }
                            else
                            { 
                                retorno = $"Pedido do romaneio [{nroRomaneio}] - [{retornoIntegracao}] WMS gerado com sucesso.";
                            }
                        }
                        catch (Exception ex)
                        {
                            retorno = $"Erro ao gerar pedido do romaneio [{nroRomaneio}] : {retornoIntegracao} - WMS. Exception: {ex.Message}";                            
                        }
                    }
                }
                else
                {
                    retorno = $"Não foi encontrado dados no romaneio[{nroRomaneio}] referente a WMS.";
                }

                // The lifted comparison is false for a null carrier, and a reply left empty
                // because the send failed skips this step; an existing origin P record for the
                // contact has its carrier updated, otherwise one is inserted.
                if (transportadorPedidoWMS > 0 && retornoIntegracao != "")
                {
                    // Verifica se existe registro na FAT_DADO_ADICIONAL
                    sql = $@"SELECT CONTATO FROM FAT_DADO_ADICIONAL
                                  WHERE EMPRESA = {empresa}
                                    AND REVENDA = {revenda}
                                    AND CONTATO = {contatoRomaneio}
                                    AND ORIGEM = 'P' ";

                    var existeDadoAdicional = DbContext.ObterScalar<int>(sql);

                    if (existeDadoAdicional > 0)
                    {
                        // Atualiza a empresa e transportadora do registro de WMS na FAT_DADO_ADICIONAL
                        sql = $@"UPDATE FAT_DADO_ADICIONAL SET
                                            TRANSPORTADOR = {transportadorPedidoWMS}
                                      where EMPRESA = {empresa}
                                        and REVENDA = {revenda}
                                        and CONTATO = {contatoRomaneio}
                                        and ORIGEM = 'P'";
                    }
                    else
                    {
                        // Atualiza a empresa e transportadora do registro de WMS na FAT_DADO_ADICIONAL
                        sql = $@"INSERT INTO FAT_DADO_ADICIONAL
                                            (EMPRESA, REVENDA, CONTATO, ORIGEM, TRANSPORTADOR) values
                                            ({empresa}, {revenda}, {contatoRomaneio}, 'P', {transportadorPedidoWMS})";
                    }

                    DbContext.Execute(sql, null, null, true, false);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the text of a query over the counter lines with item, dealership and fiscal
        /// data, without running it. QUANT_ARMAZEM sums warehouse stock for the year and month of
        /// the processing date, or of today when none is given. QTD_TOTAL_ITEM always uses
        /// atendeBalcao, even when a contact list widens the main filter.
        /// </summary>
        public string RetornaSqlPecas(int empresa, int revenda, long atendeBalcao, DateTime? dataProcessamento = null, string contatosCliente = "")
        {
            var sql = $@" SELECT PP.*,
                                    PIE.DRT_RENNOTIA,
                                    PIE.CODIGO_TRIBUTACAO_S,
                                    PIE.ITEM_ESTOQUE_PUB,
                                    PIE.DES_ITEM_ESTOQUE,
                                    PIE.PRECO_PUBLICO_ATUAL,
                                    PIR.BASE_ICMS_RETIDO,
                                    PIE.UNIDADE_MEDIDA,
                                    PIE.POSICAO_FISCAL,
                                    PIE.PCT_PIS_IMPORTA,
                                    PIE.PCT_COFINS_IMPOTA,
                                    PIR.QTD_PERTENCE_TERCEIROS,
                                    PCF.PCT_RETENCAO_PIS,
                                    PCF.PCT_RETENCAO_COFINS,
                                    coalesce(PIE.BASE_PIS, 0) BASE_PIS_ITEM,
                                    coalesce(PIE.BASE_COFINS, 0) BASE_COFINS_ITEM,
                                    (SELECT sum(coalesce(PCA.QUANTIDADE, 0))
                                       from PEC_ITEM_ARMAZEM PCA 
                                      where PCA.EMPRESA = PIR.EMPRESA
                                        and PCA.REVENDA = PIR.REVENDA 
                                        and PCA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                                        and PCA.ANO = {dataProcessamento.GetValueOrDefault(DateTime.Now).Date.Year}
                                        and PCA.MES = {dataProcessamento.GetValueOrDefault(DateTime.Now).Date.Month}
                                            ) QUANT_ARMAZEM, 
                                    (PP.VAL_TOTAL + coalesce(PP.VALOR_ICMS_RETIDO, 0)) VAL_TOTAL_ICMS_RETIDO,
                                    (select(sum(PPB.QUANTIDADE)) from PEC_PECA_BALCAO PPB
                                        where PPB.EMPRESA = PP.EMPRESA
                                          and PPB.REVENDA = PP.REVENDA
                                          and PPB.ITEM_ESTOQUE = PP.ITEM_ESTOQUE 
                                          and PPB.ATENDE_BALCAO = {atendeBalcao} ) QTD_TOTAL_ITEM, PIE.ITEM_RECON
                                    from PEC_ITEM_ESTOQUE PIE
                                         left outer join PEC_CLASS_FISCAL PCF on (PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM),
                                            PEC_ITEM_RELACAO TBR,
                                            PEC_PECA_BALCAO PP 
                                    left outer join PEC_ITEM_REVENDA PIR ON (PP.EMPRESA = PIR.EMPRESA
                                                                             AND PP.REVENDA = PIR.REVENDA
                                                                             AND PP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                    where PP.EMPRESA = PIE.EMPRESA
                                      and PP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                      and PP.EMPRESA = {empresa}
                                      and PP.REVENDA = {revenda}";

            // With an empty contact list only atendeBalcao is used; otherwise each comma-separated
            // entry is trimmed and kept only if it parses as a long, so "12, x,34" becomes "12,
            // 34".
            if (contatosCliente == "")
            {
                sql += $" and PP.ATENDE_BALCAO = {atendeBalcao}";
            }
            else
            {
                var contatosNumericos = (contatosCliente ?? "").Split(',')
                    .Select(x => long.TryParse(x.Trim(), out var numero) ? numero.ToString() : null)
                    .Where(x => x != null);
                sql += $" and PP.ATENDE_BALCAO in ({string.Join(", ", contatosNumericos)})";
            }

            // The item relation table links the public item code of the counter line to the stock
            // item.
            sql += @" and TBR.EMPRESA = PP.EMPRESA
                          and TBR.ITEM_PUBLICO = PP.ITEM_ESTOQUE 
                          and TBR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE";

            // The SQL text is returned without being run.
            return sql;
        }

        /// <summary>
        /// Reports whether the counter line with this item, order and exactly this quantity already
        /// carries the flag for the current mode: E for a return or S for an issue. For example, a
        /// line of 3 flagged S is skipped when 3 is issued again, but printing 2 matches no line
        /// and goes ahead. No matching line, or a different flag, gives false.
        /// </summary>
        private bool TestaSeRomaneioTotalJaRegistrado(PecItensQuantidadeRomaneioModel item, DadosIdentificacaoAtendimentoModel identificacaoAtendimento, bool romaneioDevolucao)
        {
            string cmd = "SELECT ROMANEIO FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato " +
                $"AND ITEM_ESTOQUE = :CodigoItemEstoque AND QUANTIDADE = :QuantidadeParaImprimir ";

            cmd += item.Ordem != null ? "AND ORDEM = :Ordem " : "AND ORDEM IS NULL";

            char? roma = DbContext.ObterScalar<char?>(cmd, new { identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato, item.CodigoItemEstoque, item.Ordem, item.QuantidadeParaImprimir });

            if ((roma == 'E' && romaneioDevolucao) || (roma == 'S' && romaneioDevolucao == false))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Decides whether the counter operation is a LANRERIA simple remittance, which changes the
        /// stock column checked in ConfirmaRomaneio and stops the negotiation stock move on
        /// returns. The subtype comes from the transaction type lookup, with the client id passed
        /// as null when no client data is found. For the three listed MARCA values, a stored
        /// original operation must have subtype D, the S flag and LANRERIA in the client name.
        /// Without one, only a return transaction can qualify through the fiscal code flag, and
        /// everything else gives false.
        /// </summary>
        private bool OperacaoTipoSimplesRemessaLanreria(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            var dadosCliente = AtendimentoBalcaoModulo.BuscaDadosCliente(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato);
            var subtipo = selPecaPai.PesquisaTipoTransacao(identificacaoAtendimento, identificacaoAtendimento.Contato, dadosCliente?.Cliente);

            string subTipoDescricao = SelPecaPaiSelectionModulo.SubTipoTransacao(subtipo);

            // Subtypes P and R always count as simple remittance. In every other case, only RALRETOR,
            // CHRY and JEEP dealerships go on to the LANRERIA checks.
            if (subTipoDescricao == "P" || subTipoDescricao == "R")
            {
                return true;
            }
            else
            {
                string marcaRevenda = GerRevendaModulo.BuscaGerRevenda(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, "MARCA");

                if (marcaRevenda == "RALRETOR" || marcaRevenda == "CHRY" || marcaRevenda == "JEEP")
                {
                    var transacaoOperacao = BuscaConfiguracaoTransacaoRemessaLanreria(identificacaoAtendimento);

                    // Without the original operation, a return transaction to a client whose name
                    // contains "LANRERIA" falls back to the fiscal code flag on the counter line.
                    if (transacaoOperacao == null && new AtendimentoBalcaoModulo().TransacaoDeDevolucao(identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, identificacaoAtendimento.Contato))
                    {
                        if (AchaClienteAtendimento(identificacaoAtendimento).ToUpper().Contains("LANRERIA"))
                        {
                            var codFiscal = AchaCodigoFiscalOperacaoAtendimento(identificacaoAtendimento);
                            if (codFiscal != null)
                            {
                                // A missing flag counts as N, so only an explicit S makes the
                                // operation a simple remittance.
                                char? simplesRemessaLanreria = DbContext.ObterScalar<char?>(@"SELECT FCO.SIMPLES_REMESSA_LANRERIA FROM FAT_CODFISCAL_OPERACAO FCO WHERE FCO.EMPRESA = :Empresa AND FCO.REVENDA = :Revenda AND FCO.CODFISCAL_OPERACAO = :codFiscal", new
                                {
                                    Empresa = identificacaoAtendimento.Empresa,
                                    Revenda = identificacaoAtendimento.Revenda,
                                    codFiscal
                                });

                                return simplesRemessaLanreria.GetValueOrDefault('N') == 'S';
                            }
                        }
                    }
                    else if (transacaoOperacao != null && transacaoOperacao.SubtipoTransacao == 'D'
                        && transacaoOperacao.SimplesRemessaLanreria.GetValueOrDefault('N') == 'S'
                        && transacaoOperacao.NomeCliente.ToUpper().Contains("LANRERIA"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the counter line's fiscal operation code for the contact; a null result makes the
        /// caller treat the operation as not a simple remittance.
        /// </summary>
        private int? AchaCodigoFiscalOperacaoAtendimento(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            string comandoBuscaTransacao = "SELECT PPB.CODFISCAL_OPERACAO FROM PEC_PECA_BALCAO PPB WHERE PPB.ATENDE_BALCAO = :Contato AND PPB.EMPRESA = :Empresa AND PPB.REVENDA = :Revenda";

            return DbContext.ObterScalar<int?>(comandoBuscaTransacao, identificacaoAtendimento);
        }

        /// <summary>
        /// Finds the contact's client from the counter line, falling back to the service's billing
        /// client, and returns that client's name, or an empty string when no client id is found.
        /// </summary>
        private string AchaClienteAtendimento(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            string comandoBuscaCliente = "SELECT DISTINCT COALESCE(PPB.CLIENTE_ATENDIMENTO, OFI.CLIENTE_FATURAMENTO) FROM PEC_PECA_BALCAO PPB " +
                        "LEFT OUTER JOIN OFI_ATENDIMENTO OFI ON OFI.CONTATO = PPB.ATENDE_BALCAO AND OFI.EMPRESA = PPB.EMPRESA AND OFI.REVENDA = PPB.REVENDA " +
                        "WHERE PPB.ATENDE_BALCAO = :Contato AND PPB.EMPRESA = :Empresa AND PPB.REVENDA = :Revenda";

            var idCliente = DbContext.ObterScalar<int?>(comandoBuscaCliente, identificacaoAtendimento);

            if (idCliente != null)
            {
                comandoBuscaCliente = "SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = :Id";

                return DbContext.ObterScalar<string>(comandoBuscaCliente, new { Id = idCliente });
            }

            return "";
        }

        /// <summary>
        /// Looks up the counter line's original operation and returns null when there is none.
        /// Otherwise the invoice of that operation, joined to its items, fiscal codes, client and
        /// transaction type, supplies the simple-remittance flag, client name and transaction
        /// subtype that the caller checks.
        /// </summary>
        private ConfiguraRemessaLanreriaModel? BuscaConfiguracaoTransacaoRemessaLanreria(DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            string comandoBuscaTransacao = @"SELECT PPB.OPERACAO_ORIGINAL FROM PEC_PECA_BALCAO PPB WHERE PPB.ATENDE_BALCAO = :Contato AND PPB.EMPRESA = :Empresa AND PPB.REVENDA = :Revenda AND PPB.OPERACAO_ORIGINAL IS NOT NULL";

            int? revendaOriginalConfigRemessaLanreria = DbContext.ObterScalar<int?>(comandoBuscaTransacao, identificacaoAtendimento);

            if (revendaOriginalConfigRemessaLanreria == null)
            {
                return null;
            }

            return DbContext.Obter<ConfiguraRemessaLanreriaModel>(@"SELECT FCO.SIMPLES_REMESSA_LANRERIA SimplesRemessaLanreria,
							FC.NOME NomeCliente,
							FTT.SUBTIPO_TRANSACAO SubtipoTransacao
						FROM FAT_MOVIMENTO_CAPA FMC
						INNER JOIN FAT_CLIENTE FC ON (FMC.CLIENTE = FC.CLIENTE)
						INNER JOIN FAT_MOVIMENTO_ITEM FMI ON 
							(FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA 
								AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
								AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR)
						INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMI.EMPRESA AND FCO.REVENDA = FMI.REVENDA AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                        WHERE FMC.EMPRESA = :Empresa AND FMC.REVENDA = :Revenda AND FMC.FATOPERACAO = :operacaoOriginal ",
                        new { identificacaoAtendimento.Empresa, identificacaoAtendimento.Revenda, operacaoOriginal = revendaOriginalConfigRemessaLanreria });
        }
    }
}
