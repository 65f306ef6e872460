/*
 * Records and queries approval requests in the GER_APROVACAO table. When a user lacks a function,
 * or asks for a discount above his limit, a request is addressed to an approver, and the newest
 * request is read back later to decide whether to proceed. APROVADO is null while pending, S or B
 * once approved, and N or C once refused; ReceberAutorizacaoSolicitada turns B into S and C into N
 * when the requester picks the answer up. A negative request number means
 * FuncoesGerais.BuscaProximoNumero supplies the next one. Dialogs reach the user through thrown
 * exceptions that carry a yes/no or OK dialog, and new request numbers are also placed in the
 * shared UserInfoFunction entries.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Utils.Model;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Responses.Geral;
using System.Text.Json;
using MelveLin.DTO.Models.SisLog;
using static MelveLin.Utils.ControlSignalR;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Geral.Modulos
{
    public partial class GerAprovacaoModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper for the PermissaoFuncao checks in SolicitaAprovacaoParaItens. The static
        /// methods create their own FuncoesGerais because they cannot reach an instance field.
        /// </summary>
        private readonly FuncoesGerais gFuncoesGerais = new FuncoesGerais();

        /// <summary>
        /// Column list whose aliases match GerAprovacaoCompletaModel. It ends after FROM with a
        /// trailing space, so callers can append a WHERE clause directly, as BuscaAprovadas and
        /// ReceberAutorizacaoSolicitada do. Without an appended clause it reads the whole table.
        /// </summary>
        public string SelectGerAprovacao = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						APROVACAO Aprovacao,
						CONTATO Contato,
						FUNCAO Funcao,
						TIPO_OPERACAO TipoOperacao,
						USUARIO_SOLIC UsuarioSolic,
						USUARIO_APROV UsuarioAprov,
						APROVADO Aprovado,
						PER_SOLICITADO PerSolicitado,
						PER_APROVADO PerAprovado,
						VAL_SOLICITADO ValSolicitado,
						VAL_APROVADO ValAprovado,
						PER_SOLICITADO_MO PerSolicitadoMo,
						PER_APROVADO_MO PerAprovadoMo,
						VAL_SOLICITADO_MO ValSolicitadoMo,
						VAL_APROVADO_MO ValAprovadoMo,
						OBS_IDA ObsIda,
						OBS_VOLTA ObsVolta,
						CONDICAO Condicao,
						CONVENIO Convenio,
						COD_ULT_ITEM CodUltItem,
						QTDE_ULT_ITEM QtdeUltItem,
						VAL_ULT_ITEM ValUltItem,
						PER_DESCONTO_ULT_ITEM PerDescontoUltItem,
						VAL_DESCONTO_ULT_ITEM ValDescontoUltItem,
						NRO_ORCAMENTO NroOrcamento,
						ITEM_APROVADO ItemAprovado,
						NRO_OS NroOs,
						TIPO_SERVICO_OS TipoServicoOs,
						PEDIDO_PARTNET PedidoPartnet,
						QTDE_BO_PARTNET QtdeBoPartnet,
						ITEM_PARTNET ItemPartnet,
						REVENDA_PAGAMENTO RevendaPagamento,
                        OPERACAO Operacao,
                        QTDE_BO_CUMPAS QtdeBoCumpas,
                        ITEM_CUMPAS ItemCumpas,
                        PEDIDO_CUMPAS PedidoCumpas
					FROM GER_APROVACAO ";

        /// <summary>
        /// Chains to the context constructor with null. VerificaFuncaoESituacaoAprovacao builds its
        /// instance this way before calling AutorizacaoLiberada.
        /// </summary>
        public GerAprovacaoModulo() : this(null)
        {
        }
        /// <summary>
        /// The context is handed to the base class. The instance methods reach the database through
        /// DbContext, and several of them also take an optional transaction.
        /// </summary>
        public GerAprovacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Classifies the newest request for a company, branch, contact and function into Situacao
        /// codes: 1 when APROVADO is empty, 2 when it is N or C, 3 when it is S or B, and 0 when
        /// there is no request or APROVADO holds another letter. A positive approved value that
        /// differs from a positive valorSolicitado drops an approval to 0. For example, approved
        /// 100 against asked 120 gives 0, while asked 0 or null keeps 3. The returned model also
        /// carries Aprovacao and ValAprovado.
        /// </summary>
        public static SituacaoAprovacaoModel BuscaSituacaoAprovacao(int empresa, int revenda, long contato, int funcao, int condicao = -1, decimal? valorSolicitado = null, string observacaoIda = null)
        {
            string strSql = $@"Select GA.APROVACAO as Aprovacao, GA.APROVADO as Aprovado, GA.VAL_APROVADO as ValAprovado from GER_APROVACAO GA
                            where GA.EMPRESA = {empresa}
                            and GA.REVENDA = {revenda}
                            and GA.CONTATO = {contato}
                            and GA.FUNCAO  = {funcao}";

            // A condicao of -1, the default, means any payment condition. With 0 or more, both the
            // outer query and the MAX subquery are limited to that condition, so the newest
            // request for that condition is picked rather than the newest overall.
            if (condicao > -1)
            {
                strSql += $" AND GA.CONDICAO = {condicao}";
            }
            if (!string.IsNullOrEmpty(observacaoIda))
            {
                // Matches requests whose outgoing observation contains the text anywhere; single
                // quotes are doubled so a quote in the text stays inside the SQL literal. The MAX
                // subquery ignores this filter, so when the newest request lacks the text no row
                // comes back and the result is Situacao 0.
                strSql += " AND GA.OBS_IDA LIKE '%" + observacaoIda.Replace("'", "''") + "%'";
            }

            // Keeps only the row with the highest APROVACAO for the same key, so older requests
            // are ignored even if one of them was approved.
            strSql += $" and GA.APROVACAO = (Select max(APROVACAO) from GER_APROVACAO where EMPRESA = GA.EMPRESA and REVENDA = GA.REVENDA and CONTATO = GA.CONTATO and FUNCAO = GA.FUNCAO";

            if (condicao > -1)
            {
                strSql += " and CONDICAO = GA.CONDICAO";
            }
            strSql += ")";

            // A null result skips every branch below and ends in Situacao 0.
            SituacaoAprovacaoModel situacaoAprovacao = Conexao.GetInstance().Obter<SituacaoAprovacaoModel>(strSql, true);
            if (situacaoAprovacao != null)
            {
                // An empty APROVADO means the approver has not answered yet.
                if (String.IsNullOrEmpty(situacaoAprovacao.Aprovado))
                {
                    situacaoAprovacao.Situacao = 1;
                    return situacaoAprovacao;
                }
                else if (situacaoAprovacao.Aprovado == "N" || situacaoAprovacao.Aprovado == "C")
                {
                    situacaoAprovacao.Situacao = 2;
                    return situacaoAprovacao;
                }
                else if (situacaoAprovacao.Aprovado == "S" || situacaoAprovacao.Aprovado == "B")
                {
                    situacaoAprovacao.Situacao = 3;
                    // The value check runs only when both amounts are positive. A null on either
                    // side counts as 0 and skips it, so callers that pass no value get the plain
                    // status.
                    if ((situacaoAprovacao.ValAprovado ?? 0m) > 0 && (valorSolicitado ?? 0m) > 0)
                    {
                        if ((situacaoAprovacao.ValAprovado ?? 0m) != (valorSolicitado ?? 0m))
                        {
                            situacaoAprovacao.Situacao = 0;
                        }
                    }
                    return situacaoAprovacao;
                }
            }
            // Also reached when APROVADO holds a letter other than S, B, N or C.
            situacaoAprovacao = new SituacaoAprovacaoModel { Situacao = 0 };

            return situacaoAprovacao;
        }

        /// <summary>
        /// Grava um registro de aprovação.
        /// Caso seja apenas um registro de aprovação, código de aprovação deve ser -1.
        /// Retornando o número código da solicitação realizada.
        /// </summary>
        /// <param name="model">Model de referência para GER_APROVACAO.</param>
        /// <returns>Número do cód. de aprovação</returns>
        public static long GravaSolicitacaoAprovacao(GerAprovacaoModel model, bool mensagem = true)
        {

            // Checked before any number is taken, so a request without an approver throws without
            // consuming a number or writing a row. Callers that pass a null approver, such as the
            // quantity path of VerificaFuncaoESituacaoAprovacao, get this error.
            if (!model.UsuarioAprovador.HasValue)
                throw new BeltaroException($"Para envio da solicitação é necessário selecionar um usuário destino.");

            int lenObsIda, lenObsVolta;


            // A negative number asks for the next free APROVACAO for the company and branch. The
            // number is written back into the model, so the caller's object carries it after the
            // call.
            if (model.NumeroSolicitacaoAprovacao < 0)
            {
                FuncoesGerais funcoesGerais = new ();
                model.NumeroSolicitacaoAprovacao = funcoesGerais.BuscaProximoNumero(model.Empresa, model.Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0);
            }

            // Observations longer than 3000 characters are cut to 3000 and get an ellipsis, so the
            // stored text can reach 3003 characters. For example, a 3500-character text becomes
            // its first 3000 characters plus "...". Null and shorter texts are left as they are.
            lenObsIda = (int)3000;
            if (model.ObservacaoIda != null && model.ObservacaoIda.Length > lenObsIda)
                model.ObservacaoIda = model.ObservacaoIda.Substring(0, (int)lenObsIda) + "...";

            lenObsVolta = (int)3000;
            if (model.ObservacaoVolta != null && model.ObservacaoVolta.Length > lenObsVolta)
                model.ObservacaoVolta = model.ObservacaoVolta.Substring(0, (int)lenObsVolta) + "...";

            // BuscaTodasAprovacoesPendentes uses this DTA_INCLUSAO to hold a new request back for
            // five minutes.
            model.DtaInclusao = new FuncoesGerais().DataHoraBD();

            string strSql = @"INSERT INTO GER_APROVACAO 
                            (EMPRESA, REVENDA, CONTATO, APROVACAO,
                            FUNCAO, TIPO_OPERACAO, USUARIO_SOLIC,
                            USUARIO_APROV, APROVADO, 
                            PER_SOLICITADO, PER_APROVADO,
                            VAL_SOLICITADO, VAL_APROVADO,
                            PER_SOLICITADO_MO, PER_APROVADO_MO,
                            VAL_SOLICITADO_MO, VAL_APROVADO_MO,
                            OBS_IDA, OBS_VOLTA, CONDICAO, DTA_INCLUSAO, NRO_OS)
                        VALUES
                            (:Empresa, :Revenda, :Contato, :NumeroSolicitacaoAprovacao,
                            :Funcao, :TipoOperacao, :UsuarioSolicitante,
                            :UsuarioAprovador, :Aprovado,
                            :PercentualSolicitado, :PercentualAprovado,
                            :ValorSolicitado, :ValorAprovado,
                            :PercentualSolicitadoMo, :PercentualAprovadoMo,
                            :ValorSolicitadoMo, :ValorAprovadoMo,
                            :ObservacaoIda, :ObservacaoVolta, :Condicao, :DtaInclusao, :NroOs) ";

            // Parameters are bound by name from the model's properties, so every name in the
            // VALUES list must exist on GerAprovacaoModel.
            Conexao.GetInstance().Execute(strSql, model);

            // An internal mail goes from the requester to the approver only when three conditions
            // hold: the request is pending (Aprovado null), UsuariosModulo.LiberaTelaNaSolicitacao
            // is true for the requester, and the mensagem flag was left on. Self-approved rows and
            // callers passing false send no mail.
            if (!model.Aprovado.HasValue && UsuariosModulo.LiberaTelaNaSolicitacao(model.UsuarioSolicitante) && mensagem)
                GerMensagemCorreioInterno.GravaMensagem(model.UsuarioSolicitante, model.UsuarioAprovador.Value, "Solicitação de Aprovação", $"Solicitação de Aprovação nro. [{model.NumeroSolicitacaoAprovacao}] enviada para aprovação.");


            // Returns the number actually used, whether it came from the caller or was freshly
            // taken.
            return model.NumeroSolicitacaoAprovacao;
        }
        
        /// <summary>
        /// Grava um registro de aprovação.
        /// Caso seja apenas um registro de aprovação, código de aprovação deve ser -1.
        /// Retornando o número código da solicitação realizada.
        /// </summary>
        /// <param name="model">Model de referência para GER_APROVACAO.</param>
        /// <returns>Número do cód. de aprovação</returns>
        public static long GravaSolicitacaoAprovacaoOrcamento(GerAprovacaoOrcamentoModel model, ref string mensagem)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            var perguntas = new List<PerguntaFuncaoStatus208Local>();

            // A requester who has the function, and who named no approver or named himself,
            // approves his own request. The approved percentages and values copy the requested
            // ones and Aprovado becomes S, so no question is raised and the row is written as
            // already approved.
            if (funcoesGerais.PermissaoFuncao(model.UsuarioSolicitante, model.Funcao) && (model.UsuarioAprovador == null || model.UsuarioAprovador == model.UsuarioSolicitante))
            {
                model.Aprovado = 'S';
                model.UsuarioAprovador = model.UsuarioSolicitante;
                model.PercentualAprovado = model.PercentualSolicitado;
                model.PercentualAprovadoMo = model.PercentualSolicitadoMo;
                model.ValorAprovado = model.ValorSolicitado;
                model.ValorAprovadoMo = model.ValorSolicitadoMo;
            }
            else
            {
                // Every other case is stored as pending, but first the code decides whether a
                // yes/no question must go back to the user.
                model.Aprovado = null;
                if (model.UsuarioAprovador == null)
                {
                    // No approver was chosen, so the user is asked whether to request
                    // authorization. Nothing is written, because the question is thrown below
                    // before the insert.
                    perguntas.Add(new PerguntaFuncaoStatus208Local { Pergunta = "Orçamento necessita de aprovação. Deseja solicitar autorização?", Funcao = model.Funcao });
                }
                else
                {
                    // The chosen approver lacks the function, so the user is asked whether to
                    // request again, also without writing.
                    if (model.UsuarioAprovador != null && !funcoesGerais.PermissaoFuncao((int)model.UsuarioAprovador, model.Funcao))
                    {

                        RespostaFuncao resposta = UsuariosModulo.VerificaFuncao((int)model.UsuarioAprovador, model.Funcao);
                        perguntas.Add(new PerguntaFuncaoStatus208Local 
                            {
                                    Pergunta = $"Solicitação para função {resposta.Funcao} - {resposta.DescricaoFuncao} não autorizada. Solicitar novamente?",
                                    Funcao = model.Funcao
                            }
                        );

                    }
                    else
                    {
                        RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(model.UsuarioSolicitante, model.Funcao);
                        // The first part is a plain string, not interpolated, so the literal [{0}]
                        // stays in mensagem as a format placeholder; only the function and the
                        // approver's name are filled in here. mensagem is set only on this path,
                        // where the approver does have the function.
                        mensagem = "Solicitação de autorização [{0}] para a função " + $"[{resposta.Funcao} - {resposta.DescricaoFuncao}] enviada para o usuário [{UsuariosModulo.BuscaNomeDoUsuario((int)model.UsuarioAprovador)}]. Aguarde autorização do usuário aprovador e depois repita a operação.";
                    }
                }

            }

            if (perguntas.Count > 0)
            {
                // Only the first question is raised, carried by the exception with status 208 and
                // a yes/no dialog. The insert is skipped, so the user must call again after
                // answering.
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntas[0].Pergunta, perguntas[0].Funcao));
            }

            // Same numbering rule as GravaSolicitacaoAprovacao: a negative number takes the next
            // one. Unlike that method, this one does no approver check, no observation truncation,
            // no DTA_INCLUSAO stamp and no internal mail.
            if(model.NumeroSolicitacaoAprovacao < 0) {
                model.NumeroSolicitacaoAprovacao = funcoesGerais.BuscaProximoNumero(model.Empresa, model.Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0);
            }

            string strSql = @"INSERT INTO GER_APROVACAO 
                            (EMPRESA, REVENDA, CONTATO, APROVACAO,
                            FUNCAO, TIPO_OPERACAO, USUARIO_SOLIC,
                            USUARIO_APROV, APROVADO, 
                            PER_SOLICITADO, PER_APROVADO,
                            VAL_SOLICITADO, VAL_APROVADO,
                            PER_SOLICITADO_MO, PER_APROVADO_MO,
                            VAL_SOLICITADO_MO, VAL_APROVADO_MO,
                            NRO_ORCAMENTO, TIPO_SERVICO_OS,
                            OBS_IDA, OBS_VOLTA)
                        VALUES
                            (:Empresa, :Revenda, :Contato, :NumeroSolicitacaoAprovacao,
                            :Funcao, :TipoOperacao, :UsuarioSolicitante,
                            :UsuarioAprovador, :Aprovado,
                            :PercentualSolicitado, :PercentualAprovado,
                            :ValorSolicitado, :ValorAprovado,
                            :PercentualSolicitadoMo, :PercentualAprovadoMo,
                            :ValorSolicitadoMo, :ValorAprovadoMo,
                            :NroOrcamento, :TipoServicoOs,
                            :ObservacaoIda, :ObservacaoVolta) ";
            // This insert adds the quote number and service type columns, and takes its parameters
            // from the orçamento model's properties.
            Conexao.GetInstance().Execute<GerAprovacaoModel>(strSql, model);

            return model.NumeroSolicitacaoAprovacao;
        }

        /// <summary>
        /// Compares valor with the approved value of one request. The request is joined to
        /// FAT_CONDICAO_PAGAMENTO so the message can show the condition's code and description.
        /// With exception false, a value above the approved one returns false instead of throwing.
        /// </summary>
        public bool AutorizacaoLiberada(int empresa, int revenda, int aprovacao, decimal valor, bool exception = true)
        {
            string strSql = @"Select GA.VAL_APROVADO as ValorAprovado, 
                                FCP.CONDICAO || '-' || FCP.DES_CONDICAO as Condicao
                            from GER_APROVACAO GA,
                        FAT_CONDICAO_PAGAMENTO FCP
                            where GA.EMPRESA   = FCP.EMPRESA and GA.CONDICAO  = FCP.CONDICAO and GA.EMPRESA = :empresa
                                AND GA.REVENDA = :revenda and GA.APROVACAO = :aprovacao";

            // The join requires the request to have a CONDICAO that exists in
            // FAT_CONDICAO_PAGAMENTO for the same company. A request without one yields no row, so
            // model is null and the approved value counts as 0.
            AprovacaoValor model = DbContext.Obter<AprovacaoValor>(strSql, new { empresa, revenda, aprovacao });

            // Equal values pass. For example, valor 150 against 100 approved fails and 100 against
            // 100 passes. With no row, any positive valor fails while 0 passes.
            if (valor > (model?.ValorAprovado ?? 0))
            {
                if (exception)
                {
                    throw new BeltaroException($"Valor selecionado [{valor}] é maior que o último valor aprovado [{model?.ValorAprovado ?? 0}] para a condição [{model?.Condicao}].");
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds and runs the list of users who may approve codigoFuncao, then pre-selects the
        /// logged user's manager when the manager appears in that list. If there is no manager, or
        /// the manager is absent from the list, nothing is pre-selected.
        /// </summary>
        public static CNPComponentes.SelRegistro SelRegistroBuscaUsuariosParaAprovacao(int usuarioLogado, int codigoFuncao, bool somenteLogados)
        {
            CNPComponentes.SelRegistro selRegistroUsuarios = UsuariosModulo.SelRegistroBuscaUsuariosParaAprovacao(codigoFuncao, somenteLogados);
            selRegistroUsuarios.execute();

            int? codigoUsuarioGerente = UsuariosModulo.BuscaGerenteUsuario(usuarioLogado);

            if (codigoUsuarioGerente.HasValue)
            {
                for (int i = 0; i < selRegistroUsuarios.FTClientDataSet.Rows.Count; i++)
                {
                    var row = selRegistroUsuarios.FTClientDataSet.Rows[i];
                    // Codes are compared as strings, so the usuario column's text must equal the
                    // manager code's ToString.
                    if (row["usuario"].ToString() == codigoUsuarioGerente.Value.ToString())
                    {
                        // The selection string is the user code and name joined by the component's
                        // field separator. break stops at the first matching row.
                        selRegistroUsuarios.fSelecionados = row["usuario"].ToString() + selRegistroUsuarios.fSeparadorCampo + row["nome"].ToString();
                        break;
                    }
                }
            }

            return selRegistroUsuarios;
        }

        /// <summary>
        /// Gatekeeper called before an action that needs codigoFuncao. When the user lacks the
        /// function, it returns only after an earlier approval whose value passes; otherwise it
        /// ends by throwing a pending, refused, request-recorded or question exception. When the
        /// user has the function and solicitarAprovacao is set, it records a self-approved request
        /// unless one is already approved. The returned text describes the approval, or is empty
        /// when nothing was needed.
        /// </summary>
        public static string VerificaFuncaoESituacaoAprovacao(int empresa, int revenda, long contato, int codigoUsuario, int codigoFuncao, string mensagemSolicitacaoAprovacao = null, bool solicitarAprovacao = false, int? codigoAprovador = null, long? codigoAprovacao = -1, char tipoOperacao = 'P', double? percentualSolicitado = null, double? percentualAprovado = null, decimal? valorSolicitado = null, decimal? valorAprovado = null, string mensagemObservacao = "", bool gerenteAprovador = false, int? condicaoPagamento = null, string observacaoIda = null, int? codigoAcaoAutorizaQuantidade = null, int? nroOs = null, object informacoesComplementares = null)
        {
            var respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, codigoFuncao);

            // No value is passed, so an approved request stays Situacao 3 whatever its amount;
            // AutorizacaoLiberada checks the amount separately. A null condicaoPagamento becomes
            // -1, meaning any condition.
            var situacaoAprovacao = BuscaSituacaoAprovacao(empresa, revenda, contato, codigoFuncao, condicaoPagamento ?? -1, null, observacaoIda);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                if (situacaoAprovacao.Situacao == 1)
                {
                    // The pending request's number is placed in the requester's
                    // ConectarSolicitacao entries before the error is thrown, so the number is
                    // registered even though the operation stops here.
                    AdicionaFuncaoMapSingalR(empresa, revenda, contato, codigoFuncao, situacaoAprovacao.Aprovacao, valorSolicitado ?? 0, codigoUsuario);
                    throw new BeltaroException($"Solicitação para função [{$"{codigoFuncao} - {respostaFuncao.DescricaoFuncao}"}] aguardando aprovação." + $" Pedido de autorização número {situacaoAprovacao.Aprovacao} pendente de aprovação.");
                }
                else if (situacaoAprovacao.Situacao == 2 && !codigoAprovador.HasValue)
                {
                    // A refusal leads to a re-request question only when no approver was supplied.
                    // With an approver, control falls through and a new request is recorded below.
                    throw new BeltaroDialogConfirmationException("Operação necessita de confirmação", null, MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Solicitação para função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} não autorizada. Solicitar novamente?", codigoFuncao, informacoesComplementares: informacoesComplementares), 208, "");
                }
                else if (situacaoAprovacao.Situacao == 3)
                {
                    // Throws when valorAprovado (0 if null) exceeds the value approved on that
                    // request. The approval message is returned only when this check passes.
                    new GerAprovacaoModulo().AutorizacaoLiberada(empresa, revenda, situacaoAprovacao.Aprovacao, valorAprovado ?? 0);

                    return $"Autorização para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} aprovada pela solicitação número {situacaoAprovacao.Aprovacao}";
                }

                // This point is reached on Situacao 0, or on a refusal with an approver supplied.
                // The caller's text, if any, is prefixed with the function that needs
                // authorization.
                if (string.IsNullOrEmpty(mensagemSolicitacaoAprovacao))
                {
                    mensagemSolicitacaoAprovacao = $"Você não tem a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} para consultar esse serviço. Deseja solicitar a aprovação dessa função? ";
                }
                else
                {
                    mensagemSolicitacaoAprovacao = $"Essa ação necessita da autorização para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao}. {mensagemSolicitacaoAprovacao}";
                }

                // Without solicitarAprovacao the user is simply refused.
                if (solicitarAprovacao)
                {
                    BeltaroDialogConfirmationModel confirmation = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemSolicitacaoAprovacao, codigoFuncao, informacoesComplementares: informacoesComplementares);
                    // With an approver, the request is recorded at once. codigoAprovacao defaults
                    // to -1, so a new number is taken; it must not be null here, because .Value is
                    // read.
                    if (codigoAprovador.HasValue)
                    {
                        long codigoAprovacaoGerado = GravaSolicitacaoAprovacao(new GerAprovacaoModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            NumeroSolicitacaoAprovacao = codigoAprovacao.Value,
                            Contato = contato,
                            Funcao = codigoFuncao,
                            TipoOperacao = tipoOperacao,
                            UsuarioSolicitante = codigoUsuario,
                            UsuarioAprovador = codigoAprovador.Value,
                            PercentualAprovado = percentualAprovado ?? 0,
                            PercentualSolicitado = percentualSolicitado ?? 0,
                            ValorAprovado = valorAprovado ?? 0,
                            ValorSolicitado = valorSolicitado ?? 0,
                            ObservacaoIda = mensagemObservacao,
                            ObservacaoVolta = "",
                            Condicao = condicaoPagamento,
                            NroOs = nroOs
                        });
                        // The yes/no dialog built above is replaced by an OK dialog, because the
                        // request already exists and the user only acknowledges it.
                        confirmation = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.DialogoOk(mensagemSolicitacaoAprovacao);

                        // Registers the new number for the requester. The exception that follows,
                        // with status 412, tells the user to wait for the approver and repeat the
                        // operation.
                        AdicionaFuncaoMapSingalR(empresa, revenda, contato, codigoFuncao, codigoAprovacaoGerado, valorSolicitado ?? 0, codigoUsuario); //Enviar mensagem dando conexão

                        throw new BeltaroDialogConfirmationException($"Gravado pedido de autorização {codigoAprovacaoGerado} para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao}. " +
                            $" Aguarde autorização do usuário aprovador e depois repita a operação.", null, confirmation, 412, "");
                    }
                    else if (gerenteAprovador)
                    {
                        // A missing manager becomes user 0, and that code is passed to the yes/no
                        // dialog together with the text.
                        int codigoUsuarioGerente = UsuariosModulo.BuscaGerenteUsuario(codigoUsuario) ?? 0;

                        confirmation = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemSolicitacaoAprovacao, codigoFuncao, codigoUsuarioGerente, informacoesComplementares);
                    }

                    // Both the plain and the manager variants end here with a status 208 yes/no
                    // question, and nothing is written on this path.
                    throw new BeltaroDialogConfirmationException("Operação necessita de confirmação", null, confirmation, 208, "");
                }
                else
                {
                    throw new BeltaroException($"Você não tem a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} para consultar esse serviço.");
                }
            }
            else
            {
                // A user who has the function writes a self-approved request (approver equals
                // requester, Aprovado S) when asked to, unless the newest request is already
                // approved. codigoAprovacao.Value again requires a non-null number.
                if (solicitarAprovacao && situacaoAprovacao.Situacao != 3) //aprovação automática
                {

                    var aprovacaoModel = new GerAprovacaoModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NumeroSolicitacaoAprovacao = codigoAprovacao.Value,
                        Contato = contato,
                        Funcao = codigoFuncao,
                        TipoOperacao = tipoOperacao,
                        UsuarioSolicitante = codigoUsuario,
                        UsuarioAprovador = codigoUsuario,
                        PercentualAprovado = percentualAprovado ?? 0,
                        PercentualSolicitado = percentualSolicitado ?? 0,
                        ValorAprovado = valorAprovado ?? 0,
                        ValorSolicitado = valorSolicitado ?? 0,
                        ObservacaoIda = mensagemObservacao,
                        ObservacaoVolta = "",
                        Aprovado = 'S',
                        NroOs = nroOs
                    };

                    // When codigoAcaoAutorizaQuantidade is 1, the request becomes a pending one
                    // for codigoAprovador even though the user has the function. A null
                    // codigoAprovador makes GravaSolicitacaoAprovacao throw its missing-approver
                    // error.
                    if (codigoAcaoAutorizaQuantidade != null && codigoAcaoAutorizaQuantidade == 1)
                    {
                        aprovacaoModel.Aprovado = null;
                        aprovacaoModel.UsuarioAprovador = codigoAprovador;

                        long codigoAprovacaoGerado_ = GravaSolicitacaoAprovacao(aprovacaoModel);

                        AdicionaFuncaoMapSingalR(empresa, revenda, contato, codigoFuncao, codigoAprovacaoGerado_, valorSolicitado ?? 0, codigoUsuario); //Enviar mensagem dando conexão

                        throw new BeltaroException($"Gravado pedido de autorização {codigoAprovacaoGerado_} para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao}. " +
                            $" Aguarde autorização do usuário aprovador e depois repita a operação."
                        );
                    }

                    // Self-approved rows send no internal mail, because Aprovado is set.
                    long codigoAprovacaoGerado = GravaSolicitacaoAprovacao(aprovacaoModel);

                    return $"Autorização para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} aprovada pela solicitação número {codigoAprovacaoGerado}";
                }
                else if (situacaoAprovacao.Situacao == 3)
                {
                    // Reached when no request was asked for but the newest request is already
                    // approved.
                    return $"Já existe uma aprovação para a função {codigoFuncao} - {respostaFuncao.DescricaoFuncao} para este item";
                }
            }

            // Returned when the user has the function, no request was asked for and none is
            // approved.
            return "";
        }

        /// <summary>
        /// The form the billing screens call to raise an approval: unless the contact already has
        /// a request for the function that is pending (1) or approved (3), a request is recorded
        /// for the approver usuarioPermitido (solAprovado -1 takes the next number) with the
        /// operation situacaoAprovacao, the value asked and the observation. Returns the
        /// request's number.
        /// </summary>
        public static long VerificaFuncaoESituacaoAprovacao(int nroempresa, int cplRevenda, long codigoContato, int usuario, int funcao, bool verificaRestricaoRevenda, int usuarioPermitido, long solAprovado, char situacaoAprovacao, double valorSolicitado, double valorMinimo, decimal valorCusto, decimal valorVenda, string observacao, bool gerarCtrlBanco, string tipoReferencia, string codigoReferencia, string tipoReferenciaTipoTransacaoExcecao)
        {
            // Called without condition, value or observation. It therefore looks at the newest
            // request for the function across all conditions, and an approved request stays
            // Situacao 3 whatever its amount.
            var situacao = BuscaSituacaoAprovacao(nroempresa, cplRevenda, codigoContato, funcao);

            // A pending or approved request is reused and its number returned. A refused request
            // (2) or a contact without one (0) gets a new request.
            if (situacao.Situacao == 1 || situacao.Situacao == 3)
            {
                return situacao.Aprovacao;
            }

            // Only the listed fields are set; the approved amounts and percentages keep the
            // model's defaults. valorSolicitado is cast from double to decimal, and the cast
            // throws OverflowException for values outside decimal's range.
            return GravaSolicitacaoAprovacao(new GerAprovacaoModel
            {
                Empresa = nroempresa,
                Revenda = cplRevenda,
                Contato = codigoContato,
                NumeroSolicitacaoAprovacao = solAprovado,
                Funcao = funcao,
                TipoOperacao = situacaoAprovacao,
                UsuarioSolicitante = usuario,
                UsuarioAprovador = usuarioPermitido,
                ValorSolicitado = (decimal)valorSolicitado,
                ObservacaoIda = observacao
            });
        }

        /// <summary>
        /// Adds the approval to the object list of the first ConectarSolicitacao entry of this user
        /// that does not already hold that number, then stops. Entries are scanned in the
        /// collection's order.
        /// </summary>
        public static void AdicionaFuncaoMapSingalR(int empresa, int revenda, long contato, int funcao, long aprovacao, decimal valor, int usuario)
        {
            try
            {
                IEnumerable<InfoFunction> list = UserInfoFunction.Where(x => x.NomeFuncao == "ConectarSolicitacao" && x.Usuario == usuario);
                foreach (InfoFunction item in list)
                {
                    // The list is created on first use and stored back on the entry, so later
                    // calls for the same entry find it.
                    if (item.Object == null)
                        item.Object = new List<PermissaoAprovadaModel>();

                    List<PermissaoAprovadaModel> lista = item.Object as List<PermissaoAprovadaModel>;

                    // An entry that already holds the number is skipped and the next entry is
                    // tried. A repeated call can therefore add the number to a further entry if
                    // one exists.
                    if (!lista.Any(x => x.Aprovacao == aprovacao))
                    {
                        lista.Add(new PermissaoAprovadaModel() { Empresa = empresa, Revenda = revenda, Contato = contato, Funcao = funcao, Usuario = usuario, Aprovacao = aprovacao, Valor = valor });
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and the log call's task is not awaited.
                // Callers proceed whether or not the number was registered.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel { Processo = EnumListaProcessos.AprovacaoSolicitacaoAprovacao, Operacao = ((int)EnumOperacaoLog.Insercao), Empresa = empresa, Revenda = revenda, Usuario = usuario, Descricao = "Erro ao salvar no signalR." }, ex);
            }
        }

        public static void DeletaGerAprovacao(int empresa, int revenda, long contato, int funcao = 2)
        {
            // Removes every request of the contact for one function, whatever its status; funcao
            // defaults to 2. ManipulasiData runs the statement through the shared connection.
            string strSql = $"delete from GER_APROVACAO where EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato} AND FUNCAO = {funcao}";
            Conexao.GetInstance().ManipulasiData(strSql);
        }

        public bool SolicitacaoAprovada(int empresa, int revenda, long contato, int funcao, int usuario, ref bool aguardandoAprovacao,
            decimal vlrSolicitado, decimal vlrSolicitadoMO, decimal perSolicitado, decimal perSolicitadoMO, bool verificaTipoTela, ref string mensagem,
            DbTransaction conexao = null, int? codItem = null, bool usaMelveLinOrcamento = false)
        {
            // Overload for callers that do not need the request number or the value-changed flag;
            // both are discarded after the call.
            long? aprovacao = null;
            bool valorAlterado = false;
            return SolicitacaoAprovada(empresa, revenda, contato, funcao, usuario, ref aguardandoAprovacao,
            vlrSolicitado, vlrSolicitadoMO, perSolicitado, perSolicitadoMO, verificaTipoTela, ref mensagem, ref aprovacao, ref valorAlterado,
            conexao, codItem, usaMelveLinOrcamento);
        }

        /// <summary>
        /// Reads the newest request for the contact and function, optionally restricted to one
        /// item, and decides whether the operation may go on. It returns true only for an approved
        /// request (S); with verificaTipoTela it also requires that no requested amount changed.
        /// Pending requests fill mensagem and aguardandoAprovacao. aprovacao and valorAlterado are
        /// reset first, so earlier caller values never survive the call.
        /// </summary>
        public bool SolicitacaoAprovada(int empresa, int revenda, long contato, int funcao, int usuario, ref bool aguardandoAprovacao, 
            decimal vlrSolicitado, decimal vlrSolicitadoMO, decimal perSolicitado, decimal perSolicitadoMO, bool verificaTipoTela, ref string mensagem,
            ref long? aprovacao, ref bool valorAlterado,
            DbTransaction conexao = null, int? codItem = null, bool usaMelveLinOrcamento = false)
        {
            var gerUsuarioModulo = new GerUsuarioModulo();

            bool result = false;

            aprovacao = null;
            valorAlterado = false;

            // With the orçamento flag and verificaTipoTela both set, the method stops early with
            // false unless the user's request screen type is L. Without verificaTipoTela this
            // block changes nothing.
            if (usaMelveLinOrcamento)
            {
                bool encontrouTipoTelaSolicitacao = false;
                if (verificaTipoTela && gerUsuarioModulo.RetornaTipoTelaSolicitacao(usuario) == "L")
                    encontrouTipoTelaSolicitacao = true;

                result = false;
                if (verificaTipoTela && !encontrouTipoTelaSolicitacao)
                    return result;
            }

            string sql = @"Select GAP.EMPRESA Empresa,
                               GAP.REVENDA Revenda,
                               GAP.CONTATO Contato,
                               GAP.APROVACAO Aprovacao,
                               GAP.USUARIO_SOLIC UsuarioSolic,
                               GAP.FUNCAO Funcao,
                               GAP.APROVADO Aprovado,
                               GAP.VAL_SOLICITADO ValSolicitado,
                               GAP.VAL_SOLICITADO_MO ValSolicitadoMo,
                               GAP.PER_SOLICITADO PerSolicitado,
                               GAP.PER_SOLICITADO_MO PerSolicitadoMo,
                               GUS.NOME AprovadorNome
                          from GER_APROVACAO GAP
                         inner join GER_USUARIO GUS on (GUS.USUARIO = GAP.USUARIO_APROV)";

            // A null codItem compares as false here, so no item join is added. With an item, only
            // requests holding that item qualify, but the MAX subquery still ignores items, so a
            // row comes back only when the newest request for the function includes the item.
            if (codItem > 0)
            {
                sql += $@" inner join GER_APROVACAO_ITEM GAI on (GAP.EMPRESA = GAI.EMPRESA and 
						                                            GAP.REVENDA = GAI.REVENDA and 
															        GAP.CONTATO = GAI.CONTATO and 
															        GAP.APROVACAO = GAI.APROVACAO and 
                                                                    GAI.COD_ITEM = {codItem})";
            }

            sql += @" where GAP.EMPRESA = :empresa
                             and GAP.REVENDA = :revenda
                             and GAP.CONTATO = :contato
                             and GAP.FUNCAO  = :funcao
                             and GUS.USUARIO = GAP.USUARIO_APROV
                             and GAP.APROVACAO = (select max(GA2.APROVACAO) from GER_APROVACAO GA2
                                                   where GA2.EMPRESA = GAP.EMPRESA
                                                     and GA2.REVENDA = GAP.REVENDA
                                                     and GA2.CONTATO = GAP.CONTATO
                                                     and GA2.FUNCAO  = GAP.FUNCAO)";

            // A missing request ends with false and leaves mensagem untouched.
            DadosSolicitacaoAprovadaModel dados = DbContext.Obter<DadosSolicitacaoAprovadaModel>(sql, new { empresa, revenda, contato, funcao }, conexao);

            if (dados == null)
                return result;

            // Each positive amount from the caller is compared with the stored one through
            // CNPUtils.CompareValue at tolerance .001, and any nonzero result marks the value as
            // changed. Amounts of 0 are not compared, so a caller can check only the parts side or
            // only the services side.
            if (vlrSolicitado > 0 && CNPUtils.CompareValue(vlrSolicitado, dados.ValSolicitado ?? 0, .001) != 0) valorAlterado = true;
            if (vlrSolicitadoMO > 0 && CNPUtils.CompareValue(vlrSolicitadoMO, dados.ValSolicitadoMo ?? 0, .001) != 0) valorAlterado = true;
            if (perSolicitado > 0 && CNPUtils.CompareValue(perSolicitado, dados.PerSolicitado ?? 0, .001) != 0) valorAlterado = true;
            if (perSolicitadoMO > 0 && CNPUtils.CompareValue(perSolicitadoMO, dados.PerSolicitadoMo ?? 0, .001) != 0) valorAlterado = true;

            // Under verificaTipoTela, a pending request returns false with a wait message and the
            // request number.
            if (verificaTipoTela && dados.Aprovado == null)
            {
                RespostaFuncao autorizacao = UsuariosModulo.VerificaFuncao(dados.UsuarioSolic, dados.Funcao);
                mensagem = $"Solicitação de autorização [{dados.Aprovacao}] para a função [{autorizacao.Funcao} - {autorizacao.DescricaoFuncao}]";

                // The parts percentage is shown when present, otherwise the service one. For
                // example, PerSolicitado null and PerSolicitadoMo 5 shows 5 with two decimals.
                // Values follow the same rule.
                if ((dados.PerSolicitado ?? dados.PerSolicitadoMo ?? 0) > 0)
                {
                    mensagem += " percentual [" + ((dados.PerSolicitado ?? dados.PerSolicitadoMo ?? 0)).ToString("N2") + "%] ";
                }

                if ((dados.ValSolicitado ?? dados.ValSolicitadoMo ?? 0) > 0)
                {
                    mensagem += " valor [R$" + ((dados.ValSolicitado ?? dados.ValSolicitadoMo ?? 0)).ToString("N2") + "]";
                }

                mensagem += " já enviada para o usuário [" + dados.AprovadorNome + "]. Aguarde autorização do usuário aprovador e depois repita a operação.";
                aguardandoAprovacao = true;
                aprovacao = dados.Aprovacao;

                return false;
            }
            else if (verificaTipoTela && dados.Aprovado == 'S' && !valorAlterado)
            {
                // An approved request with unchanged amounts returns true together with its
                // number.
                aprovacao = dados.Aprovacao;
                return true;
            }

            // A changed amount returns false without a message, even for an approved request, so
            // the caller has to request again.
            if (valorAlterado)
            {
                return result;
            }

            if (dados.Aprovado == 'S')
            {
                result = true;
            }
            else
            {
                // Reached for a refused request, or for a pending one when verificaTipoTela is
                // false.
                mensagem = "Operação necessita de autorização devido à condição de crédito do cliente. Solicite aprovação para prosseguir com o atendimento.";
            }
            return result;
        }

        /// <summary>
        /// Groups items by function. For each function, the first item is checked against the
        /// newest request, and the outcome is either a new request carrying all the function's
        /// items or a collected question or message. All built requests are written before any
        /// question or message is thrown. The returned list holds the written requests and, last,
        /// at most one existing approved or pending request.
        /// </summary>
        public List<GerAprovacaoDadosModel> SolicitaAprovacaoParaItens(List<ItemParaAprovacaoModel> itensParaAprovacao, int? funcaoAprovacao, int? usuarioAprovador, bool permiteAprovarFuncao = false, DbTransaction transaction = null, bool permitePecaAprovacaoPendente = false, bool validarAprovacaoPorItem = false, bool usaMelveLinOrcamento = false)
        {
            var aprovacoes = new List<GerAprovacaoDadosModel>();
            if (itensParaAprovacao.Count > 0)
            {
                // Functions are visited in ascending order, so the question thrown at the end
                // belongs to the lowest function that needs one.
                List<int> funcoes = itensParaAprovacao
                    .GroupBy(x => x.Funcao)
                    .OrderBy(x => x.Key)
                    .Select(x => x.Key)
                    .ToList();

                var perguntas = new List<PerguntaFuncaoStatus208Local>();
                var mensagens = new List<string>();
                // One slot shared by all functions: a later function overwrites an earlier one, so
                // only the last existing request found is returned.
                GerAprovacaoDadosModel aprovacaoPendente = new GerAprovacaoDadosModel();
                foreach (var funcao in funcoes)
                {
                    var itens = itensParaAprovacao.Where(a => a.Funcao == funcao).Select(x => x).ToList();

                    var mensagem = "";
                    int seq = 0;
                    // Per-function holder. Its Aprovacao stays null unless the first item leads to
                    // a new request, and in that case the loop stops after the first item.
                    GerAprovacaoDadosModel aprovacao = new GerAprovacaoDadosModel();

                    foreach (var item in itens)
                    {
                        // Only the first item of each function (seq 0) runs the approval logic;
                        // later items just add their message and their item row.
                        if (seq == 0)
                        {
                            mensagem = item.Mensagem;

                            decimal vlrSolicitado = 0;
                            decimal vlrSolicitadoMO = 0;
                            double perSolicitado = 0;
                            double perSolicitadoMO = 0;

                            // Type P fills the parts amounts and any other type fills the service
                            // (MO) ones. Percentages are rounded to two places; for example, 7.456
                            // becomes 7.46.
                            if (item.Tipo == 'P')
                            {
                                vlrSolicitado = item.ValorSolicitado;
                                perSolicitado = Math.Round(item.PercentualSolicitado, 2);
                            }
                            else
                            {
                                vlrSolicitadoMO = item.ValorSolicitado;
                                perSolicitadoMO = Math.Round(item.PercentualSolicitado, 2);
                            }

                            bool aguardandoAprovacao = false;
                            string msg = "";
                            long? aprovacaoSolicitada = null;
                            bool valorAlterado = false;

                            // With validarAprovacaoPorItem, the check is restricted to requests
                            // holding this item's code.
                            int? codItemValidacao = null;
                            if (validarAprovacaoPorItem)
                            {
                                codItemValidacao = item.CodItem;
                            }

                            // The orçamento flag is always passed as false here, so the
                            // screen-type early exit in SolicitacaoAprovada is never taken from
                            // this method.
                            if (!SolicitacaoAprovada(item.Empresa, item.Revenda, item.Contato, item.Funcao, item.Usuario,
                                codItem: codItemValidacao, vlrSolicitado: vlrSolicitado, vlrSolicitadoMO: vlrSolicitadoMO, perSolicitado: (decimal)perSolicitado, perSolicitadoMO: (decimal)perSolicitadoMO
                                , verificaTipoTela: true, aguardandoAprovacao: ref aguardandoAprovacao, mensagem: ref msg, aprovacao: ref aprovacaoSolicitada, valorAlterado: ref valorAlterado
                                , conexao: transaction, usaMelveLinOrcamento: false))
                            {
                                // A pending request stops the function: its message is kept and
                                // the remaining items are skipped. The exception is when pending
                                // parts are allowed, the amounts changed and a number exists; that
                                // case continues so the old request can be rejected and a new one
                                // built.
                                if (aguardandoAprovacao && !(permitePecaAprovacaoPendente && valorAlterado && (aprovacaoSolicitada ?? 0) > 0))
                                {
                                    // With pending parts allowed, the pending request's number is
                                    // kept so it is returned to the caller.
                                    if (permitePecaAprovacaoPendente && (aprovacaoSolicitada ?? 0) > 0)
                                        aprovacaoPendente.Aprovacao = new GerAprovacaoModel
                                        {
                                            Empresa = item.Empresa,
                                            Revenda = item.Revenda,
                                            NumeroSolicitacaoAprovacao = aprovacaoSolicitada ?? 0
                                        };

                                    mensagens.Add(msg);

                                    break;
                                }

                                var respostaFuncao = UsuariosModulo.VerificaFuncao(item.Usuario, item.Funcao);
                                char? aprovado = null;

                                // The user's own limit is the parts percentage for type P and the
                                // service percentage otherwise; a missing service limit counts as
                                // 0.
                                var percentualDescontosUsuario = UsuariosModulo.PercentualDescontosUsuario(item.Usuario);

                                double percentualDesconto = item.Tipo == 'P' ? percentualDescontosUsuario.PctdescPermitido : (percentualDescontosUsuario.PctdescPermitidoMo ?? 0);


                                // The item approves itself only when the user has the function and
                                // the requested percentage is within the limit. For example, with
                                // limit 10, a request of 8 gives S, while 12 needs approval.
                                if (!(gFuncoesGerais.PermissaoFuncao(item.Usuario, item.Funcao) && item.PercentualSolicitado <= percentualDesconto))
                                {
                                    // Without an approver, or with an approver meant for another
                                    // function, the user must be asked first. The item's question
                                    // is set and collected here, and no request is built for this
                                    // function.
                                    if (usuarioAprovador == null || (usuarioAprovador != null && funcaoAprovacao != null && item.Funcao != funcaoAprovacao))
                                    {

                                        // A refused newest request produces a re-request question.
                                        // Otherwise the question describes which discount limit
                                        // was passed, grouping the items by RetDesc.
                                        if (BuscaSituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Funcao).Situacao == 2)
                                        {
                                            item.Pergunta = string.Format($"Solicitação para função {respostaFuncao.Funcao} - {respostaFuncao.DescricaoFuncao} não autorizada. Solicitar novamente?");
                                        }
                                        else
                                        {
                                            // Items sharing the first item's RetDesc are listed
                                            // against those with a different one. For example,
                                            // RetDesc values 1, 1, 2 for items A, B, C give [A, B]
                                            // and [C].
                                            var descontosUltrapassados = itens.Where(a => a.RetDesc == item.RetDesc).Select(x => x.DesItem).ToList();
                                            var descontosNaoUltrapassados = itens.Where(a => a.RetDesc != item.RetDesc).Select(x => x.DesItem).ToList();
                                            // The combined two-limit message is used only for
                                            // function 2, type P, when the first item's RetDesc is
                                            // 1 or 2 and at least one item has another RetDesc.
                                            if (descontosNaoUltrapassados != null && descontosNaoUltrapassados.Count > 0 && item.Funcao == 2 && item.Tipo == 'P' && (item.RetDesc == 1 || item.RetDesc == 2))
                                            {
                                                item.Pergunta = $"Desconto para Item(s) [{string.Join(", ", descontosUltrapassados.ToArray())}]" + Environment.NewLine +
                                                                $"Ultrapassa limite do Grupo de Desconto/Lote Econômico!" + Environment.NewLine +
                                                                $"Desconto para Item(s) [{string.Join(", ", descontosNaoUltrapassados.ToArray())}]" + Environment.NewLine +
                                                                $"Ultrapassa limite de Desconto do Usuário!" + Environment.NewLine +
                                                                $"Solicitar autorização?";
                                            }
                                            else if (descontosUltrapassados.Count > 1)
                                            {
                                                // With more than one item on the same RetDesc,
                                                // values 1, 2 and 3 each get their own text. Any
                                                // other case keeps the Pergunta the item arrived
                                                // with.
                                                switch (item.RetDesc)
                                                {
                                                    case 1:
                                                        item.Pergunta = $"Desconto para Item(s) [{string.Join(", ", descontosUltrapassados.ToArray())}]" + Environment.NewLine +
                                                            $"Ultrapassa limite do Grupo de Desconto/Lote Econômico!" + Environment.NewLine +
                                                            $"Solicitar autorização?";
                                                        break;
                                                    case 2:
                                                        item.Pergunta = $"Desconto para Item(s) [{string.Join(", ", descontosUltrapassados.ToArray())}]" + Environment.NewLine +
                                                            $"Ultrapassa limite de Desconto do Usuário!" + Environment.NewLine +
                                                            $"Solicitar autorização?";
                                                        break;
                                                    case 3:
                                                        item.Pergunta = $"Desconto para Item(s) [{string.Join(", ", descontosUltrapassados.ToArray())}]" + Environment.NewLine +
                                                        $"Ocasiona preço final menor que o preço de custo!" + Environment.NewLine +
                                                        $"Solicitar autorização?";
                                                        break;
                                                }
                                            }
                                        }
                                        perguntas.Add(new PerguntaFuncaoStatus208Local
                                        {
                                            Pergunta = item.Pergunta,
                                            Funcao = item.Funcao
                                        }
                                        );
                                    }
                                    else
                                    {
                                        // Here an approver was given for this very function. A
                                        // user with the function self-approves when
                                        // permiteAprovarFuncao is set, even though the percentage
                                        // is above his limit.
                                        if (gFuncoesGerais.PermissaoFuncao(item.Usuario, item.Funcao) && permiteAprovarFuncao)
                                        {
                                            aprovado = 'S';
                                        }
                                        else if (permitePecaAprovacaoPendente && valorAlterado && (aprovacaoSolicitada ?? 0) > 0)
                                        {
                                            // Otherwise, when pending parts are allowed and the
                                            // amounts changed, the old request is marked N with an
                                            // automatic note. A new request is still built below
                                            // for the chosen approver.
                                            AtualizaAprovacoesPecaPendentes(item.Empresa, item.Revenda, aprovacaoSolicitada.Value, "Solicitação de aprovação rejeitada automaticamente, devido a alteração nos valores da aprovação");
                                        }
                                    }
                                }
                                else
                                {
                                    aprovado = 'S';
                                }

                                // A request is built when the approver was given for this function
                                // or the item approved itself. Approved amounts copy the requested
                                // ones only when aprovado is S, and the approver is then the user
                                // himself. The number -1 makes GravaSolicitacaoAprovacao take a
                                // new one.
                                if ((usuarioAprovador != null && funcaoAprovacao != null && item.Funcao == funcaoAprovacao) || aprovado == 'S')
                                {
                                    aprovacao.Aprovacao = new GerAprovacaoModel
                                    {
                                        Empresa = item.Empresa,
                                        Revenda = item.Revenda,
                                        NumeroSolicitacaoAprovacao = -1,
                                        Contato = item.Contato,
                                        Funcao = item.Funcao,
                                        TipoOperacao = 'O',
                                        UsuarioSolicitante = item.Usuario,
                                        UsuarioAprovador = (aprovado == 'S') ? item.Usuario : usuarioAprovador,
                                        PercentualSolicitado = perSolicitado,
                                        PercentualAprovado = (aprovado == 'S') ? perSolicitado : 0,
                                        ValorSolicitado = vlrSolicitado,
                                        ValorAprovado = (aprovado == 'S') ? vlrSolicitado : 0,
                                        PercentualSolicitadoMo = perSolicitadoMO,
                                        PercentualAprovadoMo = (aprovado == 'S') ? perSolicitadoMO : 0,
                                        ValorSolicitadoMo = vlrSolicitadoMO,
                                        ValorAprovadoMo = (aprovado == 'S') ? vlrSolicitadoMO : 0,
                                        Aprovado = aprovado
                                    };
                                    // The holder is added to the list before Itens is created. The
                                    // list stores the same object, so items added afterwards are
                                    // written too.
                                    aprovacoes.Add(aprovacao);

                                    aprovacao.Itens = new List<GerAprovacaoItemModel>();
                                }
                            }
                            else
                            {
                                // SolicitacaoAprovada returned true, so an approved request
                                // already exists. It is kept in the shared slot and returned, and
                                // no new request is built.
                                aprovacaoPendente.Aprovacao = new GerAprovacaoModel
                                {
                                    Empresa = item.Empresa,
                                    Revenda = item.Revenda,
                                    NumeroSolicitacaoAprovacao = aprovacaoSolicitada ?? 0
                                };
                            }
                        }
                        else
                        {
                            mensagem = mensagem + Environment.NewLine + item.Mensagem;
                        }

                        // seq is incremented before use, so Ordem of the item rows starts at 1.
                        seq = seq + 1;
                        // No request was built for this function, so its remaining items are
                        // skipped.
                        if (aprovacao.Aprovacao == null)
                            break;

                        // Reassigned on every item, so the stored observation ends up as all the
                        // function's item messages joined by line breaks.
                        aprovacao.Aprovacao.ObservacaoIda = mensagem;
                        // Aprovacao -1 is a placeholder, replaced by the generated number before
                        // the item row is written.
                        aprovacao.Itens.Add(new GerAprovacaoItemModel
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Aprovacao = -1,
                            Tipo = item.Tipo,
                            Ordem = seq,
                            Contato = item.Contato,
                            NroOs = item.NroOs,
                            CodItem = item.CodItem,
                            TipoServicoOs = item.TipoServicoOs,
                            PerDesconto = item.PercentualSolicitado,
                            ValUnitario = item.ValUnitario,
                            Quantidade = item.Quantidade
                        });
                    }
                }

                // Requests are written one by one through GravaSolicitacaoAprovacao, which is not
                // given the transaction parameter and may send its internal mail for pending rows.
                foreach (var aprovacao in aprovacoes)
                {
                    long aprovacaoGerada = GravaSolicitacaoAprovacao(aprovacao.Aprovacao);
                    if (usaMelveLinOrcamento == true)
                    {
                        // With the orçamento flag, the number is also registered for the
                        // requester. This runs inside a transaction that is committed after
                        // registration or rolled back on error, and the error is not rethrown.
                        IDbTransaction trans = DbContext.IniciaTransacao();
                        try
                        {
                            AdicionaFuncaoMapSingalR(
                                aprovacao.Aprovacao.Empresa,
                                aprovacao.Aprovacao.Revenda,
                                aprovacao.Aprovacao.Contato,
                                aprovacao.Aprovacao.Funcao,
                                aprovacaoGerada,
                                aprovacao.Aprovacao.ValorSolicitado ?? 0,
                                aprovacao.Aprovacao.UsuarioSolicitante
                            );
                            trans.Commit();
                        }
                        catch 
                        {
                            trans.Rollback();
                        }
                    }

                    // Each item row takes the generated request number before
                    // CriaRegistroGerAprovacaoItem writes it.
                    foreach (var item in aprovacao.Itens)
                    {
                        item.Aprovacao = aprovacaoGerada;
                        GerAprovacaoItemModulo.CriaRegistroGerAprovacaoItem(item);
                    }

                    // Only requests awaiting an approver produce a message. The cast needs an
                    // approver, which GravaSolicitacaoAprovacao already required.
                    if (aprovacao.Aprovacao.Aprovado == null)
                    {
                        var respostaFuncao = UsuariosModulo.VerificaFuncao(aprovacao.Aprovacao.UsuarioSolicitante, aprovacao.Aprovacao.Funcao);

                        var msg = $"Solicitação de autorização [{aprovacaoGerada}] para a função [{respostaFuncao.Funcao} - {respostaFuncao.DescricaoFuncao}] enviada para o usuário [{UsuariosModulo.BuscaNomeDoUsuario((int)(aprovacao.Aprovacao.UsuarioAprovador))}].";
                        // With pending parts allowed, the message omits the instruction to wait,
                        // and these messages are not thrown below.
                        if (!permitePecaAprovacaoPendente)
                            msg += "Aguarde autorização do usuário aprovador e depois repita a operação.";
                        mensagens.Add(msg);
                    }
                }

                // Questions are thrown only after all requests were written. Outside orçamento
                // mode, the first question goes out with status 208 and a yes/no dialog; in
                // orçamento mode, any question becomes a plain authorization-requested error.
                if (!usaMelveLinOrcamento)
                {
                    if (perguntas != null && perguntas.Count > 0)
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntas[0].Pergunta, perguntas[0].Funcao));
                }
                else if (perguntas != null && perguntas.Count > 0)
                {
                    throw new BeltaroException("Solicitação de autorização realizada.");
                }

                // Pending and sent-request messages are thrown together, one per line, unless
                // pending parts are allowed.
                if (mensagens != null && mensagens.Count > 0 && !permitePecaAprovacaoPendente)
                    throw new BeltaroParametrosRequestInvalidos(string.Join(Environment.NewLine, mensagens.ToArray()));

                // The existing approved or pending request, if any, is appended last.
                if (aprovacaoPendente?.Aprovacao != null)
                {
                    aprovacoes.Add(aprovacaoPendente);
                }
            }
            return aprovacoes;
        }

        /// <summary>
        /// Returns the highest percentage among approved requests (APROVADO S) for the contact and
        /// function. Type P reads the parts column, type S reads the service column, and any other
        /// type throws. Null percentages count as 0.
        /// </summary>
        public decimal ObterMaiorDescontoAprovado(GerAprovacaoMaximoDesconto dados, IDbTransaction transaction = null)
        {
            var campoDesconto = string.Empty;
            if (dados.Tipo == 'P')
            {
                campoDesconto = "PER_APROVADO";
            }
            else if (dados.Tipo == 'S')
            {
                campoDesconto = "PER_APROVADO_MO";
            }
            else
            {
                throw new BeltaroException("Tipo incorreto.");
            }

            // The column name comes only from the two fixed strings above, never from caller
            // input.
            var strSql = "Select MAX(COALESCE(" + campoDesconto + ", 0)) " +
                            "From GER_APROVACAO " +
                            "Where EMPRESA = :Empresa " +
                                "and REVENDA = :Revenda " +
                                "and CONTATO = :Contato " +
                                "and FUNCAO = :Funcao " +
                                "and COALESCE(APROVADO, 'N') = 'S'";

            return DbContext.ObterScalar<decimal>(strSql, dados, transaction);
        }

        /// <summary>
        /// Finds one request for the contact and function, by default only approved ones. Each
        /// positive amount adds an equality filter after rounding to two places away from zero; for
        /// example, 12.345 becomes 12.35 and 12.344 becomes 12.34. Zero or null amounts add no
        /// filter.
        /// </summary>
        public GerAprovacaoModel ObterAprovacao(int empresa, int revenda, long contato, int funcao, decimal? percentualSolicitado = null, decimal? percentualSolicitadoMo = null, decimal? valorSolicitado = null, decimal? valorSolicitadoMo = null, bool aprovado = true)
        {
            var adicionalCondicao = string.Empty;
            if (aprovado)
            {
                adicionalCondicao = " and APROVADO = 'S'";
            }

            if ((percentualSolicitado ?? 0) > 0)
            {
                adicionalCondicao += " and PER_SOLICITADO = :PercentualSolicitado";
                percentualSolicitado = decimal.Round(percentualSolicitado.Value, 2, MidpointRounding.AwayFromZero);
            }

            if ((percentualSolicitadoMo ?? 0) > 0)
            {
                adicionalCondicao += " and PER_SOLICITADO_MO = :PercentualSolicitadoMo";
                percentualSolicitadoMo = decimal.Round(percentualSolicitadoMo.Value, 2, MidpointRounding.AwayFromZero);
            }

            if ((valorSolicitado ?? 0) > 0)
            {
                adicionalCondicao += " and VAL_SOLICITADO = :ValorSolicitado";
                valorSolicitado = decimal.Round(valorSolicitado.Value, 2, MidpointRounding.AwayFromZero);
            }

            if ((valorSolicitadoMo ?? 0) > 0)
            {
                adicionalCondicao += " and VAL_SOLICITADO_MO = :ValorSolicitadoMo";
                valorSolicitadoMo = decimal.Round(valorSolicitadoMo.Value, 2, MidpointRounding.AwayFromZero);
            }

            var strSql = @$"Select   EMPRESA Empresa, 
                                            REVENDA Revenda,
                                            CONTATO Contato,
                                            APROVACAO NumeroSolicitacaoAprovacao,
                                            FUNCAO Funcao,
                                            CONDICAO Condicao,
                                            TIPO_OPERACAO TipoOperacao,
                                            USUARIO_SOLIC UsuarioSolicitante,
                                            USUARIO_APROV UsuarioAprovador,
                                            APROVADO Aprovado,
                                            PER_SOLICITADO PercentualSolicitado,
                                            PER_APROVADO PercentualAprovado,
                                            VAL_SOLICITADO ValorSolicitado,
                                            VAL_APROVADO ValorAprovado,
                                            PER_SOLICITADO_MO PercentualSolicitadoMo,
                                            PER_APROVADO_MO PercentualAprovadoMo,
                                            VAL_SOLICITADO_MO ValorSolicitadoMo,
                                            VAL_APROVADO_MO ValorAprovadoMo,
                                            OBS_IDA ObservacaoIda,
                                            OBS_VOLTA ObservacaoVolta
                                    From GER_APROVACAO
                                    Where EMPRESA = {empresa}
                                        and REVENDA = {revenda}
                                        and CONTATO = {contato}
                                        and FUNCAO = {funcao}
                                        {adicionalCondicao}";

            // All four parameters are always sent, as 0 when unused; the SQL references only those
            // whose filter was added.
            return DbContext.Obter<GerAprovacaoModel>(strSql, new { PercentualSolicitado = percentualSolicitado ?? 0, PercentualSolicitadoMo = percentualSolicitadoMo ?? 0, ValorSolicitado = valorSolicitado ?? 0, ValorSolicitadoMo = valorSolicitadoMo ?? 0 });
        }

        /// <summary>
        /// For an approved request, throws a 208 yes/no question when the approved percentage is
        /// below the requested one. tipo P checks parts and tipo S checks services. Pending or
        /// refused requests, and other tipo values, pass silently.
        /// </summary>
        public void VerificaValorSolicitadoAprovado(GerAprovacaoModel aprovacao, string tipo = "P")
        {
            if (aprovacao.Aprovado == 'S')
            {
                double? solicitado = aprovacao.PercentualSolicitado;
                double? aprovado = aprovacao.PercentualAprovado;

                // A comparison between nullable doubles is false when either side is null, so a
                // missing percentage never raises the question. For example, requested 10 and
                // approved 8 raises it, while 8 and 8 does not.
                if (solicitado > aprovado && tipo == "P")
                {
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        $"Atenção! Desconto de [{"Peças"}] Aprovado [{aprovacao.PercentualAprovado.Value.Arredonda(2)}] é menor que Desconto Solicitado [{aprovacao.PercentualSolicitado.Value.Arredonda(2)}]. \r\nDeseja usar o Desconto Aprovado ? "));
                }

                solicitado = aprovacao.PercentualSolicitadoMo;
                aprovado = aprovacao.PercentualAprovadoMo;

                if (solicitado > aprovado && tipo == "S")
                {
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        $"Atenção! Desconto de [{"Serviços"}] Aprovado [{aprovacao.PercentualAprovadoMo.Value.Arredonda(2)}] é menor que Desconto Solicitado [{aprovacao.PercentualSolicitadoMo.Value.Arredonda(2)}]. \r\nDeseja usar o Desconto Aprovado ? "));
                }
            }
        }

        /// <summary>
        /// Always takes a new number, ignoring the item's NumeroSolicitacaoAprovacao, and writes it
        /// into the SQL text. The item is not updated, so the caller does not learn the number.
        /// APROVADO, CONDICAO and NRO_OS are not written.
        /// </summary>
        public void GravaGerAprovacao(GerAprovacaoModel item, IDbTransaction transaction = null)
        {
            var aprovacao = new FuncoesGerais().BuscaProximoNumero(item.Empresa, item.Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0);
            item.DtaInclusao = new FuncoesGerais().DataHoraBD();

            string strSql = $@"insert into GER_APROVACAO
                        (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO, TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, PER_SOLICITADO, PER_APROVADO, VAL_SOLICITADO, 
                        VAL_APROVADO, PER_SOLICITADO_MO, PER_APROVADO_MO, VAL_SOLICITADO_MO, VAL_APROVADO_MO, OBS_IDA, OBS_VOLTA, DTA_INCLUSAO) values
                        (:Empresa, :Revenda, {aprovacao}, :Contato, :Funcao, :TipoOperacao, :UsuarioSolicitante, :UsuarioAprovador, :PercentualSolicitado, :PercentualAprovado, :ValorSolicitado, 
                        :ValorAprovado, :PercentualSolicitadoMo, :PercentualAprovadoMo, :ValorSolicitadoMo, :ValorAprovadoMo, :ObservacaoIda, :ObservacaoVolta, :DtaInclusao)";

            DbContext.Execute(strSql, item, transaction, true, false);
        }

        /// <summary>
        /// Lists requests made by usuario for functions whose GER_FUNCAO.TRATAMENTO is A. Normally
        /// it returns this contact's rows answered B or C or still pending. With chamaMenu it
        /// returns B and C rows of every contact, company and branch. Automatico is true whenever
        /// any row comes back.
        /// </summary>
        public BuscaAprovadasResult BuscaAprovadas(int empresa, int revenda, long contato, int usuario, bool chamaMenu = false)
        {
            var sql = $" {this.SelectGerAprovacao}  \n" +
                    "                    where USUARIO_SOLIC = :usuario ";
            if (!chamaMenu)
            {
                sql += "                    and (APROVADO in ('B','C') or APROVADO is null)\n" +
                         "                   and EMPRESA = :empresa\n                      and REVENDA = :revenda\n                      and CONTATO = :contato ";
            }
            else
            {
                sql += "                      and APROVADO in ('B','C') ";
            }

            // The EXISTS clause ties each request to its function row with TRATAMENTO A.
            sql += "                      and exists (select GER_FUNCAO.funcao from GER_FUNCAO\n" +
                         "                                  where GER_FUNCAO.FUNCAO = GER_APROVACAO.FUNCAO\n" +
                         "                                    and GER_FUNCAO.TRATAMENTO = 'A') ";

            var result = new BuscaAprovadasResult();
            result.ListaAprovacoes = DbContext.ObterLista<GerAprovacaoCompletaModel>(sql, new { empresa, revenda, contato, usuario });

            if (result.ListaAprovacoes != null && result.ListaAprovacoes.Count > 0)
            {
                result.Automatico = true;
            }

            return result;
        }

        /// <summary>
        /// Sets the answer and the return observation of one request, N by default.
        /// SolicitaAprovacaoParaItens uses it to reject a pending request whose amounts changed.
        /// </summary>
        public void AtualizaAprovacoesPecaPendentes(int empresa, int revenda, long aprovacao, string obsVolta, char aprovado = 'N')
        {
            var strSql = "UPDATE GER_APROVACAO " +
                        "SET APROVADO = :aprovado, " +
                        "OBS_VOLTA = :obsVolta " +
                        "WHERE  EMPRESA = :empresa " +
                        "AND REVENDA = :revenda " +
                        "AND APROVACAO = :aprovacao ";

            this.DbContext.Execute(strSql, new { empresa, revenda, aprovacao, obsVolta, aprovado });
        }

        /// <summary>
        /// Collects the answers to a requester's requests and turns them into messages and a
        /// three-state Result. Result is true when something was approved and nothing is pending,
        /// false when something was rejected, and null otherwise. Depending on the mode, it reads
        /// rows through BuscaAprovadas or directly by function.
        /// </summary>
        public ReceberAutorizacaoSolicitadaModel ReceberAutorizacaoSolicitada(int empresa, int revenda, long contato, int funcao, int usuario, bool estado, bool exception = true, bool automatico = true, long? aprovacao = null)
        {
            bool aprovado = false;
            var pendentes = false;
            var reprovado = false;

            var result = new ReceberAutorizacaoSolicitadaModel();
            result.Mensagem = new List<string>();

            // Called without chamaMenu, so only B, C or pending rows for this contact come back.
            // The S and N checks below therefore act on B and C only.
            BuscaAprovadasResult buscaAprovadasResult = this.BuscaAprovadas(empresa, revenda, contato, usuario);

            //Verifica se foi solicitado Aprovação automática.
            //Neste caso o objeto buscaAprovadasResult volta como true.
            if (automatico
                && (buscaAprovadasResult.Automatico
                    || new GerFuncaoModulo().BuscaTratamento(funcao) == 'A'
                ))
            {
                // The list is not filtered by funcao, so answers for every TRATAMENTO A function
                // of this contact are processed. The list can be empty when the branch was entered
                // only because this function's own tratamento is A.
                foreach (GerAprovacaoCompletaModel item in buscaAprovadasResult.ListaAprovacoes)
                {
                    if (item.Aprovado == 'B' || item.Aprovado == 'S')
                    {
                        result.Mensagem.Add($"Solicitação Aprovada!\r\nOBSERVAÇÃO: {item.ObsVolta}" + $"Para o contato: {item.Contato} \r\n " + $"Para a solicitação: {item.Aprovacao} ");

                        // B becomes S once reported, so BuscaAprovadas, which lists only B, C and
                        // pending rows, does not report the same approval again.
                        if (item.Aprovado == 'B')
                        {
                            this.DbContext.Execute("UPDATE GER_APROVACAO " +
                                    $"SET APROVADO = 'S' " +
                                    "WHERE  EMPRESA = :Empresa " +
                                    "AND REVENDA = :Revenda " +
                                    "AND APROVACAO = :Aprovacao ", new { item.Empresa, item.Revenda, item.Aprovacao });
                        }

                        aprovado = true;
                    }
                    else if (item.Aprovado == 'C' || item.Aprovado == 'N')
                    {
                        result.Mensagem.Add($"Solicitação Não Aprovada!\r\nOBSERVAÇÃO: {item.ObsVolta}" + $"Para o contato: {item.Contato} \r\n " + $"Para a solicitação: {item.Aprovacao} ");

                        // Likewise, C becomes N after being reported.
                        if (item.Aprovado == 'C')
                        {
                            this.DbContext.Execute("UPDATE GER_APROVACAO " +
                                    $"SET APROVADO = 'N' " +
                                    "WHERE  EMPRESA = :Empresa " +
                                    "AND REVENDA = :Revenda " +
                                    "AND APROVACAO = :Aprovacao ", new { item.Empresa, item.Revenda, item.Aprovacao });
                        }

                        reprovado = true;
                    }

                    if (item.Aprovado == null)
                    {
                        pendentes = true;
                    }
                }
            }
            else
            {
                // Outside automatic mode, every request of the contact for this function is read,
                // whatever its status, or only one request when aprovacao is given.
                var strSql = this.SelectGerAprovacao +
                            " where EMPRESA = :empresa\n" +
                            "                         and REVENDA = :revenda\n" +
                            "                         and CONTATO = :contato\n" +
                            "                         and FUNCAO = :funcao";

                if (aprovacao != null)
                {
                    strSql += " and APROVACAO = :aprovacao ";
                }

                var aprovacoes = this.DbContext.ObterLista<GerAprovacaoCompletaModel>(strSql, new { empresa, revenda, contato, funcao, aprovacao });

                foreach (var item in aprovacoes)
                {
                    if (item.Aprovado == null)
                    {
                        // With estado set, a pending request adds no message but still counts as
                        // pending.
                        if (!estado)
                        {
                            result.Mensagem.Add("Solicitação de Aprovação em Avaliação!");
                        }

                        aprovado = false;
                        pendentes = true;
                    }
                    else
                    {
                        if (item.Aprovado == 'S')
                        {
                            result.Mensagem.Add($"Solicitação Aprovada!\r\nOBSERVAÇÃO: {item.ObsVolta}" + $"Para o contato: {item.Contato} \r\n " + $"Para a solicitação: {item.Aprovacao} ");
                            aprovado = true;
                        }
                        else if (item.Aprovado == 'N')
                        {
                            var msg = $"Solicitação Não Aprovada!\r\nOBSERVAÇÃO: {item.ObsVolta}" + $"Para o contato: {item.Contato} \r\n " + $"Para a solicitação: {item.Aprovacao} ";
                            result.Mensagem.Add(msg);
                            // A refusal throws at once when exception is true; otherwise it only
                            // adds its message. This branch never sets reprovado, so Result cannot
                            // become false here.
                            if (exception)
                            {
                                throw new BeltaroException(msg);
                            }
                        }
                    }
                }
            }
            result.Result = null;

            // For example, one approved and one pending request give null, and one approved
            // request alone gives true.
            if (aprovado && !pendentes)
            {
                result.Result = true;
            }

            // A rejection overrides an approval, so mixed answers give false.
            if (reprovado)
            {
                result.Result = false;
            }

            return result;
        }


        /// <summary>
        /// Answers one request. The request must still be pending and have a contact row, otherwise
        /// the error is thrown. Then the payload's answer, approved amounts, approver and return
        /// observation are written.
        /// </summary>
        public string AprovaRejeitaDesconto(AprovaRejeitaDescontoRequest payload, IDbTransaction transaction = null)
        {
            var payloadPesquisa = new BuscaAprovacoesPendentesRequest()
            {
                CodigoAprovacao = payload.Aprovacao,
                Empresa = payload.Empresa,
                Revenda = payload.Revenda
            };

            // The lookup runs without the transaction, while the update below uses it.
            var listagem = this.BuscaAprovacoesPendentes(payloadPesquisa);

            if (listagem.Count == 0)
            {
                throw new BeltaroException("Solicitação não encontrada ou já aprovada.");
            }

            string sql = "UPDATE GER_APROVACAO \n" +
                "                        SET APROVADO = :Aprovado,\n" +
                "                        PER_APROVADO = :PerAprovado,\n" +
                "                        VAL_APROVADO = :ValAprovado,\n" +
                "                        PER_APROVADO_MO = :PerAprovadoMo,\n" +
                "                        VAL_APROVADO_MO = :ValAprovadoMo,\n" +
                "                        USUARIO_APROV = :UsuarioAprov,\n" +
                "                        OBS_VOLTA = :ObsVolta\n" +
                "                        WHERE EMPRESA = :Empresa\n" +
                "                        AND REVENDA = :Revenda\n" +
                "                        AND APROVACAO = :Aprovacao";

            this.DbContext.Execute(sql, payload, transaction);

            // Any answer other than S is reported as Rejeitada.
            var acao = payload.Aprovado == "S" ? "Aprovada" : "Rejeitada";

            return "Solicitação " + acao + " com sucesso";

        }

        /// <summary>
        /// Lists pending requests (APROVADO null) with the client name and requester name. When
        /// available, it also adds the service order date and the vehicle plate and model. Each
        /// non-null payload filter narrows the result.
        /// </summary>
        public List<BuscaAprovacoesPendentesResponse> BuscaAprovacoesPendentes(BuscaAprovacoesPendentesRequest payload, IDbTransaction transaction = null)
        {
            // The inner joins require the function and the contact to exist, so requests without a
            // CAC_CONTATO row never appear. The order, service and vehicle joins are left joins
            // and may leave those columns null.
            var sql = "select AP.EMPRESA Empresa,\n" +
                       "                        AP.REVENDA Revenda, \n" +
                       "                        AP.APROVACAO CodigoAprovacao, \n" +
                       "                        AP.NRO_OS CodigoOs, \n" +
                       "                        OS.DTA_EMISSAO DataEmissaoOs,\n" +
                       "                        (select NOME from FAT_CLIENTE where CLIENTE = CC.CLIENTE) NomeCliente,\n" +
                       "                        FICHA.PLACA Placa, \n" +
                       "                        MO.DES_MODELO Veiculo, \n" +
                       "                        (select NOME from GER_USUARIO where USUARIO = AP.USUARIO_SOLIC) NomeConsultor,\n" +
                       "                        AP.PER_SOLICITADO PorcentagemPecasSolicitado, \n" +
                       "                        AP.PER_APROVADO PerAprovado, \n" +
                       "                        AP.VAL_SOLICITADO ValorPecasSolicitado, \n" +
                       "                        AP.VAL_APROVADO ValAprovado, \n" +
                       "                        AP.PER_SOLICITADO_MO PorcentagemServicosSolicitado, \n" +
                       "                        AP.PER_APROVADO_MO PerAprovadoMo, \n" +
                       "                        AP.VAL_SOLICITADO_MO ValorServicosSolicitado, \n" +
                       "                        AP.VAL_APROVADO_MO ValAprovadoMo, \n" +
                       "                        AP.OBS_IDA ObsIda, \n" +
                       "                        GF.FUNCAO CodigoFuncao, \n" +
                       "                        DES_FUNCAO DescricaoFuncao\n" +
                       "                        from GER_APROVACAO AP  \n" +
                       "                        inner join GER_FUNCAO GF on (GF.FUNCAO = AP.FUNCAO) \n" +
                       "                        inner join CAC_CONTATO CC on (AP.EMPRESA = CC.EMPRESA \n" +
                       "                        and AP.REVENDA = CC.REVENDA \n" +
                       "                        and AP.CONTATO = CC.CONTATO) \n" +
                       "                        left join OFI_ORDEM_SERVICO OS on ( AP.EMPRESA = OS.EMPRESA \n" +
                       "                        and AP.REVENDA = OS.REVENDA \n" +
                       "                        and AP.NRO_OS = OS.NRO_OS) \n" +
                       "                        left join OFI_ATENDIMENTO OAT on ( CC.EMPRESA = OAT.EMPRESA \n" +
                       "                        and CC.REVENDA = OAT.REVENDA \n" +
                       "                        and CC.CONTATO = OAT.CONTATO) \n" +
                       "                        left join OFI_FICHA_SEGUIMENTO FICHA on (OAT.CHASSI = FICHA.CHASSI) \n" +
                       "                        left join VEI_MODELO MO on ( FICHA.EMPRESA = MO.EMPRESA \n" +
                       "                        and FICHA.MODELO = MO.MODELO) \n" +
                       "                        where AP.APROVADO is null ";

            // Filters are appended only for non-null payload fields, and the payload also supplies
            // the parameter values.
            if (payload.Empresa != null)
                sql += "AND AP.Empresa = :Empresa ";

            if (payload.Revenda != null)
                sql += "AND AP.Revenda = :Revenda ";

            if (payload.CodigoUsuario != null)
                sql += "AND AP.USUARIO_APROV = :CodigoUsuario ";

            if (payload.CodigoAprovacao != null)
                sql += "AND AP.APROVACAO = :CodigoAprovacao ";


            return this.DbContext.ObterLista<BuscaAprovacoesPendentesResponse>(sql, payload, transaction);
        }

        /// <summary>
        /// Returns requests whose APROVADO is not S or N (pending, B, C or another letter) and
        /// whose SUBIU_ALCADA is null or N, ordered by number. Rows whose DTA_INCLUSAO falls within
        /// the last five minutes are held back, while rows without a stamp always appear.
        /// </summary>
        public List<GerAprovacaoModel> BuscaTodasAprovacoesPendentes(int empresa, int revenda)
        {
            try
            {
                string sql = @"Select   
                                    EMPRESA Empresa, 
                                    REVENDA Revenda,
                                    CONTATO Contato,
                                    APROVACAO NumeroSolicitacaoAprovacao,
                                    FUNCAO Funcao,
                                    CONDICAO Condicao,
                                    TIPO_OPERACAO TipoOperacao,
                                    USUARIO_SOLIC UsuarioSolicitante,
                                    USUARIO_APROV UsuarioAprovador,
                                    APROVADO Aprovado,
                                    PER_SOLICITADO PercentualSolicitado,
                                    PER_APROVADO PercentualAprovado,
                                    VAL_SOLICITADO ValorSolicitado,
                                    VAL_APROVADO ValorAprovado,
                                    PER_SOLICITADO_MO PercentualSolicitadoMo,
                                    PER_APROVADO_MO PercentualAprovadoMo,
                                    VAL_SOLICITADO_MO ValorSolicitadoMo,
                                    VAL_APROVADO_MO ValorAprovadoMo,
                                    OBS_IDA ObservacaoIda,
                                    OBS_VOLTA ObservacaoVolta
                                From GER_APROVACAO GA
                                WHERE GA.EMPRESA = :Empresa 
                                    AND GA.REVENDA = :Revenda 
                                    AND COALESCE(GA.APROVADO, 'P') NOT IN ('S', 'N') 
                                    AND COALESCE(GA.SUBIU_ALCADA, 'N') = 'N'
                                    AND (DTA_INCLUSAO IS NULL OR DTA_INCLUSAO <= DATEADD(minute,-5,GETDATE()))
                                ORDER BY APROVACAO";

                return DbContext.ObterLista<GerAprovacaoModel>(sql, new { empresa, revenda });
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a domain exception whose text includes the original
                // exception's string.
                throw new BeltaroException("BuscaAprovacoesPendentes - Erro ao executar comando SQL: " + ex);
            }
        }

        /// <summary>
        /// Returns every request of the contact for the function, in any status. A null funcao
        /// compares FUNCAO with NULL, which matches no rows in SQL.
        /// </summary>
        public List<VerificarAprovacaoModel> VerificaAprovacao(int empresa, int revenda, long contato, int? funcao, DbTransaction transaction = null)
        {
            var sql = "SELECT APROVADO Aprovado, \n" +
                                  "PER_APROVADO PerAprovado, \n" +
                                  "VAL_APROVADO ValAprovado,\n" +
                                  "PER_APROVADO_MO PerAprovadoMo,\n" +
                                  "VAL_APROVADO_MO ValAprovadoMo\n" +
                           "FROM GER_APROVACAO \n" +
                           "WHERE EMPRESA = :Empresa \n" +
                             "AND REVENDA = :Revenda \n" +
                             "AND CONTATO = :Contato \n" +
                             "AND FUNCAO = :Funcao";

            return this.DbContext.ObterLista<VerificarAprovacaoModel>(sql, new { empresa, revenda, contato, funcao }, transaction);
        }

        /// <summary>
        /// Counts requests waiting on this approver by the same rule as
        /// BuscaTodasAprovacoesPendentes, but without the five-minute delay and without a company
        /// filter.
        /// </summary>
        public int AprovacaoPendentes(int usuario)
        {
            string sql = $@"SELECT 
	                            COUNT(*) 
                            FROM 
	                            GER_APROVACAO 
                            WHERE 
                            	COALESCE(APROVADO, 'P') NOT IN ('S', 'N') 
                            AND 
                            	COALESCE(SUBIU_ALCADA, 'N') = 'N'
                            AND
                            	USUARIO_APROV = :usuario";

            return this.DbContext.ObterScalar<int>(sql, new { usuario });
        }

        /// <summary>
        /// Deletes the contact's requests for every function. DeletaGerAprovacao, by contrast,
        /// limits the delete to one function and takes no transaction.
        /// </summary>
        public void ExcluirAprovacaoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var sql = "Delete from GER_APROVACAO \n" +
                                "                        where EMPRESA = :empresa\n" +
                                "                       and REVENDA = :revenda\n" +
                                "                       and CONTATO = :contato ";

            this.DbContext.Execute(sql, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// True when any request for the function was approved, not only the newest one;
        /// BuscaSituacaoAprovacao looks only at the newest.
        /// </summary>
        public bool VerificaFuncaoAprovada(int empresa, int revenda, long contato, int funcao, IDbTransaction transaction = null)
        {
            const string query = @"SELECT '1'
                             FROM GER_APROVACAO 
                            WHERE EMPRESA = :empresa 
                              AND REVENDA = :revenda 
                              AND CONTATO = :contato 
                              AND FUNCAO = :funcao
                              AND APROVADO = 'S'";

            // Any result other than the string 1, including no row, yields false.
            return this.DbContext.ExecuteScalar<string>(query, new { empresa, revenda, contato, funcao }, transaction) == "1";
        }

        /// <summary>
        /// Pairs a question text with its function so a collected question can become a yes/no
        /// dialog; only the first item of the list is ever raised.
        /// </summary>
        private class PerguntaFuncaoStatus208Local
        {
            public string Pergunta { get; set; }
            public int Funcao { get; set; }
        }

    }
}
