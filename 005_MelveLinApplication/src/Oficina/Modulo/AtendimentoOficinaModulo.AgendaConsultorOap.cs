/*
 * Builds a yearly appointment report for one company and dealership and decides which management
 * tabs and scheduling options a dealership gets. ObterDadosAgendaConsultorOap builds one SQL
 * statement, picking Oracle or SQL Server syntax with DbContext.IsOracle() and picking a checklist
 * rule by the dealership's brand. It reads the rows, sorts them into one list per selected month,
 * and adds them to a summary of 12 month slots followed by 53 week slots. The summary's
 * percentages are worked out again after each counted row. HabilitaTabsGestao turns tabs on from
 * the dealership's brand and TipoMarca. ParametrosAgendamentoOficina combines the workshop
 * parameter record with one function permission for the user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Runs one query for the year in request and returns the rows for the months the request
        /// selects, with per-month and per-week counters and percentages in ResumoMesSemana. Only
        /// rows added to a month list are counted in the summary. The optional transaction is
        /// passed straight to the query call.
        /// </summary>
        public AgendaConsultorOapResponse ObterDadosAgendaConsultorOap(AgendaConsultorOapRequest request, IDbTransaction transaction = null)
        {
            AgendaConsultorOapResponse response = new AgendaConsultorOapResponse();
            List<AgendaConsultorOapResponseItemMes> dadosAgendaMes;
            // Set to true when the current row went into a month list. It controls whether the row
            // is added to the summary counters.
            bool contar_val;
            DateTime data;
            // ResumoMesSemana gets this many month slots first (indexes 0 to 11), then
            // numeroTotalItensResumo_semana week slots. Week slot N therefore sits at index 11 +
            // N, so 12 through 64.
            int numeroTotalItensResumo = 12;
            int numeroTotalItensResumo_semana = 53;
            int mesIndex = 0;
            // Zero-based week offset from the start of the week slots. Reset for every row from
            // that row's date.
            int weekOfYear = 0;
            decimal totalServicoPassante_mes = 0.0M; // TOTAL DE PASSAGENS NO MÊS DE SERVIÇO EXPRESSO
            decimal totalPassante_mes = 0.0M; // TOTAL DE PASSAGENS NO MÊS DE CLIENTES PASSANTES
            decimal totalAtivo_mes = 0.0M; // TOTAL DE PASSAGENS NO MÊS DE AGENDAMENTOS ATIVOS
            decimal totalAgendado_mes = 0.0M; // TOTAL DE PASSAGENS NO MÊS DE AGENDAMENTOS
            decimal totalCheckList_mes = 0.0M; // TOTAL DE CHEK LIST NO MÊS
            decimal totalServicoPassante_semana = 0.0M; // TOTAL DE PASSAGENS NA SEMANA DE SERVIÇO EXPRESSO
            decimal totalPassante_semana = 0.0M; // TOTAL DE PASSAGENS NA SEMANA DE CLIENTES PASSANTES
            decimal totalAtivo_semana = 0.0M; // TOTAL DE PASSAGENS NA SEMANA DE AGENDAMENTOS ATIVOS
            decimal totalAgendado_semana = 0.0M; // TOTAL DE PASSAGENS NA SEMANA DE AGENDAMENTOS
            // Sum of the four passage kinds for the current row's month. It is the denominator of
            // most monthly percentages and is replaced by 1 when it is zero.
            decimal totalMes = 0.0M;
            decimal totalSemana = 0.0M;
            decimal totalEntrega_mes = 0.0M;

            // The brand code is used only to pick which SQL form the CheckList column gets.
            string marcaId = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            // The outer select wraps the main query as t so it can split the consultant into two
            // columns. Rows whose Tipo is 'E' put the name in ConsultorEntrega, all others put it
            // in ConsultorRecepcao, and the other column gets a single space.
            string query = $@" select distinct t.*, 
			                        case when Tipo <> 'E' then CONSULTOR else ' ' end as ConsultorRecepcao,
									case when Tipo = 'E' then CONSULTOR else ' ' end as ConsultorEntrega
                               from (  ";


            // Each dialect formats the appointment as separate time and date strings. Later,
            // Convert.ToDateTime parses DataAgendamento, so the date text must be readable in the
            // current culture.
            if (DbContext.IsOracle())
            {
                query += $@" select distinct To_Char(OAT.DTA_AGENDAMENTO, 'HH24:MI:SS') as Horario,
                                           To_Char(OAT.DTA_AGENDAMENTO, 'DD/MM/YYYY') as DataAgendamento, ";
            }
            else
            {
                // SQL Server does not allow ORDER BY inside a derived table unless TOP is present.
                // The SQL Server branch sorts inside t, so TOP with a very large count is used
                // here.
                query += $@" select TOP 9999999 FORMAT(OAT.DTA_AGENDAMENTO, 'T') as Horario,
                                              FORMAT(OAT.DTA_AGENDAMENTO, 'd') as DataAgendamento, ";
            }
            // Tipo is 'E' for delivery appointments (AGENDAMENTO_ENTREGA = 'S') and the raw STATUS
            // code otherwise. The summary switch counts the codes AG, AA, SE, P and E.
            query += $@" case when OAT.AGENDAMENTO_ENTREGA = 'S' then 'E' else OAT.STATUS end as Tipo, 
			           F.NOME as NomeCliente, 
					   OAT.PLACA as Placa,
					   COR.DES_COR as DescricaoCor,
					   case when COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S' then M.DES_MODELO else (select M1.DES_MODELO 
					                                                                                    from VEI_MODELO M1
																											    where M1.EMPRESA = OA1.EMPRESA
																											      and M1.MODELO = OA1.MODELO) end as ModeloVeiculo,
                       'MECÂNICA' as TipoServico,
					   U.NOME as Consultor,
					   CASE WHEN COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S' ";
            if (DbContext.IsOracle())
            {
                // Oracle formats the delivery forecast as DD/MM/YYYY HH24:MI:SS and uses NULLIF to
                // turn one fixed timestamp string into NULL. Delivery rows take the forecast from
                // the origin appointment OA1 and other rows take it from their own appointment.
                query += $@" then NULLIF(to_char(OAT.DTA_PREVISTA, 'DD/MM/YYYY HH24:MI:SS'), '30/12/1899 00:00:00') else NULLIF(to_char(OA1.DTA_PREVISTA, 'DD/MM/YYYY HH24:MI:SS'), '30/12/1899 00:00:00') ";
            }
            else
            {
                // The SQL Server branch formats the forecast with the 'G' general date pattern of
                // the server's culture and has no NULLIF step.
                query += $@" then FORMAT(OAT.DTA_PREVISTA, 'G') else FORMAT(OA1.DTA_PREVISTA, 'G') ";
            }
            // CASE takes the first branch that matches, so the order of the Status tests decides
            // precedence. A service in execution ('E') comes before a ready one ('N' or 'F'), then
            // closure of a contact that has this one as origin, then the NC and ON statuses, then
            // vehicle entry, then the start of service. COALESCE(MAX(EMPRESA), 0) > 0 acts as an
            // existence test: it is above zero only when a matching row with a positive EMPRESA
            // exists. Delivery rows only tell closed from not closed, using their own contact C.
            query += $@" end as DataHoraPrevisaoEntrega, 
				       case when COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S' 
                            then case when (COALESCE((select MAX(SOS.EMPRESA)
                                                       from OFI_SERVICO_OS SOS INNER JOIN OFI_SOLICITACAO SOL on (    SOL.EMPRESA = SOS.EMPRESA
                                                                                                                  and SOL.REVENDA = SOS.REVENDA
                                                                                                                  and SOL.CONTATO = SOS.CONTATO
                                                                                                                  and SOL.SITUACAO <> 8
                                                                                                                  and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                                                      where SOS.EMPRESA = OAT.EMPRESA
                                                        and SOS.REVENDA = OAT.REVENDA
                                                        and SOS.CONTATO = OAT.CONTATO 
                                                        and SOS.SITUACAO = 'E'), 0) > 0) then 'EM EXECUCAO'
                            when (COALESCE((select MAX(OS.EMPRESA) 
                                              from OFI_SERVICO_OS OSO inner join OFI_SOLICITACAO OS on (    OS.EMPRESA = OSO.EMPRESA
                                                                                                        and OS.REVENDA = OSO.REVENDA
                                                                                                        and OS.CONTATO = OSO.CONTATO
                                                                                                        and OS.SITUACAO <> 8
                                                                                                        and OS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
                                             where OSO.EMPRESA = OAT.EMPRESA
                                               and OSO.REVENDA = OAT.REVENDA
                                               and OSO.CONTATO = OAT.CONTATO
                                               and OSO.SITUACAO in ('N','F')), 0) > 0) then 'VEIC PRONTO'
						 	when C1.DTA_FECHAMENTO is not null then 'VEIC ENTREGUE' 
					 		when OAT.STATUS = 'NC' then 'NAO COMPARECEU' 
				 			when OAT.STATUS = 'ON' then 'ORCAMENTO NAO APROVADO'
			 				when OAT.DTA_ENTRADA_VEICULO is not null then 'OFICINA' 
		 					when OAT.DTA_INICIO_ATENDIMENTO is not null then 'EM ATENDIMENTO' ELSE 'AGUARDANDO CLIENTE' END 
						 	when coalesce(OAT.AGENDAMENTO_ENTREGA,'N') = 'S' then CASE when C.DTA_FECHAMENTO is not null then 'VEIC ENTREGUE' else 'OFICINA' end
                       end as Status, ";
            // For brand RENNOTIA, the checklist is OK only when the reception check (TIPO 'R') has a
            // realization date. Other brands only require an OFI_ATENDIMENTO row for the contact,
            // so with the LEFT JOINs that row alone already yields 'OK'. For other brands,
            // delivery rows get NULL.
            if (CNPMarcas.VerificaMarca(marcaId, "RENNOTIA"))
            {
                query += $@" case when (select DTA_REALIZACAO 
                   		             from OFI_CHECK_VEICULO OCV
                   					where OCV.EMPRESA = OAT.EMPRESA 
                   					  and OCV.REVENDA = OAT.REVENDA 
                   					  and OCV.CONTATO = OAT.CONTATO 
                   					  and OCV.TIPO = 'R')  is not null then 'OK' else 'NOK' ";
            }
            else
            {
                query += $@" case when COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S' then case when (COALESCE((select MAX(OA.EMPRESA) 
                                                                                                              from OFI_ATENDIMENTO OA left join OFI_CHECK_VEICULO CV on (    CV.EMPRESA = OA.EMPRESA
                                                                                                                                                                         and CV.REVENDA = OA.REVENDA
                                                                                                                                                                         and CV.CONTATO = OA.CONTATO
                                                                                                                                                                         and CV.TIPO = 'R')
                                                                                                                                      left join MOB_CHECKIN MC on (    MC.EMPRESA = OA.EMPRESA
                                                                                                                                                                   and MC.REVENDA = OA.REVENDA
                                                                                                                                                                   and MC.CONTATO = OA.CONTATO)
                                                                                                                                      left join MOB_CHECKIN_ITEM_CHECKLIST MCIC on (    MC.EMPRESA = MCIC.EMPRESA
                                                                                                                                                                                    and MC.REVENDA = MCIC.REVENDA
                                                                                                                                                                                    and MC.NRO_CHECKIN = MCIC.NRO_CHECKIN)
                   		                                                                                     where OA.EMPRESA = OAT.EMPRESA 
                                                                                                               and OA.REVENDA = OAT.REVENDA
                                                                                                               and OA.CONTATO = OAT.CONTATO), 0) > 0)
                                                                                  then 'OK' else 'FALTANTE' end else NULL ";
            }
            // Orcamento is OK when the contact has a request whose SITUACAO is not 8 and whose
            // NRO_ORCAMENTO is above zero. EntradaPrazo adds the tolerance, in minutes divided by
            // 24 and 60, to the appointment time as a fraction of a day. For example, 15 minutes
            // becomes 15/1440 of a day. Entry at or before that time is on time. EntregaPrazo
            // compares the delivery time with the forecast. When no delivery time is set, a
            // forecast alone gives 'ENTREGA AGENDADA'. Non-delivery rows get NULL for
            // EntregaPrazo, and delivery rows get NULL for EntradaPrazo and Orcamento.
            query += $@" end as CheckList,
                       case when COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S' then case when (COALESCE((select MAX(OS.EMPRESA)
                 											   		  			 		        from OFI_SOLICITACAO OS 
									 		        							       where OS.EMPRESA = OAT.EMPRESA 
									 		        							         and OS.REVENDA = OAT.REVENDA 
										   		     	 	 							 and OS.CONTATO = OAT.CONTATO 
										     			    					 		 and OS.SITUACAO <> 8
										     			    					 		 and OS.NRO_ORCAMENTO > 0), 0) > 0) then 'OK' else 'FALTANTE' END else NULL END as Orcamento,
                         case when COALESCE(OAT.AGENDAMENTO_ENTREGA,'N') <> 'S'
                 		     then CASE when OAT.DTA_ENTRADA_VEICULO is null 
                 			           then 'NAO RECEBIDO' when OAT.DTA_ENTRADA_VEICULO <= (OAT.DTA_AGENDAMENTO + (OP.TOLERANCIA_AGENDAMENTO/24/60)) 
					 				   then 'CLIENTE NO HORARIO' 
				 					   when OAT.DTA_ENTRADA_VEICULO > (OAT.DTA_AGENDAMENTO + (OP.TOLERANCIA_AGENDAMENTO/24/60)) 
					 				   then 'ATRASO ACIMA DE ' || OP.TOLERANCIA_AGENDAMENTO || ' MINUTOS'
					 				   when OAT.STATUS = 'NC' then 'NAO COMPARECEU' END
                 	       else NULL
                 		end as EntradaPrazo,
                        case when coalesce(OAT.AGENDAMENTO_ENTREGA, 'N') = 'S'
                             then case when OAT.DTA_ENTREGA <= OAT.DTA_PREVISTA then 'ENTREGA NO HORARIO'
                                       when OAT.DTA_ENTREGA > OAT.DTA_PREVISTA then 'ENTREGA COM ATRASO' 
                                       when OAT.DTA_PREVISTA is not null then 'ENTREGA AGENDADA'
                                       else 'ENTREGA NAO AGENDADA'
                                  end 
                 	    end as EntregaPrazo,
                 		case when C.ENDERECO_AUTO_BUSCA = 'CLI' then 'CLIENTE'
                             when C.ENDERECO_AUTO_BUSCA = 'OFI' then 'OFICINA'
                             when C.ENDERECO_AUTO_BUSCA = 'CON' then 'CONSULTOR'
                             else null
                        end as MotivoAtraso
                 		from OFI_ATENDIMENTO OAT inner join CAC_CONTATO C on C.EMPRESA = OAT.EMPRESA and C.REVENDA = OAT.REVENDA and C.CONTATO = OAT.CONTATO 
                 		                         inner join FAT_CLIENTE F on F.CLIENTE = C.CLIENTE
                 								 inner join GER_USUARIO U on U.USUARIO = OAT.USUARIO 
                 								 inner join OFI_PARAMETRO OP on (OP.EMPRESA = C.EMPRESA and OP.REVENDA = C.REVENDA) 
                 								 left join VEI_MODELO M on M.EMPRESA = OAT.EMPRESA and M.MODELO = OAT.MODELO 
                 								 left join OFI_ATENDIMENTO OA1 on (OA1.EMPRESA = C.EMPRESA and OA1.REVENDA = C.REVENDA and OA1.CONTATO = C.CONTATO_ORIGEM) 
                 								 left join CAC_CONTATO C1 on (C1.EMPRESA = OAT.EMPRESA and C1.REVENDA = OAT.REVENDA  and C1.CONTATO_ORIGEM = OAT.CONTATO) 
                 								 left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OAT.CHASSI) 
                 								 left join VEI_COR COR on (OFS.EMPRESA = COR.EMPRESA and OFS.COR     = COR.COR) 
                         where (OAT.EMPRESA = :Empresa and OAT.REVENDA = :Revenda) 
                 		  and (OAT.SITUACAO_AGENDAMENTO is null or OAT.SITUACAO_AGENDAMENTO = 'C') 
                 		  and ((OAT.SITUACAO <> 8) or ((OAT.SITUACAO = 8) and (OAT.SITUACAO_AGENDAMENTO = 'C')))                 		  
                 		  and OAT.ORIGEM = 'O' 
                 		  and OAT.VENDEDOR_AGENDADO is not null";
            // The filter takes one calendar year of appointments from the request's :Ano. The
            // month and day filters are applied later in C#, after the rows come back.
            if (DbContext.IsOracle())
            {
                query += $@" and EXTRACT(YEAR FROM OAT.DTA_AGENDAMENTO) = :Ano
                          ) t ORDER BY DataAgendamento, Horario ";
            }
            else
            {
                // In this branch the ORDER BY sits inside t, by formatted time and then by
                // formatted date, which is why the TOP clause is needed.
                query += $@" and YEAR(OAT.DTA_AGENDAMENTO) = :Ano
                           ORDER BY FORMAT(OAT.DTA_AGENDAMENTO, 'T'), FORMAT(OAT.DTA_AGENDAMENTO, 'd')) t ";
            }

            // The request object is passed with the query, which refers to the named parameters
            // :Empresa, :Revenda and :Ano.
            dadosAgendaMes = DbContext.ObterLista<AgendaConsultorOapResponseItemMes>(query, request, transaction);

            // The insertion order makes the indexes: January is index 0, so mesIndex = Month - 1
            // points at the right slot. These twelve must stay ahead of the week slots.
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Janeiro" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Fevereiro" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Março" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Abril" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Maio" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Junho" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Julho" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Agosto" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Setembro" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Outubro" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Novembro" });
            response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = "Dezembro" });

            // Adds the week slots "Semana 1" to "Semana 53" at indexes 12 to 64, in that order.
            for (int i = 1; i <= numeroTotalItensResumo_semana; i++)
            {
                response.ResumoMesSemana.Add(new AgendaConsultorOapResponseItemResumo { MesSemana = $"Semana {i}" });
            }
          
           
            foreach (var item in dadosAgendaMes)
            {
                contar_val = false;

                // Parses the text date from the query with the current culture. A row whose date
                // cannot be parsed makes Convert.ToDateTime throw and stops the whole report.
                data = Convert.ToDateTime(item.DataAgendamento);
                
                // WeekOfTheYear is taken as starting from 1, so subtracting 1 gives an offset from
                // the first week slot. A return of 1 goes to index 12 (Semana 1), and 53 goes to
                // index 64.
                weekOfYear = data.WeekOfTheYear() - 1;

                // An item is listed only if its month is selected and its day is on or after
                // DiaInicial, and its day is not past the day returned by UltimoDia. The month flags
                // are independent, and a date matches at most one month.
                if (request.Meses.Janeiro && data.Month == 1 && data.Day >= request.DiaInicial)
                   if (data.Day <= data.UltimoDia().Day) { response.Janeiro.Add(item); contar_val = true; }
                
                // Same test as January, for February. The blocks that follow repeat it for each
                // month with its own flag and list.
                if (request.Meses.Fevereiro && data.Month == 2 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Fevereiro.Add(item); contar_val = true; }
                
                if (request.Meses.Marco && data.Month == 3 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Marco.Add(item); contar_val = true; }
                
                if (request.Meses.Abril && data.Month == 4 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Abril.Add(item); contar_val = true; }

                if (request.Meses.Maio && data.Month == 5 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Maio.Add(item); contar_val = true; }
                
                if (request.Meses.Junho && data.Month == 6 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Junho.Add(item); contar_val = true; }
                
                if (request.Meses.Julho && data.Month == 7 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Julho.Add(item); contar_val = true; }
                
                if (request.Meses.Agosto && data.Month == 8 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Agosto.Add(item); contar_val = true; }
                
                if (request.Meses.Setembro && data.Month == 9 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Setembro.Add(item); contar_val = true; }
                
                if (request.Meses.Outubro && data.Month == 10 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Outubro.Add(item); contar_val = true; }
                
                if (request.Meses.Novembro && data.Month == 11 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Novembro.Add(item); contar_val = true; }
                
                if (request.Meses.Dezembro && data.Month == 12 && data.Day >= request.DiaInicial)
                    if (data.Day <= data.UltimoDia().Day) { response.Dezembro.Add(item); contar_val = true; }
          
                // Rows that no month list took, because their month is off or their day is out of
                // range, leave every counter and percentage unchanged.
                if (contar_val)
                {
                    mesIndex = data.Month - 1;
                    // Each row adds one to the same counter in its month slot and in its week
                    // slot. A Tipo other than the five listed, such as an NC or ON status, adds to
                    // none of these counters. Such a row can still add to the checklist, budget
                    // and on-time counters below.
                    switch (item.Tipo)
                    {
                        case "AG":
                            response.ResumoMesSemana[mesIndex].TotalClientesAgendados++;
                            response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalClientesAgendados++;
                            break;
                        case "AA":
                            response.ResumoMesSemana[mesIndex].TotalAgendamentosAtivos++;
                            response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosAtivos++;
                            break;
                        case "SE":
                            response.ResumoMesSemana[mesIndex].TotalAgendamentosServicoExpresso++;
                            response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosServicoExpresso++;
                            break;
                        case "P":
                            response.ResumoMesSemana[mesIndex].TotalClientesPassantes++;
                            response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalClientesPassantes++;
                            break;
                        case "E":
                            response.ResumoMesSemana[mesIndex].TotalAgendamentosEntrega++;
                            response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosEntrega++;
                            break;
                    }

                    // These flags are independent of Tipo, so one row can add to several of the
                    // counters below at the same time.
                    if (item.CheckList == "OK")
                    {
                        response.ResumoMesSemana[mesIndex].TotalCheckListsExecutados++;
                        response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalCheckListsExecutados++;
                    }

                    if (item.Orcamento == "OK")
                    {
                        response.ResumoMesSemana[mesIndex].TotalOrcamentos++;
                        response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalOrcamentos++;
                    }

                    if (item.EntradaPrazo == "CLIENTE NO HORARIO")
                    {
                        response.ResumoMesSemana[mesIndex].TotalEntradasPrazo++;
                        response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalEntradasPrazo++;
                    }

                    if (item.EntregaPrazo == "ENTREGA NO HORARIO")
                    {
                        response.ResumoMesSemana[mesIndex].TotalEntregasPrazo++;
                        response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalEntregasPrazo++;
                    }

                    // Copies the current running totals from the slots into locals. The locals are
                    // overwritten on every counted row, so they only ever hold values for the
                    // current row's month and week.
                    totalServicoPassante_mes = response.ResumoMesSemana[mesIndex].TotalAgendamentosServicoExpresso;
                    totalPassante_mes = response.ResumoMesSemana[mesIndex].TotalClientesPassantes;
                    totalAtivo_mes = response.ResumoMesSemana[mesIndex].TotalAgendamentosAtivos;
                    totalAgendado_mes = response.ResumoMesSemana[mesIndex].TotalClientesAgendados;
                    totalCheckList_mes = response.ResumoMesSemana[mesIndex].TotalCheckListsExecutados;

                    totalServicoPassante_semana = response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosServicoExpresso;
                    totalPassante_semana = response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalClientesPassantes;
                    totalAtivo_semana = response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosAtivos;
                    totalAgendado_semana = response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalClientesAgendados;

                    // Passages are the sum of SE, P, AA and AG. Delivery rows ('E') are left out
                    // and are measured against this total separately.
                    response.ResumoMesSemana[mesIndex].TotalPassagensClientesExternos = totalServicoPassante_mes + totalPassante_mes + totalAtivo_mes + totalAgendado_mes;
                    totalMes = response.ResumoMesSemana[mesIndex].TotalPassagensClientesExternos;
                    totalEntrega_mes = response.ResumoMesSemana[mesIndex].TotalAgendamentosEntrega;
                    // Percentages are worked out again after each row, so the last row of a month
                    // or week leaves the final values. Example: 4 AG, 1 AA, 1 SE and 2 P give a
                    // total of 8, and (4+1+1)/8*100 = 75.00. A zero denominator is swapped for 1,
                    // so an empty slot gives 0.
                    response.ResumoMesSemana[mesIndex].TotalPercentualAgendadosPassagens = Math.Round((totalAgendado_mes + totalAtivo_mes + totalServicoPassante_mes) / (totalMes == 0.0M ? 1.0M : totalMes) * 100.00M, 2);
                    // Share of active and express appointments among all scheduled ones. With the
                    // numbers above, (1+1)/(4+1+1)*100 rounds to 33.33.
                    response.ResumoMesSemana[mesIndex].TotalPercentualAgendadosAtivosTotalAgendado = Math.Round((totalAtivo_mes + totalServicoPassante_mes) / ((totalAgendado_mes + totalAtivo_mes + totalServicoPassante_mes) == 0.0M ? 1.0M : (totalAgendado_mes + totalAtivo_mes + totalServicoPassante_mes)) * 100.00M, 2);
                    // Delivery appointments as a share of passages. This value can exceed 100 when
                    // deliveries outnumber passages, for example 3 deliveries against 2 passages
                    // gives 150.00.
                    response.ResumoMesSemana[mesIndex].TotalPercentualAgendamentoEntregaPassagens = Math.Round(totalEntrega_mes / (totalMes == 0.0M ? 1.0M : totalMes) * 100.00M, 2);
                    // Executed checklists over passages. CheckList is counted for any Tipo, so
                    // delivery rows marked OK add to the numerator even though they are not in
                    // totalMes.
                    response.ResumoMesSemana[mesIndex].TotalPercentualCheckListPassagens = Math.Round(totalCheckList_mes / (totalMes == 0.0M ? 1.0M : totalMes) * 100.00M, 2);
                    // Budgets use the slot's running TotalOrcamentos directly, not a local copy.
                    // The rounding and zero guard are the same as in the month formulas above.
                    response.ResumoMesSemana[mesIndex].TotalPercentualOrcamentoxPassagens = Math.Round(response.ResumoMesSemana[mesIndex].TotalOrcamentos / (totalMes == 0.0M ? 1.0M : totalMes) * 100.00M, 2);

                    // Does the same passage sum and percentage work for the week slot at index 12
                    // + weekOfYear, with the same zero-denominator swap to 1.
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPassagensClientesExternos = totalServicoPassante_semana + totalPassante_semana + totalAtivo_semana + totalAgendado_semana;
                    totalSemana = response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPassagensClientesExternos;
                    // The week formulas match the monthly ones, with totalSemana as the
                    // denominator. Deliveries, checklists and budgets are read straight from the
                    // week slot.
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPercentualAgendadosPassagens = Math.Round((totalAgendado_semana + totalAtivo_semana + totalServicoPassante_semana) / (totalSemana == 0.0M ? 1.0M : totalSemana) * 100.00M, 2);
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPercentualAgendadosAtivosTotalAgendado = Math.Round((totalAtivo_semana + totalServicoPassante_semana) / ((totalAgendado_semana + totalAtivo_semana + totalServicoPassante_semana) == 0.0M ? 1.0M : (totalAgendado_semana + totalAtivo_semana + totalServicoPassante_semana)) * 100.00M, 2);
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPercentualAgendamentoEntregaPassagens = Math.Round(response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalAgendamentosEntrega / (totalSemana == 0.0M ? 1.0M : totalSemana) * 100.00M, 2);
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPercentualCheckListPassagens = Math.Round(response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalCheckListsExecutados / (totalSemana == 0.0M ? 1.0M : totalSemana) * 100.00M, 2);
                    response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalPercentualOrcamentoxPassagens = Math.Round(response.ResumoMesSemana[numeroTotalItensResumo + weekOfYear].TotalOrcamentos / (totalSemana == 0.0M ? 1.0M : totalSemana) * 100.00M, 2);
            
                }
            }

            // When the query returns no rows, the month lists stay empty and all 65 summary slots
            // keep only their labels, with counters at zero.
            return response;
        }

        /// <summary>
        /// Reads the dealership's brand and TipoMarca from GerRevendaModulo for the given company
        /// and dealership, and returns a flag for each management tab.
        /// </summary>
        public HabilitaTabsGestaoResponse HabilitaTabsGestao(int Empresa, int Revenda)
        {
            GerRevendaModulo revenda = new GerRevendaModulo(Empresa, Revenda);
            string tipo = revenda.TipoMarca;

            // The management tabs marked below appear only when the brand matches "MB|RENNOTIA" and the
            // dealership's TipoMarca is "C". The others are always enabled.
            bool ehMercedes = CNPMarcas.VerificaMarca(revenda.Marca, "MB|RENNOTIA");

            // The tabs set to true here are enabled whatever the brand or type.
            return new HabilitaTabsGestaoResponse
            {
                Quadro = true,
                DistribuicaoContatos = true,
                Script = true,
                Vendedores = true,
                AgendaConsultorOap = ehMercedes && tipo == "C",
                RelatorioEficiencia = ehMercedes && tipo == "C",
                PlanoAcao = ehMercedes && tipo == "C",
                Iapo = ehMercedes && tipo == "C",
                ControleTeste = ehMercedes && tipo == "C",
                ControleQualidade = true
            };
        }

        /// <summary>
        /// Verificar parâmetros de agendamento
        /// </summary>
        public ParametrosAgendamentoOficinaResult ParametrosAgendamentoOficina(int empresa, int revenda, int? usuario)
        {
            // The workshop parameter record for the company and dealership supplies the flow
            // screen type.
            OfiParametroCompletoModel ParametroModel = new OfiParametroModulo().ObterRegistroOfiParametro(empresa, revenda);
            
            // A null usuario is passed to the permission check as -1 for function 577. The check
            // then runs for that value and does not fail on a missing user.
            return new ParametrosAgendamentoOficinaResult
            {
                FluxoOficinaTipoTela = ParametroModel.FluxoOficinaTipoTela,
                Funcao577 = new FuncoesGerais().PermissaoFuncao(usuario ?? -1, 577)
            };
        }
    }
}
