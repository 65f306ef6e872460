/*
 * Changes either the unit value or the description of one requested workshop service line. The
 * line is resolved first; the fallback treats the given launch number as an OS line number and
 * maps it back to the request line. For a value change, the code checks function permissions,
 * approved-budget release, service category, kit discount and the user's discount or surcharge
 * policy before any write. The write then updates the request line, mirrors it onto the OS line
 * when the request's Situacao is 6, and runs a log statement from SQLLogLancamento. Both public
 * methods accept an outer transaction and only commit or roll back one they opened themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region VALIDAÇÕES

        private OfiServicoSolicitadoModel ValidacaoOfiServico(OfiServicoSolicitadoAlteraModel registro, int? nroOs, IDbTransaction dbTransaction = null)
        {
            var ofiServicoSolicitado = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, dbTransaction);
            if (ofiServicoSolicitado == null)
            {
                var ofiServicoOS = ofiServicoOSModulo.ObterOfiServicoOs(registro.Empresa, registro.Revenda, nroOs.GetValueOrDefault(-1), registro.NroLancamento);
                registro.NroLancamento = ofiServicoOS.NroLancamentoSOL;

                ofiServicoSolicitado = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
                if (ofiServicoSolicitado == null)
                {
                    // Reached only when both the direct lookup and the OS-mapped lookup come back
                    // null.
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
                }
            }

            return ofiServicoSolicitado;
        }

        /// <summary>
        /// Same two-step resolution for requested parts, using the OS part line. A null
        /// NroLancamentoSOL becomes 0 before the retry, and registro is mutated the same way.
        /// </summary>
        private OfiPecaSolicitadaModel VerificaOfiPeca(OfiPecaSolicitadaAltModel registro, int? nroOs, IDbTransaction dbTransaction = null)
        {
            var ofiPecaSolicitada = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, dbTransaction);
            if (ofiPecaSolicitada == null)
            {
                var ofiPecaOS = new OfiPecaOSModulo().ObterOfiPecaOS(registro.Empresa, registro.Revenda, nroOs.GetValueOrDefault(-1), registro.NroLancamento);
                registro.NroLancamento = ofiPecaOS.NroLancamentoSOL.GetValueOrDefault();

                ofiPecaSolicitada = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
                if (ofiPecaSolicitada == null)
                {
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
                }
            }
            return ofiPecaSolicitada;
        }
        #endregion
        /// <summary>
        /// Checks run in a fixed order before anything is written: required value, request load,
        /// line resolution, permissions, budget, category, kit, then discount policy. Any failure
        /// throws BeltaroException with no database change.
        /// </summary>
        public OfiServicoSolicitadoModel AlterarValor(OfiServicoSolicitadoAlteraModel registro, System.Data.Common.DbTransaction dbTransaction = null, IPecKitModulo kit = null)
        {
            if (registro.ValUnitario == null) throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "ValUnitario"));

            var solicitacaoBanco = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao);

            // A request without an OS passes null here, which the fallback turns into OS number
            // -1.
            var ofiServicoSolicitado = ValidacaoOfiServico(registro, solicitacaoBanco.NroOS?.ToInt(), dbTransaction);

            // Whether the service is third-party decides which of the two permission functions
            // below is required; exactly one of them is checked.
            bool servicoTerceiro = ofiServicoModulo.ServicoTerceiro(registro.Empresa, ofiServicoSolicitado.Servico);

            if (!servicoTerceiro && !funcoesGerais.PermissaoFuncao(registro.Usuario, 76))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 76));

            if (servicoTerceiro && !funcoesGerais.PermissaoFuncao(registro.Usuario, 706))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 706));

            // Any request that already has a budget number needs function 97 on top of the service
            // permission.
            if (solicitacaoBanco.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(registro.Usuario, 97))
                throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).");

            if (solicitacaoBanco.NroOrcamento != null)
            {
                // When the parameter for the request's service type blocks unapproved budgets, the
                // new line total is checked against the budget release. Example: value 50 ×
                // quantity 2 sends 100 with type "S". A false result rejects the change and points
                // to the budget number.
                if (ofiParametroModulo.bloquearOrcamentoNaoAprovado(registro.Empresa, registro.Revenda, solicitacaoBanco.TipoServicoOs.GetValueOrDefault()))
                {
                    var valor = registro.ValUnitario * ofiServicoSolicitado.Quantidade;
                    if (!ofiOrcamentoModulo.obterLiberacaoOrcamentoServico(registro.Empresa, registro.Revenda, registro.Contato, (int)solicitacaoBanco.NroOrcamento.GetValueOrDefault(), valor.GetValueOrDefault(), "S"))
                        throw new BeltaroException(string.Format("Esta solicitação possui um orçamento aprovado.\r\nInclusões ou alterações de itens devem ser feitas através do orçamento [{0}].", solicitacaoBanco.NroOrcamento.GetValueOrDefault()));
                }
            }

            // The service's category must allow changing the "V" field; AlterarDescricao does not
            // perform this check.
            if (!ofiCategoriaServicoModulo.PermiteAlterarValorTempo(registro.Empresa, ofiServicoSolicitado.Servico, "V"))
                throw new BeltaroException(string.Format("Não é permitido alterar o {0} dos serviços desta Categoria de Serviço.", "valor unitário"));

            // Applies only to lines that belong to a kit; a kit whose discount lookup returns 0
            // blocks price changes. The kit parameter is used only on this path.
            if (ofiServicoSolicitado.Kit != null && kit.BuscaDescontoKit(registro.Empresa, ofiServicoSolicitado.Kit.GetValueOrDefault()) == 0)
                throw new BeltaroException("Não é permitido alterar o preço dos itens deste kit.");

            // Fetched before the discount check because every rejection message and the log entry
            // name the service by this value.
            var maoDeObraServicoV = ofiServicoModulo.BuscaMaoDeObra(registro.Empresa, ofiServicoSolicitado.Servico);

            // Table price for the service under the request's service type; it is compared with
            // the new unit value to classify the change as a discount or a surcharge.
            var precoServico = moduloFuncoesGeraisOficina.BuscaPrecoServico(registro.Empresa, registro.Revenda, ofiServicoSolicitado.Servico, (TipoServicoOficinaEnum)solicitacaoBanco.TipoServicoOs);
            // Returns 0 when the change is allowed. Codes 1 to 5 map to the messages below: no
            // change allowed, discount only, surcharge only, third-party price permission missing,
            // and discount over the user's limit.
            var permiteDescontoUsuario = ofiServicoModulo.ObterSituacaoDescontoServico(registro.Empresa, ofiServicoSolicitado.Servico, registro.Usuario, (double)precoServico, registro.ValUnitario.GetValueOrDefault());
            string retornoDesconto = "";
            switch (permiteDescontoUsuario)
            {
                case 1:
                    retornoDesconto = string.Format("Serviço [{0}] não permite acréscimo/desconto, conforme definido em Oficina - Cadastros - Serviço, campo [Acréscimo/Desconto].",
                        maoDeObraServicoV);
                    break;
                case 2:
                    retornoDesconto = string.Format("Serviço [{0}] somente permite desconto, conforme definido em Oficina - Cadastros - Serviço, campo [Acréscimo/Desconto].",
                        maoDeObraServicoV);
                    break;
                case 3:
                    retornoDesconto = string.Format("Serviço [{0}] somente permite acréscimo, conforme definido em Oficina - Cadastros - Serviço, campo [Acréscimo/Desconto].",
                        maoDeObraServicoV);
                    break;
                case 4:
                    retornoDesconto = string.Format("[Erro 2281] Usuário não possui permissão na função(125) para alterar o preço de serviço de terceiros. Item: [{0}].",
                        maoDeObraServicoV);
                    break;

                case 5:
                    retornoDesconto = string.Format("[Erro 2258] Desconto para Item [{0}]\r\nUltrapassa limite de Desconto do Usuário.",
                        maoDeObraServicoV);
                    break;

            }
            // Any positive code rejects the change, using the message chosen in the switch.
            if (permiteDescontoUsuario > 0)
                throw new BeltaroException(retornoDesconto);

            // Transação
            var usaTransaction = false;
            // The method owns the transaction only when none was passed in; usaTransaction records
            // that, so commit and rollback stay with the caller otherwise.
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                usaTransaction = true;
            }
            try
            {
                // The request line is always updated; the OS line is touched only for Situacao 6.
                // Both run in the same transaction.
                ofiServicoSolicitadoModulo.AtualizarValorOfiServicoSolicitado(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, registro.ValUnitario.GetValueOrDefault(), dbTransaction);

                if (solicitacaoBanco.Situacao == 6)
                {
                    ofiServicoOSModulo.AtualizarValorPeloIdAtendimento(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, registro.ValUnitario.GetValueOrDefault(), dbTransaction);
                }


                //Logs
                string sql = new FuncoesGeraisOficinaModulo(base.DbContext).SQLLogLancamento(
                    registro.Empresa,
                    registro.Revenda,
                    registro.Usuario,
                    "S",
                    registro.Contato.ToString(),
                    registro.NroLancamento.ToString(),
                    maoDeObraServicoV,
                    registro.NroSolicitacao.ToString(),
                    solicitacaoBanco.DesSolicitacao,
                    ofiServicoSolicitado.ValUnitario.ToString(),
                    registro.ValUnitario.ToString(),
                    "",
                    "V",
                    dbTransaction);
                // Runs in the same transaction, so the log row is discarded together with the
                // value change on rollback. The old value comes from ofiServicoSolicitado, which
                // was read before the update.
                DbContext.Execute(sql, new object(), dbTransaction);

                //Commitando a transaction
                if (usaTransaction == true)
                {
                    // Commits only a transaction this method opened; a caller-supplied one is left
                    // open for the caller.
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (usaTransaction == true)
                {
                    // Rolls back only its own transaction, then rethrows the original exception
                    // unchanged.
                    DbContext.RollbackTransaction();
                }
                throw;
            }
            // Re-reads the line outside any transaction, returning the stored state after the
            // commit.
            return ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
        }

        /// <summary>
        /// Same write, mirror, log and transaction pattern as AlterarValor, but for the
        /// description. Permission 557 is checked before any lookup, and no price, budget, category
        /// or kit rules apply.
        /// </summary>
        public OfiServicoSolicitadoModel AlterarDescricao(OfiServicoSolicitadoAlteraModel registro, System.Data.Common.DbTransaction dbTransaction = null)
        {
            if (registro.Descricao == null)
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Descricao"));
            if (!funcoesGerais.PermissaoFuncao(registro.Usuario, 557))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 557));

            var solicitacaoBanco = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao);
            var ofiServicoSolicitado = ValidacaoOfiServico(registro, solicitacaoBanco.NroOS?.ToInt(), dbTransaction);

            // Only the budget-permission check applies here; unlike AlterarValor, the budget
            // release is not consulted.
            if (solicitacaoBanco.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(registro.Usuario, 97))
                throw new BeltaroException("Usuário não possui permissão para alterar item orçado. Função (97).");

            var maoDeObraServicoV = ofiServicoModulo.BuscaMaoDeObra(registro.Empresa, ofiServicoSolicitado.Servico);

            // Transação
            var usaTransaction = false;
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                usaTransaction = true;
            }
            try
            {
                ofiServicoSolicitadoModulo.AtualizarDescricaoOfiServicoSolicitado(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, registro.Descricao, dbTransaction);

                if (solicitacaoBanco.Situacao == 6)
                {
                    ofiServicoOSModulo.AtualizarDescricaoPeloIdAtendimento(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, registro.Descricao, dbTransaction);
                }

                //Logs
                string sql = new FuncoesGeraisOficinaModulo(base.DbContext).SQLLogLancamento(
                    registro.Empresa,
                    registro.Revenda,
                    registro.Usuario,
                    "S",
                    registro.Contato.ToString(),
                    registro.NroLancamento.ToString(),
                    maoDeObraServicoV,
                    registro.NroSolicitacao.ToString(),
                    solicitacaoBanco.DesSolicitacao,
                    ofiServicoSolicitado.Descricao,
                    registro.Descricao,
                    "",
                    "D",
                    dbTransaction);
                // The log passes the description read before the update as the old value and "D"
                // as the change type, inside the same transaction.
                DbContext.Execute(sql, new object(), dbTransaction);

                //Commitando a transaction
                if (usaTransaction == true)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (usaTransaction == true)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
            // Re-read after commit, so the caller receives the stored description.
            return ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
        }
    }
}
