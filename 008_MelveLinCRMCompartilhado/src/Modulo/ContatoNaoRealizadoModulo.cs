/*
 * Records a failed attempt to reach a customer on a ficha. It validates the request, logs a
 * providence and a "TCO" attempt activity, and then either closes the activity once retry limits
 * are reached or reschedules a pending follow-up. Registrar calls Validar first, so a missing
 * field stops the call before any read or write. Both limits come from GER_MOTIVO rows of type
 * '5': the row with IDENTIFICACAO 0 holds the overall limit, and the row for the chosen reason
 * holds the per-reason limit. Every failure is rethrown with a common prefix.
 */
using System;
using System.Net;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using System.Net.NetworkInformation;
using MelveLin.Utils.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Compartilhado.Modulo;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class ContatoNaoRealizadoModulo
    {
        /// <summary>
        /// Each check adds a message instead of throwing, so all missing fields are gathered into
        /// one ExceptionList, which is then handed to RaiseBeltaroException with
        /// PreconditionFailed.
        /// </summary>
        public void Validar(ContatoNaoRealizadoModel Filtros)
        {
            ExceptionList validation = new ExceptionList();

            // Numeric keys count as missing when they are zero or negative.
            if (Filtros.Empresa <= 0)
                validation.AddMessage("Empresa não informada.");

            if (Filtros.Revenda <= 0)
                validation.AddMessage("Empresa não informada.");

            if (Filtros.Ficha <= 0)
                validation.AddMessage("Ficha de atendimento não informada.");

            if (Filtros.Contato <= 0)
                validation.AddMessage("Código do contato não informado.");

            if (Filtros.Motivo <= 0)
                validation.AddMessage("Motivo não informado.");

            // IsNullOrEmpty lets a whitespace-only comment through.
            if (string.IsNullOrEmpty(Filtros.Comentario))
                validation.AddMessage("Cometário não informado.");

            if (string.IsNullOrEmpty(Filtros.CodAtividade))
                validation.AddMessage("Código da atividade não informado.");

            validation.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Order matters here: validation, the FWP precondition and both limit lookups all run
        /// before the first write. A request rejected at those points therefore leaves no
        /// providence or attempt behind.
        /// </summary>
        public void Registrar(ContatoNaoRealizadoModel Filtros)
        {
            try
            {
                Validar(Filtros);

                var cacAtividadeModulo = new MelveLin.CRM.Modulo.CacAtividadeModulo();
                // The contact form for "TELA" is read once and passed as both form arguments to
                // every providence and to the reschedule.
                var formaContato = new MelveLin.CRM.Modulo.CacContatoModulo().ObterFormaContato(Filtros.Empresa, "TELA");
                // The value defaults to "S". Only an EBR attempt whose ficha has last potential
                // temperature "K" or "X" switches it to "N". It affects only the TCO record,
                // because the closing activity always uses "S".
                var integrado = "S";
                if (Filtros.CodAtividade == "EBR")
                {
                    //AVALIACAO-EBR-CONTATO-DESISTENCIA
                    var ficha = new MelveLin.CRM.Modulo.CacFichaModulo().ObterUltimoPotencialTemperaturaFicha(Conexao.BancoDados(), Filtros.Empresa, Filtros.Revenda, Filtros.Ficha);
                    if (ficha == "K" || ficha == "X")
                        integrado = "N";
                }

                // The code is wrapped in quotes with apostrophes doubled, so GetCacAtividade
                // receives a quoted literal; for example, FWP becomes 'FWP'. The activity read
                // here is reused later for the status checks, the closing and the rescheduling.
                var atividade = cacAtividadeModulo.GetCacAtividade(Filtros.Empresa, Filtros.Revenda, Filtros.Ficha, $"'{Filtros.CodAtividade.Replace("'", "''")}'");
                //FOLLOWUP-POS-EBR-ISC 
                if (Filtros.CodAtividade == "FWP")
                {
                    // For FWP a pending ("P") follow-up must already exist. A missing activity, an
                    // empty status or any other status aborts the call, and for another status the
                    // message shows ObterstatusDescricao's text.
                    if (atividade == null || string.IsNullOrEmpty(atividade.Status))
                        throw new BeltaroException("Ficha não possui atividade de Follow Up.", HttpStatusCode.PreconditionFailed);
                    else if (atividade.Status != "P")
                        throw new BeltaroException($"Ultima atividade de Follow Up com Status {cacAtividadeModulo.ObterstatusDescricao(atividade.Status)}, não pode registrar contato não realizado.", HttpStatusCode.PreconditionFailed);
                }

                var sql = $@"select GM.MOTIVO_SVT
                                  from GER_MOTIVO GM 
                                 where GM.TIPO_MOTIVO = '5'
                                   and GM.IDENTIFICACAO = 0
                                   and GM.EMPRESA = {Filtros.Empresa}
                                   and GM.REVENDA = {Filtros.Revenda}";
                var dtTentativas = Conexao.GetInstance().GetData(sql).Tables[0];
                // The overall limit is required. When several rows match, only the first is used.
                if (dtTentativas.Rows.Count == 0)
                    throw new BeltaroException("Motivo de contato não realizado não cadastrado para a empresa/revenda.", HttpStatusCode.PreconditionFailed);
                // The MOTIVO_SVT column holds the retry count, converted with ToInt.
                var tentativas = dtTentativas.Rows[0][0].ToString().ToInt();

                sql = $@"select GM.MOTIVO_SVT
                           from GER_MOTIVO GM 
                          where GM.TIPO_MOTIVO = '5'
                            and GM.MOTIVO = {Filtros.Motivo}
                            and GM.EMPRESA = {Filtros.Empresa}
                            and GM.REVENDA = {Filtros.Revenda}";
                // This is the same lookup narrowed to the chosen reason, which gives the
                // per-reason limit.
                var dtTentativasMotivo = Conexao.GetInstance().GetData(sql).Tables[0];
                if (dtTentativasMotivo.Rows.Count == 0)
                    throw new BeltaroException("Motivo informado não cadastrado para a empresa/revenda.", HttpStatusCode.PreconditionFailed);
                // Both limits are read before the providence and the TCO activity are written.
                var tentativasMotivo = dtTentativasMotivo.Rows[0][0].ToString().ToInt();

                //Providencia
                var providencia = new MelveLin.CRM.Modulo.CacProvidenciaModulo().IncluirProvidencia(Filtros.Empresa, Filtros.Revenda, Filtros.Contato, Filtros.CodigoUsuario, -1, formaContato, formaContato, Filtros.Comentario, null, Filtros.Motivo, false, Filtros.CodAtividade, "S", "N", "M");

                //Tentativa
                cacAtividadeModulo.PostCacAtividade(new CacAtividadeModel
                {
                    Empresa = Filtros.Empresa,
                    Revenda = Filtros.Revenda,
                    Ficha = Filtros.Ficha,
                    Contato = Filtros.Contato,
                    Atividade = "TCO",
                    DtaAtividade = DateTime.Now,
                    DtaContatoRealizado = DateTime.Now,
                    DtaContatoAgendado = null,
                    Status = "R", //Registrada
                    CodTentativa = Filtros.CodAtividade,
                    Integrado = integrado,
                    Providencia = providencia
                });

                //Caso, seja esgotado as tentativas informadas no cadastro do Motivo, irá finalizar a atividade com 'Cancelado' e marcar a atividade como 'Concluida'. 
                sql = $@"select GM.MOTIVO
                           from CAC_ATIVIDADE CA
                           join CAC_PROVIDENCIA CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
                           join GER_MOTIVO GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO and GM.TIPO_MOTIVO = '5')
                          where CA.COD_ATIVIDADE = '{"TCO"}'
                            and CA.COD_TENTATIVA = '{Filtros.CodAtividade.Replace("'", "''")}'
                            and CA.FICHA  = {Filtros.Ficha}
                            and CA.EMPRESA = {Filtros.Empresa}
                            and CA.REVENDA = {Filtros.Revenda}
                            and CA.STATUS = 'R'";
                // This returns one row per registered ("R") TCO attempt on this ficha with this
                // activity code, joined to its providence's reason. The attempt just posted is
                // included, so the first call already counts 1. Attempts whose reason has no type
                // '5' row drop out of the join.
                var dsTentativas = Conexao.GetInstance().GetData(sql);
                var totalTentativas = 0;
                var totalTentativasMotivo = 0;
                if (dsTentativas.Tables[0].Rows.Count > 0)
                {
                    // The overall total is the row count. The per-reason total counts only rows
                    // whose reason equals the requested Motivo.
                    totalTentativas = dsTentativas.Tables[0].Rows.Count;
                    foreach (DataRow dr in dsTentativas.Tables[0].Rows)
                    {
                        if (Filtros.Motivo == dr["MOTIVO"].ToString().ToInt())
                            totalTentativasMotivo++;
                    }
                }

                var desc = "";
                // Either limit is enough. Example: overall limit 3 and reason limit 2; a second
                // attempt with the same reason gives totals 2 and 2, so it closes the activity
                // even though the overall total is under 3. A limit of 0 or less is met on every
                // call.
                if (totalTentativas >= tentativas || totalTentativasMotivo >= tentativasMotivo)
                {
                    // Only FWP, ISC and EBR get a closing text, and each appends the user's
                    // comment. Any other code leaves desc empty.
                    switch (Filtros.CodAtividade)
                    {
                        case "FWP":
                            desc = $"FOLLOW UP NAO REALIZADO - ESGOTADO O NUMERO DE TENTATIVAS PARA FALAR COM O CLIENTE {Filtros.Comentario}";
                            break;
                        case "ISC":
                            desc = $"PESQUISA ISC NAO APLICADA - ESGOTADO O NUMERO DE TENTATIVAS PARA FALAR COM O CLIENTE {Filtros.Comentario}";
                            break;
                        case "EBR":
                            desc = $"CONFIRMADA A DESISTENCIA NO NEGOCIO - ESGOTADO O NUMERO DE TENTATIVAS PARA FALAR COM O CLIENTE {Filtros.Comentario}";
                            break;
                    }

                    // Closing happens only when the activity read at the start was pending.
                    // Otherwise reaching a limit writes nothing beyond the attempt already
                    // recorded.
                    if (atividade != null && !string.IsNullOrEmpty(atividade.Status) && atividade.Status == "P")
                    {
                        //Inserir uma providencia para lancar esgotado as tentativas
                        providencia = new MelveLin.CRM.Modulo.CacProvidenciaModulo().IncluirProvidencia(Filtros.Empresa, Filtros.Revenda, Filtros.Contato, Filtros.CodigoUsuario, -1, formaContato, formaContato, Filtros.Comentario, null, Filtros.Motivo, false, Filtros.CodAtividade, "S", "N", "M");

                        // ISC updates the existing activity in place to "C" with the text. Other
                        // codes post a new activity of the same code with status "C", linked to
                        // the second providence just created.
                        if (Filtros.CodAtividade == "ISC")
                        {
                            atividade.Status = "C";
                            atividade.Observacao = desc;
                            cacAtividadeModulo.PutCacAtividade(atividade);
                        }
                        else
                            cacAtividadeModulo.PostCacAtividade(new CacAtividadeModel
                            {
                                Empresa = Filtros.Empresa,
                                Revenda = Filtros.Revenda,
                                Contato = Filtros.Contato,
                                Ficha = Filtros.Ficha,
                                Atividade = Filtros.CodAtividade,
                                Status = "C",
                                DtaAtividade = DateTime.Now,
                                DtaContatoAgendado = null,
                                DtaContatoRealizado = DateTime.Now,
                                Observacao = desc,
                                Integrado = "S",
                                Providencia = providencia
                            });

                    }
                }
                else
                {
                    //ACIONAR-FOLLOWUP-POS-EBR?PlantaoFollowUpPosEBR=true.
                    if (Filtros.CodAtividade == "FWP" && atividade != null && !string.IsNullOrEmpty(atividade.Status) && atividade.Status == "P" && atividade.DtaContatoAgendado != (Filtros.DtaReagendamento ?? DateTime.Now.AddDays(1)))
                    {
                        // Below both limits, a pending FWP is rescheduled to DtaReagendamento, or
                        // to one day from now when none is given. The step is skipped when the
                        // activity is already scheduled for exactly that moment. IdAtividade.Value
                        // throws if the activity has no id.
                        var novoAgendamento = new ReagendarAtividadeModel
                        {
                            Empresa = Filtros.Empresa,
                            Revenda = Filtros.Revenda,
                            IdAtividade = atividade.IdAtividade.Value,
                            Descricao = Filtros.Comentario,
                            DescricaoNovoAgendamento = atividade.Observacao,
                            NovaDtaAgendamento = Filtros.DtaReagendamento ?? DateTime.Now.AddDays(1)
                        };
                        // The old observation is carried over as the new schedule's description,
                        // and the comment describes the closed one.
                        cacAtividadeModulo.ReagendarAtividade(novoAgendamento, formaContato, Filtros.CodigoUsuario, Filtros.Motivo);
                    }
                }

            }
            catch (Exception ex)
            {
                // The type check is exact. A BeltaroException is rethrown with the prefix and
                // keeps its status code. Any other exception, including a subclass of
                // BeltaroException, becomes a plain Exception that carries only the prefixed
                // message.
                if (ex.GetType() == typeof(BeltaroException))
                    throw new BeltaroException($"Falha ao registrar contato não realizado.{ex.Message}", ex.Message, null, ((BeltaroException)ex).GetStatusCode());
                else
                    throw new Exception($"Falha ao registrar contato não realizado. {ex.Message}");
            }
        }
    }
}
