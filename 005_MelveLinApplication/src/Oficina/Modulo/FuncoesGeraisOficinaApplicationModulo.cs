/*
 * Computes workshop part prices and also resolves service prices, payment forms, transaction
 * types, attendance cancellation and a service-order part's ICMS rate, mostly by combining
 * lower-level part, billing, workshop and CRM modules over one database context. Part pricing goes
 * through a public entry point. It loads any missing parameter lazily, picks a base price from the
 * service type and a valorization code, and applies ABC or price-policy adjustments and a
 * promotion. It then enforces a floor and adds the transaction-type surcharge, with a private
 * overload handling the per-code price lookups. Cancellation runs in two stages: a validation step
 * rejects attendances that are closed, have a service order or have committed parts, then the
 * executor confirms, deletes or finalizes the attendance's data in one transaction and records a
 * follow-up note after commit. Errors reach the caller either as a BeltaroException or as a false
 * result with a message, depending on PerguntarCancelamento.
 */
using System;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.Enums;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Faturamento.Modulos;
using MelveLin.Mobile.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Classe para as funções gerais da aplicação Oficina
    /// </summary>
    public class FuncoesGeraisOficinaApplicationModulo : BaseModulo, IFuncoesGeraisOficinaApplicationModulo
    {
        /// <summary>
        /// Collaborating modules built once per instance by Inicializa. Every one receives the same
        /// context, so their queries run on the same session as this class and can take part in a
        /// caller's transaction.
        /// </summary>
        private OfiTipoServicoModulo ofiTipoServicoModulo { get; set; }
        private FatTipoTransacaoModulo fatTipoTransacaoModulo { get; set; }
        private PecParametroModulo pecParametroModulo { get; set; }
        private PecItemRevendaModulo pecItemRevendaModulo { get; set; }
        private PecPoltDeptoAbcModulo pecPoltDeptoAbcModulo { get; set; }
        private FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo { get; set; }
        private PecPrecoCustoModulo pecPrecoCustoModulo { get; set; }
        private PecItemEstoqueModulo pecItemEstoqueModulo { get; set; }
        private FuncoesGerais funcoesGerais { get; set; }

        #region Construtores 

        /// <summary>
        /// Creates every collaborating module on the context it is given. The constructor passes
        /// the resolved context here, so these modules and this class's own DbContext queries point
        /// at the same database session.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            ofiTipoServicoModulo = new OfiTipoServicoModulo(dbContext);
            fatTipoTransacaoModulo = new FatTipoTransacaoModulo(dbContext);
            pecParametroModulo = new PecParametroModulo(dbContext);
            pecItemRevendaModulo = new PecItemRevendaModulo(dbContext);
            pecPoltDeptoAbcModulo = new PecPoltDeptoAbcModulo(dbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(dbContext);
            pecPrecoCustoModulo = new PecPrecoCustoModulo(dbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(dbContext);
            funcoesGerais = new FuncoesGerais(dbContext);
        }


        /// <summary>
        /// When no context is passed, the base class's DbContext is handed to Inicializa in place
        /// of null, so the collaborating modules share the base context.
        /// </summary>
        public FuncoesGeraisOficinaApplicationModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext ?? DbContext);
        }

        #endregion Construtores

        #region Preço da peça

        /// <summary>
        /// Busca o preço de uma peça conforme a tabela o último preço de compra da peça, ou por valorização na tabela OFI_REG_TIPO_TRANSACAO
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="pTipoTrans"></param>
        /// <returns></returns>
        public decimal BuscaPrecoPeca(int pEmpresa, int pRevenda, int pItemEstoque, TipoServicoOficinaEnum pTipo, string pValorizacao, PrecoPecaModel pPrecoPeca = null, PecParametroPrecoMarkupModel parametrosPrecoMarkup = null, string pTipoServico = null, string pTipoTransacao = null, string pTipoTransacaoParametros = null, int pCliente = 0, int? pDepartamentoPromocao = null, int? pDepartamentoVendedor = null, bool pUsaPrecoSiteVW = false, bool? pUsaPoliticaAbc = null, bool? pUsaPoliticaPreco = null, int? pPoliticaUnica = null, PecParametroPctPolitica pPoliticas = null, int pPoliticaAtual = 0, int? pUsuario = null, IDbTransaction transaction = null)
        {
            // A service type with its own valorization code takes over. When one is found,
            // ignoraValorizacao turns off the transaction-type valorization lookups below and
            // keeps the Garantia and Interno branches from running.
            string lValorizacao = string.IsNullOrEmpty(pTipoServico) ? null : ofiTipoServicoModulo.ObterValorizacao(pEmpresa, pRevenda, pTipoServico, transaction);
            bool ignoraValorizacao = !string.IsNullOrEmpty(lValorizacao);
            bool lUsaMarkup = false;
            decimal lPreco = 0;

            // Each ?? below loads a value only when the caller did not pass it, so a caller
            // pricing many items can fetch these once and pass them on every call. The seller
            // department defaults to the department of the user in the request context.
            pTipoTransacaoParametros = pTipoTransacaoParametros ?? new OfiParametroModulo().ObterTipoTransacaoParametros(pEmpresa, pRevenda, pTipo);
            pPrecoPeca = pPrecoPeca ?? pecItemEstoqueModulo.ObterPrecos(pEmpresa, pItemEstoque, transaction);
            pDepartamentoVendedor = pDepartamentoVendedor ?? new FatVendedorModulo().ObterDepartamento(pEmpresa, pRevenda, Convert.ToInt32(ContextRequest.ContextUser()));
            parametrosPrecoMarkup = parametrosPrecoMarkup ?? pecParametroModulo.ObterParametrosPrecoMarkup(pEmpresa, pRevenda, transaction);
            // ObterPoliticaPreco also fills pUsaPoliticaPreco and pPoliticaUnica by ref, but only
            // when pPoliticas is null. If the caller supplies policies, those two flags stay as
            // passed.
            pPoliticas = pPoliticas ?? pecParametroModulo.ObterPoliticaPreco(pEmpresa, pRevenda, ref pUsaPoliticaPreco, ref pPoliticaUnica, pUsuario, transaction);

            // The price from the service type's code is only a first value. In the Normal and
            // RetornoVisita branch it is always replaced by the markup, alternative or public
            // price. Garantia, Interno and Cortesia keep it. pValorizacao is overwritten so the
            // ABC and policy steps also use the service type's code. The overload gets false for
            // reposition, so code "R" yields 0 here.
            if (ignoraValorizacao)
            {
                pValorizacao = lValorizacao;
                lPreco = BuscaPrecoPeca(pEmpresa, pRevenda, pItemEstoque, lValorizacao, pPrecoPeca.PrecoGarantia, pTipoTransacao, pCliente, false, transaction);
            }

            // Normal and RetornoVisita share the public pricing path in this order: base price,
            // then ABC or policy adjustment, then promotion, then the average-cost fallback.
            if (pTipo == TipoServicoOficinaEnum.Normal || pTipo == TipoServicoOficinaEnum.RetornoVisita)
            {
                // Without a service-type code, the transaction type supplies the valorization
                // code.
                if (!ignoraValorizacao && !string.IsNullOrEmpty(pTipoTransacao))
                {
                    lValorizacao = fatTipoTransacaoModulo.ObterValorizacao(pTipoTransacao, transaction);
                }

                // Markup and the alternative-price check are considered only for code "P" or when
                // no code was found.
                if (lValorizacao == "P" || string.IsNullOrEmpty(lValorizacao))
                {
                    // Markup needs loaded parameters and a positive markup price on the item.
                    // Otherwise lUsaMarkup stays false and the public price is used later.
                    if (parametrosPrecoMarkup != null && pPrecoPeca.PrecoMarkup > 0)
                    {
                        // When markup is limited to a comma-separated department list,
                        // UsaPrecoMarkupBD becomes 'S' or 'N' by exact text match of the seller's
                        // department. For example, "10,20" matches department 20 but not 2, and
                        // "10, 20" does not match 20 because of the space. The parameters object
                        // is changed in place, so a reused instance keeps this value.
                        if (parametrosPrecoMarkup.UsaPrecoMarkup && !string.IsNullOrEmpty(parametrosPrecoMarkup.DepartamentosComPrecoMarkup))
                        {
                            if (parametrosPrecoMarkup.DepartamentosComPrecoMarkup.Split(',').Contains(Convert.ToString(pDepartamentoVendedor.Value)))
                            {
                                parametrosPrecoMarkup.UsaPrecoMarkupBD = 'S';
                            }
                            else
                            {
                                parametrosPrecoMarkup.UsaPrecoMarkupBD = 'N';
                            }
                        }

                        // lUsaMarkup later stops the public price from replacing the markup price.
                        lUsaMarkup = parametrosPrecoMarkup.UsaPrecoMarkup;

                        if (lUsaMarkup)
                        {
                            lPreco = pPrecoPeca.PrecoMarkup;
                        }
                    }

                    // The module settles the final alternative-price flag from the caller's value
                    // and the company and branch settings. It is consulted only on this "P"/empty
                    // path, so other codes keep the caller's flag.
                    pUsaPrecoSiteVW = funcoesGeraisOficinaModulo.UtilizaPrecoSiteVW(pEmpresa, pRevenda, pUsaPrecoSiteVW, transaction);
                }

                // The alternative price wins over both markup and public price, and it skips the
                // ABC, policy and promotion adjustments.
                if (pUsaPrecoSiteVW)
                {
                    lPreco = pPrecoPeca.PrecoAlternativo;
                }
                else
                {
                    // The public price is the default base when markup did not apply.
                    if (!lUsaMarkup)
                    {
                        lPreco = pPrecoPeca.PrecoPublicoAtual;
                    }

                    // For a code other than "P" taken from the transaction type, that code's price
                    // replaces the public price. "R" yields 0 here, which can then reach the
                    // average-cost fallback below.
                    if (!ignoraValorizacao && lValorizacao != "P" && !string.IsNullOrEmpty(lValorizacao))
                    {
                        lPreco = BuscaPrecoPeca(pEmpresa, pRevenda, pItemEstoque, lValorizacao, pPrecoPeca.PrecoGarantia, pTipoTransacao, pCliente, false, transaction);
                    }

                    // The ABC classification takes precedence over the general price policy, and
                    // only one of the two is applied.
                    decimal lPolitica = 0;

                    if (UtilizaPoliticaAbc(pEmpresa, pRevenda, pItemEstoque, pDepartamentoVendedor.Value, pValorizacao, ref lPolitica, pUsaPoliticaAbc, transaction))
                    {
                        // The ABC percentage is added on top. For example, a price of 200 with a 5
                        // percent policy adds 10 and gives 210, with the increment passed through
                        // RoundToCNPDecimal(-2).
                        lPreco += (lPreco * lPolitica / 100).RoundToCNPDecimal(-2);
                    }
                    else if (pUsaPoliticaPreco ?? false)
                    {
                        // Reached only when the ABC policy did not apply and the price-policy flag
                        // is true. A null flag counts as false.
                        lPreco = funcoesGeraisOficinaModulo.CalculaPrecoPelaPolitica(pPoliticas, pPoliticaAtual, pValorizacao, lPreco);
                    }

                    // A promotion price found for the current date, item and promotion department
                    // replaces everything computed so far, including policy adjustments. A missing
                    // department is passed as an empty string.
                    double? lPrecoPromocao = PecPrecoCustoModulo.VerificaPrecoPromocao(pEmpresa, pRevenda, pDepartamentoPromocao.HasValue ? Convert.ToString(pDepartamentoPromocao) : "", DateTime.Now, pItemEstoque);
                    if (lPrecoPromocao != null)
                    {
                        lPreco = Convert.ToDecimal(lPrecoPromocao);
                    }
                }
                // A zero or negative price falls back to the average accounting price, or to 0 if
                // none exists. The 0.01 floor below then applies.
                if (Convert.ToDouble(lPreco) < 0.001)
                {
                    lPreco = Convert.ToDecimal(pecPrecoCustoModulo.CalculaPrecoMedioContabil(pEmpresa, pRevenda, pItemEstoque) ?? 0);
                }
            }
            else if (pTipo == TipoServicoOficinaEnum.Garantia && !ignoraValorizacao)
            {
                // Garantia picks its code from the explicit transaction type, or from the
                // parameters' default, and defaults to "G". It is the only path that enables "R"
                // reposition cost.
                lValorizacao = fatTipoTransacaoModulo.ObterValorizacao(string.IsNullOrEmpty(pTipoTransacao) ? pTipoTransacaoParametros : pTipoTransacao, transaction);

                if (string.IsNullOrEmpty(lValorizacao))
                {
                    lValorizacao = "G";
                }

                lPreco = BuscaPrecoPeca(pEmpresa, pRevenda, pItemEstoque, lValorizacao, pPrecoPeca.PrecoGarantia, pTipoTransacao, pCliente, true, transaction);
            }
            else if (pTipo == TipoServicoOficinaEnum.Interno && !ignoraValorizacao)
            {
                // Internal services always use the average-cost code "M". The explicit or default
                // transaction type is passed along, so PIS/COFINS incidence follows it.
                lPreco = BuscaPrecoPeca(pEmpresa, pRevenda, pItemEstoque, "M", pPrecoPeca.PrecoGarantia, string.IsNullOrEmpty(pTipoTransacao) ? pTipoTransacaoParametros : pTipoTransacao, pCliente, false, transaction);
            }

            // Every path ends at 0.01 or more, so a missing or zero price is never returned as 0.
            // Cortesia has no branch above, so it gets 0.01 before the surcharge unless the
            // service type supplied a price.
            if (lPreco < 0.01M)
            {
                lPreco = 0.01M;
            }

            // Interno and Garantia run the policy calculation after the floor, with valorization
            // null and "G" respectively. This happens even when the service-type code was used.
            if (pTipo == TipoServicoOficinaEnum.Interno)
            {
                lPreco = funcoesGeraisOficinaModulo.CalculaPrecoPelaPolitica(pPoliticas, pPoliticaAtual, null, lPreco);
            }
            else if (pTipo == TipoServicoOficinaEnum.Garantia)
            {
                lPreco = funcoesGeraisOficinaModulo.CalculaPrecoPelaPolitica(pPoliticas, pPoliticaAtual, "G", lPreco);
            }

            // The transaction-type surcharge is applied last on every path, using the explicit
            // type or the parameters' default. It works on the price after the floor and the
            // policy adjustment.
            if (!string.IsNullOrEmpty(pTipoTransacao))
            {
                lPreco = fatTipoTransacaoModulo.CalculaPrecoAcrescimo(pTipoTransacao, lPreco);
            }
            else
            {
                lPreco = fatTipoTransacaoModulo.CalculaPrecoAcrescimo(pTipoTransacaoParametros, lPreco);
            }

            return lPreco;
        }

        /// <summary>
        /// Busca o preço da peça de acordo com a valorização da tabela OFI_REG_TIPO_TRANSACAO
        /// </summary>
        /// <param name="pEmpresa">Empresa</param>
        /// <param name="pRevenda">Revenda</param>
        /// <param name="pItemEstoque">Item Estoque</param>
        /// <param name="pValorizacao">Valorização. P = Preço Peça, G = Preço Garantia, M = Preço Médio, R = Custo Reposição</param>
        /// <param name="pPrecoGarantia">Preço Garantia</param>
        /// <param name="pTipoTransacao">Tipo Transação</param>
        /// <param name="pCliente">Código Cliente</param>
        /// <param name="pVerificaValorizacaoReposicao">Flag se verifica valorização de Custo de Reposição</param>
        private decimal BuscaPrecoPeca(int pEmpresa, int pRevenda, int pItemEstoque, string pValorizacao, decimal pPrecoGarantia, string pTipoTransacao = null, int pCliente = 0, bool pVerificaValorizacaoReposicao = false, IDbTransaction transaction = null)
        {
            // Maps a valorization code to a price: "G" returns the warranty price passed in, "M"
            // the computed cost, and "R" the reposition cost only when the flag allows it. "P",
            // unknown codes, "R" without the flag, and null or empty all return 0, which leaves
            // the choice of price to the caller.
            if (!string.IsNullOrEmpty(pValorizacao))
            {
                if (pValorizacao == "G")
                {
                    return pPrecoGarantia;
                }
                else if (pValorizacao == "M")
                {
                    // PIS/COFINS incidence depends on the item and the transaction type, and it is
                    // passed into the cost calculation.
                    bool pIncidePisCofins = pecItemEstoqueModulo.IncidePisCofins(pEmpresa, pItemEstoque, pTipoTransacao, transaction);
                    return Convert.ToDecimal(pecPrecoCustoModulo.CalculaPrecoCusto(pEmpresa, pRevenda, pItemEstoque, pTipoTransacao, pIncidePisCofins, pCliente));
                }
                else if (pValorizacao == "R" & pVerificaValorizacaoReposicao)
                {
                    return Convert.ToDecimal(funcoesGerais.CalculaCustoReposicao(pEmpresa, pRevenda, pItemEstoque, transaction));
                }
            }

            return 0;
        }

        /// <summary>
        /// Método para buscar a política ABC    
        /// </summary> 
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="pDepartamento"></param>
        private bool UtilizaPoliticaAbc(int pEmpresa, int pRevenda, int pItemEstoque, int pDepartamento, string pValorizacao, ref decimal pPolitica, bool? pUsaPoliticaAbc = null, IDbTransaction transaction = null)
        {
            // A null flag is resolved from the part parameters of the company and branch. An
            // explicit true or false skips that query.
            pUsaPoliticaAbc = pUsaPoliticaAbc ?? pecParametroModulo.UtilizaPoliticaAbc(pEmpresa, pRevenda, transaction);

            if (pUsaPoliticaAbc ?? false)
            {
                // Items without an ABC class get no department percentage. In that case pPolitica
                // keeps its incoming value, which BuscaPrecoPeca always sets to 0.
                string classificacaoAbc = pecItemRevendaModulo.ObterClassificacaoAbc(pEmpresa, pRevenda, pItemEstoque, transaction);

                if (!string.IsNullOrEmpty(classificacaoAbc))
                {
                    pPolitica = pecPoltDeptoAbcModulo.ObterPolitica(pEmpresa, pRevenda, pDepartamento, classificacaoAbc, pValorizacao, transaction);
                }

                // Only a positive percentage counts as applying. Zero or negative values return
                // false, so the caller moves on to the general price policy.
                return pPolitica > 0;
            }

            return false;
        }

        #endregion Preço da peça

        /// <summary>
        /// Método para verificar se existe política de preço de serviços vigente para o cliente, e retorná-la
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pCliente"></param>
        /// <param name="pContato"></param>
        /// <returns>Model da política de preço para o serviço</returns>
        public OfiPoliticaPrecoModel ObterPoliticaPrecoServico(int pEmpresa, int pRevenda, int pCliente, long pContato = 0)
        {
            // Delegates unchanged to the workshop module created in Inicializa, so it runs on this
            // instance's context.
            return funcoesGeraisOficinaModulo.ObterPoliticaPrecoServico(pEmpresa, pRevenda, pCliente, pContato);
        }

        /// <summary>
        /// Método para retornar o valor numérico do tipo de serviço
        /// </summary>
        /// <param name="tipoServicoOficina">Tipo Serviço Oficina</param>
        /// <returns>Tipo de Serviço correspondente ao caractere ('E','R','G','I','C')</returns>
        public TipoServicoOficinaEnum RetornaNumTipoServicoOficina(char? tipoServicoOficina)
        {
            // Null or any unlisted character falls through to Normal. 'E', 'D', 'F' and 'H' map to
            // Normal explicitly, so 'X' and 'E' give the same result.
            TipoServicoOficinaEnum tipoServicoOfi = TipoServicoOficinaEnum.Normal;
            if (tipoServicoOficina != null)
            {
                switch (tipoServicoOficina)
                {
                    case 'E':
                    case 'D':
                    case 'F':
                    case 'H':
                        tipoServicoOfi = TipoServicoOficinaEnum.Normal;
                        break;
                    case 'R':
                        tipoServicoOfi = TipoServicoOficinaEnum.RetornoVisita;
                        break;
                    case 'G':
                        tipoServicoOfi = TipoServicoOficinaEnum.Garantia;
                        break;
                    case 'I':
                        tipoServicoOfi = TipoServicoOficinaEnum.Interno;
                        break;
                    case 'C':
                        tipoServicoOfi = TipoServicoOficinaEnum.Cortesia;
                        break;
                }
            }

            return tipoServicoOfi;
        }

        #region Preço do serviço
        /// <summary>
        /// Método para buscar o preço de um serviço, conforme parâmetros informados, e conforme o tipo de serviço
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pServico">Serviço para buscar preço</param>
        /// <param name="pTipo">Tipo do Serviço utilizado no contato (E,R,G,I,C)</param>
        /// <param name="pValorUnitario">Valor unitário do Serviço</param>
        /// <param name="pUsaPrecoSiteVW">Se deve ou não buscar o preço no site da VW</param>
        /// <param name="pPolitica">Política de Preço para calcular valorização acordo com o %; utilizado em cadastro de contato aberto</param>
        /// <param name="pPoliticaCodigo">Política de preço de serviços para calcular o valor</param>
        /// <returns>Preço do serviço</returns>
        public decimal BuscaPrecoServico(int pEmpresa, int pRevenda, int pServico, TipoServicoOficinaEnum pTipo, decimal? pValorUnitario = null, bool pUsaPrecoSiteVW = false, OfiPoliticaPrecoModel pPolitica = null, int? pPoliticaCodigo = null, IDbTransaction transaction = null)
        {
            // The transaction is cast to DbTransaction for the module. Null passes through, but a
            // non-null IDbTransaction that is not a DbTransaction makes the cast throw
            // InvalidCastException.
            return funcoesGeraisOficinaModulo.BuscaPrecoServico(pEmpresa, pRevenda, pServico, pTipo, pValorUnitario, pUsaPrecoSiteVW, pPolitica, pPoliticaCodigo, (DbTransaction)transaction);
        }
        #endregion Preço do serviço

        #region Forma de Pagamento
        public List<BuscaFormaPagamentoDisponivelModel> ObterFormasPagamentoDisponiveis(int empresa, int revenda, long contato)
        {
            // The contact's transaction type, chosen by service type in ObterContatoTipoTransacao,
            // filters the available payment forms.
            string tipoTransacao = ObterContatoTipoTransacao(empresa, revenda, contato: contato).Descricao;

            // This local variable shadows the field of the same name and is created without
            // passing this instance's context.
            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            List<BuscaFormaPagamentoDisponivelModel> disponiveis = funcoesGeraisOficinaModulo.ObterFormasPagamentoDisponiveis(empresa, revenda, tipoTransacao);

            return disponiveis;

        }
        public TipoGenericoModel ObterContatoTipoTransacao(int empresa, int revenda, long? contato = null, int? orcamento = null)
        {
            string complementoTipoTransacao = string.Empty;
            // The budget number takes precedence, so when both keys are given only the budget
            // filter is added. The contact filter orders by request number because several
            // requests can match one contact.
            if (orcamento != null)
            {
                complementoTipoTransacao += " AND OS.NRO_ORCAMENTO = :Orcamento ";
            }
            else if (contato != null)
            {
                complementoTipoTransacao = @" AND OS.CONTATO = :Contato 
                                  ORDER BY OS.NRO_SOLICITACAO";
            }
            else
            {
                // With neither key, nothing would narrow the query, so it stops with a
                // BeltaroException carrying code 412.
                throw new BeltaroException("Informe o contato ou o número de orçamento para localizar a transação.", null, 412);
            }
            // Descricao takes the external type for 'E' and 'R', the internal type for 'I' and the
            // warranty type for 'G'. Any other service type, such as 'C', yields NULL. The
            // interpolated filter is built only from fixed text, and the values are bound as named
            // parameters.
            string select = $@"
                            SELECT 
	                            OS.CONTATO Codigo,
	                            case 
	                              when OS.TIPO_SERVICO_OS = 'E' or OS.TIPO_SERVICO_OS = 'R'
		                            then OP.TIPO_TRANSACAO_EXT
	                              when OS.TIPO_SERVICO_OS = 'I'
		                            then OP.TIPO_TRANSACAO_INT
	                              when OS.TIPO_SERVICO_OS = 'G'
		                            then OP.TIPO_TRANSACAO_GAR
	                            end AS Descricao
                            FROM 
                                OFI_SOLICITACAO OS
	                            INNER JOIN OFI_PARAMETRO OP ON
		                                                    OS.EMPRESA = OP.EMPRESA
	                                                    AND OS.REVENDA = OP.REVENDA
                            WHERE OS.EMPRESA = :Empresa
                            AND OS.REVENDA = :Revenda
                            {complementoTipoTransacao} ";

            // The anonymous object carries all four values, but the SQL references only those its
            // filter added.
            return DbContext.Obter<TipoGenericoModel>(select, new { Empresa = empresa, Revenda = revenda, Contato = contato, Orcamento = orcamento });
        }
        #endregion

        #region Cancelar Atendimento
        public CancelaAtendimentoResult CancelaAtendimento(CancelaAtendimentoRequest request)
        {
            // Result starts true and is set false only by a failed check. When
            // PerguntarCancelamento is true, each failed check throws instead, so those callers
            // get an exception and the others get a false result with TipoMsg.
            CancelaAtendimentoResult result = new CancelaAtendimentoResult();
            result.Result = true;
            // Situation 9 is treated as an already closed attendance.
            if (request.Situacao == 9)
            {
                if (request.PerguntarCancelamento)
                {
                    throw new BeltaroException("Atendimento já encerrado", null, 412);
                }
                else
                {
                    result.TipoMsg = "Atendimento já encerrado";
                    result.Result = false;
                    return result;
                }
            }
            // The checks run in this order and stop at the first hit: closed, has a service order,
            // has committed parts.
            if ((new OfiOrdemServicoModulo().RetornaNroOsContato(request.Empresa, request.Revenda, request.Contato)) != null)
            {
                result.TipoMsg = "O Atendimento já possui Ordem de Serviço";
                result.Result = false;
                if (request.PerguntarCancelamento)
                {
                    throw new BeltaroException("O Atendimento já possui Ordem de Serviço", null, 412);
                }
                else
                {
                    return result;
                }
            }
            if ((new OfiPecaSolicitadaModulo().ConsultaSituacaoContato(request.Empresa, request.Revenda, request.Contato)) != null)
            {
                result.TipoMsg = "O Atendimento possui peças comprometidas";
                result.Result = false;
                if (request.PerguntarCancelamento)
                {
                    throw new BeltaroException("O Atendimento possui peças comprometidas", null, 412);
                }
                else
                {
                    return result;
                }
            }
            // Only an attendance that passed every check reaches the executor, which receives the
            // same result object.
            return RealizaCancelamentoAtendimento(request, result);
        }

        public CancelaAtendimentoResult RealizaCancelamentoAtendimento(CancelaAtendimentoRequest request, CancelaAtendimentoResult result)
        {
            // The collaboration record and the brand are read before the transaction starts. They
            // are used later, for the Selrozo and Scania steps.
            ConsultaFichaColaboracaoVendaModel fichaColaboracaoVenda = new OfiAtendimentoModulo().ConsultaFichaColaboracaoVenda(request.Empresa, request.Revenda, request.Contato);

            // The brand code controls the brand-specific steps inside the transaction and is
            // compared as an exact string.
            string marca = (new GerRevendaModulo(request.Empresa, request.Revenda)).Marca;

            // Date part only, so the contact is closed at midnight of the current day.
            DateTime dataEncerrado = DateTime.Now.Date;

            // In confirmation mode the first call throws a question, and the caller repeats the
            // request with RespostaPerguntaCancelamento filled in. No data is written before the
            // answer is checked.
            if (request.PerguntarCancelamento)
            {
                if (string.IsNullOrEmpty(request.RespostaPerguntaCancelamento))
                {
                    //envia a pergunta de cancelar para o front
                    var perguntaCanc = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma cancelamento do atendimento?");
                    // No transaction is open yet, so throwing here leaves the data untouched.
                    throw new BeltaroException($"Operação necessita de confirmação", "", null, 208, "", perguntaCanc);
                }
                else
                {
                    // Any answer other than exactly "S", including lowercase "s", aborts.
                    if (request.RespostaPerguntaCancelamento != "S")
                    {
                        throw new BeltaroException("Ação não realizada!", null, 412);
                    }
                }
            }
            // Every delete and update from here to the commit shares this transaction, so a
            // failure in any step rolls all of them back.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // Rows tied to the contact go first: payment forms, contract links, requested
                // parts, scheduling and requested services. The attendance itself is deleted or
                // finalized only after them.
                new OfiFormaPagamentoModulo(DbContext).ExcluirFormaPagamentoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);

                #region CONTRATO REVISAO PECA
                new OfiContratoRevisaoPecaModulo(DbContext).RemoveVinculoContratoPeca(request.Empresa, request.Revenda, request.Contato, transaction);
                #endregion

                new OfiPecaSolicitadaModulo(DbContext).ExcluirPecaSolicitadaPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                new OfiProgramacaoOficinaModulo(DbContext).ExcluirOfiProgramacaoOficina(request.Empresa, request.Revenda, request.Contato, transaction);

                #region CONTRATO REVISAO SERVICO
                new OfiContratoRevisaoServicoModulo(DbContext).RemoveVinculoContratoServico(request.Empresa, request.Revenda, request.Contato, transaction);
                #endregion

                new OfiServicoSolicitadoModulo(DbContext).ExcluirServicoSolicitadaPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                // ExcluirAtendimento chooses between two modes. One removes the attendance
                // together with its requests and budget services; the other keeps it and only
                // finalizes it. Mechanic budgets, budgets and check-in links are removed in both
                // modes.
                if (request.ExcluirAtendimento)
                {
                    //TOYO
                    if (marca == "TOYO")
                    {
                        new ToySintomasSolicitacaoModulo(DbContext).DeletarToySintomasSolicitacao(request.Empresa, request.Revenda, request.Contato, transaction);
                    }

                    new OfiServicoOrcamentoModulo(DbContext).ExcluirServicoOrcamentoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                    new OfiSolicitacaoModulo(DbContext).ExcluirSolicitacaoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                }
                new OfiOrcamentoMecanicoModulo(DbContext).ExcluirOrcamentoMecanicoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                new OfiOrcamentoModulo(DbContext).ExcluirOrcamentoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                new MobCheckinModulo(DbContext).RemoveContatoMobCheckin(request.Empresa, request.Revenda, request.Contato, transaction);
			
                // Exclusion-history rows for services and parts are purged only when the
                // attendance itself is deleted.
                if (request.ExcluirAtendimento)
                {
                    new OfiServicoSolicitadoExclModulo(DbContext).ExcluirServicoSolicitadoExclPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                    new OfiPecaSolicitadaExclModulo(DbContext).ExcluirPecaSolicitadaExclPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                    new OfiAtendimentoModulo(DbContext).ExcluirAtendimentoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);
                }
                else
                {
                    // Without ExcluirAtendimento the attendance record stays and is only marked as
                    // finished.
                    new OfiAtendimentoModulo(DbContext).FinalizaContatoOficina(request.Empresa, request.Revenda, request.Contato, transaction);
                }

                // The CRM contact is closed in both modes with the current date, and the contact's
                // approvals are removed.
                new CacContatoModulo(DbContext).FinalizaContato(request.Empresa, request.Revenda, request.Contato, dataEncerrado, false, transaction);
                new GerAprovacaoModulo(DbContext).ExcluirAprovacaoPorContato(request.Empresa, request.Revenda, request.Contato, transaction);

                #region CANCELA AGENDA DE COLABORAÇÃO DE VENDAS E POS VENDAS
                if (marca == "TOYO")
                {
                    // Ending a Selrozo service also withdraws the linked sales collaboration,
                    // inside the same transaction.
                    CancelaAgendaColaboracaoVendas(request.Empresa, request.Revenda, request.Usuario, request.Contato, fichaColaboracaoVenda.FichaColaboracaoVenda, fichaColaboracaoVenda.ColaboracaoVenda, transaction);
                }
                #endregion

                #region SCANIA
                // The queue entry is written with the same transaction, so it is rolled back
                // together with the deletions if a later step fails. The zero and empty fields
                // carry no service order, request, entry or item.
                if (marca == "SCA") //SCANIA
                {
                    ScaOsEnviarService scaOsEnviarService = new ScaOsEnviarService(DbContext);
                    ScaOsEnviarRequest scaOsEnviarRequest = new ScaOsEnviarRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroOs = 0,
                        Evento = 'A',
                        Acao = 2,
                        NroSolicitacao = 0,
                        NroLancamento = 0,
                        DesItemEstoque = "",
                        ItemEstoquePub = "",
                        Quantidade = 0
                    };
                    scaOsEnviarService.GravaFilaOSEnviar(scaOsEnviarRequest, transaction);
                }
                #endregion

                // The follow-up note is recorded after the commit, outside the transaction. It
                // uses the contact-form parameter, or 0 when that parameter is unset.
                DbContext.CommitTransaction(transaction);

                int? motivoContato = new OfiParametroModulo(request.Empresa, request.Revenda).FormaContato;
                new CacProvidenciaModulo().NovaProvidencia(request.Empresa, request.Revenda, request.Contato, request.Usuario, request.Usuario, motivoContato.GetValueOrDefault(0), -1,
                    "CONTATO ENCERRADO ATRAVÉS DA FERRAMENTA DE CANCELAMENTO DE ATENDIMENTOS EM ABERTO.", null, -1, "N", "S", "O", "M", "N", "", null);
            }
            catch (Exception e)
            {
                // Rolls back whatever ran inside the transaction. In confirmation mode the
                // exception detail is replaced by a fixed message; otherwise it is appended to
                // TipoMsg.
                DbContext.RollbackTransaction(transaction);
                if (request.PerguntarCancelamento)
                {
                    throw new BeltaroException("[Erro 2149] Erro no Cancelamento do Atendimento.", null, 412);
                }
                else
                {
                    result.Result = false;
                    result.TipoMsg = "[Erro 2149] Erro no Cancelamento do Atendimento." + "[" + e.Message + "]";
                }
            }

            return result;
        }

        /// <summary>
        /// Registers a withdrawal on the sales form only when the flag is 'S' and the form number
        /// is positive. A null form number fails the &gt; 0 test, so nothing happens. Result stays
        /// true: problems either throw or only set MensagemAlerta.
        /// </summary>
        public CancelaAgendaColaboracaoVendasResult CancelaAgendaColaboracaoVendas(int empresa, int revenda, int usuario, long contatoAgendamento, long? fichaColaboracaoVenda, char? colaboracaoVenda, IDbTransaction transacao = null)
        {
            CancelaAgendaColaboracaoVendasResult result = new CancelaAgendaColaboracaoVendasResult();

            result.Result = true;

            if (colaboracaoVenda == 'S')
            {
                if (fichaColaboracaoVenda > 0)
                {
                    // The withdrawal is recorded against the form's principal contact, not the
                    // workshop contact being cancelled. A missing or negative principal contact
                    // throws, and inside RealizaCancelamentoAtendimento that triggers its
                    // rollback.
                    long? contatoPrincipal = new CacFichaModulo(DbContext).RetornaContatoPrincipal(empresa, revenda, fichaColaboracaoVenda ?? 0, transacao);

                    if ((contatoPrincipal ?? -1) < 0)
                    {
                        throw new BeltaroException("Não encontrou Contato_Principal da Ficha para Desistencia de Colaboração de Vendas.", null, 412);
                    }

                    // The motive is looked up by its exact description. When it is absent, the
                    // withdrawal still goes ahead with motive 0 and an alert message.
                    int? motivo = new GerMotivoModulo(DbContext).RetornaMotivoPorDesc(empresa, revenda, $"DESISTENCIA COLABORACAO VENDAS", transacao);
                    if ((motivo ?? -1) < 0)
                    {
                        result.MensagemAlerta = "Não encontrou motivo para Desistencia de Colaboração de Vendas.";
                        motivo = 0;
                    }

                    DesistenciaModel desistenciaModel = new DesistenciaModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contatoPrincipal ?? 0,
                        FormaContato = 0,
                        Motivo = motivo ?? 0,
                        Ficha = fichaColaboracaoVenda ?? 0,
                        Usuario = usuario,
                        Comentario = "DESISTENCIA AUTOMATICA - DESISTENCIA DA COLABORACAO DE VENDAS E POS VENDAS"
                    };
                    new DesistenciaModulo().RegistrarDesistenciaFicha(desistenciaModel, false);
                }
            }

            return result;
        }
        #endregion

        #region Calcular % ICMS da OS (Conforme cálculo do DataHub)
        /// <summary>
        /// Derives the ICMS rate for one part line of a service order. The item, branch state,
        /// contact, service type and presence indicator feed the fiscal operation code, and that
        /// code's rate is returned.
        /// </summary>
        public decimal RetornaAliqIcms(int empresa, int revenda, int nroOs, int nroLancamento, int cliente, string tipoTransacao)
        {
            int codFiscalOperacao;

            int iItemEstoque = new OfiPecaOSModulo().ObterItemEstoque(empresa, revenda, nroOs, nroLancamento);

            string uf = new GerRevendaModulo().ObterUf(empresa, revenda);

            var contato = new OfiOrdemServicoModulo().ObterContato(empresa, revenda, nroOs);

            char tipoServicoOs = new OfiPecaOSModulo().ObterTipoServicoOs(empresa, revenda, nroOs, nroLancamento);

            var indicadorPresenca = new FatDadoAdicionalModulo().RetornaIndicadorPresencaOrigem(empresa, revenda, contato, tipoServicoOs);

            double? aliqIpi = 0;
            double? percentualDesoneracao = 0;
            long? nroIcms = 0;
            
            
            // Looks up the item's tax code for the 'S' argument. The IPI rate, exemption
            // percentage and ICMS number come back through ref, and only nroIcms is used below.
            int nroTrib = new PecItemEstoqueModulo().PegaCodTributacaoPeca(empresa, iItemEstoque, 'S', ref aliqIpi, ref percentualDesoneracao, ref nroIcms);

            bool usaMaisDeUmaTributacao = new PecParametrosDMSModulo().UsaMaisDeUmaTributacao(empresa, revenda);
            // With multiple taxation enabled, a tax code stored for this service-order line
            // overrides the item's code. Without a stored code, the item's code stays.
            if (usaMaisDeUmaTributacao)
            {
                Int32? codTribPecaBitribOS = new OfiPecaOSMaistribModulo().RetornaCodTributBitribOS(empresa, revenda, nroOs, nroLancamento); 
                if (codTribPecaBitribOS != null)
                {
                    nroTrib = codTribPecaBitribOS.Value;
                }
            }
            // The operation code is computed for parts ("P") with the transaction type, client and
            // tax code. indicadorPresenca.Value needs the presence-indicator lookup to return a
            // value.
            codFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, uf, tipoTransacao, Convert.ToInt64(cliente), nroTrib, "P", "", nroIcms, indicadorPresenca.Value);
            
            decimal? ali = new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(empresa, revenda, codFiscalOperacao);
            // The nullable rate is cast directly, so a missing rate raises
            // InvalidOperationException instead of returning 0.
            return (decimal)ali;
        }
        #endregion Calcular % ICMS da OS (Conforme cálculo do DataHub)

    }
}
