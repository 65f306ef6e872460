/*
 * Starts a mechanic's CDT on a service order line and keeps the workshop schedule in step with the
 * actual start time. BtnOkInicioCdtFinal loads the revenda's brand data and CDT parameters, stamps
 * today on the parameters when needed, and finds today's programming entry for the OS line. It
 * collects that entry's scheduled time and those of the other active services. When the parameter
 * asks for it, AjustaHorariosMecanico shifts those entries inside one transaction, and its result
 * decides which situation update follows. PreparaOnShow rebuilds the close-CDT modal data and
 * carries over the user's ManterAberto and Motivo choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using System.Data;

using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Alerts and success messages from the schedule adjustment are appended to dtoResult after
        /// a line break. The OS effective start and alteration date are updated whether or not the
        /// adjustment succeeded.
        /// </summary>
        public BtnOkInicioCdtResult BtnOkInicioCdtFinal(BtnOkInicioCdtRequest cdt)
        {
            BtnOkInicioCdtResult dtoResult = new();

            // Today's date without its time part is used both to compare the last CDT date and as
            // the day key for the programming lookups and updates below.
            DateTime dateToday = DateTime.Now.Date;
            
            OfiOrdemServicoModulo ordemServicoModulo = new ();
            OfiParametroCDTModulo parametroCdtModulo = new ();
            OfiProgramacaoOficinaModulo programacaoOficinaModulo = new ();

            var dadosMarca = new GerRevendaModulo().ObterGerRevenda(cdt.Empresa, cdt.Revenda);
            
            //Alterar data e tipo do último CDT se necessário
            if (cdt.ParametroCdt == null) cdt.ParametroCdt = new OfiParametroCDTModulo().GetParametroCDT(cdt.Empresa, cdt.Revenda);

            // A null DataUltimoCDT becomes DateTime.MinValue, which never equals today, so a
            // missing date also triggers the update to today with type 'A'.
            if (cdt.ParametroCdt.DataUltimoCDT.GetValueOrDefault().Date != dateToday)
            {
                parametroCdtModulo.AlteraDataTipoCdt(cdt.Empresa, cdt.Revenda, dateToday, 'A');
            }

            // Null NroOs or NroLancamento are passed as 0.
            var programacao = programacaoOficinaModulo.RetornaProgramacaoNroOsLancamento(cdt.Empresa, cdt.Revenda, cdt.NroOs.GetValueOrDefault(), cdt.NroLancamento.GetValueOrDefault(), dateToday);

            if (programacao != null)
            {
                int length = 1;

                // Index 0 always holds this entry's scheduled time and is later passed as
                // DtHoraOriginal, the day that adjusted entries must stay within.
                var horarios = new DateTime[length];
                horarios[0] = programacao.DtaAgendamento;
                
                // "+" when the actual start is at or after the schedule, "-" when earlier; for
                // example, scheduled 08:00 and started 07:40 gives "-".
                var data = cdt.DataInicioCdt.GetValueOrDefault().CompareDateTime(programacao.DtaAgendamento) >= 0 ? "+" : "-";

                // AjustaHorariosMecanico negates Minutos when the sign is "-", so the sign and
                // this value together give the shift direction.
                var minutos = programacao.DtaAgendamento.MinutesBetween(cdt.DataInicioCdt.GetValueOrDefault());

                // Each active ('S') other service grows the array by one, so three active services
                // give four entries.
                foreach (var item in cdt.OutrosServicosOs)
                {
                    if (item.Ativo == 'S')
                    {
                        length++;
                        Array.Resize(ref horarios, length);
                        // A service with no scheduled time gets the OLE Automation zero date,
                        // which is skipped when situations are updated.
                        horarios[length - 1] = item.DtaAgendamento.GetValueOrDefault(DateTime.FromOADate(0));
                    }
                }

                // Starts as true, so without schedule adjustment the per-entry situation update
                // always runs.
                var ajusteHorario = true;
                if (cdt.ParametroCdt.AjustarHorAgendaMec == 'S')
                {
                    // DuracaoTotal of 0 makes the adjustment select situations 'A' and 'B', keep
                    // each entry's original duration and never read ListaSituacaoAberto, so an
                    // empty array is enough here.
                    var ajustaHorariosMecanicoResult = AjustaHorariosMecanico(new AjustaHorariosMecanicoModel
                    {
                        Sinal = data,
                        Minutos = minutos,
                        DtHoraOriginal = horarios[0],
                        Empresa = programacao.Empresa,
                        Revenda = programacao.Revenda,
                        Mecanico = programacao.Mecanico,
                        ListaHorarios = horarios,
                        ListaSituacaoAberto = Array.Empty<bool>(),
                        DuracaoReduzida = 0d,
                        DuracaoTotal = 0d
                    });
        
                    if (!string.IsNullOrEmpty(ajustaHorariosMecanicoResult.MensagemAlerta))
                    {
                        dtoResult.MensagemAlerta = $"{dtoResult.MensagemAlerta}\r\n{ajustaHorariosMecanicoResult.MensagemAlerta}";
                    }
                    
                    if (!string.IsNullOrEmpty(ajustaHorariosMecanicoResult.MensagemSucesso))
                    {
                        dtoResult.MensagemSucesso = $"{dtoResult.MensagemSucesso}\r\n{ajustaHorariosMecanicoResult.MensagemSucesso}";
                    }

                    // False when the shifted schedule would leave the original day or an error
                    // occurred; the reason arrives in MensagemAlerta.
                    ajusteHorario = ajustaHorariosMecanicoResult.Result;
                }
                
                // The situation update also runs for the listed Marca values, or for that Marca
                // with TipoMarca 67, even when the adjustment failed.
                if (ajusteHorario || dadosMarca.Marca == "TOYO" || (dadosMarca.Marca == "RENNOTIA" && dadosMarca.TipoMarca == 67))
                {
                    for (int i = 0; i < horarios.Length; i++)
                    {
                        // Skips the zero-date placeholders set for services with no schedule.
                        if (horarios[i] > DateTime.FromOADate(0))
                        {
                            // For the first Marca value the actual CDT start is passed for every
                            // entry instead of each entry's own scheduled time.
                            var autop = dadosMarca.Marca == "TOYO" ? cdt.DataInicioCdt.GetValueOrDefault() : horarios[i];

                            programacaoOficinaModulo.AlteraSituacaoServicoSelecionado(programacao.Empresa, programacao.Revenda, programacao.Mecanico, autop, cdt.CodigoMecanico, cdt.DataInicioCdt.GetValueOrDefault());
                        }
                    }

                    // Gives a success message when only alerts were collected.
                    if (string.IsNullOrEmpty(dtoResult.MensagemSucesso) && !string.IsNullOrEmpty(dtoResult.MensagemAlerta))
                    {
                        dtoResult.MensagemSucesso = "Operação realizada com sucesso.";
                    }
                }
                else
                {
                    if (dadosMarca.Marca != "TOYO" && dadosMarca.Marca != "RENNOTIA")
                    {
                        // Fallback when the adjustment failed: marks the mechanic's programming
                        // for this OS line today with 'A', except for the listed Marca values.
                        programacaoOficinaModulo.AlteraNovaSituacaoProgramacaoOficina(cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico.GetValueOrDefault(0), cdt.NroOs.GetValueOrDefault(0), cdt.NroLancamento.GetValueOrDefault(0), dateToday, 'A');
                    }
                }
            }
            else
            {
                // Same fallback when no programming entry exists for today.
                if (dadosMarca.Marca != "TOYO" && dadosMarca.Marca != "RENNOTIA")
                {
                    programacaoOficinaModulo.AlteraNovaSituacaoProgramacaoOficina(cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico.GetValueOrDefault(0), cdt.NroOs.GetValueOrDefault(0), cdt.NroLancamento.GetValueOrDefault(0), dateToday, 'A');
                }
            }

            //Atualiza Hora Inicio Serviço efetiva na Ordem de Serviço
            var ordemServico = ordemServicoModulo.ObterOrdemServicoSimplificado(cdt.Empresa, cdt.Revenda, cdt.NroOs.GetValueOrDefault(0));
            if (ordemServico != null)
            {
                // A null DataInicioCdt becomes the zero date and fails this check, so the order is
                // left untouched.
                if (cdt.DataInicioCdt.GetValueOrDefault(DateTime.FromOADate(0)).CompareDateTime(DateTime.FromOADate(0)) > 0)
                {
                    // Only the first CDT start is recorded; later starts do not overwrite it.
                    if (ordemServico.DtaEfetivaIniServico == null)
                    {
                        ordemServico.DtaEfetivaIniServico = cdt.DataInicioCdt.GetValueOrDefault();
                        ordemServicoModulo.AtualizaOrdemServicoSimplificado(ordemServico);
                    }
                }
            }

            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            funcoesGeraisOficinaModulo.AtualizaDataAlteracaoOS(cdt.Empresa.ToString(), cdt.Revenda.ToString(), cdt.NroOs.ToString());
            
            return dtoResult;
        }

        /// <summary>
        /// With a caller's transaction the method joins it and throws on failure, leaving the
        /// rollback to the caller. Without one, it opens its own transaction, commits on success,
        /// rolls back on failure and returns the alert.
        /// </summary>
        public AjustaHorariosMecanicoResult AjustaHorariosMecanico(AjustaHorariosMecanicoModel model, IDbTransaction transaction = null)
        {            
            AjustaHorariosMecanicoResult dtoResult = new ();
            
            var miniHorariosMecanico = new MntProgramacaoMecanicoModulo(base.DbContext);

            List<string> nroContatos = new ();
            List<string> nroOs = new ();
            
            if(model.Sinal == "-")
            {
                // Mutates the model, so the caller's object keeps the negated minutes.
                model.Minutos *= -1;
            }

            bool primeiraProgramacao = true;
            // Filter passed to RetornaProgramacaoHorarios; a positive DuracaoTotal switches it to
            // entries already in situation 'X'.
            var situacao = "'A','B'";

            if (model.DuracaoTotal > 0)
            {
                situacao = "'X'";
            }

            var programacaoModulo = new OfiProgramacaoOficinaModulo(base.DbContext);

            var ofiatendimento = new OfiAtendimentoModulo(base.DbContext);

            var programacoesOriginal = programacaoModulo.RetornaProgramacaoHorarios(model.Empresa, model.Revenda, model.Mecanico, situacao, model.ListaHorarios, model.DtHoraOriginal, transaction);

            // The working copy is cleared as rows are deleted, while programacoesOriginal keeps
            // the loaded entries for rebuilding.
            var programacoes = programacoesOriginal.ToList();
          
            IDbTransaction dbTrans;

            if (transaction != null)
            {
                dbTrans = transaction;
            }
            else
            {
                dbTrans = base.DbContext.BeginTrasaction();
            }
               

            try
            {
                if (programacoes != null)
                {
                    // Every loaded entry is deleted first so it can be reinserted with new times.
                    // The loop walks a second copy because Remove changes programacoes.
                    foreach (var programacao in programacoes.ToList())
                    {
                        programacaoModulo.ExcluiRegistroOfiProgramacaoOficina(programacao.Empresa, programacao.Revenda, programacao.Mecanico, programacao.DtaAgendamento, dbTrans);
                        programacoes.Remove(programacao);
                    }
                }

                if (programacoesOriginal != null)
                {
                    DateTime dataEncerramentoNova = DateTime.FromOADate(0);

                    int index = -1;
                    
                    // index pairs each entry with its slot in ListaSituacaoAberto.
                    foreach (var programacaoOriginal in programacoesOriginal)
                    {
                        index++;
                        
                        var programacao = programacaoOriginal;
                        
                        // BtnOkInicioCdtFinal always sends at least one time, so its entries are
                        // marked 'X' before being reinserted.
                        if (model.ListaHorarios.Length > 0)
                            programacao.Situacao = 'X';
                   
                        // The original length of the entry, measured on the mechanic's calendar
                        // from its scheduled start to its end.
                        var duracao = miniHorariosMecanico.CalculaDuracaoAgendamento(programacao.DtaAgendamento, programacao.DtaEncerramento.GetValueOrDefault(DateTime.FromOADate(0)), false, model.Empresa, model.Revenda, model.Mecanico, dbTrans);
                                        
                        if(model.DuracaoTotal > 0)
                        {
                            // Scales the duration by DuracaoReduzida over DuracaoTotal: 120
                            // minutes with 30 of 60 gives 60. Leftover seconds round up to the
                            // next minute, so 45 min 30 s becomes 46 min.
                            duracao = TimeSpan.FromMinutes(model.DuracaoReduzida * duracao.TotalMinutes / model.DuracaoTotal);

                            if (duracao.Seconds > 0)
                                duracao = duracao.Add(TimeSpan.FromSeconds(60 - duracao.Seconds));
                        }

                        // Only the first entry is shifted by Minutos, and only when DuracaoTotal
                        // is 0. Converting through days and back gives the same minutes, truncated
                        // to int. Each later entry starts at the previous entry's new end, so the
                        // entries are chained back to back.
                        if (dataEncerramentoNova == DateTime.FromOADate(0))
                        {
                            if(model.DuracaoTotal.Equals(0))
                                programacao.DtaAgendamento = miniHorariosMecanico.CalculaTerminoAgendamento(programacao.DtaAgendamento, (int)TimeSpan.FromDays(model.Minutos / 60d / 24d).TotalMinutes, false, model.Empresa, model.Revenda, model.Mecanico, true, model.Sinal == "-", dbTrans);
                        }
                        else
                            programacao.DtaAgendamento = miniHorariosMecanico.CalculaTerminoAgendamento(dataEncerramentoNova, 0, false, model.Empresa, model.Revenda, model.Mecanico, true, model.Sinal == "-",dbTrans);

                        // The new end is the new start plus the duration on the mechanic's
                        // calendar.
                        programacao.DtaEncerramento = miniHorariosMecanico.CalculaTerminoAgendamento(programacao.DtaAgendamento, (int)duracao.TotalMinutes, false, model.Empresa, model.Revenda, model.Mecanico, false, model.Sinal == "-",dbTrans);
                        
                        dataEncerramentoNova = programacao.DtaEncerramento.GetValueOrDefault(DateTime.FromOADate(0));

                        if (model.DuracaoTotal > 0)
                        {
                            // When DuracaoTotal is positive, ListaSituacaoAberto must have a slot
                            // for every loaded entry. Open entries become 'P', the others 'E'.
                            if (model.ListaSituacaoAberto[index])
                                programacao.Situacao = 'P';
                            else
                                programacao.Situacao = 'E';
                        }
                        
                        if (programacao.NroOs > 0)
                        {
                            // Distinct OS numbers and contacts are collected as strings for the
                            // follow-up updates, which run only when every entry fits.
                            if (!nroOs.Contains(programacao.NroOs.ToString()))
                                nroOs.Add(programacao.NroOs.ToString());       
                        }
                        
                        if(programacao.Contato > 0)
                        {
                            if (!nroContatos.Contains(programacao.Contato.ToString()))
                                nroContatos.Add(programacao.Contato.ToString());   
                        }

                        // An entry is reinserted only if its new start and end both fall on the
                        // original day. The first one that does not stops the loop and marks
                        // failure, and rows already deleted are restored only by the rollback.
                        if (programacao.DtaAgendamento.Date == model.DtHoraOriginal.Date)
                        {
                            if (model.DtHoraOriginal.Date == programacao.DtaEncerramento.GetValueOrDefault(DateTime.FromOADate(0)).Date)
                            {
                                programacaoModulo.CriaRegistroOfiProgramacaoOficina(programacao, dbTrans);
                                
                                programacoes.Add(programacao);
                                continue;
                            }
                        }

                        primeiraProgramacao = false;
                        break;
                    }
                }

                // Stays true when every entry fitted or none was loaded; with none loaded, the
                // method still reports success.
                if (primeiraProgramacao)
                {
                    if (nroOs.Count > 0)
                    {
                        foreach (var os in nroOs)
                        {
                            programacaoModulo.AlterarTipoServicoPorSolicitacao(model.Empresa, model.Revenda, os.ToInt(), dbTrans);
                        }
                    }

                    if (nroContatos.Count > 0)
                    {
                        foreach (var contato in nroContatos)
                        {
                            ofiatendimento.AtualizaRevisarEntregaSim(model.Empresa, model.Revenda, contato.ToLong(), dbTrans);
                        }
                    }                                

                    if (transaction == null)
                    {
                        // Commits only a transaction this method opened.
                        DbContext.CommitTransaction(dbTrans);
                    }

                    dtoResult.Result = true;
                    dtoResult.MensagemSucesso = "Operação realizada com sucesso.";
                }
                else
                {
                    var mensagem = $"Horário projetado ultrapassa expediente do mecânico. {Environment.NewLine} Agenda do mecânico não atualizada.";

                    if (transaction == null)
                    {
                        DbContext.RollbackTransaction(dbTrans);
                    }
                    else
                    {
                        // With a caller's transaction, failure surfaces as an exception so the
                        // caller can roll back its wider work.
                        throw new BeltaroException(mensagem);
                    }
                    
                    dtoResult.MensagemAlerta = mensagem;
                }
            }
            catch 
            {
                // Any exception in the block, including a missing ListaSituacaoAberto slot, is
                // reported with the same over-hours message and handled like a failed fit.
                var mensagem = $"Horário projetado ultrapassa expediente do mecânico. {Environment.NewLine} Agenda do mecânico não atualizada.";

                if (transaction == null)
                {
                    DbContext.RollbackTransaction(dbTrans);
                }
                else
                {
                    throw new BeltaroException(mensagem);
                }
            
                dtoResult.MensagemAlerta = mensagem;
            }

            return dtoResult;
        }

        /// <summary>
        /// Reloads the close-CDT modal data and overlays the choices the user already made, so
        /// edits survive the reload. The request is updated by reference.
        /// </summary>
        public void PreparaOnShow(ref BotaoEncerrarModalCdt request, Int32 mecanico, List<RetornaSqlOutrosServicosAnd> servicosEmAndamento, List<RetornaOutrosServicosOs> servicosLancados)
        {
            RetornaValidacaoEncerrarCdt inputMerged = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs,
                NroLancamento = request.NroLancamento,
                NroLancamentoOs = request.NroLancamentoOs,
                CodigoMecanico = mecanico,
                Usuario = request.Usuario,
                ParametroCdt = new OfiParametroCDTModel()
            };

            var result = DadosModalEncerrarCdt(inputMerged);

            foreach (var item in servicosEmAndamento)
            {
                // In-progress services match on empresa, revenda, mecanico, start time and
                // sequencia. Items with no match in the reload are dropped, and only the first
                // match is updated.
                var servico = result.ServicosEmAndamento.Find(x => x.Empresa == item.Empresa && x.Revenda == item.Revenda && x.Mecanico == item.Mecanico && x.DtaInicioServico == item.DtaInicioServico && x.Sequencia == item.Sequencia);
                if (servico != null)
                {
                    servico.ManterAberto = item.ManterAberto;
                    servico.Motivo = item.Motivo;
                }
            }

            foreach (var item in servicosLancados)
            {
                // Launched services match on empresa, revenda, OS number and lancamento.
                var servico = result.ServicosLancados.Find(x => x.Empresa == item.Empresa && x.Revenda == item.Revenda && x.NroOs == item.NroOs && x.NroLancamento == item.NroLancamento);
                if (servico != null)
                {
                    servico.ManterAberto = item.ManterAberto;
                    servico.Motivo = item.Motivo;
                }
            }

            // The request's lists are replaced by the reloaded ones, which now carry the merged
            // choices.
            request.ServicosEmAndamento = result.ServicosEmAndamento;
            request.ServicosLancados = result.ServicosLancados;
            request.CodigoMecanico = mecanico;
        }
    }
}
