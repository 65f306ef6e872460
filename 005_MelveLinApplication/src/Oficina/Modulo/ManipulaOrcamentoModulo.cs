/*
 * Reads the solicitations of a contact with their budget, newest first, and decides whether a
 * requested budget operation may proceed, based on the user's function permissions and whether an
 * OS exists. BuscaSolicitacaoOrcamento feeds PermiteAlterarOrcamento, which gathers every missing
 * function id, and MontaMensagemErroPermissaoOrcamento turns that list into the error text. A
 * delete without an OS can also require a confirmation round trip and then cancel the budget
 * through AberturaOSModulo with the same DbContext.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public class ManipulaOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Calls the parameterless base constructor implicitly, unlike the other overload, which
        /// passes _dbContext to BaseModulo.
        /// </summary>
        public ManipulaOrcamentoModulo()
        {

        }
        public ManipulaOrcamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {

        }
        /// <summary>
        /// Budgets with SITUACAO 8 are excluded, while COALESCE keeps solicitations with no budget,
        /// since NULL counts as 0; a missing APROVADO reads as 'N'. The request's Empresa, Revenda
        /// and Contato fill the named parameters.
        /// </summary>
        public InfoSolicitacaoOrcamento BuscaSolicitacaoOrcamento(PermiteAlterarOrcamentoRequest request)
        {
            string SQL = @"SELECT
                                            OFS.CONTATO Contato, 
                                            OFS.NRO_SOLICITACAO NroSolicitacao, 
                                            OFS.NRO_ORCAMENTO NroOrcamento,
                                            OFR.DTA_VALIDADE DtaValidade,";


            // Both databases compute validity minus today,
            // so the sign of DiasVencimento is the same on either database.
            SQL += base.DbContext.IsOracle() ? "OFR.DTA_VALIDADE-TRUNC(SYSDATE) DiasVencimento," : "DATEDIFF(DAY, GETDATE(), OFR.DTA_VALIDADE) DiasVencimento,";
            SQL +=@" CASE WHEN OFR.APROVADO IS NULL THEN 'N' ELSE OFR.APROVADO END Aprovado,
	                                    OA.USUARIO_APROV UsuarioAprov,
	                                    OOS.NRO_OS NroOs
	                            FROM OFI_SOLICITACAO OFS
	                                LEFT OUTER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OFS.CONTATO and OOS.EMPRESA = OFS.EMPRESA and OOS.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_ORCAMENTO OFR ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and OFR.EMPRESA = OFS.EMPRESA and OFR.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_APROVACAO OA ON OA.APROVACAO = OFR.APROVACAO
	                            WHERE 
                                    OFS.EMPRESA = :Empresa
                                    and OFS.REVENDA = :Revenda
                                    and OFS.CONTATO = :Contato
								    and COALESCE(OFR.SITUACAO,0) <> 8
                                ORDER BY OFS.NRO_SOLICITACAO DESC";

            return this.DbContext.Obter<InfoSolicitacaoOrcamento>(
                SQL,
                request
            );
        }
        /// <summary>
        /// Same joins and filters as BuscaSolicitacaoOrcamento plus a budget number above zero,
        /// returning only NRO_ORCAMENTO with the newest solicitation first.
        /// </summary>
        public long BuscaNroOrcamentoSolicitacao(int Empresa, int Revenda, long Contato)
        {
            var SQL = @"SELECT
                                    OFR.NRO_ORCAMENTO
                                FROM OFI_SOLICITACAO OFS
	                                LEFT OUTER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OFS.CONTATO and OOS.EMPRESA = OFS.EMPRESA and OOS.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_ORCAMENTO OFR ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and OFR.EMPRESA = OFS.EMPRESA and OFR.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_APROVACAO OA ON OA.APROVACAO = OFR.APROVACAO
	                            WHERE 
                                    OFS.EMPRESA = :Empresa
                                    and OFS.REVENDA = :Revenda
                                    and OFS.CONTATO = :Contato
								    and COALESCE(OFR.SITUACAO,0) <> 8
                                    and COALESCE(OFR.NRO_ORCAMENTO,0) > 0
                                ORDER BY OFS.NRO_SOLICITACAO DESC";

            return DbContext.ObterScalar<long>(
                SQL,
                new { Empresa, Revenda, Contato }
            );
        }

        /// <summary>
        /// Returns true only for AbrirOrcamentoAprovado, with or without a budget, and for a
        /// confirmed delete that cancels the budget. The edit-type operations and ReverOrdemServico
        /// either throw or return false, and false without an exception means no check failed. With
        /// no budget number above zero, no permission is checked at all.
        /// </summary>
        public bool PermiteAlterarOrcamento(PermiteAlterarOrcamentoRequest request ,bool ConfirmarOperacao = false)
        {
            bool possuiPermissao = false;
           
                var manipulaOrcamentoModulo = new MelveLin.Geral.Modulos.ManipulaOrcamentoModulo();
                var solicitacaoOrcamento = BuscaSolicitacaoOrcamento(request);
                var contrFuncPars = new OfiParametroModulo();
                FuncoesGerais funcoesGerais = new FuncoesGerais();

                List<int> funcoesNecessarias = new List<int>();
                // The ?. yields an empty number for a null solicitation; this text becomes the
                // whole error only when funcoesNecessarias stays empty.
                string mensagemFalha = $"O usuário não tem permissão para alterar o orçamento {solicitacaoOrcamento?.NroOrcamento}.";

                bool verificaTrocaCliente = contrFuncPars.BuscaVerificaClienteFatAlterado(request.Empresa, request.Revenda);
                bool existeErroPrmissao = false;

                if (solicitacaoOrcamento?.NroOrcamento > 0)
                {
                    if ((int)request.Operacao == (int)OperacaoAlteracaoOrcamento.CriarNovoOrcamento ||
                         (int)request.Operacao == (int)OperacaoAlteracaoOrcamento.AlterarOrcamentoAtual ||
                         (int)request.Operacao == (int)OperacaoAlteracaoOrcamento.CriarRevisaoOrcamento ||
                         (int)request.Operacao == (int)OperacaoAlteracaoOrcamento.ReabrirOrcamento ||
                         (int)request.Operacao == (int)OperacaoAlteracaoOrcamento.AlterarOrcamentoAtual_AlteraVersaoDefPeca ||
                         (int)request.Operacao == (int)OperacaoAlteracaoOrcamento.AlterarOrcamento_ArquivoFora)
                    {
                        // With no OS, AgendaOrcamento is required; with an OS, AlterarOrcamentoOs.
                        // Missing ids are collected, not thrown at once, so all of them are
                        // reported together.
                        if (!solicitacaoOrcamento.NroOs.HasValue)
                        {
                            if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)Enumeradores.FuncionalidadeOfiAberturaOS.AgendaOrcamento))
                            {
                                existeErroPrmissao = true;
                                funcoesNecessarias.Add((int)Enumeradores.FuncionalidadeOfiAberturaOS.AgendaOrcamento);
                            }
                        }
                        else if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)Enumeradores.FuncionalidadeOfi1178Permissoes.AlterarOrcamentoOs))
                        {
                            existeErroPrmissao = true;
                            funcoesNecessarias.Add((int)Enumeradores.FuncionalidadeOfi1178Permissoes.AlterarOrcamentoOs);
                        }
                    }

                    if ((int)request.Operacao == (int)OperacaoAlteracaoOrcamento.ApagarOrcamentoAtual)
                    {
                        if (solicitacaoOrcamento.NroOs.HasValue)
                        {
                            if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)Enumeradores.FuncionalidadeOfiOreventGestorOficina.ApagarOrcamento))
                            {
                                existeErroPrmissao = true;
                                funcoesNecessarias.Add((int)Enumeradores.FuncionalidadeOfiOreventGestorOficina.ApagarOrcamento);
                            }
                        }
                        else
                        {
                            // Without an OS a delete needs both ApagarOrcamento and
                            // CancelarOrcamento, so a user lacking both sees two ids joined by " e
                            // ".
                            if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)Enumeradores.FuncionalidadeOfiOreventGestorOficina.ApagarOrcamento))
                            {
                                existeErroPrmissao = true;
                                funcoesNecessarias.Add((int)Enumeradores.FuncionalidadeOfiOreventGestorOficina.ApagarOrcamento);
                            }

                            if (!funcoesGerais.PermissaoFuncao(request.Usuario, (int)Enumeradores.FuncionalidadeOfiSatisfacaoMonitoramentoOleo.CancelarOrcamento))
                            {
                                existeErroPrmissao = true;
                                funcoesNecessarias.Add((int)Enumeradores.FuncionalidadeOfiSatisfacaoMonitoramentoOleo.CancelarOrcamento);
                            }

                            // Runs only when BuscaVerificaClienteFatAlterado is on and no function
                            // is missing. A call with ConfirmarOperacao false throws a
                            // BeltaroException carrying a yes/no dialog; repeating it with true
                            // cancels the budget and returns true.
                            if (verificaTrocaCliente && funcoesNecessarias.Count == 0)
                            {
                                if (!ConfirmarOperacao )
                                {
                                    string msg = "Com a troca do cliente ocorrerá uma nova análise de crédito. Confirma?";
                                    BeltaroDialogConfirmationModel dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg);
                                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                                }
                                AberturaOSModulo AberturaOSModulo = new AberturaOSModulo(DbContext);
                                AberturaOSModulo.CancelarOrcamentoAutoshop(new CancelaOrcamentoModel {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    Contato = request.Contato,
                                    Usuario = request.Usuario }, null);
                                possuiPermissao = true;
                            }
                        }
                    }
                    if ((int)request.Operacao == (int)OperacaoAlteracaoOrcamento.ReverOrdemServico)
                    {
                        if (!solicitacaoOrcamento.NroOs.HasValue)
                        {
                            // Drops the trailing period of the default text and appends the
                            // reason; funcoesNecessarias stays empty here, so this text is the
                            // whole error.
                            mensagemFalha = mensagemFalha.Substring(0, mensagemFalha.Length - 1) + ", pois não há uma O.S. aberta.";
                            existeErroPrmissao = true;
                        }
                    }
                    if ((int)request.Operacao == (int)OperacaoAlteracaoOrcamento.AbrirOrcamentoAprovado)
                    {
                        if (solicitacaoOrcamento.NroOs.HasValue)
                        {
                            mensagemFalha = $"Já existe uma ordem de servico aberta para este orçamento. OS: {solicitacaoOrcamento.NroOs}";
                        }

                        // Allowed whether or not an OS is open.
                        possuiPermissao = true;
                    }
                }
                else
                {
                    if ((int)request.Operacao == (int)OperacaoAlteracaoOrcamento.AbrirOrcamentoAprovado)
                    {
                        possuiPermissao = true;
                    }
                }

                // A set possuiPermissao overrides any collected failure.
                if (existeErroPrmissao && !possuiPermissao)
                {
                    throw new BeltaroException(MontaMensagemErroPermissaoOrcamento(funcoesNecessarias, solicitacaoOrcamento.NroOrcamento, mensagemFalha));
                }

            return possuiPermissao;

        }
        /// <summary>
        /// Returns mensagemFalha unchanged for an empty list; otherwise appends the ids joined by
        /// ", ", or by " e " when there are exactly two. Example: [10, 20, 30] builds "10, 20, 30,
        /// ", which trims to 11 characters; cutting 1 gives "10, 20, 30". [10, 20] becomes "10 e 20
        /// e ", which trims to 9; cutting 2 gives "10 e 20".
        /// </summary>
        public string MontaMensagemErroPermissaoOrcamento(List<int> FuncoesNecessarias, long orcamento, string mensagemFalha)
        {
            if (FuncoesNecessarias.Count == 0)
            {
                return mensagemFalha;
            }

            {
                string strFuncNec = "";
                int offSetCaracteresExcluir = 1;

                FuncoesNecessarias.ForEach((int funcao) =>
                {
                    strFuncNec += funcao.ToString() + ", ";
                });

                if (FuncoesNecessarias.Count == 2)
                {
                    strFuncNec = strFuncNec.Replace(", ", " e ");
                    offSetCaracteresExcluir = 2;
                }

                // The cut length comes from the trimmed text, so the trailing space and the
                // separator's last character are both removed; one id [10] gives "10".
                return mensagemFalha + " Funções necessárias: " + strFuncNec.Substring(0, strFuncNec.Trim().Length - offSetCaracteresExcluir) + ".";
            }
        }
    }
}
