/*
 * Records parts items in a selection identified by origin and order number, both for simulations
 * and for selections copied from an origin. AtualizaListaDeSelecionadosSimulacao validates
 * quantity and discounts, builds simulated tax parameters and client tax data, then inserts a new
 * row or updates the existing one and forwards the result to the promotion module. CriaSelecao
 * reuses or closes an open selection, creates the base record and copies the origin's items
 * through GravaRegistros; AtualizaDadosSelecionados rebuilds an existing selection the same way.
 * Two builders produce tax parameters: one from dealer parameters and the attendance contact, one
 * from simulation inputs. The file also decides which screen tabs are shown from the dealer's
 * brand.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Transactions;
using IsolationLevel = System.Data.IsolationLevel;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Returns the item counter and, on insert only, the associated items. A missing or
        /// non-positive ContadorItem means insert; a positive one means update of that item.
        /// </summary>
        public PecInsereItemConfereAssociadosModel AtualizaListaDeSelecionadosSimulacao(SelPecaPaiInsereNaSimulacaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            // Only negative quantities are rejected here, with code 412. Zero passes this check
            // and is turned into 1 further down.
            if (dadosOperacao.dadosDoItem.Quantidade < 0.0)
                throw new BeltaroException("Quantidade deve ser maior que zero!", "", (System.Diagnostics.StackTrace) null, new int?(412), "", (object) null);
            // The free-item check runs only for items flagged IndTot, and with no transaction.
            if (dadosOperacao.dadosDoItem.IndTot)
                ValidaGratuidade((SelPecaPaiInsereNaSelecaoModel) dadosOperacao, (DbTransaction) null);
            // Both discount checks run before the zero quantity is replaced, so they see the
            // quantity exactly as it arrived.
            TrataDescontoMaximoPemitido((SelPecaPaiInsereNaSelecaoModel) dadosOperacao, new double?(0.0), true);
            if (dadosOperacao.dadosDoItem.Quantidade.Equals(0.0))
                dadosOperacao.dadosDoItem.Quantidade = 1.0;

            var usaMaisDeUmaTributacao = pecParametroModulo.UsaMaisDeUmaTributacao(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda);
            
            // GravarItem, the order number and the multi-taxation flag go to the per-item maximum
            // discount check as one parameter object.
            PecParametroDescontoMaximoItem parametrosDesconto = new()
            {
                GravarItem = true,
                NumeroDeOrdem = numeroDeOrdem,
                UsaMaisDeUmaTributacao = usaMaisDeUmaTributacao,
            };
            
            this.VerificaDescontoMaximoPermitidoItem((SelPecaPaiInsereNaSelecaoModel) dadosOperacao, new double?(0.0), null,
                parametrosDesconto, true);

            // Starts with no counter and no associated items; the branches below fill the counter,
            // and only the insert branch fills the associated items.
            var pecInsereItemConfereAssociadosModel = new PecInsereItemConfereAssociadosModel()
            {
                ContadorItem = new int?(),
                ItensAssociados = (List<PecItemAssociadoModel>) null
            };
            
            // The origin is asked whether it allows item simulation only after the discount checks
            // have run.
            SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).VerificaSePermiteSimulacaoDeItens();
            
            // Holds the profitability calculation parameter as a string, so it can be compared
            // with "T".
            string parametroCalculoImposto = PecParametroModulo.GetPecParametroParaCalculoImposto(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda).ParametroCalculoRentabilidade.ToString();
            
            // Real profitability is used only when the origin is the parts management query and
            // the profitability parameter is "T".
            bool usaRentabilidadeReal = SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).AplicacaoConsultaGerencialPeca() && parametroCalculoImposto == "T";
            
            // Called after the validations and before any row is read for numbering or written, so
            // nothing is recorded for a selection that fails this call.
            this.VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(dadosOperacao.dadosOrigem.configuracaoOrigem, numeroDeOrdem);
            
            // The dealer's tax parameters supply the UF that the simulated tax builder compares
            // with the simulation UF to derive the presence indicator.
            var parametrosRevendaParaCalculoCodigoTributacaoModel = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda);
            
            var parametrosParaCalculoDeImpostosModel = this.CalculaParametrosParaCalculoDoImpostoSimulado(dadosOperacao.dadosOrigem.configuracaoOrigem, dadosOperacao.ParametrosSimulacao, parametrosRevendaParaCalculoCodigoTributacaoModel.Uf,
                dadosOperacao.contato);
            
            // Client tax data comes entirely from the simulation parameters; no client record is
            // read in this path.
            var cliCodigoTribDescOp =
                new ParametrosClienteParaCodigoTributacaoModel()
                {
                    CategoriaCliente = dadosOperacao.ParametrosSimulacao.CategoriaCliente,
                    EnderecoEntrega = dadosOperacao.ParametrosSimulacao.UfCalculoIcms,
                };

            // The IPI-in-ICMS-base flag is looked up only when the simulation gives a client
            // category; without one it stays null.
            cliCodigoTribDescOp.IncluiIpiNaBaseDoIcms = dadosOperacao.ParametrosSimulacao.CategoriaCliente.HasValue ? 
                GerRetornaCodigoFiscalDeOperacao.IncluiIpiNaBaseDoIcms(dadosOperacao.ParametrosSimulacao.CategoriaCliente.Value) : (char?) null;
                
            // The average tax burden is carried only when the ICMS state is "MT"; for any other
            // state, such as "SP", it is null.
            cliCodigoTribDescOp.CargaTributariaMedia = dadosOperacao.ParametrosSimulacao.UfCalculoIcms == "MT" ? dadosOperacao.ParametrosSimulacao.CargaTributariaMedia : new double?();
            
            // This flag is taken from the simulation's Uf, while the delivery address above uses
            // UfCalculoIcms.
            cliCodigoTribDescOp.IcmsStPelaDifal = GerEstadoModulo.EstadoRetornaIcmsPelaDifal(dadosOperacao.ParametrosSimulacao.Uf);
            
            // Example: ContadorItem null gives GetValueOrDefault(0) = 0, so the item is inserted;
            // ContadorItem 3 updates item 3.
            if (dadosOperacao.dadosDoItem.ContadorItem.GetValueOrDefault(0) <= 0)
            {
                // The new item number depends on the origin; see CalculaIndiceItemParaInsert.
                var indiceItemParaInsert = this.CalculaIndiceItemParaInsert(dadosOperacao.dadosOrigem, numeroDeOrdem);
                // false marks the record as new; the same builder gets true in the update branch.
                var selPecaPaiSelectionModel = this.PreencheDadosDoRegistro(dadosOperacao.dadosDoItem, dadosOperacao.dadosOrigem, numeroDeOrdem, indiceItemParaInsert, parametrosParaCalculoDeImpostosModel, parametrosRevendaParaCalculoCodigoTributacaoModel, cliCodigoTribDescOp, new bool?(false), usaRentabilidadeReal);
                // No contact is passed when the simulation writes a new row, unlike
                // GravaRegistros, which passes the selection's contact.
                this.GravaRegistroPecaSelecionada(selPecaPaiSelectionModel, dataProcessamento, new long?());
                pecInsereItemConfereAssociadosModel.ContadorItem = selPecaPaiSelectionModel.ContadorItem;
                // Associated items are looked up by stock code and origin only when an item is
                // inserted.
                pecInsereItemConfereAssociadosModel.ItensAssociados = new SelPecaPaiModulo().ObtemItensAssociados(new SelPecaFiltroOutrasInformacoesModel()
                {
                    CodigoEstoque = dadosOperacao.dadosDoItem.ItemEstoque,
                    CodigoOrigem = dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem,
                    Empresa = dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                    Revenda = dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                    Usuario = dadosOperacao.dadosOrigem.configuracaoOrigem.Usuario,
                    Valorizacao = dadosOperacao.valorizacao
                });
                // false tells the promotion module this is a new row; the update branch passes
                // true.
                this.norvinoPromoPecaModulo.AlteraRegistroNorvinoPromoPeca(selPecaPaiSelectionModel, dadosOperacao, false);
            }
            else
            {
                // Safe to read Value: this branch is reached only when ContadorItem is greater
                // than zero.
                var contadorItem = dadosOperacao.dadosDoItem.ContadorItem.Value;
                var selPecaPaiSelectionModel = this.PreencheDadosDoRegistro(dadosOperacao.dadosDoItem, dadosOperacao.dadosOrigem, numeroDeOrdem, contadorItem, parametrosParaCalculoDeImpostosModel, parametrosRevendaParaCalculoCodigoTributacaoModel, cliCodigoTribDescOp, new bool?(true), usaRentabilidadeReal);
                this.AtualizaRegistroPecaSelecionada(selPecaPaiSelectionModel, dataProcessamento);
                // The taxes computed for the row are copied back into the operation data before
                // GravarItem below, so that write uses the same taxes.
                dadosOperacao.detalhesDesconto.impostos = selPecaPaiSelectionModel.Impostos;
                // Origins 87, 7 and 32, like autoshop attendances, skip the counter-service write.
                bool origemSemGravacaoBalcao = dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem == 87 || dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem == 7 || dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem == 32;
                if (!SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop() && !origemSemGravacaoBalcao)
                {
                    // In the update path only, the item is also written through the
                    // counter-service module, as its stored line (insereNovo false) with the
                    // discount and taxes already worked out in the selection (editadoNaSelPecaPai
                    // true).
                    AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(beltaroPromoMotorAlteraOpcaoModulo);
                    atendimentoBalcaoModulo.GravarItem(dadosOperacao, insereNovo: false);
                }
                // The update branch leaves ItensAssociados null in the result.
                pecInsereItemConfereAssociadosModel.ContadorItem = selPecaPaiSelectionModel.ContadorItem;
                this.norvinoPromoPecaModulo.AlteraRegistroNorvinoPromoPeca(selPecaPaiSelectionModel, dadosOperacao, true);
            }
            return pecInsereItemConfereAssociadosModel;
        }
        
        /// <summary>
        /// Passes true to the origin test, while the tab check in ValidacaoAbasItensDoEstoque
        /// passes false for the same call.
        /// </summary>
        public bool PermiteSelecao(IdentificadorBaseAtendimentoModel dadosOrigem) =>
            SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).TestaSePermiteSelecaoDeItens(true);

        /// <summary>
        /// Tab flags come from the origin rules and from the dealer's brand; brands are compared as
        /// exact strings.
        /// </summary>
        public SelPecaPaiStatusAbasModel ValidacaoAbasItensDoEstoque(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            // Loads the dealer for this company and dealer pair, so its Marca can be read for each
            // brand tab.
            GerRevendaModulo gerRevendaModulo = new(dadosOrigem.Empresa, dadosOrigem.Revenda);
            var pecStatusAbasModel = new SelPecaPaiStatusAbasModel()
            {
                AbaSelecaoVisivel = SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).TestaSePermiteSelecaoDeItens(false),
                AbaSimulacaoVisivel = true,
                SelFornecedoresDshVisivel = SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).TestaSelFornecedoresDshVisivel(),
                AbaFordVisivel = (gerRevendaModulo.Marca == "FORD"),
                AbaAutoGiroVisivel = (gerRevendaModulo.Marca == "GM"),
            };
            // The VW tab covers both VW and VALVIVIA dealers.
            pecStatusAbasModel.AbaVwVisivel = (gerRevendaModulo.Marca == "VW" || gerRevendaModulo.Marca == "VALVIVIA");
            // Each brand tab is shown only for its exact brand string, so at most one of these
            // brand flags is true.
            pecStatusAbasModel.AbaIxvivanVisivel = (gerRevendaModulo.Marca == "IXVIVAN");
            pecStatusAbasModel.AbaConsultaGerencialVisivel = (gerRevendaModulo.Marca == "TOYO");
            pecStatusAbasModel.CampoQtdOrdemVisivel = (gerRevendaModulo.Marca == "CUMI");
            // The lost-sale button depends on the origin, not on the brand.
            pecStatusAbasModel.BtnVendaPerdidaVisivel = SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).PermiteRegistroVendaPerdida();
            // The factory class selector follows the AutoGiro tab, so it is shown only for "GM"
            // dealers.
            pecStatusAbasModel.SelClasseFabricaVisivel = pecStatusAbasModel.AbaAutoGiroVisivel ;
            return pecStatusAbasModel;
        }

        /// <summary>
        /// Returns the simultaneous-edit block message for an open selection of this origin;
        /// CriaSelecao treats an empty string as no block.
        /// </summary>
        public string MensagemSelecaoEmAndamento(SelPecaPaiConfiguraOrigemModel dadosOrigem)
        {
            SelPecaPaiDadosSelecaoEmAberto dadosSelecaoAberta = this.VerificaSeExisteSelecaoAbertaParaOrigem(dadosOrigem);
            // Passes false as the third argument, where CriaSelecao passes true for the same
            // check.
            return this.VerificaBloqueioParaEdicaoSimultanea(dadosSelecaoAberta, dadosOrigem.configuracaoOrigem, false);
        }

        /// <summary>
        /// Returns the item number used for a newly inserted row of the selection.
        /// </summary>
        private int CalculaIndiceItemParaInsert(SelPecaPaiConfiguraOrigemModel dadosOrigem, int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            switch (dadosOrigem.configuracaoOrigem.CodigoOrigem)
            {
                // Origins 27 and 28 take the next item number from the request's BRIRAZO_PECA
                // counter instead of the highest existing item plus one. The returned value is
                // used as is, with no increment here.
                case 27:
                case 28:
                    // Contact and request number come from the selection parameters, not from the
                    // origin configuration.
                    return this.DbContext.ExecuteScalar<int>("SELECT BRIRAZO_PECA FROM OFI_SOLICITACAO\n                              WHERE EMPRESA = :Empresa\n                                AND REVENDA = :Revenda\n                                AND CONTATO = :Contato\n                                AND NRO_SOLICITACAO = :Solicitacao ", (object) new
                    {
                        Empresa = dadosOrigem.configuracaoOrigem.Empresa,
                        Revenda = dadosOrigem.configuracaoOrigem.Revenda,
                        Contato = dadosOrigem.parametrosSelecao.Contato,
                        Solicitacao = dadosOrigem.parametrosSelecao.Solicitacao,
                    }, dbTransaction);
                default:
                    // Other origins use the highest ITEM already stored for this company, dealer,
                    // origin and order plus one; for items 1, 2 and 5 the new item is 6.
                    return this.DbContext.ExecuteScalar<int>("SELECT MAX(ITEM) FROM PEC_PECA_SELECAO WHERE\n                                    EMPRESA = :Empresa\n                                AND REVENDA = :Revenda\n                                AND ORIGEM = :CodigoOrigem\n                                AND ORDEM = :numeroDeOrdem ", (object) new
                    {
                        Empresa = dadosOrigem.configuracaoOrigem.Empresa,
                        Revenda = dadosOrigem.configuracaoOrigem.Revenda,
                        CodigoOrigem = dadosOrigem.configuracaoOrigem.CodigoOrigem,
                        numeroDeOrdem = numeroDeOrdem,
                    }, dbTransaction) + 1;
            }
        }

        /// <summary>
        /// Returns the order number the caller must use for later item writes: a reused open
        /// selection, the given simulation order, or a newly created one.
        /// </summary>
        private int CriaSelecao(
            SelPecaPaiConfiguraOrigemModel dadosOrigem,
            DateTime? dataProcessamento,
            bool atendimentoSimulado,
            int? numeroOrdemSimulacao,
            DbTransaction dbTransaction = null)
        {
            // The open-selection lookup takes the simulation order number, so the simulation and
            // normal paths can find different selections.
            SelPecaPaiDadosSelecaoEmAberto dadosSelecaoAberta = this.VerificaSeExisteSelecaoAbertaParaOrigem(dadosOrigem, numeroOrdemSimulacao, dbTransaction);
            if (atendimentoSimulado)
            {
                if (dadosSelecaoAberta != null)
                {
                    // A simulation reuses its order only when an open selection exists and the
                    // number is given and not -1; otherwise a new base record is created and the
                    // open one is left as it is.
                    if (numeroOrdemSimulacao.HasValue && numeroOrdemSimulacao.Value != -1)
                    {
                        return numeroOrdemSimulacao.Value;
                    }
                }
            }
            else if (dadosSelecaoAberta != null)
            {
                // An empty block message means the open selection can be reused as it is and no
                // items are copied again.
                if (this.VerificaBloqueioParaEdicaoSimultanea(dadosSelecaoAberta, dadosOrigem.configuracaoOrigem, true, dbTransaction).Length == 0)
                    return dadosSelecaoAberta.Ordem;
                // When the open selection is blocked, it is closed before a new one is created, so
                // the origin does not keep two open selections.
                this.EncerraSelecao(dadosOrigem.configuracaoOrigem, dadosSelecaoAberta.Ordem, dadosOrigem.parametrosSelecao, dbTransaction, false, false);
            }
            // The base record must exist first, because its order number keys every item row
            // written below.
            int numeroDeOrdem = this.CriaRegistroBase(dadosOrigem, dataProcessamento, atendimentoSimulado, dbTransaction);
            // Items to copy are loaded from the source the origin describes for these selection
            // parameters, inside the same transaction.
            List<SelPecaPaiDadosOrigemParaSelecao> dadosSelecionadosNaOrigem = this.CarregaDadosSelecionados(SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).OrigemDadosSelecionados(dadosOrigem.parametrosSelecao), dbTransaction);
            this.GravaRegistros(dadosSelecionadosNaOrigem, dadosOrigem, numeroDeOrdem, dataProcessamento, dbTransaction);
            return numeroDeOrdem;
        }
        /// <summary>
        /// Rebuilds an existing selection: all its items are deleted, then reloaded from the origin
        /// and written again under the same order number.
        /// </summary>
        public void AtualizaDadosSelecionados(SelPecaPaiConfiguraOrigemModel dadosOrigem, int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            this.ApagaTodosOsItensDaSelecao(dadosOrigem.configuracaoOrigem, numeroDeOrdem, dbTransaction);
            List<SelPecaPaiDadosOrigemParaSelecao> dadosSelecionadosNaOrigem = this.CarregaDadosSelecionados(SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).OrigemDadosSelecionados(dadosOrigem.parametrosSelecao));
            // No processing date is passed here, so the rewritten rows get a null date.
            this.GravaRegistros(dadosSelecionadosNaOrigem, dadosOrigem, numeroDeOrdem, new DateTime?(), dbTransaction);
        }
        /// <summary>
        /// Writes each origin item as a selection row. Tax parameters, dealer taxation and client
        /// data are computed once for the whole batch, before the loop.
        /// </summary>
        private void GravaRegistros(List<SelPecaPaiDadosOrigemParaSelecao> dadosSelecionadosNaOrigem, SelPecaPaiConfiguraOrigemModel dadosOrigem, int numeroDeOrdem, DateTime? dataProcessamento, DbTransaction dbTransaction = null)
        {
            var proximoContador = 1;
            var parametrosParaCalculoDeImpostosModel = this.CalculaParametrosParaCalculoDoImposto(dadosOrigem.configuracaoOrigem, dadosOrigem.parametrosSelecao.Contato, "", dbTransaction, dadosOrigem.parametrosSelecao);
            ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosTributacao = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(dadosOrigem.configuracaoOrigem.Empresa, dadosOrigem.configuracaoOrigem.Revenda);
            long codigoCliente = parametrosParaCalculoDeImpostosModel.CodigoCliente;
            // The client used for taxation is the one found while building the tax parameters; it
            // is the same for every row.
            ParametrosClienteParaCodigoTributacaoModel parametrosCliente = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(codigoCliente);
            foreach (SelPecaPaiDadosOrigemParaSelecao origemParaSelecao in dadosSelecionadosNaOrigem)
            {
                // The argument proximoContador++ is evaluated for every item, even when the item
                // brings its own counter. Example: counters null, 5, null give items 1, 5 and 3.
                var contadorItem = origemParaSelecao.ContadorItem.GetValueOrDefault(proximoContador++);
                // A wildcard item is kept only when the item allows it, the user is not negative
                // and permission 906 is granted; in every other case ItemCoringa is cleared.
                if (origemParaSelecao.PermitirItemCoringa && dadosOrigem.configuracaoOrigem.Usuario >= 0)
                {
                    origemParaSelecao.PermitirItemCoringa = new FuncoesGerais().PermissaoFuncao(dadosOrigem.configuracaoOrigem.Usuario, 906);
                    if (!origemParaSelecao.PermitirItemCoringa)
                        origemParaSelecao.ItemCoringa = null;
                }
                else
                {
                    origemParaSelecao.ItemCoringa = null;
                }
                // true is always passed for real profitability here, while the simulation path
                // computes it from the origin and parameter.
                SelPecaPaiSelectionModel registroSelecionado = this.PreencheDadosDoRegistro(origemParaSelecao, dadosOrigem, numeroDeOrdem, contadorItem, parametrosParaCalculoDeImpostosModel, parametrosTributacao, parametrosCliente, new bool?(false), true, dbTransaction);
                this.GravaRegistroPecaSelecionada(registroSelecionado, dataProcessamento, dadosOrigem.parametrosSelecao.Contato, dbTransaction);
            }
        }
        
        /// <summary>
        /// Builds tax parameters from dealer settings and the attendance contact. Real
        /// profitability is used when a client is found, or when the origin is the management query
        /// and the parameter is "T"; otherwise only the department is filled.
        /// </summary>
        public ParametrosParaCalculoDeImpostosModel CalculaParametrosParaCalculoDoImposto(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            long? contato,
            string TipoTransacao = "",
            DbTransaction dbTransaction = null,
            ParametrosSelecaoPecasModel parametrosSelecao = null)
        {
            ParametrosParaCalculoDeImpostosModel calculoDeImpostosModel = new ParametrosParaCalculoDeImpostosModel();
            PecParametroParaCalculoImpostoModel calculoImpostoModel = PecParametroModulo.GetPecParametroParaCalculoImposto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);

            var parametroCalculoRentabilidade = calculoImpostoModel.ParametroCalculoRentabilidade.ToString();

            // ICMS is considered in profitability only when the parameter is "T"; any other value
            // forces 'N'.
            calculoDeImpostosModel.ConsiderarIcmsRent = parametroCalculoRentabilidade == "T" ? calculoImpostoModel
                .ConsiderarIcmsRent : new char?('N');
            
            calculoDeImpostosModel.CategoriaPecaSubstituicaoTributaria = calculoImpostoModel.CategoriaPecasST;
            // A missing ICMS-retained base setting is read as 'N'.
            calculoDeImpostosModel.BaseCalculoIcmsRetido = calculoImpostoModel.ParaBaseIcmsRetido.GetValueOrDefault('N');
            calculoDeImpostosModel.CodigoCliente = this.AchaClienteAtendimento(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato, parametroCalculoRentabilidade);
            // The && binds before ||, so a client code above zero enables real profitability on
            // its own, whatever the parameter.
            calculoDeImpostosModel.UsaRentabilidadeReal = calculoDeImpostosModel.CodigoCliente > 0 || SelPecaPaiOrigemModulo
                .TestaOrigem(configuracaoOrigem).AplicacaoConsultaGerencialPeca() && parametroCalculoRentabilidade == "T";
            if (calculoDeImpostosModel.UsaRentabilidadeReal)
            {
                // A non-empty transaction type from the caller is trimmed and used; otherwise it
                // is looked up from the attendance and client.
                if (TipoTransacao != null && !TipoTransacao.Equals(""))
                    calculoDeImpostosModel.TipoTransacao = TipoTransacao.Trim();
                else
                    calculoDeImpostosModel.TipoTransacao = this.PesquisaTipoTransacao(configuracaoOrigem, contato, new int?(calculoDeImpostosModel.CodigoCliente), parametrosSelecao);
                calculoDeImpostosModel.IndicadorDePresenca = this.AchaIndicadorDePresenca(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato, dbTransaction);
                calculoDeImpostosModel.CodigoTributacaoTarifaReduzida = this.ObtemCodigoTributacaoReduzida(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, calculoDeImpostosModel.CodigoCliente);
                calculoDeImpostosModel.UfRevenda = GerRevendaModulo.GetUF(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);
                // The PIS/COFINS flags are derived from the transaction type, so they use the
                // value chosen just above.
                calculoDeImpostosModel.CalculaPisCofins = this.TransacaoIncluiPisCofins(calculoDeImpostosModel.TipoTransacao);
                calculoDeImpostosModel.PossuiInscricaoSuframa = this.InscricaoSuframaDoCliente(calculoDeImpostosModel.CodigoCliente).HasValue;
                calculoDeImpostosModel.ExcluiIcmsBasePisCofins = this.TransacaoExcluiICMSBasePisCofins(calculoDeImpostosModel.TipoTransacao, dbTransaction);
            }
            else
                calculoDeImpostosModel.CodigoDepartamento = new int?(SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).DepartamentoOrigem(contato));
            return calculoDeImpostosModel;
        }

        /// <summary>
        /// Builds tax parameters for a simulation from its own inputs instead of a stored client,
        /// so the client code is always 0.
        /// </summary>
        private ParametrosParaCalculoDeImpostosModel CalculaParametrosParaCalculoDoImpostoSimulado(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            SelPecaPaiParametrosSimulacaoModel parametrosSimulacao,
            string ufRevenda,
            long? contato)
        {
            // The origin's department is needed in both branches: for the presence indicator, or
            // as the department when real profitability is off.
            int operacao = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).DepartamentoOrigem(contato);
            ParametrosParaCalculoDeImpostosModel calculoDeImpostosModel = new ParametrosParaCalculoDeImpostosModel();
            PecParametroParaCalculoImpostoModel calculoImpostoModel = PecParametroModulo.GetPecParametroParaCalculoImposto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);
            string calculoRentabilidade = calculoImpostoModel.ParametroCalculoRentabilidade.ToString();
            calculoDeImpostosModel.ConsiderarIcmsRent = calculoRentabilidade == "T" ? calculoImpostoModel.ConsiderarIcmsRent : new char?('N');
            calculoDeImpostosModel.CategoriaPecaSubstituicaoTributaria = calculoImpostoModel.CategoriaPecasST;
            // The ICMS-retained base is used only when the simulation asks for it; otherwise it is
            // 'N' even when the dealer parameter is set.
            calculoDeImpostosModel.BaseCalculoIcmsRetido = parametrosSimulacao.SimulacaoCalculaIcmsRetido ? calculoImpostoModel.ParaBaseIcmsRetido.GetValueOrDefault('N') : 'N';
            calculoDeImpostosModel.CodigoCliente = 0;
            // Asking for retained ICMS in the simulation turns on real profitability on its own,
            // even outside the management query.
            calculoDeImpostosModel.UsaRentabilidadeReal = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).AplicacaoConsultaGerencialPeca() && calculoRentabilidade == "T" || parametrosSimulacao.SimulacaoCalculaIcmsRetido;
            if (calculoDeImpostosModel.UsaRentabilidadeReal)
            {
                calculoDeImpostosModel.TipoTransacao = parametrosSimulacao.TipoTransacao;
                // The presence indicator compares the dealer UF with the simulation UF; for "SP"
                // and "SP" it passes true.
                calculoDeImpostosModel.IndicadorDePresenca = this.CalculaIndicadorPresencaSimulacao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, operacao, ufRevenda == parametrosSimulacao.Uf);
                int codigoTributacaoReduzida;
                // An individual client never gets the reduced tax code; a company gets it only
                // when it is flagged as using a reduced base, otherwise 0.
                if (!parametrosSimulacao.ClientePessoaFisica.GetValueOrDefault(false))
                {
                    var clienteUsaBaseReduzida = parametrosSimulacao.ClienteUsaBaseReduzida;
                    codigoTributacaoReduzida = !clienteUsaBaseReduzida.GetValueOrDefault(false) ? 0 : this.ObtemCodigoTributacaoReduzida(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);
                }
                else
                    codigoTributacaoReduzida = 0;
                calculoDeImpostosModel.CodigoTributacaoTarifaReduzida = codigoTributacaoReduzida;
                calculoDeImpostosModel.UfRevenda = ufRevenda;
                calculoDeImpostosModel.CalculaPisCofins = this.TransacaoIncluiPisCofins(calculoDeImpostosModel.TipoTransacao);
                // SUFRAMA registration counts only for non-individual clients that are flagged as
                // having it; a missing flag is read as false.
                calculoDeImpostosModel.PossuiInscricaoSuframa = !parametrosSimulacao.ClientePessoaFisica.GetValueOrDefault(false) && parametrosSimulacao.ClienteTemInscricaoSuframa.GetValueOrDefault(false);
            }
            else
                calculoDeImpostosModel.CodigoDepartamento = new int?(operacao);
            return calculoDeImpostosModel;
        }
    }
}
