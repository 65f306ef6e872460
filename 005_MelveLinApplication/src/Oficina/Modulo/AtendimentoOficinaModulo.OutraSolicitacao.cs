/*
 * Moves one selected part from a workshop request to another request, and prices parts for service
 * types at RENNOTIA dealerships. AlteraPecaOutraSolicitacao loads the part from the origin
 * request, plus the destination request and the auxiliary part rows. It stops with an exception if
 * any of these comes back empty. It then runs ValidaAlteraPecasOutraSolicitacao and only after
 * that calls the insert. VerificaCategoriaPecaRENNOTIA is separate: it rewrites a price only when
 * the item's category is listed for the service type.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using System;
using System.Data.Common;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Enums;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region Métodos Públicos
        /// <summary>
        /// Only the first row of each loaded list is used, and the result is whatever string
        /// InsertPecasOutraSolicitacao returns.
        /// </summary>
        public string AlteraPecaOutraSolicitacao(AlterarPecasOutraSolicitacaoRequest request)
        {
            string retorno = string.Empty;

            var dsPeca = ofiSolicitacaoModulo.PecaSelecionada(request.Empresa, request.Revenda, request.Contato, request.SolicitacaoOrigem, request.NroLancamento);

            var dsSolicitacaoDestino = ofiSolicitacaoModulo.SolicitacaoDestino(request.Empresa, request.Revenda, request.Contato, request.SolicitacaoDestino);

            // The destination is checked before the part, so an empty destination is reported even
            // when no part was selected either.
            if (dsSolicitacaoDestino.Count == 0)
            {
                throw new BeltaroException("Tipo de Cobrança para baixa do Título a Pagar com títulos a Receber, deve ser selecionado como Pagamento por Conta ou Mútuo!");
            }

            if (dsPeca.Count == 0)
            {
                throw new BeltaroException("Nenhuma peça foi selecionada");
            }

            // Built from the first selected part and the destination number, so it must come after
            // the empty check on dsPeca, or dsPeca[0] would throw.
            var dsPecaAuxiliar = ofiSolicitacaoModulo.PecaAuxiliar(dsPeca[0], request.SolicitacaoDestino);

            if (dsPecaAuxiliar.Count == 0)
            {
                throw new BeltaroException("[Erro 2670] Tipo de Cobrança para baixa do Título a Pagar com títulos a Receber, deve ser selecionado como Pagamento por Conta ou Mútuo!");
            }

            // Validation comes before the category lookup and the insert, so any permission or
            // state exception stops the move before InsertPecasOutraSolicitacao is called.
            ValidaAlteraPecasOutraSolicitacao(dsSolicitacaoDestino[0], dsPeca[0], request.Empresa, request.Revenda, request.Usuario, request.Contato);

            // The item's stock category is passed to the insert together with the selected rows.
            int categoriaPecaItemEstoque = new PecItemEstoqueModulo().GetCategoriaPecItemEstoqueByEmpresaItemEstoque(request.Empresa, dsPeca[0].ItemEstoque);

            retorno = ofiSolicitacaoModulo.InsertPecasOutraSolicitacao(dsPeca[0], dsPecaAuxiliar[0], dsSolicitacaoDestino[0], request.Contato, categoriaPecaItemEstoque, new FuncoesGeraisOficinaApplicationModulo(null));
            return retorno;
        }

        /// <summary>
        /// Returns nothing and signals failure only by throwing. The checks run in order: move
        /// permission, budget permission, committed-part rule, then the contract kit rule.
        /// </summary>
        public void ValidaAlteraPecasOutraSolicitacao(AlterarPecasOutrasSolicitacoes dsSolicitacaoDestino, AlterarPecasSelecionada dsPeca, int empresa, int revenda, int usuario, int contato)
        {
            if (!funcoesGerais.PermissaoFuncao(usuario, (int)DTO.Enums.Funcao.MOVIMENTAR_PECAS_PARA_OUTRA_SOLICITACAO))
            {
                throw new BeltaroException("Usuário não possui permissão para esta função.\r\nFunção [{0}].");
            }

            // The budget-item permission matters only when the destination has a positive
            // NroOrcamento; with zero or less it is skipped.
            if (dsSolicitacaoDestino.NroOrcamento > 0 && !funcoesGerais.PermissaoFuncao(usuario, (int)DTO.Enums.Funcao.EXCLUIR_ITEM_ORCADO_OFICINA))
            {
                throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).");
            }

            bool osAberta = false;
            // A service order counts as open only when ObterNroOs returns a positive number for
            // this contact; zero or a negative value leaves osAberta false.
            var nroOs = new OfiOrdemServicoModulo().ObterNroOs(empresa, revenda, contato);
            if (nroOs > 0)
            {
                osAberta = true;
            }

            // A part with Situacao 2 is blocked only when no service order is open; with an open
            // order it passes this check.
            if (dsPeca.Situacao == 2 && !osAberta)
            {
                throw new BeltaroException("Peça está comprometida. Para excluir a peça efetue o descomprometimento.");
            }

            // The kit check uses the destination request number and the part's Kit value, so a kit
            // part must be moved as a whole kit.
            if (ofiContratoRevisaoPecaModulo.ItemPertenceContrato(empresa, revenda, dsPeca.ItemEstoque, contato, dsSolicitacaoDestino.NroSolicitacao, dsPeca.Kit))
            {
                throw new BeltaroException("A peça selecionada pertence ao kit contratado, remova o kit completo");
            }
        }

        /// <summary>
        /// Returns true only for an RENNOTIA dealership, a positive stock item and a service type that
        /// has both categories and a percentage, and only then when the item's category is listed.
        /// novoValorPeca is written only when it returns true; otherwise the caller's value stays
        /// as it was.
        /// </summary>
        public bool VerificaCategoriaPecaRENNOTIA(int itemEstoque, string tipoServico, int codigoEmpresa, int codigoRevenda, ref double novoValorPeca)
        {
            bool retorno = false;
            // The brand must equal "RENNOTIA" exactly, with the same letter case, for any
            // repricing to happen.
            GerRevendaModulo GerRevenda = new GerRevendaModulo(codigoEmpresa, codigoRevenda);
            if (GerRevenda.Marca == "RENNOTIA" && itemEstoque > 0)
            {
                var tipoServicoModel = new OfiTipoServicoModulo().GetTipoServicoModelByTipoServico(codigoEmpresa, codigoRevenda, tipoServico);
                // A missing service type, an empty category list or a percentage of zero or less
                // leaves retorno false and novoValorPeca untouched.
                if ((tipoServicoModel != null) && (!String.IsNullOrEmpty(tipoServicoModel.CategoriasPeca)) && (tipoServicoModel.PercentualPrecoRepos > 0))
                {
                    int categoriaPecaItemEstoque = new PecItemEstoqueModulo().GetCategoriaPecItemEstoqueByEmpresaItemEstoque(codigoEmpresa, itemEstoque);
                    // Each run of digits in the category list is read as one code, so with "12,3"
                    // only categories 12 and 3 match.
                    retorno = System.Text.RegularExpressions.Regex.Split(tipoServicoModel.CategoriasPeca, @"\D+").Any(c => int.TryParse(c, out var codigo) && codigo == categoriaPecaItemEstoque);
                    if (retorno)
                    {
                        double custoReposicao = new FuncoesGerais().CalculaCustoReposicao(codigoEmpresa, codigoRevenda, itemEstoque);
                        // The percentage is added on top of the replacement cost: a cost of 200
                        // with PercentualPrecoRepos 15 gives 200 * 115 / 100 = 230.
                        novoValorPeca = custoReposicao * (Convert.ToDouble(tipoServicoModel.PercentualPrecoRepos) + 100) / 100;
                    }
                }
            }
            return retorno;
        }
        #endregion
    }
}
