/*
 * Submits a workshop budget (orçamento) for approval and supplies related approval queries.
 * EnviarOrcamentoAprovacao loads the attendance and tax context and rebuilds the budget through
 * ObterDadosOrcamento. It then rejects invalid budgets, optionally enforces payment conditions
 * through VerificaCondicoesPagto, and checks customer credit. Depending on permissions and credit,
 * it records an already-approved request, records a pending request, or reuses an existing one,
 * and marks the budget approved when an approval code results. ConsultarOrcamentoAprovacao reads
 * the stored approval flag and reason texts, ConsultaOrcamentoNaoAprovado delegates to
 * OfiOrcamentoModulo, and ModificaAprovadoPecaOrcamento flips one part's approval flag. Every
 * module object is created per call, so no state is shared between calls.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Returns a response whose Aprovado stays false unless an approval code was obtained and
        /// written to the budget. A credit block returns early with the blocking message, and any
        /// other leftover approval message is thrown as a 412.
        /// </summary>
        public EnviarOrcamentoAprovacaoResponseModel EnviarOrcamentoAprovacao(
             EnviarOrcamentoAprovacaoRequestModel parametros,
             bool usaMelveLinOrcamento = false)
        {
            // These module instances are passed by ref into ObterDadosOrcamento, so that call may
            // replace them; later code does not read them again.
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
            var ofiOrcamentoMecanicoModulo = new OfiOrcamentoMecanicoModulo();
            var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            var pecKitModulo = new PecKitModulo();
            var promocoesClienteModulo = new PromocoesClienteModulo();
            var ofiAtendimentoModulo = new OfiAtendimentoModulo();
            // The attendance supplies the billing customer, chassis and seller used later in the
            // credit checks and in the pending request.
            var ofiAtendimentoModel = ofiAtendimentoModulo.ObterAtendimento(parametros.Empresa, parametros.Revenda, parametros.Contato);

            // Value throws if the attendance has no billing customer, so this method requires one
            // to be set.
            var clienteFaturamento = ofiAtendimentoModel.ClienteFaturamento.Value;
            // The current request user is taken as both requester and approver when the request is
            // recorded as already approved.
            var usuario = Convert.ToInt32(ContextRequest.ContextUser());
            var pIcmsIterEst = GerRevendaModulo.RetornaIcmsIterEstadual(parametros.Empresa, parametros.Revenda);
            var paramBaseIcms = PecParametroModulo.GetPecParametroParaCalculoImposto(parametros.Empresa, parametros.Revenda).ParaBaseIcmsRetido;
            var ufCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(clienteFaturamento);
            var ufRevenda = GerRevendaModulo.GetUF(parametros.Empresa, parametros.Revenda);
            var tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(parametros.Empresa, parametros.Revenda, parametros.Contato, null).TipoTransacao;
            var ipiVenda = GerRevendaModulo.BuscaIPIVenda(parametros.Empresa, parametros.Revenda) == 'S';
            var permissaoBaixa = FuncoesGerais.PermissaoFuncao(usuario, 55, null);

            // The tax inputs computed above (interstate ICMS, retained-ICMS base, customer and
            // dealer UF, transaction type, IPI flag) feed the budget totals used for every later
            // check.
            var orcamentoResult = ObterDadosOrcamento(ref pecKitModulo, ref promocoesClienteModulo, ref ofiPecaSolicitadaModulo, ref ofiServicoSolicitadoModulo, ref ofiOrcamentoMecanicoModulo, parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento, clienteFaturamento, pIcmsIterEst, paramBaseIcms, ufCliente, ufRevenda, tipoTransacao, ipiVenda, permissaoBaixa, false);
            // A missing budget is a plain Exception carrying the error code and all four keys, not
            // a BeltaroException.
            if (orcamentoResult == null)
                throw new Exception(string.Format("[Erro 2907] Nenhum orçamento encontrado para a empresa [{0}], revenda [{1}], contato [{2}] e orçamento [{3}].", parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento));

            if (orcamentoResult.Aprovado)
                throw new BeltaroException("Orçamento já está aprovado.");

            // A budget is accepted only if it has at least one part or at least one service.
            if (orcamentoResult.Pecas == null || (orcamentoResult.Pecas != null && orcamentoResult.Pecas.Count == 0))
            {
                if (orcamentoResult.Servicos == null || (orcamentoResult.Servicos != null && orcamentoResult.Servicos.Count == 0))
                {
                    throw new BeltaroException("Não é possível aprovar orçamento sem peças e serviços.");
                }
            }


            var enviarOrcamentoResponse = new EnviarOrcamentoAprovacaoResponseModel();

            var ofiParametrosModulo = new OfiParametroModulo();
            var finParametroModulo = new FinParametroModulo();
            var gerAprovacaoModulo = new GerAprovacaoModulo();
            var ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo();
            var ofiOrcamentoModulo = new OfiOrcamentoModulo();
            // aprovado becomes true only through the auto-approval branch or an existing request
            // whose Aprovado is 'S'.
            bool aprovado = false, //Variavel de controle se o orçamento ja está aprovado
            usaIntegrcaoSap = false; //Variavel de controle de integração com o SAp
            // -1 means no approval code yet; the final write requires a code above -1.
            long codigoAprovacao = -1;
            // These receive values through the credit check and are added to the sale total when
            // compared against the credit limit.
            decimal? nVctoCheque = 0,
                nNroCheques = 0;

            // With SAP integration the local credit check is skipped and resultado is forced to 0.
            usaIntegrcaoSap = GerRevendaModulo.GetUsaIntegracaoSap(parametros.Empresa);

            //Busca tipo de serviço da OS 
            var ofiSolicitacaoModuloo = new OfiSolicitacaoModulo();
            // Only the first solicitation row is used below, and its TipoServicoOs must have a
            // value or .Value throws.
            var ofiSolicitacaoModel = ofiSolicitacaoModuloo.ObterListaOfiSolicitacao(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento);

            // The parameter dictionary is copied, and the same copy is passed to
            // VerificaCondicoesPagto so both read identical flags.
            var ofiParModData = new Dictionary<string, object>(ofiParametrosModulo.OfiParametroDictionary(parametros.Empresa, parametros.Revenda));
            //Consistir as condições de pagamento
            if (ofiParModData["CONSISTE_APROVACAO_CONDPAGTO"]?.ToString() == "S")
            {
                // Payment conditions are enforced only when both the global flag and the
                // per-service-type block check agree.
                if (ofiParametrosModulo.VerificaPaBloqOrcaSPagto(parametros.Empresa, parametros.Revenda, ofiSolicitacaoModel[0].TipoServicoOs.Value))
                {
                    // Only this budget is checked, and its gross total is converted to double
                    // because VerificaCondicoesPagto takes a double.
                    VerificaCondicoesPagto(parametros.Empresa, parametros.Revenda, parametros.Contato, new List<int> { orcamentoResult.Orcamento }, ofiParModData, (double)orcamentoResult.TotalBruto);
                }
            }

            if (orcamentoResult.Aprovado)
            {
                aprovado = true;
            }

            //Consulta se existe alguma forma de bloqueio do cliente baseado no grupo
            char? tipoLimite = finParametroModulo.BuscaLimiteGrupo(parametros.Empresa, parametros.Revenda);


            //Consulta os limites do cliente do cadastro dele
            var modelLimiteCliente = new FatClienteModulo().ObterLimiteCliente(clienteFaturamento);

            //Se o tipo do limite for diferente de null e for igual a S, utiliza o limite de credito do Grupo do Cliente, se não usa o limite de crédito do Cliente
            decimal limiteCredito = tipoLimite != null && tipoLimite == 'S' && modelLimiteCliente.LimiteGrupo != null ? modelLimiteCliente.LimiteGrupo.Value : modelLimiteCliente.LimiteCredito ?? 0;

            //Verifica se o credito do cliente esta sendo utilizado
            int resultado;
            // resultado 0 is treated below as credit available; any other value disables the limit
            // comparison.
            if (!usaIntegrcaoSap)
            {
                // The called method may update nVctoCheque and nNroCheques through the ref
                // arguments.
                resultado = FuncoesGerais.VerificaCreditoClienteB(
                        parametros.Empresa,
                        parametros.Revenda,
                        parametros.Contato,
                        1,
                        0,
                        clienteFaturamento,
                        1,
                        "",
                        DateTime.Now,
                        ref nVctoCheque,
                        ref nNroCheques,
                        null,
                        false
                    );
            }
            else
            {
                //Integração SAP N faz as consistência de credito pois o SAP que faz
                resultado = 0;
            }

            // Set by SolicitacaoAprovada through ref; when true the method returns without
            // recording any request.
            var possuiBloqueioParaProsseguirOrcamento = false;
            // Also filled through ref by SolicitacaoAprovada and
            // GravaSolicitacaoAprovacaoOrcamento. If it is still non-blank at the end, it becomes
            // the thrown 412 message.
            string mensagemAprovacao = string.Empty;
            // Looks up any approval request already stored for function 148, then asks whether it
            // is approved.
            if (!aprovado)
            {
                //Verifica se existe alguma solicitação de aprovação para o cliente e o tipo do serviço 
                var aprovacao = gerAprovacaoModulo.ObterAprovacao(parametros.Empresa, parametros.Revenda, parametros.Contato, 148, 0, 0, orcamentoResult.TotalPecas, orcamentoResult.TotalServicos, false);
                //Verifica se precisa de aprovação
                if (!gerAprovacaoModulo.SolicitacaoAprovada(parametros.Empresa, parametros.Revenda, parametros.Contato, 148, usuario, ref possuiBloqueioParaProsseguirOrcamento, orcamentoResult.TotalPecas, orcamentoResult.TotalServicos, 0, 0, true, ref mensagemAprovacao, null, null, usaMelveLinOrcamento) || aprovacao == null)
                {
                    // A blocking result ends the call with Aprovado false and the message from the
                    // approval module, without throwing.
                    if (possuiBloqueioParaProsseguirOrcamento)
                    {
                        enviarOrcamentoResponse.Aprovado = false;
                        enviarOrcamentoResponse.Mensagem = mensagemAprovacao;
                        return enviarOrcamentoResponse;
                    }
                    //Pega as configurações que definem se a soma das vendas não realizadas e pedidos em aberto serão contabilizadas no total bruto
                    var somarVendasModel = finParametroModulo.ObterSomarVendas(parametros.Empresa, parametros.Revenda);
                    //Verifica se as configurações vão somar ou zerar o total bruto
                    decimal somavendaorcamento;

                    // When both sum flags are 'S' the budget's gross total is left out of the
                    // limit comparison; otherwise it is included. Example: flags 'S' and 'N',
                    // TotalBruto 500, cheques 200, limit 1000 gives 700 < 1000.
                    if (somarVendasModel.SomarVendasNaoRealizadas == 'S' && somarVendasModel.SomarVendasOrcamentos == 'S')
                    {
                        somavendaorcamento = 0;
                    }
                    else
                    {
                        somavendaorcamento = orcamentoResult.TotalBruto;
                    }
                    // Auto-approval happens when the user holds permission 148. It also happens
                    // when BLOQUEAR_SEM_ORCAMENTO is "S" together with any of: an attendance
                    // release, BloqueioCredito 0, or a zero credit result with cheques plus the
                    // sale total below the limit. The && inside the parentheses binds before the
                    // outer ||.
                    if (FuncoesGerais.PermissaoFuncao(usuario, 148, null) ||
                        ((funcoesGeraisOficinaModulo.LiberaAtendimentoOFI(parametros.Empresa, parametros.Revenda, parametros.Contato, ofiAtendimentoModel.Chassi, null) || modelLimiteCliente.BloqueioCredito == 0 ||
                          (resultado == 0 && (nVctoCheque + nNroCheques + somavendaorcamento) < limiteCredito)) &&
                         ofiParModData["BLOQUEAR_SEM_ORCAMENTO"]?.ToString() == "S"))
                    {
                        // Cleared so that only messages from the insert below can remain.
                        mensagemAprovacao = string.Empty;
                        //Insere aprovação do orçamento já marcada como aprovada
                        codigoAprovacao = GerAprovacaoModulo.GravaSolicitacaoAprovacaoOrcamento(new GerAprovacaoOrcamentoModel()
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            NumeroSolicitacaoAprovacao = -1,
                            Contato = parametros.Contato,
                            Funcao = 148,
                            TipoOperacao = 'O',
                            UsuarioSolicitante = usuario,
                            UsuarioAprovador = usuario,
                            Aprovado = 'S',
                            PercentualSolicitado = 0,
                            PercentualAprovado = 0,
                            ValorSolicitado = orcamentoResult.TotalPecas,
                            ValorAprovado = orcamentoResult.TotalPecas,
                            PercentualSolicitadoMo = 0,
                            PercentualAprovadoMo = 0,
                            ValorSolicitadoMo = orcamentoResult.TotalServicos,
                            ValorAprovadoMo = orcamentoResult.TotalServicos,
                            NroOrcamento = orcamentoResult.Orcamento,
                            ObservacaoIda = FuncoesGerais.PermissaoFuncao(usuario, 148, null) ? string.Format("Aprovar orçamento nro. [{0}].", orcamentoResult.Orcamento) : string.Format("Aprovar orçamento nro. [{0}].", orcamentoResult.Orcamento) + "Liberado pelo parâmetro <Só abrir OS para clientes com problema de crédito com Orçamento Aprovado>",
                            ObservacaoVolta = ""
                        }, ref mensagemAprovacao);
                        // Marks the request approved, which also skips the pending-request branch
                        // that follows.
                        aprovado = true;

                    }
                    //Entra aqui caso o orçamento nao tenha sido aprovado 
                    if (!aprovado)
                    {
                        // Cleared for the same reason as above. The pending request names the
                        // attendance seller's user as requester (0 when none) and the caller's
                        // UsuarioAprovador as approver.
                        mensagemAprovacao = string.Empty;
                        // Insere uma nova solicitação de aprovação
                        codigoAprovacao = GerAprovacaoModulo.GravaSolicitacaoAprovacaoOrcamento(new GerAprovacaoOrcamentoModel()
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            NumeroSolicitacaoAprovacao = -1,
                            Contato = parametros.Contato,
                            Funcao = 148,
                            TipoOperacao = 'O',
                            UsuarioSolicitante = new FatVendedorModulo().BuscaUsuarioPorVendedor(parametros.Empresa, parametros.Revenda, ofiAtendimentoModel.Vendedor ?? 0).GetValueOrDefault(),
                            UsuarioAprovador = parametros.UsuarioAprovador,
                            PercentualSolicitado = 0,
                            PercentualAprovado = 0,
                            ValorSolicitado = orcamentoResult.TotalPecas,
                            ValorAprovado = 0,
                            PercentualSolicitadoMo = 0,
                            PercentualAprovadoMo = 0,
                            ValorSolicitadoMo = orcamentoResult.TotalServicos,
                            ValorAprovadoMo = orcamentoResult.TotalServicos,
                            NroOrcamento = orcamentoResult.Orcamento,
                            ObservacaoIda = string.Format("Aprovar orçamento nro. [{0}].", orcamentoResult.Orcamento),
                            ObservacaoVolta = "",
                            TipoServicoOs = ofiSolicitacaoModel[0].TipoServicoOs.Value
                        }, ref mensagemAprovacao);

                        //Verifica novamente a aprovação
                        aprovacao = gerAprovacaoModulo.ObterAprovacao(parametros.Empresa, parametros.Revenda, parametros.Contato, 148, 0, 0, orcamentoResult.TotalPecas, orcamentoResult.TotalServicos, false);
                        // The stored request is read back to get its number and status, since the
                        // insert alone does not mark this call approved.
                        if (aprovacao != null)
                        {
                            // A request number of 0 or less is ignored, leaving codigoAprovacao as
                            // returned by the insert.
                            if (aprovacao.NumeroSolicitacaoAprovacao > 0)
                            {
                                // Clearing the message means a request found here never raises the
                                // 412 at the end.
                                codigoAprovacao = aprovacao.NumeroSolicitacaoAprovacao;
                                aprovado = aprovacao.Aprovado == 'S' ? true : false;
                                mensagemAprovacao = null;
                            }
                        }
                    }
                }
                else if (aprovacao != null)
                {
                    // Reached when SolicitacaoAprovada returned true and a request exists; the
                    // request's own status decides aprovado.
                    if (aprovacao.NumeroSolicitacaoAprovacao > 0)
                    {
                        codigoAprovacao = aprovacao.NumeroSolicitacaoAprovacao;
                        aprovado = aprovacao.Aprovado == 'S' ? true : false;
                        mensagemAprovacao = null;
                    }
                }
            }


            // The message is used as a format string with the approval code as {0}, so any
            // placeholder in it is filled with that number.
            if (!string.IsNullOrWhiteSpace(mensagemAprovacao))
            {
                throw new BeltaroException(string.Format(mensagemAprovacao, codigoAprovacao), statusCode: 412);
            }


            // Both conditions are needed: an approved flag without a code, or a code for a pending
            // request, leaves the budget unchanged.
            if (aprovado && codigoAprovacao > -1)
            {
                //atualizado status para aprovado caso ta aprovado
                ofiOrcamentoModulo.GravaAprovacaoOrcamento(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento, codigoAprovacao, 'S');
                //adiciona no retorno a aprovação e variavel aprovado
                enviarOrcamentoResponse.Aprovado = true;
                enviarOrcamentoResponse.Aprovacao = codigoAprovacao;
            }

            // A pending request with a cleared message reaches this point with Aprovado false and
            // Aprovacao unset.
            return enviarOrcamentoResponse;
        }

        /// <summary>
        /// Throws a single 500 listing every budget whose service type requires a payment condition
        /// and that has none. Budgets are checked only when BLOQUEAR_ORCAMENTO_S_PGTO is "S" and
        /// totalGeral is positive.
        /// </summary>
        public void VerificaCondicoesPagto(int empresa, int revenda, long contato, List<int> nrosOrcamentos, Dictionary<string, object> ofiParModData, double totalGeral)
        {
            // Numbers are appended with a trailing space each; for budgets 10 and 12 both lacking
            // conditions this becomes "10 12 ".
            string nrosOrcamentosWithoutCondPgto = "";
            // This key is read with ToString() without a null check, so a null entry throws here.
            if (
                    ofiParModData["BLOQUEAR_ORCAMENTO_S_PGTO"].ToString() == "S" &&
                    totalGeral > 0)
            {
                // Each budget number runs its own query, and the loop stops early on the first
                // budget that returns no row.
                foreach (int orcamento in nrosOrcamentos)
                {
                    // Joins the budget to its solicitation to get the service type. The budget
                    // number, company, dealer and contact are inlined into the SQL text.
                    var query = $@"
                                select 
                                    OO.NRO_ORCAMENTO NroOrcamento,
                                    OO.FORMA_PAGAMENTO FormaPgto,
                                    OO.SITUACAO Situacao,
                                    OS.TIPO_SERVICO_OS TipoServicoOs 
                                from OFI_ORCAMENTO OO 
                                inner join OFI_SOLICITACAO OS 
                                    on (OS.EMPRESA = OO.EMPRESA 
                                    and  OS.REVENDA = OO.REVENDA 
                                    and  OS.CONTATO = OO.CONTATO  
                                    and  OS.NRO_ORCAMENTO = {orcamento})
                                where OS.EMPRESA = {empresa}
                                and OS.REVENDA = {revenda}
                                and OS.CONTATO = {contato}
                                and OO.NRO_ORCAMENTO = {orcamento}
                                ";

                    // Maps the single row onto VerificaCondicoesPagtoModel by the column aliases.
                    var orcamentoResult = Utils.Conexao.GetInstance().Obter<VerificaCondicoesPagtoModel>(query, false);

                    // No matching row raises a 500 before any accumulated numbers are reported.
                    if (orcamentoResult == null)
                        throw new BeltaroException("Falha ao verificar condicoes de pgto", statusCode: 500);

                    // Budgets in situation 8 are never checked.
                    if (orcamentoResult.Situacao != 8)
                    {
                        // Each service type code (E, R, I, G) is blocked only when its own
                        // parameter is "S". The direct string casts return null, not an error,
                        // when a value is null.
                        if (
                                (string)ofiParModData["BLOQUEAR_ORCAMENTO_S_PGTO_EXT"] == "S" && orcamentoResult.TipoServicoOs == 'E' ||
                                (string)ofiParModData["BLOQUEAR_ORCAMENTO_S_PGTO_REV"] == "S" && orcamentoResult.TipoServicoOs == 'R' ||
                                (string)ofiParModData["BLOQUEAR_ORCAMENTO_S_PGTO_INT"] == "S" && orcamentoResult.TipoServicoOs == 'I' ||
                                (string)ofiParModData["BLOQUEAR_ORCAMENTO_S_PGTO_GAR"] == "S" && orcamentoResult.TipoServicoOs == 'G'
                            )
                        {
                            // A payment form of 'S' counts as having a condition, so that budget
                            // is skipped.
                            if (orcamentoResult.FormaPgto.HasValue && orcamentoResult.FormaPgto == 'S')
                                continue;
                            // The number comes from the query row, not from the loop variable,
                            // although the WHERE clause makes them equal.
                            nrosOrcamentosWithoutCondPgto += $"{orcamentoResult.NroOrcamento} ";
                        }
                    }
                }
            }

            // An empty string means either no budget was missing a condition or checking was
            // switched off.
            if (nrosOrcamentosWithoutCondPgto != "")
            {
                // All offending budget numbers are reported together, with the trailing space kept
                // inside the brackets.
                throw new BeltaroException($"É obrigatório informar condição de pagamento para o(s) orcamento(s) [{nrosOrcamentosWithoutCondPgto}].", statusCode: 500);
            }
        }

        /// <summary>
        /// Returns the stored approval state of one budget, adding reason texts only when it is not
        /// approved.
        /// </summary>
        public ConsultarOrcamentoAprovacaoResponseModel ConsultarOrcamentoAprovacao(int empresa, int revenda, int nroOrcamento)
        {
            // Each subquery resolves a motive code to its description for the same company and
            // dealer, yielding null when the code has no match.
            var query = $@"
                            SELECT 
                                ORC.APROVADO AprovadoDB,
                               (SELECT GM.DES_MOTIVO FROM GER_MOTIVO GM                                   
                                 WHERE GM.EMPRESA = ORC.EMPRESA                                           
                                   AND GM.REVENDA = ORC.REVENDA                                           
                                   AND GM.MOTIVO  = ORC.MOTIVO_VENDA_PERDIDA) DesMotivoDB,                 
                               (SELECT NA.DES_MOTIVO FROM GER_MOTIVO NA                                   
                                 WHERE NA.EMPRESA = ORC.EMPRESA                                           
                                   AND NA.REVENDA = ORC.REVENDA                                           
                                   AND NA.MOTIVO  = ORC.MOTIVO_NAO_APROVACAO) DesMotivoNaoAprovacaoDB   
                            FROM
                                OFI_ORCAMENTO ORC
                            WHERE
                                ORC.EMPRESA = {empresa}
                            AND ORC.REVENDA = {revenda}
                            AND ORC.NRO_ORCAMENTO = {nroOrcamento}
                            ";

            // A missing row is not handled here, so the Aprovado access below needs a result.
            var orcamentoResult = Utils.Conexao.GetInstance().Obter<ConsultarOrcamentoAprovacaoResponseModel>(query, true);

            // Aprovado is read from the response model, which is filled from the AprovadoDB
            // column.
            if (!orcamentoResult.Aprovado)
            {
                // Lost-sale reason first, then the non-approval reason; blank descriptions are
                // skipped, so Mensagens can gain zero, one or two entries.
                if (!string.IsNullOrWhiteSpace(orcamentoResult.DesMotivoDB)) orcamentoResult.Mensagens.Add(orcamentoResult.DesMotivoDB);
                if (!string.IsNullOrWhiteSpace(orcamentoResult.DesMotivoNaoAprovacaoDB)) orcamentoResult.Mensagens.Add(orcamentoResult.DesMotivoNaoAprovacaoDB);
            }

            // An approved budget is returned with no messages added by this method.
            return orcamentoResult;
        }

        /// <summary>
        /// Passes the company, dealer and contact straight to OfiOrcamentoModulo and returns its
        /// answer unchanged.
        /// </summary>
        public bool ConsultaOrcamentoNaoAprovado(int pEmpresa, int pRevenda, long pContato)
        {
            var oficinaOrcamentoModulo = new OfiOrcamentoModulo();

            var retorna = oficinaOrcamentoModulo.ConsultaOrcamentoNaoAprovado(pEmpresa, pRevenda, pContato);
            return retorna;
        }

        /// <summary>
        /// Toggles a part's approval flag on the request object itself and returns it.
        /// </summary>
        public PecasOrcamentoModel ModificaAprovadoPecaOrcamento(PecasOrcamentoModel request)
        {
            var result = new PecasOrcamentoModel();

            // result refers to the same object as request, so the changes below also alter the
            // caller's model.
            result = request;

            // Parts already approved ('S') can be un-approved only in situation 1; a missing
            // situation counts as 0 and returns the request unchanged.
            if (request.Aprovado2 == 'S')
            {
                if (request.Situacao.GetValueOrDefault() != 1)
                {
                    return request;
                }
            }

            // Rejecting an approved part that carries a discount is refused with 412.
            if (request.Aprovado2 == 'S')
            {
                // Only a positive discount blocks the rejection; zero passes.
                if (request.ValDesconto > 0)
                {
                    throw new BeltaroException(string.Format("Não é permitido rejeitar itens com desconto do orçamento.\nLogo é necessário limpar os descontos antes de rejeitar os itens para depois dar o desconto.", request.ItemEstoquePublico), statusCode: 412);
                }
            }

            // 'S' becomes 'N' and any other value, including 'N', becomes 'S'. Example: Aprovado2
            // 'S', Situacao 1, ValDesconto 0 gives 'N'.
            if (request.Aprovado2 == 'S')
            {
                result.Aprovado2 = 'N';
            }
            else
            {
                result.Aprovado2 = 'S';
            }
            // The returned object is the request passed in, now carrying the flipped flag.
            return result;
        }
    }
}
