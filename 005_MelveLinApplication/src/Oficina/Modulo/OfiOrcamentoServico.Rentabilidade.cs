/*
 * Computes a profitability percentage for a set of requested parts, builds permission and "no
 * quote yet" flags for a service quote screen, decides whether a discount may be changed, and
 * commits a quote's items to the work order. Rentabilidade reads the company's calculation
 * parameter once. For each part it then works out the line total and asks one shared calculator
 * for cost, tax and substitution values through ref arguments. It adds these into totals that feed
 * the final percentage. The two VerificaPermissaoDesconto overloads apply the same ordered checks,
 * and one of them adds a promotion rule. ComprometeItensOrcamento either joins the caller's
 * transaction or opens and finishes its own, returning an empty string on success and a message on
 * refusal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.VeiculoCompartilhado.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        public decimal Rentabilidade(RentabilidadeRequest request)
        {
            // One calculator instance serves every item in the loop.
            SelPecaPaiSelectionModulo selPeca = new SelPecaPaiSelectionModulo();
            // These are the ref outputs of the calculator: renta fills precoNota, precoC fills
            // valorCusto, valorD fills baseImposto, valorImpostoNC fills aliquotaImposto and
            // valorVendaNR fills valorST. They are declared outside the loop, so a value the
            // chosen call does not write keeps whatever the previous item left in it.
            double valorCusto = 0,
                    baseImposto = 0,
                    aliquotaImposto = 0,
                    precoNota = 0,
                    valorST = 0;
            decimal valTotalLinha = 0,
                    rentabilidadeItem = 0,
                    totalCusto = 0,
                    totalVenda = 0,
                    totalSTSomado = 0,
                    deducoesTributos = 0,
                    rentabilidade;

            // The comparison below is an exact, case-sensitive match with "F". Any other value,
            // including null when no parameter row exists, selects CalculaRentabilidadeReal.
            var calculoRentabilidade = DbContext.Obter<string>(@"SELECT CALCULO_RENTABILIDADE
                                                                    from PEC_PARAMETRO
                                                                   where EMPRESA = :empresa
                                                                     and REVENDA = :revenda", new
            {
                empresa = request.Empresa,
                revenda = request.Revenda
            });
            // contribuinteST starts empty, and only CalculaRentabilidadeReal can change it. The
            // transaction code is fetched once for all items.
            string contribuinteST = "",
                    transacao = ObtemTransacao(request);

            foreach (var itemSolicitado in request.Pecas)
            {
                // Missing price, quantity or discount count as zero. For example, unit 10.00 ×
                // quantity 3 − discount 2.50 gives 27.50 before RoundToCNPDecimal(-2).
                valTotalLinha = ((itemSolicitado.ValUnitario.GetValueOrDefault(0) * itemSolicitado.Quantidade.GetValueOrDefault(0)) -
                            itemSolicitado.ValDesconto.GetValueOrDefault(0)).RoundToCNPDecimal(-2);

                if (calculoRentabilidade == "F")
                {
                    // The department and the client's delivery state are looked up again on every
                    // item. This branch does not pass aliquotaImposto, valorST or contribuinteST.
                    selPeca.CalculaRentabilidades
                    (
                        codItem: (int)itemSolicitado.ItemEstoque,
                        codDepto: (int?)AtendimentoBalcaoModulo.GetDepartamentoSelecionado(request.Empresa, request.Revenda, (long)request.Contato).Departamento,
                        venda: (double)valTotalLinha,
                        ufCliente: new FatClienteModulo().ObterClienteSimplificado(request.CodigoCliente)?.UfEntrega,
                        renta: ref precoNota,
                        precoC: ref valorCusto,
                        valorD: ref baseImposto,
                        empresa: request.Empresa,
                        revenda: request.Revenda
                    );
                }
                else
                {
                    // Unlike the other branch, this call also returns the tax deduction, the
                    // substitution sale value and the "S" flag that switches the later formulas.
                    selPeca.CalculaRentabilidadeReal
                    (
                        empresa: request.Empresa,
                        revenda: request.Revenda,
                        codItem: (int)itemSolicitado.ItemEstoque,
                        codDepartamento: (int?)AtendimentoBalcaoModulo.GetDepartamentoSelecionado(request.Empresa, request.Revenda, (long)request.Contato).Departamento,
                        codCliente: request.CodigoCliente,
                        nroContato: (long)request.Contato,
                        venda: (double)valTotalLinha,
                        ufCliente: new FatClienteModulo().ObterClienteSimplificado(request.CodigoCliente)?.UfEntrega,
                        transacao: transacao,
                        origem: "P",
                        valIpi: (double)itemSolicitado.ValIpi,
                        renta: ref precoNota,
                        precoC: ref valorCusto,
                        valorD: ref baseImposto,
                        valorImpostoNC: ref aliquotaImposto,
                        valorVendaNR: ref valorST,
                        novoCalcRent: ref contribuinteST,
                        codClienteAnt: request.CodigoCliente
                    );
                }

                // For a substitution-tax contributor, the line total is replaced by the value
                // returned in valorST.
                if (contribuinteST == "S")
                    valTotalLinha = (decimal)valorST;

                // Unit cost times quantity. For example, cost 5 × quantity 3 adds 15.
                totalCusto += (decimal)valorCusto
                    * (itemSolicitado.Quantidade.GetValueOrDefault(0));

                // valTotalLinha already holds unit price times quantity minus discount, and it is
                // multiplied by quantity again in the profit steps below.
                totalVenda += valTotalLinha;

                totalSTSomado += ((decimal)baseImposto
                    * (itemSolicitado.Quantidade.GetValueOrDefault(0)));

                // Zero, negative or sub-thousandth lines skip the per-item profit and add nothing
                // to deducoesTributos.
                if (valTotalLinha > 0.0009M)
                {
                    // Traced with line total 27.50, quantity 3, cost 5 and baseImposto 1: 82.50 −
                    // 15 − 3 leaves 64.50.
                    rentabilidadeItem = (valTotalLinha
                        * (itemSolicitado.Quantidade.GetValueOrDefault(0)));

                    rentabilidadeItem = rentabilidadeItem
                        - ((decimal)valorCusto
                        * (itemSolicitado.Quantidade.GetValueOrDefault(0)));

                    rentabilidadeItem = rentabilidadeItem
                        - (decimal)baseImposto
                        * (itemSolicitado.Quantidade.GetValueOrDefault(0));

                    if (contribuinteST != "S")
                    {
                        // The per-item percentage is kept to two decimals. With quantity zero this
                        // is 0/0 in double arithmetic, which gives NaN rather than an exception.
                        precoNota = Math.Round
                            (
                                ((double)rentabilidadeItem /
                                (((double)valTotalLinha)
                                * ((double)itemSolicitado.Quantidade.GetValueOrDefault(0)))
                            * 100),
                            2
                        );
                    }

                    // The deduction is added once per item, not multiplied by quantity.
                    deducoesTributos += (decimal)aliquotaImposto;
                }
            }

            // This guard keeps the division below from dividing by zero. Empty or all-zero
            // requests return 0.
            if (totalVenda > 0)
            {
                // Here baseImposto is the value left by the last item processed, not a sum over
                // all items.
                rentabilidadeItem = totalVenda - ((decimal)baseImposto + totalCusto);

                // The flag tested is whatever the last item's calculation left.
                if (contribuinteST == "S")
                {
                    // For example, cost 60, sale 100 and deductions 20 give (1 − 60/80) × 100 =
                    // 25. If the deductions equal the sale, the decimal division throws.
                    rentabilidade = (1 - (totalCusto / (totalVenda - deducoesTributos))) * 100;
                }
                else
                {
                    // For example, sale 100 with profit 30 gives 30.
                    rentabilidade = ((rentabilidadeItem / totalVenda) * 100);
                }
            }
            else
            {
                rentabilidade = 0;
            }

            // The final percentage is rounded to two decimals with Arredonda.
            return rentabilidade.Arredonda(2);
        }
        /// <summary>
        /// Builds the screen's control flags. It combines the user's permission for each listed
        /// function number with which service types have open requests lacking a quote.
        /// </summary>
        public RetornaControleCampos ControlaCamposOrcamento(int empresa, int revenda, int contato, int usuario)
        {
            var retorno = new RetornaControleCampos();
            retorno.CamposHabilitadorPorFuncao = new CamposPorFuncao();
            retorno.ItensSemOrcamento = new CamposItensSemOrcamento();

            retorno.CamposHabilitadorPorFuncao.Funcao325 = FuncoesGerais.PermissaoFuncao(usuario, 325);
            retorno.CamposHabilitadorPorFuncao.Funcao551 = FuncoesGerais.PermissaoFuncao(usuario, 551);
            retorno.CamposHabilitadorPorFuncao.Funcao260 = FuncoesGerais.PermissaoFuncao(usuario, 260);
            retorno.CamposHabilitadorPorFuncao.Funcao76 = FuncoesGerais.PermissaoFuncao(usuario, 76);
            retorno.CamposHabilitadorPorFuncao.Funcao324 = FuncoesGerais.PermissaoFuncao(usuario, 324);
            retorno.CamposHabilitadorPorFuncao.Funcao157 = FuncoesGerais.PermissaoFuncao(usuario, 157);
            retorno.CamposHabilitadorPorFuncao.Funcao51 = FuncoesGerais.PermissaoFuncao(usuario, 51);
            // Showing profitability follows permission 51 exactly.
            retorno.CamposHabilitadorPorFuncao.MostraRentabilidade = (retorno.CamposHabilitadorPorFuncao.Funcao51 ? true : false);

            // All flags start false, and the loop below can only set them to true, so row order
            // never changes the result.
            retorno.ItensSemOrcamento.ExternaChecked = false;
            retorno.ItensSemOrcamento.InternaChecked = false;
            retorno.ItensSemOrcamento.GarantiaChecked = false;
            retorno.ItensSemOrcamento.RevisaoChecked = false;

            // Reads only this contact's requests that are in SITUACAO 1 and have no quote number.
            // The interpolated string has no placeholders, and the values are bound as named
            // parameters.
            var verificacao = DbContext.ObterLista<OfiSolicitacaoAux>($@"SELECT TIPO_SERVICO_OS TipoServicoOS,
                                                                                 BRIRAZO_PECA BrirazoPeca,
                                                                                 PROXIMO_SERVICO ProximoServico
                                                                            from OFI_SOLICITACAO
                                                                           where EMPRESA = :empresa
                                                                             and REVENDA = :revenda
                                                                             and CONTATO = :contato
                                                                             and NRO_ORCAMENTO IS NULL
                                                                             and SITUACAO = 1
                                                                           order by NRO_SOLICITACAO",
                    new { empresa, revenda, contato });

            foreach (var item in verificacao)
            {
                if (item.BrirazoPeca > 1 || item.ProximoServico > 1) //só verifica como sem orçamento, as ações que não tem outras pendentes
                {
                    // Types 'F' and 'H', and any letter not listed, leave every flag untouched.
                    switch (item.TipoServicoOS)
                    {
                        case 'F': //folha
                        case 'H':
                            break;
                        case 'E':
                            retorno.ItensSemOrcamento.ExternaChecked = true;
                            break;
                        case 'I':
                            retorno.ItensSemOrcamento.InternaChecked = true;
                            break;
                        case 'G':
                            retorno.ItensSemOrcamento.GarantiaChecked = true;
                            break;
                        case 'R':
                            retorno.ItensSemOrcamento.RevisaoChecked = true;
                            break;
                    }
                }
            }
            return retorno;
        }
        /// <summary>
        /// Checks run in a fixed order, and the first refusal wins. A kit whose discount is zero
        /// refuses. A promotional item outside a workshop contract refuses unless function 55 is
        /// granted. An individual discount type "I" refuses when that check is requested. After
        /// that, an explicit pValorAtribuicao decides. Otherwise the item's own flag must equal
        /// EnumSimNao.Sim.
        /// </summary>
        public bool VerificaPermissaoDesconto(ref PecKitModulo pecKitModulo, ref PromocoesClienteModulo promocoesClienteModulo, int pEmpresa, int pRevenda, int pItemEstoque, TipoServicoOficinaEnum pTipoServico, int? pKit, char pAcrescimoDesconto, bool? pValorAtribuicao = null, bool? pPermiteFuncao55 = null, bool pVerificaTipoDescontoIndividual = false, string pTipoDesconto = null)
        {
            // The permission is looked up for the request's current user only when the caller did
            // not supply it. The lookup runs even if a kit check later refuses anyway.
            if (pPermiteFuncao55 == null)
                pPermiteFuncao55 = FuncoesGerais.PermissaoFuncao(Convert.ToInt32(MelveLin.Utils.ContextRequest.ContextUser()), 55);

            //Não é permitido alterar desconto de item de promoção a não ser que tenha permissão da função 'Alterar Desconto em Item em Promoção'
            if ((pKit != null && pecKitModulo.BuscaDescontoKit(pEmpresa, pKit.Value) == 0)
                || (promocoesClienteModulo.ItemEmPromocao(pEmpresa, pRevenda, pItemEstoque) && pTipoServico != TipoServicoOficinaEnum.ContratoOficina && !pPermiteFuncao55.Value))
                return false;

            if (pVerificaTipoDescontoIndividual && pTipoDesconto == "I")
                return false;

            if (pValorAtribuicao != null)
                return pValorAtribuicao.Value;

            return pAcrescimoDesconto == (char)EnumSimNao.Sim;
        }
        /// <summary>
        /// Same order as the overload above, but without the promotion and function 55 rule.
        /// </summary>
        public bool VerificaPermissaoDesconto(ref PecKitModulo pecKitModulo, int pEmpresa, int? pKit, char pAcrescimoDesconto, bool? pValorAtribuicao = null, bool pVerificaTipoDescontoIndividual = false, string pTipoDesconto = null)
        {
            if ((pKit != null && pecKitModulo.BuscaDescontoKit(pEmpresa, pKit.Value) == 0))
                return false;

            if (pVerificaTipoDescontoIndividual && pTipoDesconto == "I")
                return false;

            if (pValorAtribuicao != null)
                return pValorAtribuicao.Value;

            return pAcrescimoDesconto == (char)EnumSimNao.Sim;
        }
        /// <summary>
        /// Returns "" when the quote is committed, returns a message for a business refusal, and
        /// rethrows any exception.
        /// </summary>
        public string ComprometeItensOrcamento(int empresa, int revenda, long contato, int nroOrcamento, IDbTransaction transaction = null)
        {
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            gerRevendaModulo.Empresa = empresa;
            gerRevendaModulo.Revenda = revenda;

            var modOrcamento = new OfiOrcamentoModulo(DbContext);
            bool controleTransacao = false;

            // controleTransacao records ownership. Only a transaction opened here is committed or
            // rolled back here, and a caller's transaction is left for the caller to finish.
            if (transaction == null)
            {
                transaction = DbContext.IniciaTransacao();
                controleTransacao = true;
            }

            var orcamento = modOrcamento.Obter(empresa, revenda, contato, nroOrcamento, transaction);

            // These early returns sit outside the try, so each one rolls back its own transaction
            // explicitly before returning.
            if (orcamento == null)
            {
                if (controleTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                return $"[Erro 2907] Nenhum orçamento encontrado para a empresa [{empresa}], revenda [{revenda}], contato [{contato}] e orçamento [{nroOrcamento}].";
            }

            if (orcamento.Franquia)
            {
                if (controleTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                return "Este orçamento é ref. a Franquia. Não é permitido adicionar itens.";
            }

            try
            {
                var modSolicitacao = new OfiSolicitacaoModulo(DbContext);

                // A false result is treated as already processed, and the method stops without
                // committing.
                if (!modSolicitacao.ExisteRegistroPorOrcamento(empresa, revenda, (long)orcamento.Orcamento, 1, transaction)) //Já Processado
                {
                    if (controleTransacao)
                    {
                        DbContext.RollbackTransaction(transaction);
                    }
                    return "Orçamento já atualizado na O.S.";
                }

                var deveAutorizarOrcamento = new OfiParametroModulo(DbContext).DeveAutorizarOrcamento(empresa, revenda, transaction);

                // This is equivalent to "authorization not required, or the quote is approved."
                if (!deveAutorizarOrcamento || (deveAutorizarOrcamento && orcamento.Aprovado))
                {
                    // AtualizaOS signals success with an empty string, and any other text is
                    // passed back as the refusal.
                    string erro = AtualizaOS(empresa, revenda, orcamento, transaction);
                    if (erro != "")
                    {
                        if (controleTransacao)
                        {
                            DbContext.RollbackTransaction(transaction);
                        }
                        return erro;
                    }
                }

                //Comprometer orçamento
                modOrcamento.ComprometeOrcamento(empresa, revenda, contato, nroOrcamento, transaction);

                if (controleTransacao)
                {
                    DbContext.CommitTransaction(transaction);
                }

                return "";
            }
            catch
            {
                if (controleTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }

                throw;
            }
        }
    }
}
