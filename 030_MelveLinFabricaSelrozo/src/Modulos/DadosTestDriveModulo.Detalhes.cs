/*
 * Builds and runs a detail query that lists the CAC_FICHA records behind one of the report's Qtd*
 * counts. Each row carries the record's opening, first visit, TDR and invoice dates, contact form,
 * family and model, customer, salesperson, refusal motive, current status and interest.
 * ObterTestDriveDetalhes first assembles a WHERE clause from the request, in this order:
 * company/dealer scope, the date basis chosen by Ocorrencia, family, interest, two drill-down
 * levels, and the condition for the requested count column. That clause is appended after a fixed
 * select whose derived tables (SHOW, TDRR, ENTBFT, FAT and the RTD counts) it refers to. The text
 * and the parameter set from CNPUtils then go to DbContext.ObterLista.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosTestDriveModulo : BaseModulo
    {
        /// <summary>
        /// Returns the rows behind the count named by NomeColunaPesquisada, narrowed by the other
        /// filters in Filtros. Filtros must be non-null. DataIni and DataFim are read through
        /// .Value when Ocorrencia is 0, 1 or 2, so a null date there throws
        /// InvalidOperationException. A null NomeColunaPesquisada throws on ToUpper.
        /// </summary>
        public List<TestDriveDetalhesResult> ObterTestDriveDetalhes(TestDriveDetalhesRequest Filtros)
        {
            // Runs before any SQL text is built, so a request it rejects never reaches the
            // database.
            DetalhesValidarFiltros(Filtros);

            // Column names handed to the scope helper so its generated condition targets the CF
            // alias of CAC_FICHA in the final select; they must match that alias.
            var EmpresaConsulta = "CF.EMPRESA";
            var RevendaConsulta = "CF.REVENDA";

            // sqlResult supplies both the condition text (Command) and the bind values
            // (Parameter). That same Parameter object is the only parameter set passed to
            // ObterLista at the end. Every named bind added below (:Familia, :IdNivel2, :IdNivel3)
            // therefore has to be resolvable from it.
            var sqlResult = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.IdNivel1, EmpresaConsulta, RevendaConsulta, Filtros);

            // Carries its own Where keyword because it is concatenated after the joins of
            // SqlDetalhes. Records with TEMPERATURA 'I' are always excluded, so the 'INATIVA'
            // branch of SituacaoAtual never shows up. The parentheses keep the generated scope
            // condition grouped as a single term of the AND chain.
            string sql = $@" Where CF.TEMPERATURA not in ('I') and ({sqlResult.Command}) ";
            // Chooses which event the period is applied to. Any value other than 0, 1 or 2 adds no
            // date condition at all, so every date is accepted.
            switch (Filtros.Ocorrencia)
            {
                case 0:
                    // Period on the record's own opening date, bounded by DataIni.PrimeiraHora()
                    // and DataFim.UltimaHora(). Both are rendered as literals by DataHoraPSql for
                    // the database given by BancoDados, not bound as parameters.
                    sql += $@" and CF.DTA_ABERTURA between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} 
                                                            and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} "; break;
                case 1:
                    // Keeps a record only if it has at least one ENT or BFT activity with status
                    // 'R' dated in the period, whatever its opening date. The EMPRESA, REVENDA and
                    // FICHA correlation ties that activity to this record.
                    sql += $@"and exists (select distinct CA.FICHA
                                                 from CAC_ATIVIDADE CA
                                                where CA.EMPRESA = CF.EMPRESA
                                                  and CA.REVENDA = CF.REVENDA
                                                  and CA.FICHA = CF.FICHA
                                                  and CA.COD_ATIVIDADE in ('ENT', 'BFT')
					              and CA.STATUS = 'R'
                                                  and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} 
                                                                           and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}
                                              ) "; break;
                case 2:
                    // Same correlated EXISTS as case 1 but for activity code 'TDR', so the period
                    // applies to when a realized TDR activity happened.
                    sql += $@"and exists (select distinct CA.FICHA
                                                 from CAC_ATIVIDADE CA
                                                where CA.EMPRESA = CF.EMPRESA
                                                  and CA.REVENDA = CF.REVENDA
                                                  and CA.FICHA = CF.FICHA
                                                  and CA.COD_ATIVIDADE in ('TDR')
					              and CA.STATUS = 'R'
                                                  and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} 
                                                                           and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}
                                              ) "; break;
            }

            // Only a positive value filters; zero or less leaves every family in.
            if (Filtros.Familia > 0)
            {
                sql += " and VM.FAMILIA = :Familia ";
            }

            // Maps the interest code onto CAC_CONTATO.NOVO_USADO: 0 gives 'N', 1 gives 'U', 2
            // gives 'C'. Any other value keeps all interest types.
            switch (Filtros.Interesse)
            {
                case 0:
                    sql += " and CC.NOVO_USADO = 'N' "; break;
                case 1:
                    sql += " and CC.NOVO_USADO = 'U' "; break;
                case 2:
                    // 'C' has no branch of its own in the select's Interesse column and is shown
                    // through its else branch as 'VENDA DIRETA'.
                    sql += " and CC.NOVO_USADO = 'C' "; break;
            }

            // Level 2 is applied only when present, and level 3 only inside it, so an IdNivel3
            // sent without an IdNivel2 is ignored.
            if(!String.IsNullOrEmpty(Filtros.IdNivel2))
            {
                // TipoDetalhamento sets the drill-down order: 0 means family then salesperson, any
                // other value means salesperson then family. Example: TipoDetalhamento = 1 with
                // both levels set yields FV.USUARIO = :IdNivel2 and VM.FAMILIA = :IdNivel3.
                if(Filtros.TipoDetalhamento == 0)
                {
                    sql += " and VM.FAMILIA = :IdNivel2 ";
                } else
                {
                    sql += " and FV.USUARIO = :IdNivel2 ";
                }

                if(!String.IsNullOrEmpty(Filtros.IdNivel3))
                {
                    // Mirrors the level-2 choice so the two levels always filter different
                    // columns.
                    if(Filtros.TipoDetalhamento == 0)
                    {
                        sql += " and FV.USUARIO = :IdNivel3 ";
                    } else
                    {
                        sql += " and VM.FAMILIA = :IdNivel3 ";
                    }
                }
            }

            // Adds the condition that defines the requested count, so the listed rows match what
            // that column counted. Matching ignores case through ToUpper. An unrecognized name
            // adds nothing and lists every record in scope.
            switch (Filtros.NomeColunaPesquisada.ToUpper())
            {
                // RECEPCAO columns keep contact forms whose ATIVO_PASSIVO is not 'A'. The
                // PROSPECCAO columns use ATIVO_PASSIVO = 'A', and columns without either word
                // apply no such split.
                case "QTDFICHASRECEPCAO":
                    sql += " and CFC.ATIVO_PASSIVO <> 'A' "; break;
                // SHOW.ID_ATIVIDADE is the lowest non-'P' activity of the record that meets two
                // tests: its CAC_PROVIDENCIA number is above 1, and its contact form has
                // TIPO_CONTATO 'SHOW'. When no such activity exists the left join gives null, null
                // > 0 is not true, and the record is dropped.
                case "QTDRECEPCAOPASSAGEM":
                    sql += " and CFC.ATIVO_PASSIVO <> 'A' and SHOW.ID_ATIVIDADE > 0 "; break;
                // TDRR holds the highest realized ('R') TDR activity id per record; > 0 keeps only
                // records that have one.
                case "QTDRECEPCAOREALIZADO":
                    sql += " and CFC.ATIVO_PASSIVO <> 'A' and TDRR.ID_ATIVIDADE > 0 "; break;
                // ENTBFT is the highest realized ENT or BFT activity id per record, and the same
                // id picks the FAT row that fills DtaFatura. The COM variants require both a TDR
                // and an ENT/BFT.
                case "QTDRECEPCAOFATURADOCOM":
                    sql += " and CFC.ATIVO_PASSIVO <> 'A' and TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                // The SEM variants turn a missing TDRR row into 0 with coalesce. They keep records
                // with a realized ENT/BFT but no realized TDR.
                case "QTDRECEPCAOFATURADOSEM":
                    sql += " and CFC.ATIVO_PASSIVO <> 'A' and coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                case "QTDFICHASPROSPECCAO":
                    sql += " and CFC.ATIVO_PASSIVO = 'A' "; break;
                case "QTDPROSPECCAOPASSAGEM":
                    sql += " and CFC.ATIVO_PASSIVO = 'A' and SHOW.ID_ATIVIDADE > 0 "; break;
                case "QTDPROSPECCAOREALIZADO":
                    sql += " and CFC.ATIVO_PASSIVO = 'A' and TDRR.ID_ATIVIDADE > 0 "; break;
                case "QTDPROSPECCAOFATURADOCOM":
                    sql += " and CFC.ATIVO_PASSIVO = 'A' and TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                case "QTDPROSPECCAOFATURADOSEM":
                    sql += " and CFC.ATIVO_PASSIVO = 'A' and coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                case "QTDFICHAS":
                    // No condition beyond the shared ones; the null-coalesce leaves sql as it is,
                    // since it is already non-null.
                    sql = sql ?? ""; break;
                case "QTDPASSAGEM":
                    sql += " and SHOW.ID_ATIVIDADE > 0 "; break;
                case "QTDREALIZADO":
                    sql += " and TDRR.ID_ATIVIDADE > 0 "; break;
                case "QTDFATURADOCOM":
                    sql += " and TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                case "QTDFATURADOSEM":
                    sql += " and coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0 "; break;
                case "QTDVEIIND":
                    // RTDVI, RTDCV, RTDPV and RTDRC each count the record's RTD activities whose
                    // CAC_PROVIDENCIA motive has one exact GER_MOTIVO description.
                    // QTDRECUSATESTDRIVE instead uses RTD, which counts RTD activities per motive
                    // with no description filter.
                    sql += " and RTDVI.Quantidade > 0 ";break;
                case "QTDCONVEI":
                    sql += " and RTDCV.Quantidade > 0 ";break;
                case "QTDPOSVEI":
                    sql += " and RTDPV.Quantidade > 0 ";break;
                case "QTDRECCLI":
                    sql += " and RTDRC.Quantidade > 0 ";break;
                case "QTDRECUSATESTDRIVE":
                    sql += " and RTD.Quantidade > 0 ";break;
                case "QTDNAOINFORMADO":
                    // Records with neither a realized TDR nor any RTD activity linked to a motive.
                    // Both sides go through COALESCE because a missing left-joined row yields null
                    // rather than 0.
                    sql += " and (COALESCE(TDRR.ID_ATIVIDADE,0) = 0 and COALESCE(RTD.Quantidade,0) = 0) "; break;
            }

            // Fixed select that receives the WHERE text at its end, so the aliases that text
            // filters on (CF, CC, CFC, FV, VM, SHOW, TDRR, ENTBFT and the RTD tables) must keep
            // these names. The model is the first non-null of the proposal's vehicle model, the
            // proposal's order model and the contact's interest model. Dta1Passagem and
            // DtaTestDrive look up the dates of the SHOW and TDRR activity ids, restricted to the
            // record's main contact.
            string SqlDetalhes = $@"select CF.FICHA,
                                   CF.DTA_ABERTURA as DtaAbertura,
                                   (select CA.DTA_ATIVIDADE
                                      from CAC_ATIVIDADE CA
                                     where CA.EMPRESA = CF.EMPRESA
                                       and CA.REVENDA = CF.REVENDA
                                       and CA.CONTATO = CF.CONTATO_PRINCIPAL
                                       and CA.FICHA = CF.FICHA
                                       and CA.ID_ATIVIDADE = SHOW.ID_ATIVIDADE
                                   ) as Dta1Passagem,
                                   (select CA.DTA_ATIVIDADE
                                      from CAC_ATIVIDADE CA
                                     where CA.EMPRESA = CF.EMPRESA
                                       and CA.REVENDA = CF.REVENDA
                                       and CA.CONTATO = CF.CONTATO_PRINCIPAL
                                       and CA.FICHA = CF.FICHA
                                       and CA.ID_ATIVIDADE = TDRR.ID_ATIVIDADE
                                   ) as DtaTestDrive,
                                   FAT.DTA_ATIVIDADE as DtaFatura,
                                   CFC.DES_FORMA_CONTATO as TipoContato,
                                   VF.DES_FAMILIA as DesFamilia,
                                   VM.DES_MODELO as DesModelo,
                                   FC.NOME as ClienteNome,
                                   FV.NOME as VendedorNome,
                                   RTD.DES_MOTIVO as DesMotivo,
                                   case CF.TEMPERATURA
                                      when 'A' then 'HOT'
                                      when 'B' then 'PROSPECT'
                                      when 'S' then 'INICIADO ATENDIMENTO'
                                      when 'D' then 'BUSCA E RESGATE'
                                      when 'E' then 'ENTREGUE'
                                      when 'F' then 'FATURADO'
                                      when 'I' then 'INATIVA'
                                      when 'K' then 'VENDA PERDIDA'
                                      when 'P' then 'NEGÓCIO FECHADO'
                                      when 'U' then 'FIRM ORDER'
                                      when 'X' then 'VENDA PERDIDA'
                                   end SituacaoAtual,
                                   case CC.NOVO_USADO
	                                  when 'N' then 'NOVO'
	                                  when 'U' then 'USADO'
	                                  else 'VENDA DIRETA'
	                               end Interesse
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
                             inner join GER_REVENDA GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
						   left join (select min(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
									         CA.EMPRESA,
									         CA.REVENDA,
									         CA.FICHA
									    from CAC_ATIVIDADE CA
									   inner join (select CP.EMPRESA,
									                      CP.REVENDA,
									                      CP.CONTATO,
									                      CP.PROVIDENCIA,
										                  CP.FORMA_CONTATO
										             from CAC_PROVIDENCIA CP
										            where CP.PROVIDENCIA > 1
										          ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
									   inner join (select CFC.EMPRESA,
											                  CFC.FORMA_CONTATO
											             from CAC_FORMA_CONTATO CFC
											            where CFC.TIPO_CONTATO = 'SHOW'
											          ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)
									   where CA.STATUS <> 'P'
								       group by CA.EMPRESA,
								                CA.REVENDA,
								                CA.FICHA
								     ) SHOW on (SHOW.EMPRESA = CF.EMPRESA and SHOW.REVENDA = CF.REVENDA and SHOW.FICHA = CF.FICHA)
                              left join (select max(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'TDR'
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) TDRR on (TDRR.EMPRESA = CF.EMPRESA and TDRR.REVENDA = CF.REVENDA and TDRR.FICHA = CF.FICHA)
						   left join (select max(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
									         CA.EMPRESA,
									         CA.REVENDA,
									         CA.FICHA
									    from CAC_ATIVIDADE CA
									   where CA.COD_ATIVIDADE in ('ENT', 'BFT')
									     and CA.STATUS = 'R'
								       group by CA.EMPRESA,
								                CA.REVENDA,
								                CA.FICHA
								     ) ENTBFT on (ENTBFT.EMPRESA = CF.EMPRESA and ENTBFT.REVENDA = CF.REVENDA and ENTBFT.FICHA = CF.FICHA)
						   left join (select CA.ID_ATIVIDADE,
						                     CA.DTA_ATIVIDADE,
									         CA.EMPRESA,
									         CA.REVENDA,
									         CA.FICHA
									    from CAC_ATIVIDADE CA
									     ) FAT on (FAT.EMPRESA = CF.EMPRESA and FAT.REVENDA = CF.REVENDA and FAT.FICHA = CF.FICHA and FAT.ID_ATIVIDADE = ENTBFT.ID_ATIVIDADE)
                              left join (select count(ID_ATIVIDADE) as Quantidade,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                GM.DES_MOTIVO
                                           from CAC_ATIVIDADE CA
						  inner join (select CP.EMPRESA,
						                     CP.REVENDA,
						                     CP.CONTATO,
						                     CP.PROVIDENCIA,
							                 CP.MOTIVO
							 	    from CAC_PROVIDENCIA CP
							         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						  inner join (select GM.EMPRESA,
							                  GM.REVENDA,
							 	  GM.MOTIVO,
							 	  GM.DES_MOTIVO
								 from GER_MOTIVO GM
							  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA,
                                                   GM.DES_MOTIVO
                                        ) RTD on (RTD.EMPRESA = CF.EMPRESA and RTD.REVENDA = CF.REVENDA and RTD.FICHA = CF.FICHA)
                              left join (select count(ID_ATIVIDADE) as Quantidade,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
						  inner join (select CP.EMPRESA,
						                     CP.REVENDA,
						                     CP.CONTATO,
						                     CP.PROVIDENCIA,
							                 CP.MOTIVO
							 	    from CAC_PROVIDENCIA CP
							         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						  inner join (select GM.EMPRESA,
							                 GM.REVENDA,
							 	 GM.MOTIVO,
							 	 GM.DES_MOTIVO
								from GER_MOTIVO GM
							   where GM.DES_MOTIVO = 'INDISPONIBILIDADE DO VEICULO'
							  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) RTDVI on (RTDVI.EMPRESA = CF.EMPRESA and RTDVI.REVENDA = CF.REVENDA and RTDVI.FICHA = CF.FICHA)
                              left join (select count(ID_ATIVIDADE) as Quantidade,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
						  inner join (select CP.EMPRESA,
						                     CP.REVENDA,
						                     CP.CONTATO,
						                     CP.PROVIDENCIA,
							                 CP.MOTIVO
							 	    from CAC_PROVIDENCIA CP
							         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						  inner join (select GM.EMPRESA,
							                 GM.REVENDA,
							 	 GM.MOTIVO,
							 	 GM.DES_MOTIVO
								from GER_MOTIVO GM
							   where GM.DES_MOTIVO = 'JA CONHECE O VEICULO'
							  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) RTDCV on (RTDCV.EMPRESA = CF.EMPRESA and RTDCV.REVENDA = CF.REVENDA and RTDCV.FICHA = CF.FICHA)
                              left join (select count(ID_ATIVIDADE) as Quantidade,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
						  inner join (select CP.EMPRESA,
						                     CP.REVENDA,
						                     CP.CONTATO,
						                     CP.PROVIDENCIA,
							                 CP.MOTIVO
							 	    from CAC_PROVIDENCIA CP
							         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						  inner join (select GM.EMPRESA,
							                 GM.REVENDA,
							 	 GM.MOTIVO,
							 	 GM.DES_MOTIVO
								from GER_MOTIVO GM
							   where GM.DES_MOTIVO = 'RECUSA DO CLIENTE'
							  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) RTDRC on (RTDRC.EMPRESA = CF.EMPRESA and RTDRC.REVENDA = CF.REVENDA and RTDRC.FICHA = CF.FICHA)
                              left join (select count(ID_ATIVIDADE) as Quantidade,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
						  inner join (select CP.EMPRESA,
						                     CP.REVENDA,
						                     CP.CONTATO,
						                     CP.PROVIDENCIA,
							                 CP.MOTIVO
							 	    from CAC_PROVIDENCIA CP
							         ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						  inner join (select GM.EMPRESA,
							                 GM.REVENDA,
							 	 GM.MOTIVO,
							 	 GM.DES_MOTIVO
								from GER_MOTIVO GM
							   where GM.DES_MOTIVO = 'JA POSSUI O VEICULO'
							  ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) RTDPV on (RTDPV.EMPRESA = CF.EMPRESA and RTDPV.REVENDA = CF.REVENDA and RTDPV.FICHA = CF.FICHA)
                              " + sql;

            // Runs the assembled text with the parameters from the scope helper and maps each row
            // to TestDriveDetalhesResult. Rows are not deduplicated. Because RTD groups by
            // DES_MOTIVO and the VEI_PROPOSTA and CAC_INTERESSE joins can match several rows, a
            // record can come back once per matching motive, proposal or interest row.
            return DbContext.ObterLista<TestDriveDetalhesResult>(SqlDetalhes, sqlResult.Parameter);
        }
    }
}
