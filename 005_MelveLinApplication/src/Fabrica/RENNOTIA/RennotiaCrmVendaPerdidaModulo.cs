/*
 * Keeps a daily automatic job per company and branch that warns about CRM vehicle proposals with
 * no recent interaction and cancels those inactive for too long. AtualizarRoboVendaPerdida saves
 * or deletes the schedule record identified by MENU and CONTADOR, using the request flag or the
 * stored VEI_PARAMETRO flag. When the schedule fires, ExecutarAgendamento reads back the stored
 * filter, runs the warnings, the client classification of another module and then the
 * cancellations, and joins their result texts. Both proposal flows select open proposals through
 * ObterPropostasPorDiasSemInteracao and notify people through EnviarMensagemParaUsuarios.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public class RennotiaCrmVendaPerdidaModulo : BaseModulo, IMelveLinGerAgendamentoModulo
    {
        #region Variaveis
        /// <summary>
        /// MENU and CONTADOR together identify the schedule record used when saving, deleting and
        /// executing it, so all of these calls address the same entry.
        /// </summary>
        private const int MENU = -1;
        private const int CONTADOR = 1;
        /// <summary>
        /// BOTAO, FORMULARIO and PANEL only feed the menu model passed when the schedule is saved.
        /// </summary>
        private const string BOTAO = "ExecutarAgendamento";
        private const string FORMULARIO = "MelveLin.Application.Fabrica.RENNOTIA.RennotiaCrmVendaPerdidaModulo";
        private const string PANEL = "RennotiaCrmVendaPerdidaModel";
        private readonly GerMensagemModulo gerMensagemModulo = new GerMensagemModulo(); 
        private readonly GerUsuario gerUsuario = new GerUsuario();
        /// <summary>
        /// Placeholder {0} receives the proposal number, which EnviarMensagemGerente may extend
        /// with seller and manager names, and {1} receives the day count.
        /// </summary>
        private const string MENSAGEM_VENDA_PERDIDA = "Proposta {0} cancelada automaticamente. Proposta sem interação a mais de {1} dias.";
        private const string MENSAGEM_PROPOSTA_COMERCIAL = "Proposta {0} está sem interação a {1} dias.";
        private readonly GerAgendamentoBaseModulo gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo();
        /// <summary>
        /// The comparison operator is written straight into the SQL text instead of being bound, so
        /// only these six operators are accepted by ObterPropostasPorDiasSemInteracao.
        /// </summary>
        private static readonly HashSet<string> OPERADORES_PERMITIDOS = new HashSet<string> { "<", "<=", ">", ">=", "=", "<>" };
        #endregion

        #region Metodos
        /// <summary>
        /// Atualiza o agendamento de venda perdida
        /// </summary>
        /// <param name="request">Objeto com valores para serem atualizados</param>
        /// <returns></returns>
        public string AtualizarRoboVendaPerdida(RennotiaCrmAtualizaRoboVendaPerdidaModel request)
        {
            // When the request leaves the flag empty, the stored parameter is used, and 'N' if
            // that is empty too, so an unset configuration ends up deleting the schedule.
            if (request.EncerrarPropostaRennotia == null)
                request.EncerrarPropostaRennotia = ObterParametros(request.Empresa, request.Revenda).EncerrarPropostaRennotia ?? 'N';

            // Only 'S' saves the schedule; any other value removes the record under MENU and
            // CONTADOR.
            if (request.EncerrarPropostaRennotia == 'S')
                return GravarAgendamentoAutomatico(request);
            else
            {
                gerAgendamentoBaseModulo.DeletaAgenda(MENU, CONTADOR);
                return "Agendamento automátio para venda perdida e proposta comercial excluído!";
            }
        }

        /// <summary>
        /// Responsável por gravar a rotina de agendamento
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        private string GravarAgendamentoAutomatico(RennotiaCrmAtualizaRoboVendaPerdidaModel dados)
        {
            // Builds a daily schedule at 06:00 with DiasSemInteracao 90 stored in
            // ParametrosFiltro; ExecutarAgendamento later reads this same filter back and hands it
            // to both proposal flows.
            var parametrosAgendador = new MelveLinGerAgendamentosModel<RennotiaCrmVendaPerdidaModel>
            {
                TextoParaCorpoDaMensagem = "Agendamento automático, para correio de propostas inativas a mais de 7 dias e venda perdida por inatividade a mais de 90 dias",
                ParametrosFiltro = new RennotiaCrmVendaPerdidaModel
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Usuario = dados.Usuario,
                    DiasSemInteracao = 90,
                },
                DataProcessamento = default,
                ForcarAlteracaoDoMetodo = true,
                Menu = MENU,
                Usuario = dados.Usuario,
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Frequencia = 'D', //DIARIA
                DiaGeracao = null, //DIA
                HoraGeracao = new DateTime(2000, 1, 1, 6, 0, 0, DateTimeKind.Utc),
                Periodo = "AU", //TODA ADESAO
                Situacao = 'L', //LIBERADO
                NomeConfiguracao = "CONFIGURAÇÃO GERADA AUTOMATICAMENTE",
                CorpoNoAssunto = 'S',
                EmailDestino = null,
                Programa = null,
                Contador = 1,
                UltimaGeracao = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)
            };

            // ForcarAlteracaoDoMetodo is set to true above, so the save call always receives true
            // here.
            return GravaConfiguracaoAgendamento(parametrosAgendador, parametrosAgendador.ForcarAlteracaoDoMetodo);
        }

        /// <summary>
        /// Responsável por fazer o processamento de Propostas para cancelar por inatividade
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string ProcessarVendaPerdida(RennotiaCrmVendaPerdidaModel model)
        {
            // cancelado counts only proposals whose cancellation and notices finished without an
            // exception.
            int cancelado = 0;
            var parametros = ObterParametros(model.Empresa, model.Revenda);

            // Nothing is cancelled unless the flag is 'S' and a cancellation reason is set;
            // MotivoCanProRennotia is therefore not null inside the loop.
            if (ParametrosValidos(parametros))
            {
                // With operator ">" the minimum-days clause is never added, so only the first day
                // value matters; a null filter value means 90, giving "and (SYSDATE -
                // a.UltimaInteracao) > 90" on Oracle.
                var propostasCancelar = ObterPropostasPorDiasSemInteracao(model.Empresa, model.Revenda, ">", model.DiasSemInteracao ?? 90, model.DiasSemInteracao ?? 90);

                foreach (var proposta in propostasCancelar)
                {
                    // Each proposal has its own try, so one failed cancellation sends the
                    // exception text to the assigned user and the loop moves on to the next
                    // proposal.
                    try
                    {
                        var propostaCancelar = new CancelarPropostaRequest
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Usuario = 0, //Passando o usuario apenas para a grava histórico gravar 0 e não o usuario da partial
                            Contato = proposta.Contato,
                            Motivo = parametros.MotivoCanProRennotia!.Value
                        };
                        // Cancellation happens before any notice; if a later notice throws, the
                        // proposal stays cancelled but is counted as an error and not in
                        // cancelado.
                        new CancelarPropostaModulo().CancelarProposta(propostaCancelar);

                        var assunto = $"Proposta [{proposta.Proposta}] cancelada!";
                        // propostaConsultor is passed by ref below and grows to e.g. "123 do
                        // vendedor NAME" for the manager's text, while the seller's message keeps
                        // only the number.
                        var propostaConsultor = $"{proposta.Proposta}";

                        //Manda par ao consultor
                        EnviarMensagemParaUsuarios(null, assunto, string.Format(MENSAGEM_VENDA_PERDIDA, propostaConsultor, model.DiasSemInteracao), proposta.Usuario);

                        //Manda para o gerente
                        EnviarMensagemGerente(proposta.Usuario, proposta.DiasSemInteracao, assunto, " do vendedor", MENSAGEM_VENDA_PERDIDA, ref propostaConsultor);

                        cancelado++;
                    }
                    catch (Exception ex)
                    {
                        EnviarMensagemParaUsuarios(null, $"Erro no cancelamento da proposta [{proposta.Proposta}].", ex.Message, proposta.Usuario);
                    }
                }
            }

            // With no cancellation, including when parameters were invalid, the "none" text is
            // returned.
            if (cancelado > 0)
            {
                return $"{cancelado} proposta(s) cancelada(s) por falta de movimentação a mais de {model.DiasSemInteracao} dias.";
            }

            return $"Nenhuma proposta sem interação a mais de {model.DiasSemInteracao} dias.";
        }

        /// <summary>
        /// Verifica propostas sem iteração a mais de 7 dias e manda mensagem para usuario da venda, acima de 15 dias manda para o gerente também
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string ProcessaPropostaComercial(RennotiaCrmVendaPerdidaModel model)
        {
            // The three counters feed the result text: all warned proposals, those over 15 days
            // and those over 21 days.
            int totalProcessado = 0;
            int totalMensagemGerente = 0;
            int totalMensagemGerenteSexta = 0;

            // Operator "<=" with 90 and minimum 7 adds the second clause, selecting proposals with
            // more than 7 and at most 90 days without interaction.
            var propostasCancelar = ObterPropostasPorDiasSemInteracao(model.Empresa, model.Revenda, "<=", 90, 7);

            foreach (var proposta in propostasCancelar)
            {
                totalProcessado++;

                // Starts as the bare proposal number; each manager call appends to it through ref.
                var propostaConsultor = $"{proposta.Proposta}";

                // The same formatted text is used as both subject and body for the assigned user.
                var mensagem = string.Format(MENSAGEM_PROPOSTA_COMERCIAL, propostaConsultor, proposta.DiasSemInteracao);
                //Manda para o consultor
                EnviarMensagemParaUsuarios(null, mensagem, mensagem, proposta.Usuario);

                // Escalation uses the whole-day DiasSemInteracao column: 10 days warns only the
                // user, 18 also warns that user's manager, 25 also warns the manager's manager.
                if (proposta.DiasSemInteracao > 15)
                {
                    totalMensagemGerente++;
                    // The thread pauses just over a second before each manager notice and after
                    // each proposal; three proposals with one at 25 days take five pauses, about 5
                    // seconds.
                    System.Threading.Thread.Sleep(1001);
                    // Returns the manager's user id, or null when none was found and the notice
                    // went to users with status "D".
                    var usuarioGerente = EnviarMensagemGerente(proposta.Usuario, proposta.DiasSemInteracao, mensagem, " do vendedor", MENSAGEM_PROPOSTA_COMERCIAL, ref propostaConsultor);

                    // The second step needs a found manager, whose id is passed as the "seller" so
                    // the text becomes "123 do vendedor NAME e do gerente NAME2" and goes to that
                    // manager's manager.
                    if (proposta.DiasSemInteracao > 21 && usuarioGerente != null)
                    {
                        totalMensagemGerenteSexta++;
                        System.Threading.Thread.Sleep(1001);
                        EnviarMensagemGerente(usuarioGerente.Value, proposta.DiasSemInteracao, mensagem, " e do gerente", MENSAGEM_PROPOSTA_COMERCIAL, ref propostaConsultor);
                    }
                }

                System.Threading.Thread.Sleep(1001);
            }

            // Text parts are appended only for non-zero counters, so the string always begins with
            // the 7-day sentence.
            var retorno = "Nenhuma proposta sem movimentação a mais de 7 dias.";

            if (totalProcessado > 0)
            {
                retorno = $"{totalProcessado} proposta(s) sem movimentação a mais de 7 dias.";
            }

            if (totalMensagemGerente > 0)
            {
                retorno += $" {totalMensagemGerente} proposta(s) sem movimentação a mais de 15 dias.";
            }

            if (totalMensagemGerenteSexta > 0)
            {
                retorno += $" {totalMensagemGerenteSexta} proposta(s) sem movimentação a mais de 21 dias.";
            }

            return retorno;
        }

        /// <summary>
        /// Envio de mensagem para gerente e retorna o usuario
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="diasSemInteracao"></param>
        /// <param name="assunto"></param>
        /// <param name="responsavel"></param>
        /// <param name="mensagem"></param>
        /// <param name="propostaConsultor"></param>
        private int? EnviarMensagemGerente(int usuario, int diasSemInteracao, string assunto, string responsavel, string mensagem, ref string propostaConsultor)
        {
            // Both lookups use the same user id: the name comes from that user and the recipient
            // is that user's manager.
            var vendedor = gerUsuario.ObterUsuario(usuario);
            var gerente = gerUsuario.ObterGerente(usuario);

            // Appending through ref lets the caller reuse the extended text in a following
            // escalation call.
            propostaConsultor += $"{responsavel} {vendedor.Nome}";

            //Se não, mandar para administradores do sistema de DMS e gerar log comunicando que não foi possível enviar a mensagem para gerente
            EnviarMensagemParaUsuarios(gerente?.Usuario != null ? null : "D", assunto, string.Format(mensagem, propostaConsultor, diasSemInteracao), gerente?.Usuario);

            return gerente?.Usuario;
        }

        /// <summary>
        /// Gera mensagem de erro caso os paramentros não forem válidos
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        private bool ParametrosValidos(RennotiaCrmVendaPerdidaParametrosModel parametros)
        {
            // A flag other than 'S', or an empty one, fails silently with no message sent.
            if (parametros.EncerrarPropostaRennotia.GetValueOrDefault('N') != 'S')
            {
                return false;
            }

            // A missing reason fails the check and also notifies the users selected by status "A".
            if (parametros.MotivoCanProRennotia == null)
            {
                string situacao = "A";
                string assunto = "Parametrização de Venda perdida após 90 dias";
                string mensagem = "Parâmetro motivo de cancelamento de propostas sem interação após 90 dias não informado, configurar o parâmetro pelo menu -> Veiculos -> Parâmetros -> Aba Proposta";
                int? usuario = null;

                //Mandar mensagem para os administradores
                EnviarMensagemParaUsuarios(situacao, assunto, mensagem, usuario);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts one message for each user returned by the filter by status and/or user id; if the
        /// lookup returns nobody, nothing is posted.
        /// </summary>
        private void EnviarMensagemParaUsuarios(string? usuarioStatus, string assunto, string mensagem, int? usuarioDestino = null)
        {
            var usuarios = gerUsuario.ObterUsuarios(status: usuarioStatus, usuario: usuarioDestino);

            foreach (var usuario in usuarios)
            {
                // Messages come from user 0 with situation 'N'; subject and body pass through
                // Truncate with limits of 50 and 4000.
                gerMensagemModulo.PostGerMensagem(new GerMensagemModel
                {
                    DtaMensagem = DateTime.Now,
                    UsuarioOrigem = 0,
                    UsuarioDestino = usuario.Usuario,
                    Assunto = assunto.Truncate(50),
                    Mensagem = mensagem.Truncate(4000),
                    Situacao = 'N'
                });
            }
        }

        /// <summary>
        /// Reads the flag and the cancellation reason for one company and branch with bound
        /// parameters; both values may be null and callers supply the defaults.
        /// </summary>
        private RennotiaCrmVendaPerdidaParametrosModel ObterParametros(int empresa, int revenda)
        {
            var sql = @"select ENCERRAR_PROPOSTA_RENNOTIA EncerrarPropostaRennotia,
                                  MOTIVO_CAN_PRO_RENNOTIA MotivoCanProRennotia
                             from VEI_PARAMETRO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda";

            return DbContext.Obter<RennotiaCrmVendaPerdidaParametrosModel>(sql, new { empresa, revenda });
        }

        public List<RennotiaCrmVendaPerdidaPropostaModel> ObterPropostasPorDiasSemInteracao(int empresa, int revenda, string operador, int diasSemInteracao = 90, int minimoDias = 90)
        {
            // Rejects any operator outside the allowed set before it is built into the query.
            if (!OPERADORES_PERMITIDOS.Contains(operador))
                throw new ArgumentException("Operador de comparação inválido.", nameof(operador));

            // On Oracle the returned day count truncates both dates, giving whole calendar days,
            // while the filter below compares the untruncated fractional difference.
            var dtaSqlServer = "(TRUNC(SYSDATE) - TRUNC(a.UltimaInteracao)) DiasSemInteracao";

            //minimo maior que 90, calcular a diferença exata, sem minimo de dias, propostas que entraram hoje, serão consideradas com 1 dia de ausencia caso estejam em operador <
            var dtaClause = $"and (SYSDATE - a.UltimaInteracao) {operador} :diasSemInteracao ";

            //Se o minimo de dias for 90 dias, não precisa de mais esse AND, porque encaixou no where em cima
            //Se operador for '>' significa que não tem maximo de dias
            if (operador != ">" && diasSemInteracao != minimoDias) dtaClause += $"and(SYSDATE - a.UltimaInteracao) > :minimoDias ";

            //Se SqlServer alterar o calculo da data que é feito acima
            if (DbContext.IsSqlServer())
            {
                // On SQL Server, DATEDIFF with day counts date boundaries crossed, so both the
                // column and the filter use whole days.
                dtaSqlServer = "DATEDIFF(day, a.UltimaInteracao, GETDATE()) DiasSemInteracao";
                // The SQL Server branch replaces the Oracle clause entirely, but it keeps the same
                // operator and the same rule for the minimum bound.
                dtaClause = $"and DATEDIFF(day, a.UltimaInteracao, GETDATE()) {operador} :diasSemInteracao ";
                if (operador != ">" && diasSemInteracao != minimoDias) dtaClause += $"and DATEDIFF(day, a.UltimaInteracao, GETDATE()) > :minimoDias ";
            }

            // The last interaction is the latest of issue date, manager approval, finance approval
            // and most recent follow-up; each nullable date falls back to the issue date so
            // GREATEST is not made null by a missing value.
            var sql = @$"SELECT a.UltimaInteracao,
                                   a.EMPRESA,
                                   a.REVENDA,
                                   a.CONTATO,
                                   a.PROPOSTA,
                                   a.USUARIO,
                                   a.NOME,
                                   {dtaSqlServer}
                             FROM (
                                SELECT 
                                    GREATEST( 
                                        VP.DTA_EMISSAO, 
                                        COALESCE(VP.DTA_APROVACAO_GERENTE, VP.DTA_EMISSAO), 
                                        COALESCE(VP.DTA_APROVACAO_FINANCEIRO, VP.DTA_EMISSAO), 
                                        COALESCE(VP.DTA_PROVIDENCIA, VP.DTA_EMISSAO)
                                    ) AS UltimaInteracao,
                                    VP.EMPRESA,
                                    VP.REVENDA,
                                    VP.CONTATO,
                                    VP.PROPOSTA,
                                    VP.USUARIO,
                                    VP.NOME
                                FROM (
                                    SELECT 
                                        VP.EMPRESA, 
                                        VP.REVENDA, 
                                        VP.CONTATO,
                                        VP.PROPOSTA,
                                        VP.DTA_EMISSAO,
                                        VP.DTA_APROVACAO_GERENTE,
                                        VP.DTA_APROVACAO_FINANCEIRO,
                                        CP.DTA_PROVIDENCIA,
                                        GU.USUARIO,
                                        GU.NOME
                                    FROM VEI_PROPOSTA VP
                                   INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO)
                                   INNER JOIN GER_USUARIO GU ON (GU.USUARIO = CC.USUARIO_ENCAMINHADO)
                                    LEFT JOIN (
                                        SELECT 
                                            MAX(CP.DTA_PROVIDENCIA) AS DTA_PROVIDENCIA,
                                            CP.EMPRESA,
                                            CP.REVENDA,
                                            CP.CONTATO
                                        FROM CAC_PROVIDENCIA CP
                                        GROUP BY CP.EMPRESA, CP.REVENDA, CP.CONTATO
                                    ) CP ON (CP.EMPRESA = VP.EMPRESA AND CP.REVENDA = VP.REVENDA AND CP.CONTATO = VP.CONTATO)
                                    WHERE VP.SITUACAO NOT IN ('7','8','9')
                                ) VP) a
                            WHERE a.EMPRESA = :empresa
                              and a.REVENDA = :revenda
                              {dtaClause}";

            // All four values are bound even when the query text does not use minimoDias.
            return DbContext.ObterLista<RennotiaCrmVendaPerdidaPropostaModel>(sql, new { empresa, revenda, minimoDias, diasSemInteracao });
        }

        /// <summary>
        /// Responsável por rodar agendamento via API 
        /// </summary>
        /// <returns></returns>
        public string ExecutarAgendamentoApi()
        {
            // Runs the fixed schedule record defined by MENU and CONTADOR.
            return ExecutarAgendamento(MENU, CONTADOR);
        }

        public string ExecutarAgendamento(int menu, int contador)
        {
            string resultado;

            try
            {
                // The stored ParametrosFiltro drives both proposal flows, so the DiasSemInteracao
                // saved in GravarAgendamentoAutomatico sets the cancellation limit.
                MelveLinGerAgendamentosModel<RennotiaCrmVendaPerdidaModel> agendamento = gerAgendamentoBaseModulo.ObterAgendamentosMelveLin<RennotiaCrmVendaPerdidaModel>(menu, contador);
                // Steps run in sequence: warnings, then client classification, then cancellation,
                // each adding its text separated by a space.
                resultado = ProcessaPropostaComercial(agendamento.ParametrosFiltro);
                resultado += " " + new RennotiaCrmClassificacaoClientesModulo().ProcessaClassificacaoClienteRennotia(); //Agendamento erro3 -> classificação de clientes;
                resultado += " " + ProcessarVendaPerdida(agendamento.ParametrosFiltro); //Agendamento erro1 -> cancelar venda por tempo de inatividade (90 dias por padrão);
            }
            catch (Exception ex)
            {
                // Any exception in a step stops the remaining steps and is rethrown with its
                // message and status 500; changes already made by earlier steps remain.
                throw new BeltaroException("Erro ao executar o agendamento RennotiaCrmVendaPerdidaModulo", ex.Message, new StackTrace(true), 500);
            }

            return resultado;
        }

        public string GravaConfiguracaoAgendamento<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class
        {
            // Attaches the menu model built from the class constants, so every schedule saved
            // through this method belongs to MENU.
            return gerAgendamentoBaseModulo.GravaAgendamentoMelveLin(parametrosAgendamento, new MelveLinGerAgendamentoMenuModel
            {
                Menu = MENU,
                Botao = BOTAO,
                Formulario = FORMULARIO,
                Panel = PANEL
            }, forcarAlteracaoDoMetodo);
        }
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentos<T>() where T : class
        {
            // Lists every schedule stored under MENU, typed with the caller's filter model.
            return gerAgendamentoBaseModulo.ObterAgendamentosMelveLin<T>(MENU);
        }
        #endregion
    }
}
