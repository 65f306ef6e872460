/*
 * Runs one aggregate SQL query over leads, contacts and activities, then turns its rows into a
 * three-level test-drive report per store. ObterTestDrive first builds the WHERE text from the
 * filter: the store list, a period chosen by Ocorrencia, the family and the interest kind. It then
 * picks the string-concatenation syntax for BancoDados and fetches rows already summed per store,
 * family and salesperson. A first pass regroups those rows in memory into stores, with families
 * and salespeople nested in either order, summing every counter. A second pass walks that tree in
 * the same order and rewrites the test-drive and sale counters as "count(percent%)" text, reusing
 * one set of locals that each level resets before use.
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
        /// Returns one TestDriveResult per store, each holding its second-level groups and their
        /// third-level children. When the query yields no rows the list comes back empty, because
        /// every level is built only from groups found in those rows. Filtros is read directly
        /// throughout, so it must not be null, and DataIni and DataFim must both be set whenever
        /// Ocorrencia is 0, 1 or 2.
        /// </summary>
        public List<TestDriveResult> ObterTestDrive(TestDriveRequest Filtros)
        {
            // Runs before any filter value is read and before any SQL text exists, so if it
            // throws, no query is built or run.
            ValidarFiltros(Filtros);

            // Condicao pairs SQL text with the values that text needs. Command is pasted into the
            // WHERE clause and Parameter is handed to ObterLista, so both must come from this one
            // call. The column names passed in must match the CF alias given to CAC_FICHA in the
            // FROM clause, or the text refers to unknown columns. Filtros is passed as well, so
            // the helper has the whole filter available and not only EmpresaRevenda.
            var Condicao = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CF.EMPRESA", "CF.REVENDA", Filtros);

            // Holds format slots {0} to {3}. Below it is filled once with column aliases for the
            // select list and once with empty strings for the group by. Every condition appended
            // to QueryWhere afterwards starts with "and", so the pieces can be added in any order
            // after the fixed WHERE.
            string EmpresaRevenda = "";
            // Leads with TEMPERATURA 'I' are always excluded, whatever the other filters are.
            // Condicao.Command restricts CF.EMPRESA and CF.REVENDA to the stores chosen in the
            // filter.
            string QueryWhere = $" Where CF.TEMPERATURA not in ('I') and ({Condicao.Command}) ";

            // Ocorrencia picks which date defines the period. 0 uses the lead's opening date. 1
            // keeps leads with a realized ENT or BFT activity in the period. 2 keeps leads with a
            // realized TDR activity in the period. Any other value adds no date restriction.
            switch (Filtros.Ocorrencia)
            {
                // BETWEEN includes both bounds, so a lead opened exactly at the first or last
                // instant of the period is counted. The bounds are written into the SQL as
                // literals made by DataHoraPSql, which receives BancoDados, so the literal text
                // follows the database in use.
                case 0:
                    // DataIni.Value and DataFim.Value throw InvalidOperationException when the
                    // date is null, so both dates must be set whenever Ocorrencia is 0, 1 or 2.
                    QueryWhere += $" and CF.DTA_ABERTURA between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n" +
                              $"                                                            and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
                    break;
                // Here the period filters CA.DTA_ATIVIDADE, not the lead's opening date, so a lead
                // opened long before DataIni still appears when a matching activity falls inside
                // the period. The TDRR and ENTBFT joins that feed the counters carry no date
                // limit, so the test drives and sales counted for a kept lead may lie outside the
                // period.
                case 1:
                    // EXISTS keeps each lead at most once, however many matching activities it
                    // has. The activity must have STATUS 'R' and fall inside the period.
                    QueryWhere += $"and exists (select distinct CA.FICHA\n" +
                              $"                  from CAC_ATIVIDADE CA\n" +
                              $"                 where CA.EMPRESA = CF.EMPRESA\n" +
                              $"                   and CA.REVENDA = CF.REVENDA\n" +
                              $"                   and CA.FICHA = CF.FICHA\n" +
                              $"                   and CA.COD_ATIVIDADE in ('ENT', 'BFT')\n" +
			                  $"                   and CA.STATUS = 'R'\n" +
                              $"                   and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n" +
                              $"                                            and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}\n" +
                              $"               ) ";
                    break;
                // Only COD_ATIVIDADE differs from the Ocorrencia 1 text. A lead passes when a
                // realized TDR falls in the period, and its sale columns still count a realized
                // ENT or BFT from any date, because ENTBFT below is not limited by date.
                case 2:
                    // Same shape as the Ocorrencia 1 filter, but only test-drive activities (TDR)
                    // count.
                    QueryWhere += $"and exists (select distinct CA.FICHA\n" +
                              $"                  from CAC_ATIVIDADE CA\n" +
                              $"                 where CA.EMPRESA = CF.EMPRESA\n" +
                              $"                   and CA.REVENDA = CF.REVENDA\n" +
                              $"                   and CA.FICHA = CF.FICHA\n" +
                              $"                   and CA.COD_ATIVIDADE in ('TDR')\n" +
			                  $"                   and CA.STATUS = 'R'\n" +
                              $"                   and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n" +
                              $"                                            and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}\n" +
                              $"               ) ";
                    break;
            }

            // A Familia of zero or less means every family. The condition tests VM, the model
            // found through the vehicle, the order or the interest.
            if (Filtros.Familia > 0)
            {
                // The family code reaches the query as the named placeholder :Familia instead of
                // being written into the text. The model behind VM is taken from the proposal's
                // vehicle first, then from the order, then from the interest, through the nested
                // COALESCE. VEI_FAMILIA is joined with an inner join on VM, so a lead whose model
                // cannot be found is left out of the report whether or not a family is chosen.
                QueryWhere += $" and VM.FAMILIA = :Familia ";
            }
            // Interesse 0, 1 and 2 limit the contact to 'N', 'U' or 'C' in CC.NOVO_USADO. Any
            // other value leaves the kind of interest unfiltered.
            switch (Filtros.Interesse)
            {
                // Each case appends a fixed literal, so no parameter is added for the interest
                // kind.
                case 0:
                    // CC is the lead's principal contact, joined through CF.CONTATO_PRINCIPAL, so
                    // only that contact's NOVO_USADO decides the match.
                    QueryWhere += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1:
                    // Same exact one-letter comparison as case 0, against 'U'.
                    QueryWhere += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2:
                    // A contact whose NOVO_USADO is null fails all three of these comparisons, so
                    // with Interesse 0, 1 or 2 such a lead is dropped.
                    QueryWhere += " and CC.NOVO_USADO = 'C' ";
                    break;
            }

            // String concatenation is written with || for Oracle and + for SQL Server. For any
            // other BancoDados value the template stays empty, so the SELECT starts at DesFamilia
            // and the GROUP BY holds only family description and salesperson name.
            switch (BancoDados)
            {
                case "ORACLE":
                    // Company and store are cast to VARCHAR(3), family to VARCHAR(5) and
                    // salesperson user to VARCHAR(7). The C# grouping later compares these columns
                    // as text, so company 1 and store 2 become the key "1.2".
                    EmpresaRevenda = @" CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) {0},
                                 CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) || ' - ' || GR.NOME_FANTASIA {1},
                                 CAST(VF.FAMILIA AS VARCHAR(5)) {2},
                                 CAST(FV.USUARIO AS VARCHAR(7)) {3},";
                    break;
                // Builds the same four columns, casts and key text as the Oracle branch, with + in
                // place of ||, so the in-memory grouping sees identical keys on both databases.
                case "SQLSERVER":
                    // The comma after {3} separates this template from VF.DES_FAMILIA, which
                    // follows it in both the select list and the group by, so the template must
                    // keep it whenever it is not empty.
                    EmpresaRevenda = @" CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) {0},
                                 CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) + ' - ' + GR.NOME_FANTASIA {1},
                                 CAST(VF.FAMILIA AS VARCHAR(5)) {2},
                                 CAST(FV.USUARIO AS VARCHAR(7)) {3},";
                    break;
            }

            // The store, family and salesperson columns come from one template. Here it gets
            // aliases, and below it is formatted with empty strings for the GROUP BY. The two
            // expression lists must stay identical, or the database rejects the query as grouping
            // by something other than what it selects.
            var sql = $@"select {string.Format(EmpresaRevenda, " as EmpresaRevenda", " as EmpresaRevendaNome", " as Familia", " as UsuarioVendedor")}
                                   VF.DES_FAMILIA as DesFamilia,
                                   FV.NOME as VendedorNome,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO <> 'A') then 1 else 0 end), 0) as QtdFichasRecepcao,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO <> 'A' and SHOW.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdRecepcaoPassagem,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO <> 'A' and TDRR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdRecepcaoRealizado,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO <> 'A' and TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdRecepcaoFaturadoCom,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO <> 'A' and coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdRecepcaoFaturadoSem,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO = 'A') then 1 else 0 end), 0) as QtdFichasProspeccao,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO = 'A' and SHOW.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdProspeccaoPassagem,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO = 'A' and TDRR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdProspeccaoRealizado,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO = 'A' and TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdProspeccaoFaturadoCom,
                                   coalesce(sum(case when (CFC.ATIVO_PASSIVO = 'A' and coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdProspeccaoFaturadoSem,
                                   count(CF.FICHA) as QtdFichas,
                                   count(SHOW.ID_ATIVIDADE) as QtdPassagem,
                                   coalesce(sum(case when (TDRR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdRealizado,
                                   coalesce(sum(case when (TDRR.ID_ATIVIDADE > 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdFaturadoCom,
                                   coalesce(sum(case when (coalesce(TDRR.ID_ATIVIDADE, 0) = 0 and ENTBFT.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdFaturadoSem,
                                   coalesce(sum(RTDVI.Quantidade),0) as QtdVeiInd,
                                   coalesce(sum(RTDCV.Quantidade),0) as QtdConVei,
                                   coalesce(sum(RTDRC.Quantidade),0) as QtdRecCli,
                                   coalesce(sum(RTDPV.Quantidade),0) as QtdPosVei,
                                   coalesce(sum(RTD.Quantidade),0) as QtdRecusaTestDrive,
                                   coalesce(sum(case when (TDRR.ID_ATIVIDADE > 0 or RTD.Quantidade > 0) then 0 else 1 end), 0) as QtdNaoInformado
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
						   left join (select max(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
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
						 					             ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'RTD'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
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
                              {QueryWhere}
                             group by {string.Format(EmpresaRevenda, "", "", "", "")}
                                      VF.DES_FAMILIA,
                                      FV.NOME ";

            // The query runs with the parameters built together with Condicao. Its rows are
            // already summed per store, family and salesperson. The loops below only add those
            // rows up again at coarser levels.
            var DadosCru = DbContext.ObterLista<DadosSqlTestDriveResult>(sql, Condicao.Parameter, null, true, null, null, false);

            // Holds the numeric tree: one DadosTestDriveResult per store, with its second-level
            // groups and their third-level lists. Summing the query rows again gives correct
            // totals because every counter in the query is a SUM or COUNT. A store whose rows hold
            // QtdFichas 5 and 7 gets 12. QtdRecusaTestDrive counts RTD activities that have any
            // reason found in GER_MOTIVO, while QtdVeiInd, QtdConVei, QtdRecCli and QtdPosVei each
            // count one fixed reason description, so those four can add up to less than it.
            List<DadosTestDriveResult> DadosRetorno = new List<DadosTestDriveResult>();

            // First level: one entry per store. Stores are ordered by "company.store - trade
            // name", and every counter is summed over the store's family and salesperson rows.
            foreach (var PrimeiroNivelItem in DadosCru.GroupBy(DadosItem => new { DadosItem.EmpresaRevenda, DadosItem.EmpresaRevendaNome }).OrderBy(DadosItemGroup => DadosItemGroup.Key.EmpresaRevendaNome).Select(DadosItemGroup => new DadosTestDriveNivelResult
            {
                IdNivel = DadosItemGroup.Key.EmpresaRevenda,
                DesNivel = DadosItemGroup.Key.EmpresaRevendaNome,
                QtdFichasRecepcao = DadosItemGroup.Sum(x => x.QtdFichasRecepcao),
                QtdRecepcaoPassagem = DadosItemGroup.Sum(x => x.QtdRecepcaoPassagem),
                QtdRecepcaoRealizado = DadosItemGroup.Sum(x => x.QtdRecepcaoRealizado),
                QtdRecepcaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoCom),
                QtdRecepcaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoSem),
                QtdFichasProspeccao = DadosItemGroup.Sum(x => x.QtdFichasProspeccao),
                QtdProspeccaoPassagem = DadosItemGroup.Sum(x => x.QtdProspeccaoPassagem),
                QtdProspeccaoRealizado = DadosItemGroup.Sum(x => x.QtdProspeccaoRealizado),
                QtdProspeccaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoCom),
                QtdProspeccaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoSem),
                QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                QtdPassagem = DadosItemGroup.Sum(x => x.QtdPassagem),
                QtdRealizado = DadosItemGroup.Sum(x => x.QtdRealizado),
                QtdFaturadoCom = DadosItemGroup.Sum(x => x.QtdFaturadoCom),
                QtdFaturadoSem = DadosItemGroup.Sum(x => x.QtdFaturadoSem),
                QtdVeiInd = DadosItemGroup.Sum(x => x.QtdVeiInd),
                QtdConVei = DadosItemGroup.Sum(x => x.QtdConVei),
                QtdPosVei = DadosItemGroup.Sum(x => x.QtdPosVei),
                QtdRecCli = DadosItemGroup.Sum(x => x.QtdRecCli),
                QtdRecusaTestDrive = DadosItemGroup.Sum(x => x.QtdRecusaTestDrive),
                QtdNaoInformado = DadosItemGroup.Sum(x => x.QtdNaoInformado)
            }))
            {
                // Nivel1 and SubNiveis are created empty and filled right after. The entry is
                // added to DadosRetorno before its sublevels are built, so every store appears
                // even if it ends up with no second level.
                var Nivel = new DadosTestDriveResult
                {
                    Nivel1 = new DadosTestDriveNivelResult(),
                    SubNiveis = new List<DadosTestDriveSubNiveisResult>()
                };

                // Replaces the empty level object with the store's summed totals. IdNivel is the
                // "company.store" key and DesNivel the same key followed by the trade name.
                Nivel.Nivel1 = PrimeiroNivelItem;

                //Seta o Nivel dentro da lista
                DadosRetorno.Add(Nivel);
                // The rows of the current store are matched by the "company.store" text key, never
                // by the name. The second and third levels are then built only from this subset.
                var aSegundoNivel = DadosCru.Where(x => x.EmpresaRevenda == PrimeiroNivelItem.IdNivel).Select(x => x).ToList();
                // TipoDetalhamento 0 nests salesperson under family. Any other value nests family
                // under salesperson. Both branches produce the same counters, only in the other
                // order.
                if (Filtros.TipoDetalhamento == 0)
                {
                    // Second level by family, ordered by family description. IdNivel holds the
                    // family code as text from the query.
                    foreach (var SegundoNivelItem in aSegundoNivel.GroupBy(DadosItem => new { DadosItem.Familia, DadosItem.DesFamilia }).OrderBy(DadosItemGroup => DadosItemGroup.Key.DesFamilia).Select(DadosItemGroup => new DadosTestDriveNivelResult
                    {
                        IdNivel = DadosItemGroup.Key.Familia,
                        DesNivel = DadosItemGroup.Key.DesFamilia,
                        QtdFichasRecepcao = DadosItemGroup.Sum(x => x.QtdFichasRecepcao),
                        QtdRecepcaoPassagem = DadosItemGroup.Sum(x => x.QtdRecepcaoPassagem),
                        QtdRecepcaoRealizado = DadosItemGroup.Sum(x => x.QtdRecepcaoRealizado),
                        QtdRecepcaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoCom),
                        QtdRecepcaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoSem),
                        QtdFichasProspeccao = DadosItemGroup.Sum(x => x.QtdFichasProspeccao),
                        QtdProspeccaoPassagem = DadosItemGroup.Sum(x => x.QtdProspeccaoPassagem),
                        QtdProspeccaoRealizado = DadosItemGroup.Sum(x => x.QtdProspeccaoRealizado),
                        QtdProspeccaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoCom),
                        QtdProspeccaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoSem),
                        QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                        QtdPassagem = DadosItemGroup.Sum(x => x.QtdPassagem),
                        QtdRealizado = DadosItemGroup.Sum(x => x.QtdRealizado),
                        QtdFaturadoCom = DadosItemGroup.Sum(x => x.QtdFaturadoCom),
                        QtdFaturadoSem = DadosItemGroup.Sum(x => x.QtdFaturadoSem),
                        QtdVeiInd = DadosItemGroup.Sum(x => x.QtdVeiInd),
                        QtdConVei = DadosItemGroup.Sum(x => x.QtdConVei),
                        QtdPosVei = DadosItemGroup.Sum(x => x.QtdPosVei),
                        QtdRecCli = DadosItemGroup.Sum(x => x.QtdRecCli),
                        QtdRecusaTestDrive = DadosItemGroup.Sum(x => x.QtdRecusaTestDrive),
                        QtdNaoInformado = DadosItemGroup.Sum(x => x.QtdNaoInformado)
                    }))
                    {
                        // Each family entry goes into the store's list before its salespeople are
                        // added. List order therefore follows the family ordering above.
                        var SubNivel = new DadosTestDriveSubNiveisResult
                        {
                            Nivel2 = new DadosTestDriveNivelResult(),
                            Nivel3 = new List<DadosTestDriveNivelResult>()
                        };

                        // Nivel2 holds this family's totals within the current store only, because
                        // aSegundoNivel was already limited to that store. The third-level filter
                        // below compares Familia as text, so it matches the family key exactly as
                        // the query cast it, for example "5".
                        SubNivel.Nivel2 = SegundoNivelItem;

                        //Seta o SubNivel dentro da lista do Nivel
                        Nivel.SubNiveis.Add(SubNivel);

                        // Third level: the salespeople within this family. The OrderBy before
                        // grouping has no effect on the result, because the groups are sorted
                        // again by VendedorNome.
                        SubNivel.Nivel3.AddRange(
                            aSegundoNivel.Where(x => x.Familia == SegundoNivelItem.IdNivel).Select(x => x).OrderBy(x => x.VendedorNome).ToList().GroupBy(DadosItem => new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome })
                            .OrderBy(DadosItemGroup => DadosItemGroup.Key.VendedorNome).Select(DadosItemGroup => new DadosTestDriveNivelResult
                            {
                                IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                                DesNivel = DadosItemGroup.Key.VendedorNome,
                                QtdFichasRecepcao = DadosItemGroup.Sum(x => x.QtdFichasRecepcao),
                                QtdRecepcaoPassagem = DadosItemGroup.Sum(x => x.QtdRecepcaoPassagem),
                                QtdRecepcaoRealizado = DadosItemGroup.Sum(x => x.QtdRecepcaoRealizado),
                                QtdRecepcaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoCom),
                                QtdRecepcaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoSem),
                                QtdFichasProspeccao = DadosItemGroup.Sum(x => x.QtdFichasProspeccao),
                                QtdProspeccaoPassagem = DadosItemGroup.Sum(x => x.QtdProspeccaoPassagem),
                                QtdProspeccaoRealizado = DadosItemGroup.Sum(x => x.QtdProspeccaoRealizado),
                                QtdProspeccaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoCom),
                                QtdProspeccaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoSem),
                                QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                QtdPassagem = DadosItemGroup.Sum(x => x.QtdPassagem),
                                QtdRealizado = DadosItemGroup.Sum(x => x.QtdRealizado),
                                QtdFaturadoCom = DadosItemGroup.Sum(x => x.QtdFaturadoCom),
                                QtdFaturadoSem = DadosItemGroup.Sum(x => x.QtdFaturadoSem),
                                QtdVeiInd = DadosItemGroup.Sum(x => x.QtdVeiInd),
                                QtdConVei = DadosItemGroup.Sum(x => x.QtdConVei),
                                QtdPosVei = DadosItemGroup.Sum(x => x.QtdPosVei),
                                QtdRecCli = DadosItemGroup.Sum(x => x.QtdRecCli),
                                QtdRecusaTestDrive = DadosItemGroup.Sum(x => x.QtdRecusaTestDrive),
                                QtdNaoInformado = DadosItemGroup.Sum(x => x.QtdNaoInformado)
                            }));
                    }
                }
                else
                {
                    // Second level by salesperson, ordered by name. IdNivel holds the salesperson
                    // user code as text.
                    foreach (var SegundoNivelItem in aSegundoNivel.GroupBy(DadosItem => new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome })
                        .OrderBy(DadosItemGroup => DadosItemGroup.Key.VendedorNome).Select(DadosItemGroup => new DadosTestDriveNivelResult
                        {
                            IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                            DesNivel = DadosItemGroup.Key.VendedorNome,
                            QtdFichasRecepcao = DadosItemGroup.Sum(x => x.QtdFichasRecepcao),
                            QtdRecepcaoPassagem = DadosItemGroup.Sum(x => x.QtdRecepcaoPassagem),
                            QtdRecepcaoRealizado = DadosItemGroup.Sum(x => x.QtdRecepcaoRealizado),
                            QtdRecepcaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoCom),
                            QtdRecepcaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoSem),
                            QtdFichasProspeccao = DadosItemGroup.Sum(x => x.QtdFichasProspeccao),
                            QtdProspeccaoPassagem = DadosItemGroup.Sum(x => x.QtdProspeccaoPassagem),
                            QtdProspeccaoRealizado = DadosItemGroup.Sum(x => x.QtdProspeccaoRealizado),
                            QtdProspeccaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoCom),
                            QtdProspeccaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoSem),
                            QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                            QtdPassagem = DadosItemGroup.Sum(x => x.QtdPassagem),
                            QtdRealizado = DadosItemGroup.Sum(x => x.QtdRealizado),
                            QtdFaturadoCom = DadosItemGroup.Sum(x => x.QtdFaturadoCom),
                            QtdFaturadoSem = DadosItemGroup.Sum(x => x.QtdFaturadoSem),
                            QtdVeiInd = DadosItemGroup.Sum(x => x.QtdVeiInd),
                            QtdConVei = DadosItemGroup.Sum(x => x.QtdConVei),
                            QtdPosVei = DadosItemGroup.Sum(x => x.QtdPosVei),
                            QtdRecCli = DadosItemGroup.Sum(x => x.QtdRecCli),
                            QtdRecusaTestDrive = DadosItemGroup.Sum(x => x.QtdRecusaTestDrive),
                            QtdNaoInformado = DadosItemGroup.Sum(x => x.QtdNaoInformado)
                        }))
                    {
                        // Same nesting as the family-first branch, with salespeople as the outer
                        // level.
                        var SubNivel = new DadosTestDriveSubNiveisResult
                        {
                            Nivel2 = new DadosTestDriveNivelResult(),
                            Nivel3 = new List<DadosTestDriveNivelResult>()
                        };

                        // Nivel2 holds this salesperson's totals within the current store. A
                        // salesperson with rows in two stores appears under each of them, with
                        // separate totals.
                        SubNivel.Nivel2 = SegundoNivelItem;

                        //Seta o SubNivel dentro da lista do Nivel
                        Nivel.SubNiveis.Add(SubNivel);

                        // Third level: the families sold by this salesperson, matched on the user
                        // code and ordered by family description.
                        SubNivel.Nivel3.AddRange(
                            aSegundoNivel.Where(x => x.UsuarioVendedor == SegundoNivelItem.IdNivel).Select(x => x).ToList().GroupBy(DadosItem => new { DadosItem.Familia, DadosItem.DesFamilia })
                            .OrderBy(DadosItemGroup => DadosItemGroup.Key.DesFamilia).Select(DadosItemGroup => new DadosTestDriveNivelResult
                            {
                                IdNivel = DadosItemGroup.Key.Familia,
                                DesNivel = DadosItemGroup.Key.DesFamilia,
                                QtdFichasRecepcao = DadosItemGroup.Sum(x => x.QtdFichasRecepcao),
                                QtdRecepcaoPassagem = DadosItemGroup.Sum(x => x.QtdRecepcaoPassagem),
                                QtdRecepcaoRealizado = DadosItemGroup.Sum(x => x.QtdRecepcaoRealizado),
                                QtdRecepcaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoCom),
                                QtdRecepcaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdRecepcaoFaturadoSem),
                                QtdFichasProspeccao = DadosItemGroup.Sum(x => x.QtdFichasProspeccao),
                                QtdProspeccaoPassagem = DadosItemGroup.Sum(x => x.QtdProspeccaoPassagem),
                                QtdProspeccaoRealizado = DadosItemGroup.Sum(x => x.QtdProspeccaoRealizado),
                                QtdProspeccaoFaturadoCom = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoCom),
                                QtdProspeccaoFaturadoSem = DadosItemGroup.Sum(x => x.QtdProspeccaoFaturadoSem),
                                QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                QtdPassagem = DadosItemGroup.Sum(x => x.QtdPassagem),
                                QtdRealizado = DadosItemGroup.Sum(x => x.QtdRealizado),
                                QtdFaturadoCom = DadosItemGroup.Sum(x => x.QtdFaturadoCom),
                                QtdFaturadoSem = DadosItemGroup.Sum(x => x.QtdFaturadoSem),
                                QtdVeiInd = DadosItemGroup.Sum(x => x.QtdVeiInd),
                                QtdConVei = DadosItemGroup.Sum(x => x.QtdConVei),
                                QtdPosVei = DadosItemGroup.Sum(x => x.QtdPosVei),
                                QtdRecCli = DadosItemGroup.Sum(x => x.QtdRecCli),
                                QtdRecusaTestDrive = DadosItemGroup.Sum(x => x.QtdRecusaTestDrive),
                                QtdNaoInformado = DadosItemGroup.Sum(x => x.QtdNaoInformado)
                            }));
                    }

                }
            }

            // This second pass turns the raw totals into the report shape. The plain counters are
            // copied as numbers. Test drives done and sales with or without a test drive become
            // "count(percent%)" text.
            List<TestDriveResult> RetornoCalculado = new List<TestDriveResult>();

            // Store entries are processed in the order of DadosRetorno, which follows the
            // trade-name ordering of the first pass.
            if (DadosRetorno != null)
            {
                // Rel carries the numeric totals. Its Nivel1, SubNiveis and Nivel3 are only read
                // here, never changed.
                foreach (var Rel in DadosRetorno)
                {
                    // SubNiveis receives one entry per second-level group of Rel, in the same
                    // order.
                    var TestDriveResult = new TestDriveResult
                    {
                        SubNiveis = new List<TestDriveSubNiveisResult>()
                    };

                    #region Calcula e formata campos do primeiro grupo
                    // The list keeps a reference to the object, so setting Nivel1 and adding
                    // sublevels later still updates the entry already in RetornoCalculado.
                    RetornoCalculado.Add(TestDriveResult);
                    // Walk-in leads (ATIVO_PASSIVO other than 'A') form the base for the walk-in
                    // test-drive rate.
                    double TotalQuantidadeFichasRecepcao = Rel.Nivel1.QtdFichasRecepcao;
                    // "0(0,00%)" is the text shown whenever a rate is not computed, including when
                    // a count is zero.
                    var PercentualFichasRecepcaoRealizado = "0(0,00%)";
                    // Held as double, so the divisions below keep their fraction: 1 test drive
                    // among 3 leads gives 33,33 rather than 0.
                    double QuantidadeFichasRecepcaoRealizado = Rel.Nivel1.QtdRecepcaoRealizado;

                    // Text form of QtdRecepcaoFaturadoCom, which the query counts when a walk-in
                    // row has both a realized TDR and a realized ENT or BFT activity.
                    var PercentualFichasRecepcaoFaturadoCom = "0(0,00%)";
                    // Read from the store's Nivel1, which already sums every family and
                    // salesperson row of that store.
                    double QuantidadeFichasRecepcaoFaturadoCom = Rel.Nivel1.QtdRecepcaoFaturadoCom;

                    // Text form of QtdRecepcaoFaturadoSem: walk-in rows with no realized TDR,
                    // where coalesce turns the missing TDRR id into 0, but with a realized ENT or
                    // BFT.
                    var PercentualFichasRecepcaoFaturadoSem = "0(0,00%)";
                    double QuantidadeFichasRecepcaoFaturadoSem = Rel.Nivel1.QtdRecepcaoFaturadoSem;

                    // A rate is computed only when there are leads and at least one test drive.
                    // Otherwise all three texts of this block keep the default, even if sales
                    // without a test drive exist. Example: 40 leads with 10 test drives give
                    // "10(25,00%)" under a culture using the comma as decimal separator.
                    if (TotalQuantidadeFichasRecepcao > 0 && QuantidadeFichasRecepcaoRealizado > 0)
                    {
                        // The format "0,0.00" always prints at least two integer digits and groups
                        // thousands under the current culture. A rate of 5 prints as "05,00" and
                        // 1234.5 as "1.234,50" in such a culture. The count in front is a double
                        // turned into text, so 10 prints as "10".
                        PercentualFichasRecepcaoRealizado = QuantidadeFichasRecepcaoRealizado + "(" + String.Format("{0:0,0.00}", (QuantidadeFichasRecepcaoRealizado * 100) / TotalQuantidadeFichasRecepcao) + "%" + ")";

                        // Sales with a test drive are measured against test drives done, not
                        // against all leads. Example: 10 test drives and 3 sales give "3(30,00%)".
                        if (QuantidadeFichasRecepcaoFaturadoCom > 0)
                        {
                            // Every row counted as FaturadoCom is also counted as Realizado for
                            // the same origin, so this rate never exceeds 100,00 percent.
                            PercentualFichasRecepcaoFaturadoCom = QuantidadeFichasRecepcaoFaturadoCom
                                                                + "("
                                                                + String.Format("{0:0,0.00}",
                                                                  (QuantidadeFichasRecepcaoFaturadoCom * 100) / QuantidadeFichasRecepcaoRealizado)
                                                                + "%)";
                        }

                        // Sales without a test drive are measured against leads without one.
                        // Example: 40 leads, 10 test drives and 6 sales give 6 / (40 - 10), shown
                        // as "6(20,00%)".
                        if (QuantidadeFichasRecepcaoFaturadoSem > 0)
                        {
                            // FaturadoSem rows are walk-in rows without a test drive, so they are
                            // part of the difference used here. Because FaturadoSem must be above
                            // zero to reach this line, that difference is at least 1 whenever it
                            // is used.
                            PercentualFichasRecepcaoFaturadoSem = QuantidadeFichasRecepcaoFaturadoSem
                                                                + "("
                                                                + String.Format("{0:0,0.00}",
                                                                  (QuantidadeFichasRecepcaoFaturadoSem * 100) / (TotalQuantidadeFichasRecepcao - QuantidadeFichasRecepcaoRealizado))
                                                                + "%)";
                        }
                    }

                    // Prospecting leads (ATIVO_PASSIVO 'A') go through the same three rates as
                    // walk-ins, using their own totals.
                    double TotalQuantidadeFichasProspeccao = Rel.Nivel1.QtdFichasProspeccao;
                    // Default shown for any prospecting group with no leads or no test drive.
                    var PercentualFichasProspeccaoRealizado = "0(0,00%)";
                    // Counts rows whose contact form has ATIVO_PASSIVO 'A' and a realized TDR.
                    double QuantidadeFichasProspeccaoRealizado = Rel.Nivel1.QtdProspeccaoRealizado;

                    // Text form of QtdProspeccaoFaturadoCom, the prospecting rows with both a
                    // realized TDR and a realized ENT or BFT.
                    var PercentualFichasProspeccaoFaturadoCom = "0(0,00%)";
                    double QuantidadeFichasProspeccaoFaturadoCom = Rel.Nivel1.QtdProspeccaoFaturadoCom;

                    // Text form of QtdProspeccaoFaturadoSem, the prospecting rows with a realized
                    // ENT or BFT and no realized TDR.
                    var PercentualFichasProspeccaoFaturadoSem = "0(0,00%)";
                    double QuantidadeFichasProspeccaoFaturadoSem = Rel.Nivel1.QtdProspeccaoFaturadoSem;

                    // The same rule applies: no test drive or no leads leaves every prospecting
                    // rate at the default text.
                    if (TotalQuantidadeFichasProspeccao > 0 && QuantidadeFichasProspeccaoRealizado > 0)
                    {
                        // Example: 20 prospecting leads with 5 test drives give 5 * 100 / 20,
                        // printed as "5(25,00%)".
                        PercentualFichasProspeccaoRealizado = QuantidadeFichasProspeccaoRealizado
                                                            + "("
                                                            + String.Format("{0:0,0.00}",
                                                              (QuantidadeFichasProspeccaoRealizado * 100) / TotalQuantidadeFichasProspeccao)
                                                            + "%)";

                        if (QuantidadeFichasProspeccaoFaturadoCom > 0)
                        {
                            // Example: 5 prospecting test drives and 2 sales among them give 2 *
                            // 100 / 5, printed as "2(40,00%)".
                            PercentualFichasProspeccaoFaturadoCom = QuantidadeFichasProspeccaoFaturadoCom
                                                                  + "("
                                                                  + String.Format("{0:0,0.00}",
                                                                    (QuantidadeFichasProspeccaoFaturadoCom * 100) / QuantidadeFichasProspeccaoRealizado)
                                                                  + "%)";
                        }

                        if (QuantidadeFichasProspeccaoFaturadoSem > 0)
                        {
                            // Example: 20 leads, 5 test drives and 3 sales without a test drive
                            // give 3 * 100 / 15, printed as "3(20,00%)".
                            PercentualFichasProspeccaoFaturadoSem = QuantidadeFichasProspeccaoFaturadoSem
                                                                  + "("
                                                                  + String.Format("{0:0,0.00}",
                                                                    (QuantidadeFichasProspeccaoFaturadoSem * 100) / (TotalQuantidadeFichasProspeccao - QuantidadeFichasProspeccaoRealizado))
                                                                  + "%)";
                        }
                    }

                    // Overall rates use QtdFichas, which counts every joined row of both lead
                    // origins. QtdRealizado likewise covers both origins.
                    double TotalQuantidadeFichas = Rel.Nivel1.QtdFichas;
                    // Walk-in plus prospecting can add up to less than this total. A row whose
                    // contact form has a null ATIVO_PASSIVO fails both the <> 'A' and the = 'A'
                    // tests, so it counts only in the overall figures.
                    var PercentualRealizado = "0(0,00%)";
                    // Counts rows with a realized TDR across both origins, using the same TDRR > 0
                    // test as the split counters.
                    double QuantidadeRealizado = Rel.Nivel1.QtdRealizado;

                    var PercentualFaturadoCom = "0(0,00%)";
                    // Rows with both a realized TDR and a realized ENT or BFT, regardless of
                    // ATIVO_PASSIVO.
                    double QuantidadeFaturadoCom = Rel.Nivel1.QtdFaturadoCom;

                    var PercentualFaturadoSem = "0(0,00%)";
                    // Rows with a realized ENT or BFT and no realized TDR, regardless of
                    // ATIVO_PASSIVO.
                    double QuantidadeFaturadoSem = Rel.Nivel1.QtdFaturadoSem;

                    // The overall rates follow the same three steps as the walk-in and prospecting
                    // blocks: done over leads, sold with over done, sold without over not done.
                    if (TotalQuantidadeFichas > 0 && QuantidadeRealizado > 0)
                    {
                        // Example: 60 rows with 15 test drives give 15 * 100 / 60, printed as
                        // "15(25,00%)".
                        PercentualRealizado = QuantidadeRealizado
                                            + "("
                                            + String.Format("{0:0,0.00}",
                                              (QuantidadeRealizado * 100) / TotalQuantidadeFichas)
                                            + "%)";

                        if (QuantidadeFaturadoCom > 0)
                        {
                            // Example: 15 test drives and 6 sales among them give 6 * 100 / 15,
                            // printed as "6(40,00%)".
                            PercentualFaturadoCom = QuantidadeFaturadoCom
                                                  + "("
                                                  + String.Format("{0:0,0.00}",
                                                    (QuantidadeFaturadoCom * 100) / QuantidadeRealizado)
                                                  + "%)";
                        }

                        if (QuantidadeFaturadoSem > 0)
                        {
                            // The guard above means at least one row has no test drive, so the
                            // difference is at least 1 here. Example: 60 rows, 15 test drives and
                            // 9 sales without one give 9 * 100 / 45, printed as "9(20,00%)".
                            PercentualFaturadoSem = QuantidadeFaturadoSem
                                                  + "("
                                                  + String.Format("{0:0,0.00}",
                                                    (QuantidadeFaturadoSem * 100) / (TotalQuantidadeFichas - QuantidadeRealizado))
                                                  + "%)";
                        }
                    }

                    // Only the realized and sold fields change type here. Passage, refusal reason
                    // and "not informed" counts are passed through unchanged from the summed
                    // level.
                    TestDriveResult.Nivel1 = new TestDriveNivelResult
                    {
                        IdNivel = Rel.Nivel1.IdNivel,
                        DesNivel = Rel.Nivel1.DesNivel,
                        QtdFichasRecepcao = Rel.Nivel1.QtdFichasRecepcao,
                        QtdRecepcaoPassagem = Rel.Nivel1.QtdRecepcaoPassagem,
                        QtdRecepcaoRealizado = PercentualFichasRecepcaoRealizado,
                        QtdRecepcaoFaturadoCom = PercentualFichasRecepcaoFaturadoCom,
                        QtdRecepcaoFaturadoSem = PercentualFichasRecepcaoFaturadoSem,
                        QtdFichasProspeccao = Rel.Nivel1.QtdFichasProspeccao,
                        QtdProspeccaoPassagem = Rel.Nivel1.QtdProspeccaoPassagem,
                        QtdProspeccaoRealizado = PercentualFichasProspeccaoRealizado,
                        QtdProspeccaoFaturadoCom = PercentualFichasProspeccaoFaturadoCom,
                        QtdProspeccaoFaturadoSem = PercentualFichasProspeccaoFaturadoSem,
                        QtdFichas = Rel.Nivel1.QtdFichas,
                        QtdPassagem = Rel.Nivel1.QtdPassagem,
                        QtdRealizado = PercentualRealizado,
                        QtdFaturadoCom = PercentualFaturadoCom,
                        QtdFaturadoSem = PercentualFaturadoSem,
                        QtdVeiInd = Rel.Nivel1.QtdVeiInd,
                        QtdConVei = Rel.Nivel1.QtdConVei,
                        QtdPosVei = Rel.Nivel1.QtdPosVei,
                        QtdRecCli = Rel.Nivel1.QtdRecCli,
                        QtdRecusaTestDrive = Rel.Nivel1.QtdRecusaTestDrive,
                        QtdNaoInformado = Rel.Nivel1.QtdNaoInformado
                    };
                    #endregion

                    // Each second-level entry is added to the result before its values are
                    // computed. The object is filled in place, so the list order matches
                    // DadosRetorno.
                    foreach (var SubNiveis in Rel.SubNiveis)
                    {
                        // Each second-level group gets a new TestDriveSubNiveisResult. Its empty
                        // Nivel2 is replaced below with the text version of SubNiveis.Nivel2.
                        var AuxSubNiveis = new TestDriveSubNiveisResult
                        {
                            Nivel2 = new TestDriveNivelResult(),
                            Nivel3 = new List<TestDriveNivelResult>()
                        };

                        // Added before its fields are set, like the store entry, so the output
                        // keeps the order of Rel.SubNiveis.
                        TestDriveResult.SubNiveis.Add(AuxSubNiveis);

                        #region Calcula e formata campos do segundo grupo

                        // The working variables are shared with the first level. Every default
                        // text and count is reassigned here before use, or a rate left from the
                        // previous level would be carried into this one.
                        TotalQuantidadeFichasRecepcao = SubNiveis.Nivel2.QtdFichasRecepcao;
                        // Resetting before the guarded block makes a group without test drives
                        // show "0(0,00%)" instead of the store's rate.
                        PercentualFichasRecepcaoRealizado = "0(0,00%)";
                        // When TipoDetalhamento is 0 this is the family's total within the store;
                        // otherwise it is the salesperson's total.
                        QuantidadeFichasRecepcaoRealizado = SubNiveis.Nivel2.QtdRecepcaoRealizado;

                        PercentualFichasRecepcaoFaturadoCom = "0(0,00%)";
                        // Read from this group's Nivel2, never from the store totals used just
                        // before.
                        QuantidadeFichasRecepcaoFaturadoCom = SubNiveis.Nivel2.QtdRecepcaoFaturadoCom;

                        PercentualFichasRecepcaoFaturadoSem = "0(0,00%)";
                        // Read from this group's Nivel2 together with the other walk-in counters,
                        // so all three rates of the block describe the same group.
                        QuantidadeFichasRecepcaoFaturadoSem = SubNiveis.Nivel2.QtdRecepcaoFaturadoSem;


                        // Same rule as the first level: no rate is computed without leads and at
                        // least one test drive in this group.
                        if (TotalQuantidadeFichasRecepcao > 0 && QuantidadeFichasRecepcaoRealizado > 0)
                        {
                            // Example: a group with 8 walk-in leads and 2 test drives gives 2 *
                            // 100 / 8, printed as "2(25,00%)".
                            PercentualFichasRecepcaoRealizado = QuantidadeFichasRecepcaoRealizado + "(" + String.Format("{0:0,0.00}", (QuantidadeFichasRecepcaoRealizado * 100) / TotalQuantidadeFichasRecepcao) + "%" + ")";

                            if (QuantidadeFichasRecepcaoFaturadoCom > 0)
                            {
                                // Measured against this group's own test drives, not the store's.
                                // Example: 2 test drives and 1 sale among them give "1(50,00%)".
                                PercentualFichasRecepcaoFaturadoCom = QuantidadeFichasRecepcaoFaturadoCom
                                                                    + "("
                                                                    + String.Format("{0:0,0.00}",
                                                                      (QuantidadeFichasRecepcaoFaturadoCom * 100) / QuantidadeFichasRecepcaoRealizado)
                                                                    + "%)";
                            }

                            if (QuantidadeFichasRecepcaoFaturadoSem > 0)
                            {
                                // Uses this group's totals only. The guard on FaturadoSem leaves
                                // the difference at least 1 whenever this line runs.
                                PercentualFichasRecepcaoFaturadoSem = QuantidadeFichasRecepcaoFaturadoSem
                                                                    + "("
                                                                    + String.Format("{0:0,0.00}",
                                                                      (QuantidadeFichasRecepcaoFaturadoSem * 100) / (TotalQuantidadeFichasRecepcao - QuantidadeFichasRecepcaoRealizado))
                                                                    + "%)";
                            }
                        }

                        // Prospecting base for the second-level group, read fresh from
                        // SubNiveis.Nivel2.
                        TotalQuantidadeFichasProspeccao = SubNiveis.Nivel2.QtdFichasProspeccao;
                        PercentualFichasProspeccaoRealizado = "0(0,00%)";
                        QuantidadeFichasProspeccaoRealizado = SubNiveis.Nivel2.QtdProspeccaoRealizado;

                        PercentualFichasProspeccaoFaturadoCom = "0(0,00%)";
                        // Overwrites the value left by the store level, so the FaturadoCom guard
                        // below tests this group's own count.
                        QuantidadeFichasProspeccaoFaturadoCom = SubNiveis.Nivel2.QtdProspeccaoFaturadoCom;

                        PercentualFichasProspeccaoFaturadoSem = "0(0,00%)";
                        // Overwritten the same way, so the FaturadoSem guard below never sees a
                        // count from another level.
                        QuantidadeFichasProspeccaoFaturadoSem = SubNiveis.Nivel2.QtdProspeccaoFaturadoSem;


                        // Prospecting rates for this second-level group, with the same zero and
                        // default rules as the first level.
                        if (TotalQuantidadeFichasProspeccao > 0 && QuantidadeFichasProspeccaoRealizado > 0)
                        {
                            // Example: a group with 10 prospecting leads and 1 test drive gives 1
                            // * 100 / 10, printed as "1(10,00%)".
                            PercentualFichasProspeccaoRealizado = QuantidadeFichasProspeccaoRealizado
                                                                + "("
                                                                + String.Format("{0:0,0.00}",
                                                                  (QuantidadeFichasProspeccaoRealizado * 100) / TotalQuantidadeFichasProspeccao)
                                                                + "%)";

                            if (QuantidadeFichasProspeccaoFaturadoCom > 0)
                            {
                                    // Example: 4 prospecting test drives and 1 sale among them
                                    // give "1(25,00%)".
                                    PercentualFichasProspeccaoFaturadoCom = QuantidadeFichasProspeccaoFaturadoCom
                                                                          + "("
                                                                          + String.Format("{0:0,0.00}",
                                                                            (QuantidadeFichasProspeccaoFaturadoCom * 100) / QuantidadeFichasProspeccaoRealizado)
                                                                          + "%)";
                            }

                            if (QuantidadeFichasProspeccaoFaturadoSem > 0)
                            {
                                 // Example: 10 leads, 4 test drives and 3 sales without one give 3
                                 // * 100 / 6, printed as "3(50,00%)".
                                 PercentualFichasProspeccaoFaturadoSem = QuantidadeFichasProspeccaoFaturadoSem
                                                                       + "("
                                                                       + String.Format("{0:0,0.00}",
                                                                         (QuantidadeFichasProspeccaoFaturadoSem * 100) / (TotalQuantidadeFichasProspeccao - QuantidadeFichasProspeccaoRealizado))
                                                                       + "%)";
                             }
                        }

                        // Overall base for the group, which can exceed its walk-in plus
                        // prospecting bases for the same null ATIVO_PASSIVO reason as at the store
                        // level.
                        TotalQuantidadeFichas = SubNiveis.Nivel2.QtdFichas;
                        PercentualRealizado = "0(0,00%)";
                        QuantidadeRealizado = SubNiveis.Nivel2.QtdRealizado;

                        PercentualFaturadoCom = "0(0,00%)";
                        // Both origins together, taken from this group's totals.
                        QuantidadeFaturadoCom = SubNiveis.Nivel2.QtdFaturadoCom;

                        PercentualFaturadoSem = "0(0,00%)";
                        // Both origins together, reset from this group before the guard reads it.
                        QuantidadeFaturadoSem = SubNiveis.Nivel2.QtdFaturadoSem;


                        // Overall rates for this second-level group.
                        if (TotalQuantidadeFichas > 0 && QuantidadeRealizado > 0)
                        {
                            // Example: 40 rows with 1 test drive give 2,5, which the format pads
                            // to two integer digits: "1(02,50%)".
                            PercentualRealizado = QuantidadeRealizado
                                                + "("
                                                + String.Format("{0:0,0.00}",
                                                  (QuantidadeRealizado * 100) / TotalQuantidadeFichas)
                                                + "%)";

                            if (QuantidadeFaturadoCom > 0)
                            {
                                // Example: 4 test drives and 3 sales among them give 3 * 100 / 4,
                                // printed as "3(75,00%)".
                                PercentualFaturadoCom = QuantidadeFaturadoCom
                                                      + "("
                                                      + String.Format("{0:0,0.00}",
                                                        (QuantidadeFaturadoCom * 100) / QuantidadeRealizado)
                                                      + "%)";
                            }

                            if (QuantidadeFaturadoSem > 0)
                            {
                                // Example: 40 rows, 4 test drives and 9 sales without one give 9 *
                                // 100 / 36, printed as "9(25,00%)".
                                PercentualFaturadoSem = QuantidadeFaturadoSem
                                                      + "("
                                                      + String.Format("{0:0,0.00}",
                                                        (QuantidadeFaturadoSem * 100) / (TotalQuantidadeFichas - QuantidadeRealizado))
                                                      + "%)";
                            }
                        }

                        // Mirrors the first-level mapping. The counters stay numeric and the rates
                        // are the texts computed just above.
                        AuxSubNiveis.Nivel2 = new TestDriveNivelResult
                        {
                            IdNivel = SubNiveis.Nivel2.IdNivel,
                            DesNivel = SubNiveis.Nivel2.DesNivel,
                            QtdFichasRecepcao = SubNiveis.Nivel2.QtdFichasRecepcao,
                            QtdRecepcaoPassagem = SubNiveis.Nivel2.QtdRecepcaoPassagem,
                            QtdRecepcaoRealizado = PercentualFichasRecepcaoRealizado,
                            QtdRecepcaoFaturadoCom = PercentualFichasRecepcaoFaturadoCom,
                            QtdRecepcaoFaturadoSem = PercentualFichasRecepcaoFaturadoSem,
                            QtdFichasProspeccao = SubNiveis.Nivel2.QtdFichasProspeccao,
                            QtdProspeccaoPassagem = SubNiveis.Nivel2.QtdProspeccaoPassagem,
                            QtdProspeccaoRealizado = PercentualFichasProspeccaoRealizado,
                            QtdProspeccaoFaturadoCom = PercentualFichasProspeccaoFaturadoCom,
                            QtdProspeccaoFaturadoSem = PercentualFichasProspeccaoFaturadoSem,
                            QtdFichas = SubNiveis.Nivel2.QtdFichas,
                            QtdPassagem = SubNiveis.Nivel2.QtdPassagem,
                            QtdRealizado = PercentualRealizado,
                            QtdFaturadoCom = PercentualFaturadoCom,
                            QtdFaturadoSem = PercentualFaturadoSem,
                            QtdVeiInd = SubNiveis.Nivel2.QtdVeiInd,
                            QtdConVei = SubNiveis.Nivel2.QtdConVei,
                            QtdPosVei = SubNiveis.Nivel2.QtdPosVei,
                            QtdRecCli = SubNiveis.Nivel2.QtdRecCli,
                            QtdRecusaTestDrive = SubNiveis.Nivel2.QtdRecusaTestDrive,
                            QtdNaoInformado = SubNiveis.Nivel2.QtdNaoInformado
                        };
                        #endregion

                        // The third level reuses the same variables once more. Each one is reset
                        // at the top of every iteration, so no value carries over from one
                        // salesperson or family to the next.
                        foreach (var nivel3 in SubNiveis.Nivel3)
                        {
                            #region Calcula e formata campos do terceiro grupo

                            // At the third level this is the salesperson's total within a family
                            // when TipoDetalhamento is 0; otherwise it is the family's total
                            // within a salesperson.
                            TotalQuantidadeFichasRecepcao = nivel3.QtdFichasRecepcao;
                            // Reset on every pass, so neither the previous third-level entry nor
                            // the second-level parent leaks its rate into this one.
                            PercentualFichasRecepcaoRealizado = "0(0,00%)";
                            QuantidadeFichasRecepcaoRealizado = nivel3.QtdRecepcaoRealizado;

                            PercentualFichasRecepcaoFaturadoCom = "0(0,00%)";
                            // Read from nivel3, the already summed entry built in the first pass.
                            QuantidadeFichasRecepcaoFaturadoCom = nivel3.QtdRecepcaoFaturadoCom;

                            PercentualFichasRecepcaoFaturadoSem = "0(0,00%)";
                            // Read from nivel3 as well, so the three walk-in rates of the entry
                            // come from one group.
                            QuantidadeFichasRecepcaoFaturadoSem = nivel3.QtdRecepcaoFaturadoSem;


                            // Walk-in rates for the innermost group, with the same guards as the
                            // upper levels.
                            if (TotalQuantidadeFichasRecepcao > 0 && QuantidadeFichasRecepcaoRealizado > 0)
                            {
                                // Example: 3 walk-in leads and 1 test drive give 33,333..., which
                                // the format rounds to two decimals: "1(33,33%)".
                                PercentualFichasRecepcaoRealizado = QuantidadeFichasRecepcaoRealizado + "(" + String.Format("{0:0,0.00}", (QuantidadeFichasRecepcaoRealizado * 100) / TotalQuantidadeFichasRecepcao) + "%" + ")";

                                if (QuantidadeFichasRecepcaoFaturadoCom > 0)
                                {
                                    // Example: 1 test drive and 1 sale with it give 1 * 100 / 1,
                                    // printed as "1(100,00%)".
                                    PercentualFichasRecepcaoFaturadoCom = QuantidadeFichasRecepcaoFaturadoCom
                                                                        + "("
                                                                        + String.Format("{0:0,0.00}",
                                                                          (QuantidadeFichasRecepcaoFaturadoCom * 100) / QuantidadeFichasRecepcaoRealizado)
                                                                        + "%)";
                                }

                                if (QuantidadeFichasRecepcaoFaturadoSem > 0)
                                {
                                    // Example: 3 leads, 1 test drive and 1 sale without one give 1
                                    // * 100 / 2, printed as "1(50,00%)".
                                    PercentualFichasRecepcaoFaturadoSem = QuantidadeFichasRecepcaoFaturadoSem
                                                                        + "("
                                                                        + String.Format("{0:0,0.00}",
                                                                          (QuantidadeFichasRecepcaoFaturadoSem * 100) / (TotalQuantidadeFichasRecepcao - QuantidadeFichasRecepcaoRealizado))
                                                                        + "%)";
                                }
                            }

                            // Prospecting base for this entry, read from nivel3 itself.
                            TotalQuantidadeFichasProspeccao = nivel3.QtdFichasProspeccao;
                            PercentualFichasProspeccaoRealizado = "0(0,00%)";
                            QuantidadeFichasProspeccaoRealizado = nivel3.QtdProspeccaoRealizado;

                            PercentualFichasProspeccaoFaturadoCom = "0(0,00%)";
                            // Reset from nivel3 so the guard below tests this entry's own sales.
                            QuantidadeFichasProspeccaoFaturadoCom = nivel3.QtdProspeccaoFaturadoCom;

                            PercentualFichasProspeccaoFaturadoSem = "0(0,00%)";
                            // Reset from nivel3 together with the other prospecting counters.
                            QuantidadeFichasProspeccaoFaturadoSem = nivel3.QtdProspeccaoFaturadoSem;


                            // Prospecting rates for the innermost group.
                            if (TotalQuantidadeFichasProspeccao > 0 && QuantidadeFichasProspeccaoRealizado > 0)
                            {
                                // Example: 7 prospecting leads and 1 test drive give 14,2857...,
                                // printed as "1(14,29%)".
                                PercentualFichasProspeccaoRealizado = QuantidadeFichasProspeccaoRealizado
                                                                    + "("
                                                                    + String.Format("{0:0,0.00}",
                                                                      (QuantidadeFichasProspeccaoRealizado * 100) / TotalQuantidadeFichasProspeccao)
                                                                    + "%)";

                                if (QuantidadeFichasProspeccaoFaturadoCom > 0)
                                {
                                    // Example: 3 test drives and 2 sales among them give 2 * 100 /
                                    // 3, printed as "2(66,67%)".
                                    PercentualFichasProspeccaoFaturadoCom = QuantidadeFichasProspeccaoFaturadoCom
                                                                          + "("
                                                                          + String.Format("{0:0,0.00}",
                                                                            (QuantidadeFichasProspeccaoFaturadoCom * 100) / QuantidadeFichasProspeccaoRealizado)
                                                                          + "%)";
                                }

                                if (QuantidadeFichasProspeccaoFaturadoSem > 0)
                                {
                                    // Example: 7 leads, 1 test drive and 2 sales without one give
                                    // 2 * 100 / 6, printed as "2(33,33%)".
                                    PercentualFichasProspeccaoFaturadoSem = QuantidadeFichasProspeccaoFaturadoSem
                                                                          + "("
                                                                          + String.Format("{0:0,0.00}",
                                                                            (QuantidadeFichasProspeccaoFaturadoSem * 100) / (TotalQuantidadeFichasProspeccao - QuantidadeFichasProspeccaoRealizado))
                                                                          + "%)";
                                }
                            }

                            // Overall base for the entry, counted per joined row like every other
                            // QtdFichas.
                            TotalQuantidadeFichas = nivel3.QtdFichas;
                            PercentualRealizado = "0(0,00%)";
                            QuantidadeRealizado = nivel3.QtdRealizado;

                            PercentualFaturadoCom = "0(0,00%)";
                            // Both origins together, reset from nivel3.
                            QuantidadeFaturadoCom = nivel3.QtdFaturadoCom;

                            PercentualFaturadoSem = "0(0,00%)";
                            // Both origins together, reset from nivel3 before the guard reads it.
                            QuantidadeFaturadoSem = nivel3.QtdFaturadoSem;


                            // Overall rates for the innermost group.
                            if (TotalQuantidadeFichas > 0 && QuantidadeRealizado > 0)
                            {
                                // Example: 12 rows with 2 test drives give 16,666..., printed as
                                // "2(16,67%)".
                                PercentualRealizado = QuantidadeRealizado
                                                    + "("
                                                    + String.Format("{0:0,0.00}",
                                                      (QuantidadeRealizado * 100) / TotalQuantidadeFichas)
                                                    + "%)";

                                if (QuantidadeFaturadoCom > 0)
                                {
                                    // Example: 40 test drives and 1 sale among them give 2,5,
                                    // printed as "1(02,50%)".
                                    PercentualFaturadoCom = QuantidadeFaturadoCom
                                                          + "("
                                                          + String.Format("{0:0,0.00}",
                                                            (QuantidadeFaturadoCom * 100) / QuantidadeRealizado)
                                                          + "%)";
                                }

                                if (QuantidadeFaturadoSem > 0)
                                {
                                    // Example: 12 rows, 2 test drives and 1 sale without one give
                                    // 1 * 100 / 10, printed as "1(10,00%)".
                                    PercentualFaturadoSem = QuantidadeFaturadoSem
                                                          + "("
                                                          + String.Format("{0:0,0.00}",
                                                            (QuantidadeFaturadoSem * 100) / (TotalQuantidadeFichas - QuantidadeRealizado))
                                                          + "%)";
                                }
                            }

                            // Added straight to the list of the second-level entry, in the order
                            // the grouping above produced.
                            AuxSubNiveis.Nivel3.Add(new TestDriveNivelResult
                            {
                                IdNivel = nivel3.IdNivel,
                                DesNivel = nivel3.DesNivel,
                                QtdFichasRecepcao = nivel3.QtdFichasRecepcao,
                                QtdRecepcaoPassagem = nivel3.QtdRecepcaoPassagem,                               
                                QtdRecepcaoRealizado = PercentualFichasRecepcaoRealizado,
                                QtdRecepcaoFaturadoCom = PercentualFichasRecepcaoFaturadoCom,
                                QtdRecepcaoFaturadoSem = PercentualFichasRecepcaoFaturadoSem,                               
                                QtdFichasProspeccao = nivel3.QtdFichasProspeccao,                               
                                QtdProspeccaoPassagem = nivel3.QtdProspeccaoPassagem,                              
                                QtdProspeccaoRealizado = PercentualFichasProspeccaoRealizado,
                                QtdProspeccaoFaturadoCom = PercentualFichasProspeccaoFaturadoCom,
                                QtdProspeccaoFaturadoSem = PercentualFichasProspeccaoFaturadoSem,                               
                                QtdFichas = nivel3.QtdFichas,                               
                                QtdPassagem = nivel3.QtdPassagem,                              
                                QtdRealizado = PercentualRealizado,
                                QtdFaturadoCom = PercentualFaturadoCom,
                                QtdFaturadoSem = PercentualFaturadoSem,                               
                                QtdVeiInd = nivel3.QtdVeiInd,                               
                                QtdConVei = nivel3.QtdConVei,                               
                                QtdPosVei = nivel3.QtdPosVei,                               
                                QtdRecCli = nivel3.QtdRecCli,                              
                                QtdRecusaTestDrive = nivel3.QtdRecusaTestDrive,                                
                                QtdNaoInformado = nivel3.QtdNaoInformado
                            });
                        }
                        #endregion

                    }
                }
            }

            // Holds one entry per store in trade-name order. Only this text-formatted copy is
            // returned, not the numeric tree in DadosRetorno.
            return RetornoCalculado;
        }

    }
}
