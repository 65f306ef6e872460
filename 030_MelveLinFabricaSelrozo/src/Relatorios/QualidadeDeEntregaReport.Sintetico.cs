/*
 * Loads the summary delivery-quality report with one large query. A switch on BancoDados first
 * builds Campos, the two JSON-text columns for payments and delivery scheduling, and
 * MontaFiltrosSql then supplies the filter clause and its parameters, both spliced into the SQL
 * string. For each ficha the query joins contact, vehicle and chassis, the final negotiation,
 * DtaDevolucao and invoice-cancel data, workshop orders matched by chassis and the latest ISC
 * survey answer. Scalar subqueries read milestone dates and rescheduling counts from
 * CAC_ATIVIDADE. DbContext.Query maps the rows, ordered by CF.FICHA, onto Retorno.Sintetico.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Responses.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using QRCoder;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public partial class QualidadeDeEntregaReport : BaseModulo
    {
        /// <summary>
        /// Loads the summary delivery-quality rows. Each row holds one sales ficha with customer,
        /// vehicle, payment split, milestone dates, rescheduling counts, service orders and ISC
        /// survey answers, ordered by ficha.
        /// </summary>
        public QualidadeDeEntregaModel SinteticoCarregarDados(QualidadeDeEntregaRequest Filtros)
        {
            // Only Sintetico is assigned below. DtaReserva is the latest ACG activity with status
            // 'R' whose ID_ATIVIDADE is above the highest DCG with status 'R', or above 0 when
            // there is none. For example, with ACG 5, DCG 8 and ACG 11, the date of 11 is used,
            // and a later DCG 12 makes the column null. DtaPrevisaoFatura, DtaPrevisaoEmplacamento
            // and DtaUltimaPrevisaoEntrega take the highest-id pending FAT, EMP or ENT activity,
            // preferring DTA_CONTATO_AGENDADO and falling back to DTA_ATIVIDADE.
            QualidadeDeEntregaModel Retorno = new QualidadeDeEntregaModel();
            // Starts empty so that an unknown database type simply omits the dialect-specific
            // columns.
            string Campos = "";

            // BancoDados selects the dialect for the two JSON columns. Any value other than
            // "ORACLE" or "SQLSERVER" leaves Campos empty. The query still runs, but without
            // JsonFormaPagamentos and JsonAgendaEntrega, so those model fields stay unset.
            switch (BancoDados)
            {
                // Both branches build JsonAgendaEntrega from the ficha's pending ENT activities
                // ordered by ID_ATIVIDADE, keeping only the first row, which sees later rows
                // through LEAD. DtaPreEntAgendaN is the scheduled date of the Nth activity, and
                // MotivoReagendamentoN is the motive of activity N+1. With pending activities 10,
                // 12 and 15, the row for 10 gives the dates of 10, 12 and 15 and the motives of 12
                // and 15, while DtaPreEntAgenda4 and motives 3 and 4 stay empty. A fifth activity
                // supplies only MotivoReagendamento4, and its date never appears.
                case "ORACLE":
                    // The Oracle branch builds the same two JSON columns with "||" concatenation
                    // and TO_CHAR. Oracle treats a null operand of "||" as empty, so a missing
                    // piece does not null the whole string. The coalesce and CASE guards still
                    // decide whether a key holds an empty string.
                    Campos = @" (select '{ ""FormaPagamento01"" :""' ||
											coalesce(FCP.DES_CONDICAO,'') ||
											'"", ""FormaPagamento02"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 1,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento03"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 2,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento04"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 3,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento05"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 4,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento06"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 5,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento07"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 6,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento08"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 7,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento09"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 8,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'"", ""FormaPagamento10"": ""' ||
											coalesce(LEAD(FCP.DES_CONDICAO, 9,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') ||
											'""}' AS JsonFormaPagamentos
									   from VEI_PAGAMENTO VP
									  inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = VP.EMPRESA and FCP.CONDICAO = VP.CONDICAO)
									  where VP.EMPRESA = VNEG.EMPRESA
										and VP.REVENDA = VNEG.REVENDA
										and VP.PROPOSTA = VNEG.PROPOSTA
										and VP.NEGOCIACAO = VNEG.NEGOCIACAO
									    order by VP.NUMERO_PAGAMENTO asc fetch first 1 rows only
									) AS JsonFormaPagamentos,
									(select '{ ""DtaPreEntAgenda1"":""' ||
										    TO_CHAR(CA.DTA_CONTATO_AGENDADO, 'dd/mm/YYYY HH24:MI:SS') ||
											'"", ""MotivoReagendamento1"": ""' ||
											coalesce(LEAD(GM.DES_MOTIVO, 1, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') ||
											'"", ""DtaPreEntAgenda2"": ""' ||
											case when(LEAD(CA.DTA_CONTATO_AGENDADO, 1, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
												then TO_CHAR(LEAD(CA.DTA_CONTATO_AGENDADO, 1,'') OVER(ORDER BY CA.ID_ATIVIDADE),'dd/mm/YYYY HH24:MI:SS')
												else ''
											end ||
											'"", ""MotivoReagendamento2"": ""' ||
											coalesce(LEAD(GM.DES_MOTIVO, 2, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') ||
											'"", ""DtaPreEntAgenda3"": ""' ||
											case when(LEAD(CA.DTA_CONTATO_AGENDADO, 2, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
												then TO_CHAR(LEAD(CA.DTA_CONTATO_AGENDADO, 2,'') OVER(ORDER BY CA.ID_ATIVIDADE),'dd/mm/YYYY HH24:MI:SS')
												else ''
											end ||
											'"", ""MotivoReagendamento3"": ""' ||
											coalesce(LEAD(GM.DES_MOTIVO, 3, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') ||
											'"", ""DtaPreEntAgenda4"": ""' ||
											case when(LEAD(CA.DTA_CONTATO_AGENDADO, 3, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
												then TO_CHAR(LEAD(CA.DTA_CONTATO_AGENDADO, 3,'') OVER(ORDER BY CA.ID_ATIVIDADE),'dd/mm/YYYY HH24:MI:SS')
												else ''
											end ||
											'"", ""MotivoReagendamento4"": ""' ||
											coalesce(LEAD(GM.DES_MOTIVO, 4, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') ||
											'""}' as JsonAgendaEntrega
									   from CAC_ATIVIDADE CA
									   left join (select CP.EMPRESA,
									                     CP.REVENDA,
									                     CP.CONTATO,
									                     CP.PROVIDENCIA,
										                 CP.MOTIVO
										    from CAC_PROVIDENCIA CP
										         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
										left join (select GM.EMPRESA,
										                  GM.REVENDA,
										 	 	 		  GM.MOTIVO,
										 	 	 		  GM.DES_MOTIVO
										 		 from GER_MOTIVO GM
										 		  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
									   where CA.COD_ATIVIDADE = 'ENT'
                                                 and CA.STATUS = 'P'
									     and CA.EMPRESA = CF.EMPRESA
										 and CA.REVENDA = CF.REVENDA
										 and CA.FICHA = CF.FICHA
									     order by CA.ID_ATIVIDADE asc fetch first 1 rows only
								              ) as JsonAgendaEntrega, ";
                    // The Oracle mask dd/mm/YYYY HH24:MI:SS and the SQL Server styles 103 and 108
                    // both give day/month/four-digit year, a space and 24-hour time with seconds,
                    // so the dates read alike on either database. The keys and their order match
                    // in both branches, so a change in one must be mirrored in the other.
                    // QtdAgendaEntrega counts every pending ENT activity, while QtdReaCliente,
                    // QtdReaDealer and QtdReaSelrozo count only those whose motive text equals the
                    // given description.
                    break;
                // The payment subquery in both branches correlates on VNEG, the negotiation
                // numbered by the proposal's NEGOCIACAO_FINAL, or 1 when that is null. Without a
                // matching negotiation the VNEG columns are null, nothing matches and
                // JsonFormaPagamentos is null. VNEG also gives the payment split. VAL_FINANCIADO
                // counts as PedValLeasing when ALIENACAO is 'S' and as PedValFinanciamento for any
                // other non-null value, and a null ALIENACAO puts it in neither.
                // PedValUsadoNaTroca sums payments with AVALIACAO above 0 or a description
                // starting with 'AVALIAÇÃO '.
                case "SQLSERVER":
                    // On SQL Server the window functions run over every payment of the negotiation
                    // before "top 1" and the "order by" keep only the lowest NUMERO_PAGAMENTO row.
                    // That row therefore carries the first condition plus up to nine following
                    // ones through LEAD offsets 1 to 9. A negotiation with three payments fills
                    // FormaPagamento01 to 03, and 04 to 10 come out as empty strings. Payments
                    // beyond the tenth never appear in the text. With no payments at all the whole
                    // column is null.
                    Campos = @" (select top 1 '{ ""FormaPagamento01"" :""' +
						                    coalesce(FCP.DES_CONDICAO,'') +
						                    '"", ""FormaPagamento02"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 1,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento03"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 2,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento04"": ""' +
            						        coalesce(LEAD(FCP.DES_CONDICAO, 3,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento05"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 4,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento06"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 5,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento07"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 6,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento08"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 7,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento09"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 8,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '"", ""FormaPagamento10"": ""' +
						                    coalesce(LEAD(FCP.DES_CONDICAO, 9,'') OVER (ORDER BY VP.NUMERO_PAGAMENTO), '') +
						                    '""}'
						               from VEI_PAGAMENTO VP
                                              inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = VP.EMPRESA and FCP.CONDICAO = VP.CONDICAO)
						                  where VP.EMPRESA = VNEG.EMPRESA
							                and VP.REVENDA = VNEG.REVENDA
							                and VP.PROPOSTA = VNEG.PROPOSTA
							                and VP.NEGOCIACAO = VNEG.NEGOCIACAO
					                          order by VP.NUMERO_PAGAMENTO asc
                                            ) as JsonFormaPagamentos,
                                            (select top 1 '{ ""DtaPreEntAgenda1"":""' +
										            convert(varchar(10), CA.DTA_CONTATO_AGENDADO, 103) + ' ' + convert(varchar(8), CA.DTA_CONTATO_AGENDADO, 108) +
										            '"", ""MotivoReagendamento1"": ""' +
										            coalesce(LEAD(GM.DES_MOTIVO, 1, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') +
										            '"", ""DtaPreEntAgenda2"": ""' +
										            case when(LEAD(CA.DTA_CONTATO_AGENDADO, 1, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
										               then convert(varchar(10),LEAD(CA.DTA_CONTATO_AGENDADO, 1, '') OVER(ORDER BY CA.ID_ATIVIDADE),103) +' ' + convert(varchar(8), LEAD(CA.DTA_CONTATO_AGENDADO, 1, '') OVER(ORDER BY CA.ID_ATIVIDADE), 108)
										               else ''
										            end +
										            '"", ""MotivoReagendamento2"": ""' +
										            coalesce(LEAD(GM.DES_MOTIVO, 2, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') +
										            '"", ""DtaPreEntAgenda3"": ""' +
										            case when(LEAD(CA.DTA_CONTATO_AGENDADO, 2, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
										               then convert(varchar(10),LEAD(CA.DTA_CONTATO_AGENDADO, 2, '') OVER(ORDER BY CA.ID_ATIVIDADE),103) +' ' + convert(varchar(8), LEAD(CA.DTA_CONTATO_AGENDADO, 2, '') OVER(ORDER BY CA.ID_ATIVIDADE), 108)
										               else ''
										            end +
										            '"", ""MotivoReagendamento3"": ""' +
										            coalesce(LEAD(GM.DES_MOTIVO, 3, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') +
										            '"", ""DtaPreEntAgenda4"": ""' +
										            case when(LEAD(CA.DTA_CONTATO_AGENDADO, 3, null) OVER (ORDER BY CA.ID_ATIVIDADE)) is not null
										               then convert(varchar(10),LEAD(CA.DTA_CONTATO_AGENDADO, 3, '') OVER(ORDER BY CA.ID_ATIVIDADE),103) +' ' + convert(varchar(8), LEAD(CA.DTA_CONTATO_AGENDADO, 3, '') OVER(ORDER BY CA.ID_ATIVIDADE), 108)
										               else ''
										            end +
										            '"", ""MotivoReagendamento4"": ""' +
										            coalesce(LEAD(GM.DES_MOTIVO, 4, '') OVER(ORDER BY CA.ID_ATIVIDADE), '') +
										            '""}'
									           from CAC_ATIVIDADE CA
									           left join (select CP.EMPRESA,
														         CP.REVENDA,
														         CP.CONTATO,
														         CP.PROVIDENCIA,
														         CP.MOTIVO
										            from CAC_PROVIDENCIA CP
										                 ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
									           left join(select GM.EMPRESA,
															    GM.REVENDA,
															    GM.MOTIVO,
															    GM.DES_MOTIVO
											 		   from GER_MOTIVO GM
										 		        ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'ENT'
                                                and CA.STATUS = 'P'
										        and CA.EMPRESA = CF.EMPRESA
										        and CA.REVENDA = CF.REVENDA
										        and CA.FICHA = CF.FICHA
									      order by CA.ID_ATIVIDADE asc
										    ) as JsonAgendaEntrega,";
                    // Each branch ends Campos with a comma because it is spliced between the
                    // DtaPrevisaoEntrega column, which carries its own comma, and the
                    // DtaUltimaPrevisaoEntrega subquery, so an empty Campos still leaves a valid
                    // select list. FiltrosSql sits after the last join and before order by
                    // CF.FICHA, and Parametros travels with the query, so every name the fragment
                    // references must be present in that object.
                    break;
            }

            (string FiltrosSql, object Parametros) = MontaFiltrosSql(Filtros);

            // Recurso próprio is what the customer pays from own funds. It equals vehicle plus
            // freight plus insurance, minus bonus, discount, financed amount and trade-in value.
            // For example, 100000 + 2000 + 1500 - 1000 - 500 - 60000 - 20000 gives 22000.
            string Sql = $@"select CF.EMPRESA as Empresa,
                                CF.REVENDA as Revenda,
                                CF.FICHA as Ficha,
                                CAC.NomeCliente,
                                VPR.PROPOSTA,
                                MODELO.DES_FAMILIA as DesFamilia,
                                MODELO.DES_MODELO as DesModelo,
                                CAC.NomeVendedor,
							    MODELO.CHASSI,
                                MODELO.DTA_ENTRADA_ESTOQUE as DtaEstoque,
                                VPR.DTA_EMISSAO as DtaProposta,
						        VNEG.PedValRecursoProprio,
						        VNEG.PedValFinanciamento,
						        VNEG.PedValLeasing,
						        VNEG.PedValUsadoNaTroca,
						        VNEG.PedValConsorcio,
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE = 'ACG'
										    and CA.STATUS = 'R'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
										    and CA.ID_ATIVIDADE > coalesce((select max(CA.ID_ATIVIDADE)
																			 from CAC_ATIVIDADE CA
																		    where CA.COD_ATIVIDADE in ('DCG')
																			  and CA.STATUS = 'R'
																			  and CA.EMPRESA = CF.EMPRESA
																			  and CA.REVENDA = CF.REVENDA
																			  and CA.FICHA = CF.FICHA
																		  ), 0)
                                ) as DtaReserva,
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE in ('FSP', 'PNF')
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as DtaNegocioFechado,
                                (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
										    and CA.ID_ATIVIDADE = (select max(CA.ID_ATIVIDADE)
																			 from CAC_ATIVIDADE CA
																		    where CA.COD_ATIVIDADE in ('FAT')
																			  and CA.STATUS = 'P'
																			  and CA.EMPRESA = CF.EMPRESA
																			  and CA.REVENDA = CF.REVENDA
																			  and CA.FICHA = CF.FICHA
																		  )
                                ) as DtaPrevisaoFatura,
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE = 'BFT'
										    and CA.STATUS = 'R'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as DtaFatura,
                                CANFAT.DtaCanFatura,
							    null DtaNovaFatura, -- campo não carregado no SVT.
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE = 'CNP'
										    and CA.STATUS = 'R'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as DtaCancelamentoPedido,
                                (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
										    and CA.ID_ATIVIDADE = (select max(CA.ID_ATIVIDADE)
																			 from CAC_ATIVIDADE CA
																		    where CA.COD_ATIVIDADE in ('EMP')
																			  and CA.STATUS = 'P'
																			  and CA.EMPRESA = CF.EMPRESA
																			  and CA.REVENDA = CF.REVENDA
																			  and CA.FICHA = CF.FICHA
																		  )
                                ) as DtaPrevisaoEmplacamento,
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE = 'EMP'
										    and CA.STATUS = 'R'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as DtaEmplacamento,
                                DEVVEI.DtaDevolucao,
                                OOSP.NumeroPrimeiraOs,
                                (select OOS.DTA_EMISSAO
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSP.NumeroPrimeiraOs
                                ) as DtaPrimeiraOs,
                                (select OOS.DTA_PROMETIDA
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSP.NumeroPrimeiraOs
                                ) as DtaPreEncPrimeiraOs,
                                (select OOS.DTA_ENCERRAMENTO
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSP.NumeroPrimeiraOs
                                ) as DtaEncPrimeiraOs,
                                OOSU.NumeroUltimaOs,
                                (select OOS.DTA_EMISSAO
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSU.NumeroUltimaOs
                                ) as DtaUltimaOs,
                                (select OOS.DTA_PROMETIDA
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSU.NumeroUltimaOs
                                ) as DtaPreEncUltimaOs,
                                (select OOS.DTA_ENCERRAMENTO
										   from OFI_ORDEM_SERVICO OOS
										  where OOS.EMPRESA = CF.EMPRESA
										    and OOS.REVENDA = CF.REVENDA
										    and OOS.NRO_OS = OOSU.NumeroUltimaOs
                                ) as DtaEncUltimaOs,
                                OOSU.QuantidadeTotalOs,
                                OOSU.UltimaDtaPrevisaoOs,
                                OOSU.UltimaDtaEncerramentoOs,
                                (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
										    and CA.ID_ATIVIDADE = (select max(CA.ID_ATIVIDADE)
																			 from CAC_ATIVIDADE CA
															           		inner join (select CP.EMPRESA,
																			                   CP.REVENDA,
																				               CP.CONTATO,
																							   CP.PROVIDENCIA,
																						       CP.MOTIVO
																						  from CAC_PROVIDENCIA CP
																						) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
															           		inner join (select GM.EMPRESA,
																			                   GM.REVENDA,
															 	 						   GM.MOTIVO,
															 	 						   GM.DES_MOTIVO
															 		 						  from GER_MOTIVO GM
																						   ) GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
																		    where CA.COD_ATIVIDADE in ('ENT')
																			  and CA.STATUS = 'P'
																			  and GM.DES_MOTIVO = 'PREVISAO DE ENTREGA INFORMADA NO FIRMORDER'
																			  and CA.EMPRESA = CF.EMPRESA
																			  and CA.REVENDA = CF.REVENDA
																			  and CA.FICHA = CF.FICHA
																		  )
                                ) as DtaPrevisaoEntrega,
                                {Campos}
                                (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
										    and CA.ID_ATIVIDADE = (select max(CA.ID_ATIVIDADE)
																			 from CAC_ATIVIDADE CA
																		    where CA.COD_ATIVIDADE in ('ENT')
																			  and CA.STATUS = 'P'
																			  and CA.EMPRESA = CF.EMPRESA
																			  and CA.REVENDA = CF.REVENDA
																			  and CA.FICHA = CF.FICHA
																		  )
                                ) as DtaUltimaPrevisaoEntrega,
                                (select count(0)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE in ('ENT')
										    and CA.STATUS = 'P'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as QtdAgendaEntrega,
                                (select count(0)
										   from CAC_ATIVIDADE CA
										  inner join (select CP.EMPRESA,
										                     CP.REVENDA,
											                 CP.CONTATO,
															 CP.PROVIDENCIA,
														     CP.MOTIVO
														    from CAC_PROVIDENCIA CP
														 ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
										  inner join (select GM.EMPRESA,
										                 GM.REVENDA,
									             		 GM.MOTIVO,
									             		 GM.DES_MOTIVO
									 		 	    from GER_MOTIVO GM
									 		         ) GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
							              where CA.COD_ATIVIDADE in ('ENT')
										    and CA.STATUS = 'P'
										    and GM.DES_MOTIVO = 'ALTERADA PELO CLIENTE'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
							        ) as QtdReaCliente,
                                (select count(0)
										   from CAC_ATIVIDADE CA
										  inner join (select CP.EMPRESA,
										                     CP.REVENDA,
											                 CP.CONTATO,
															 CP.PROVIDENCIA,
														     CP.MOTIVO
														    from CAC_PROVIDENCIA CP
														 ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
										  inner join (select GM.EMPRESA,
										                 GM.REVENDA,
									             		 GM.MOTIVO,
									             		 GM.DES_MOTIVO
									 		 	    from GER_MOTIVO GM
									 		         ) GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
							              where CA.COD_ATIVIDADE in ('ENT')
										    and CA.STATUS = 'P'
										    and GM.DES_MOTIVO = 'ALTERADA PELA CONCESSIONARIA'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
							        ) as QtdReaDealer,
                                (select count(0)
										   from CAC_ATIVIDADE CA
										  inner join (select CP.EMPRESA,
										                     CP.REVENDA,
											                 CP.CONTATO,
															 CP.PROVIDENCIA,
														     CP.MOTIVO
														    from CAC_PROVIDENCIA CP
														 ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
										  inner join (select GM.EMPRESA,
										                 GM.REVENDA,
									             		 GM.MOTIVO,
									             		 GM.DES_MOTIVO
									 		 	    from GER_MOTIVO GM
									 		         ) GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
							              where CA.COD_ATIVIDADE in ('ENT')
										    and CA.STATUS = 'P'
										    and GM.DES_MOTIVO = 'ALTERADA PELA FABRICA'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
							        ) as QtdReaSelrozo,
                                (select max(CA.DTA_ATIVIDADE)
										   from CAC_ATIVIDADE CA
										  where CA.COD_ATIVIDADE = 'ENT'
										    and CA.STATUS = 'R'
										    and CA.EMPRESA = CF.EMPRESA
										    and CA.REVENDA = CF.REVENDA
										    and CA.FICHA = CF.FICHA
                                ) as DtaEntrega,
                                ISC.DtaReaPesquisaISC as DtaPesquisaISC,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 1
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as ProntoAtendimento,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 2
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as VendedorCordial,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 3
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as EntregueDataPrometida,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 4
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as VeiculoPerfeitasCondicoes,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 5
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as EquipePosVendaApresentada,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA,
                                                     CRI.DES_RESPOSTA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 6
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as NotaPesquisa,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 7
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Recomendacao,
                                (select CRI.DES_RESPOSTA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA,
                                                     CRI.DES_RESPOSTA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 8
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Verbalizacao,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 9
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Documentacao,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 10
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as AcessorioInstalado,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 11
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Entrega,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 12
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as VeiculoProntaEntrega,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 13
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Esclarecimento,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 14
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Atendimento,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 15
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as TestDrive,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 16
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as InsatisfacaoPreco,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 17
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as BaixaPrecoAvaliacaoUsado,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 18
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as InstalacoesConcessionaria,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 19
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as FaltaPromocoes,
                                (select CRI.DES_RESPOSTA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA,
                                                     CRI.DES_RESPOSTA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 20
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as VerbalizacaoOutrosAtendimento,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 21
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Design,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 22
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Qualidade,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 23
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Conforto,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 24
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Equipamentos,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 25
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as EspacoInterno,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 26
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as DesempenhoMotor,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 27
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as PortaMalas,
                                (select CE.DES_ESCOLHA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 28
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as Visibilidade,
                                (select CRI.DES_RESPOSTA
                                   from CAC_RESPOSTA CR
                                  inner join (select CRI.RESPOSTA,
                                                     CRI.EMPRESA,
                                                     CRI.QUESTAO,
                                                     CRI.ESCOLHA,
                                                     CRI.DES_RESPOSTA
                                                from CAC_RESPOSTA_ITEM CRI
                                             ) CRI on (CRI.EMPRESA = CR.EMPRESA and CRI.RESPOSTA = CR.RESPOSTA)
                                  inner join (select CE.EMPRESA,
                                                     CE.ESCOLHA,
                                                     CE.DES_ESCOLHA
                                                from CAC_ESCOLHA CE
                                             ) CE on (CE.EMPRESA = CR.EMPRESA and CE.ESCOLHA = CRI.ESCOLHA)
                                  inner join (select CQ.EMPRESA,
                                                     CQ.QUESTAO
                                                from CAC_QUESTAO CQ
                                             ) CQ on (CQ.EMPRESA = CR.EMPRESA and CQ.QUESTAO = CRI.QUESTAO)
                                  inner join (select CQQ.EMPRESA,
                                                     CQQ.QUESTIONARIO,
                                                     CQQ.QUESTAO,
                                                     CQQ.ORDEM_QUESTAO
                                                from CAC_QUE_QUESTAO CQQ
                                             ) CQQ on (CQQ.EMPRESA = CR.EMPRESA and CQQ.QUESTIONARIO = CR.QUESTIONARIO and CQQ.QUESTAO = CQ.QUESTAO)
                                  where CQQ.ORDEM_QUESTAO = 29
                                    and CR.RESPOSTA = CRISC.RESPOSTA
                                ) as VerbalizacaoOutrosProduto,
							    CASE CAC.NOVO_USADO
							       WHEN 'N' THEN 'NOVO'
							       WHEN 'U' THEN 'USADO'
							       ELSE 'VENDA DIRETA'
							    END Interesse,
                                GR.NOME_FANTASIA as FilialEntrega,
							    null NumeroPedVenDireta,
                                null DtaPedVenDireta
                           from CAC_FICHA CF
                          inner join (select CAC.EMPRESA,
							                 CAC.REVENDA,
							                 CAC.CONTATO,
							                 CAC.USUARIO_ENCAMINHADO,
							                 CAC.CLIENTE,
							                 CAC.NOVO_USADO,
                                             CAC.ORIGEM_TRAFEGO,
							                 GUR.NOME as NomeVendedor,
							                 CLI.NOME as NomeCliente
							            from CAC_CONTATO CAC
							            left join (select GUR.USUARIO,
							                              GUR.NOME
							                         from GER_USUARIO GUR) GUR on (GUR.USUARIO = CAC.USUARIO_ENCAMINHADO)
							            left join (select CLI.CLIENTE,
							                              CLI.NOME
							                         from FAT_CLIENTE CLI) CLI on (CLI.CLIENTE = CAC.CLIENTE)
							         ) CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)
							left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) DES_MODELO,
							                  VF.FAMILIA,
							                  VF.DES_FAMILIA,
							                  CF.EMPRESA,
							                  CF.REVENDA,
							                  CF.FICHA,
							                  VV.DTA_ENTRADA_ESTOQUE,
							                  coalesce(VV.CHASSI, VPE.CHASSI) as CHASSI
							            from CAC_FICHA CF
                                       inner join (select EMPRESA,
                                                          REVENDA,
							                              CONTATO,
							                              FAMILIA,
							                              MODELO
							                         from CAC_INTERESSE) CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
							            left join (select EMPRESA,
							                              REVENDA,
							                              PROPOSTA,
							                              CONTATO,
							                              VEICULO,
							                              PEDIDO
							                         from VEI_PROPOSTA) VPR on(VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
							            left join (select EMPRESA,
							                              VEICULO,
							                              MODELO,
							                              DTA_ENTRADA_ESTOQUE,
							                              CHASSI
							                         from VEI_VEICULO) VV on(VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
							            left join (select EMPRESA,
							                              PEDIDO,
							                              MODELO,
							                              case when coalesce(SITUACAO, 0) = 1 then CHASSI else '' end as CHASSI
							                         from VEI_PEDIDO) VPE on(VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
							            left join (select EMPRESA,
							                              FAMILIA,
							                              MODELO,
							                              DES_MODELO
							                         from VEI_MODELO) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
							           inner join (select EMPRESA,
							                              FAMILIA,
							                              DES_FAMILIA
							                         from VEI_FAMILIA) VF on(VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))
							        ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA)
						   left join (select VP.EMPRESA,
						                     VP.REVENDA,
						                     VP.CONTATO,
						                     VP.PROPOSTA,
						                     coalesce(VP.NEGOCIACAO_FINAL,1) as NEGOCIACAO_FINAL,
						                     VP.DTA_EMISSAO
						                from VEI_PROPOSTA VP
						             ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
						   left join (select (VN.VAL_VEICULO +
						                      VN.VAL_FRETE +
						                      VN.VAL_SEGURO -
						                      VN.VAL_BONUS -
						                      VN.VAL_DESCONTO -
						                      coalesce(VN.VAL_FINANCIADO, 0) -
						                      coalesce(VP.PedValUsadoNaTroca,0)
						                     ) as PedValRecursoProprio,
						                     case when ALIENACAO <> 'S' then VN.VAL_FINANCIADO else 0 end as PedValFinanciamento,
						                     case when ALIENACAO = 'S' then VN.VAL_FINANCIADO else 0 end as PedValLeasing,
						                     0 PedValConsorcio,
						                     coalesce(VP.PedValUsadoNaTroca,0) as PedValUsadoNaTroca,
						                     VN.EMPRESA,
						                     VN.REVENDA,
						                     VN.NEGOCIACAO,
						                     VN.PROPOSTA
						                from VEI_NEGOCIACAO VN
						               left join (select VP.EMPRESA,
						                                 VP.REVENDA,
						                                 VP.PROPOSTA,
						                                 VP.NEGOCIACAO,
						                                 Sum(VP.VAL_PAGAMENTO) as PedValUsadoNaTroca
						                            from VEI_PAGAMENTO VP
						                            where VP.AVALIACAO > 0 or VP.DES_PAGAMENTO like 'AVALIAÇÃO %'
						                            group by VP.EMPRESA,
						                                     VP.REVENDA,
						                                     VP.PROPOSTA,
						                                     VP.NEGOCIACAO
						                         ) VP on (VP.EMPRESA = VN.EMPRESA and VP.REVENDA = VN.REVENDA and VP.PROPOSTA = VN.PROPOSTA and VP.NEGOCIACAO = VN.NEGOCIACAO)
						         ) VNEG on (VNEG.EMPRESA = CF.EMPRESA and VNEG.REVENDA = CF.REVENDA and VNEG.NEGOCIACAO = VPR.NEGOCIACAO_FINAL and VNEG.PROPOSTA = VPR.PROPOSTA)
						   left join (select ORI.EMPRESA,
						                     ORI.REVENDA,
						                     ORI.CONTATO,
						                     ORI.FATOPERACAO,
						                     FMC.DTA_PROCESSAMENTO as DtaDevolucao
						                from FAT_MOVIMENTO_CAPA ORI
						                left join (select FMC.EMPRESA,
						                                  FMC.REVENDA,
						                                  FMC.FATOPERACAO_ORIGINAL,
						                                  FMC.DTA_PROCESSAMENTO
						                             from FAT_MOVIMENTO_CAPA FMC
						                            where FMC.STATUS = 'F'
						                          ) FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)
						               where ORI.STATUS = 'F'
						         ) DEVVEI on (DEVVEI.EMPRESA = CF.EMPRESA and DEVVEI.REVENDA = CF.REVENDA and DEVVEI.CONTATO = CF.CONTATO_PRINCIPAL)
						   left join (select max(CA.DTA_ATIVIDADE) as DtaCanFatura,
						                     CA.EMPRESA,
						                     CA.REVENDA,
						                     CA.FICHA
						                from CAC_ATIVIDADE CA
						               where CA.COD_ATIVIDADE = 'CBF'
						                 and STATUS = 'R'
						               group by CA.EMPRESA,
						                        CA.REVENDA,
						                        CA.FICHA
						             ) CANFAT on (CANFAT.EMPRESA = CF.EMPRESA and CANFAT.REVENDA = CF.REVENDA and CANFAT.FICHA = CF.FICHA)
						   left join (select case 
                                                 when max(CA.DTA_CONTATO_REALIZADO) > max(CA.DTA_ATIVIDADE)
														then max(CA.DTA_CONTATO_REALIZADO) else max(CA.DTA_ATIVIDADE) end as DtaReaPesquisaISC,
						                     CA.EMPRESA,
						                     CA.REVENDA,
						                     CA.FICHA
						                from CAC_ATIVIDADE CA
						               where CA.COD_ATIVIDADE = 'ISC'
						                 and STATUS = 'R'
						               group by CA.EMPRESA,
						                        CA.REVENDA,
						                        CA.FICHA
						             ) ISC on (ISC.EMPRESA = CF.EMPRESA and ISC.REVENDA = CF.REVENDA and ISC.FICHA = CF.FICHA)
						   left join (select min(OOS.NRO_OS) as NumeroPrimeiraOs,
						                     OOS.EMPRESA,
						                     OOS.REVENDA,
						                     OOS.CONTATO,
						                     OFA.CHASSI
						                from OFI_ORDEM_SERVICO OOS
										   inner join (select OFA.EMPRESA,
										                      OFA.REVENDA,
										                      OFA.CONTATO,
										                      OFA.CHASSI
										                 from OFI_ATENDIMENTO OFA
										              ) OFA on (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and OFA.CONTATO = OOS.CONTATO)
										   inner join (select OSO.EMPRESA,
										                      OSO.REVENDA,
										                      OSO.CONTATO
										                 from OFI_SOLICITACAO OSO
										                where OSO.TIPO_SERVICO in ('CAI', 'IAN', 'IAC')
										              ) OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.CONTATO = OOS.CONTATO)
						               group by OOS.EMPRESA,
						                        OOS.REVENDA,
						                        OOS.CONTATO,
						                        OFA.CHASSI
						         ) OOSP on (OOSP.EMPRESA = CF.EMPRESA and OOSP.REVENDA = CF.REVENDA and OOSP.CONTATO = CF.CONTATO_PRINCIPAL and OOSP.CHASSI = MODELO.CHASSI)
						   left join (select max(OOS.NRO_OS) as NumeroUltimaOs,
						                     max(OOS.DTA_PROMETIDA) as UltimaDtaPrevisaoOs,
						                     max(OOS.DTA_ENCERRAMENTO) as UltimaDtaEncerramentoOs,
						                     count(OOS.NRO_OS) as QuantidadeTotalOs,
						                     OOS.EMPRESA,
						                     OOS.REVENDA,
						                     OOS.CONTATO,
						                     OFA.CHASSI
						                from OFI_ORDEM_SERVICO OOS
										   inner join (select OFA.EMPRESA,
										                      OFA.REVENDA,
										                      OFA.CONTATO,
										                      OFA.CHASSI
										                 from OFI_ATENDIMENTO OFA
										              ) OFA on (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and OFA.CONTATO = OOS.CONTATO)
										   inner join (select OSO.EMPRESA,
										                      OSO.REVENDA,
										                      OSO.CONTATO
										                 from OFI_SOLICITACAO OSO
										                where OSO.TIPO_SERVICO in ('CAI', 'IAN', 'IAC')
										              ) OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.CONTATO = OOS.CONTATO)
						               group by OOS.EMPRESA,
						                        OOS.REVENDA,
						                        OOS.CONTATO,
						                        OFA.CHASSI
						         ) OOSU on (OOSU.EMPRESA = CF.EMPRESA and OOSU.REVENDA = CF.REVENDA and OOSU.CONTATO = CF.CONTATO_PRINCIPAL and OOSU.CHASSI = MODELO.CHASSI)
						   left join (select max(RESPOSTA) as RESPOSTA,
						                     CR.EMPRESA,
						                     CR.REVENDA,
						                     CR.CONTATO
                                        from CAC_RESPOSTA CR
						               inner join (select CQU.EMPRESA,
						                                  CQU.QUESTIONARIO,
						                                  CQU.DES_QUESTIONARIO
						                                  from CAC_QUESTIONARIO CQU
						                                 where CQU.DES_QUESTIONARIO = 'PESQUISA ISC'
						                          ) CQU on (CQU.EMPRESA = CR.EMPRESA and CQU.QUESTIONARIO = CR.QUESTIONARIO)
						               group by CR.EMPRESA,
						                        CR.REVENDA,
						                        CR.CONTATO
						         ) CRISC on (CRISC.EMPRESA = CF.EMPRESA and CRISC.REVENDA = CF.REVENDA and CRISC.CONTATO = CF.CONTATO_PRINCIPAL)
						   left join (select GR.EMPRESA,
						                     GR.REVENDA,
						                     GR.NOME_FANTASIA
                                        from GER_REVENDA GR
						         ) GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
		                       {FiltrosSql}
                               order by CF.FICHA";

            // Rows map to SinteticoQualidadeDeEntregaModel by column alias, so renaming an alias
            // in the SQL requires the same name on the model.
            Retorno.Sintetico = DbContext.Query<SinteticoQualidadeDeEntregaModel>(Sql, Parametros);

            // Survey columns come from CRISC, the highest RESPOSTA per contact on the
            // questionnaire described as 'PESQUISA ISC'. Each column picks the item whose question
            // has ORDEM_QUESTAO 1 to 29 and reads DES_ESCOLHA, except orders 8, 20 and 29, which
            // read the free text DES_RESPOSTA. DtaPesquisaISC takes the larger of the latest
            // DTA_CONTATO_REALIZADO and the latest DTA_ATIVIDADE among ISC activities. The first
            // and last OS numbers, their count and latest dates come from orders with request
            // types CAI, IAN or IAC on the same contact and chassis, so a ficha without a chassis
            // gets none.
            return Retorno;
        }
    }
}
