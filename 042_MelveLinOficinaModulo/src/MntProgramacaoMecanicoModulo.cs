/*
 * Schedules workshop services onto mechanics' timetables and answers the screens that list open
 * service requests, unscheduled service lines and existing bookings. Every query is built as a SQL
 * string with colon-prefixed parameters and sent through DbContext. For Oracle versus SQL Server,
 * some queries swap whole fragments, one rewrites colons to @, and the booking code inlines date
 * literals through DataHoraPSql. A booking runs in a fixed order: BuscaHoraProximoServico finds
 * the mechanic's next booking, CalculaTerminoAgendamento checks that the new work ends before it,
 * and CalculaFinalAgendamento lays the minutes across shifts and breaks and passes the result to
 * GravaTempo, which inserts the row. CalculaFinalAgendamento and GravaTempo share the fields
 * tLcDataHoraFim and bLcExecutouSQL, which carry the end time and an "exactly one row affected"
 * flag from one call to the next within a booking.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using Dapper;
using MelveLin.Utils;


namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Instances keep per-booking state in two fields and hold two helper modules that only
    /// ObterServicosAgendados uses. A single instance therefore carries the end time and success
    /// flag of the most recent CalculaFinalAgendamento call.
    /// </summary>
    public class MntProgramacaoMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// End time of the booking being written. CalculaFinalAgendamento resets it to the OLE
        /// Automation zero date, GravaTempo sets it to the computed end (whether or not it writes),
        /// and CalculaFinalAgendamento returns it.
        /// </summary>
        private DateTime tLcDataHoraFim;
        /// <summary>
        /// Gate for the write statements in one CalculaFinalAgendamento call. It is set to true at
        /// the start of that call. Each insert or update runs only while it is still true, and
        /// afterwards it holds whether that statement affected exactly one row, so a failed insert
        /// also suppresses the follow-up status update.
        /// </summary>
        private bool bLcExecutouSQL;
        /// <summary>
        /// Used by ObterServicosAgendados to read the customer's promised delivery time.
        /// </summary>
        OfiAtendimentoModulo ofiAtendimento = new OfiAtendimentoModulo();
        /// <summary>
        /// Used by ObterServicosAgendados to read the test/wash minutes added when no delivery time
        /// is stored.
        /// </summary>
        OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        public MntProgramacaoMecanicoModulo() : this(null)
        {
        }

        public MntProgramacaoMecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Lists service requests in situation 1 or 6 for one company and dealer. Each row carries
        /// the contact date, plate, chassis, budget and OS numbers, and two counts: how many
        /// services are requested and how many bookings exist. Filters are appended to the base SQL
        /// depending on which model fields are set, and the same parameter object is always passed,
        /// including values that the final SQL does not reference.
        /// </summary>
        public List<MntProgramacaoMecanicoModel> ObterProgramacaoMecanicoData(ObterPogramacaoMecanicoModel model, IDbTransaction transaction = null)
        {
            // The tables listed after the outer joins are joined in the WHERE clause, so a request
            // without a matching service record, contact or service type is dropped, while a
            // missing OS or budget only leaves those columns null. The OS join matches on company,
            // dealer and contact alone, so a contact with several OS records returns one row per
            // OS. Requests whose description starts with 'CCC' are excluded.
            string sql = @"Select CCO.DTA_CONTATO, OSO.CONTATO, OAT.PLACA, OSO.NRO_ORCAMENTO, 
                           	      OOS.NRO_OS, OSO.NRO_SOLICITACAO, OSO.DES_SOLICITACAO,
                           	      OSO.TIPO_SERVICO, OSO.TIPO_SERVICO_OS,
                           	      (Select count(SERVICO) from OFI_SERVICO_SOLICITADO
                           		   where EMPRESA = OSO.EMPRESA
                           		     and REVENDA = OSO.REVENDA
                           		     and CONTATO = OSO.CONTATO
                           		     and NRO_SOLICITACAO = OSO.NRO_SOLICITACAO ) POSSUI_SERVICO,
                           	      (Select count(DTA_AGENDAMENTO) from OFI_PROGRAMACAO_OFICINA
                           		   where EMPRESA = OSO.EMPRESA
                           		     and REVENDA = OSO.REVENDA
                           		     and CONTATO = OSO.CONTATO
                           		     and NRO_SOLICITACAO = OSO.NRO_SOLICITACAO ) POSSUI_AGENDAMENTO,
                                   OAT.CHASSI Chassi
                           from OFI_SOLICITACAO OSO
                           left outer join OFI_ORDEM_SERVICO OOS on OOS.EMPRESA = OSO.EMPRESA
                           	                                    and OOS.REVENDA = OSO.REVENDA
                           	                                    and OOS.CONTATO = OSO.CONTATO
                           left outer join OFI_ORCAMENTO OOR on OOR.EMPRESA = OSO.EMPRESA
                           	                                and OOR.REVENDA = OSO.REVENDA
                           	                                and OOR.CONTATO = OSO.CONTATO
                           	                                and OOR.NRO_ORCAMENTO = OSO.NRO_ORCAMENTO ,OFI_ATENDIMENTO OAT, CAC_CONTATO CCO, OFI_TIPO_SERVICO OTS
                           where OSO.EMPRESA = :empresa
                           and OSO.REVENDA = :revenda
                           and OSO.SITUACAO in (1, 6)
                           and OAT.EMPRESA = OSO.EMPRESA
                           and OAT.REVENDA = OSO.REVENDA
                           and OAT.CONTATO = OSO.CONTATO
                           and CCO.EMPRESA = OAT.EMPRESA
                           and CCO.REVENDA = OAT.REVENDA
                           and CCO.CONTATO = OAT.CONTATO
                           and OTS.EMPRESA = OSO.EMPRESA
                           and OTS.REVENDA = OSO.REVENDA
                           and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                           and OSO.DES_SOLICITACAO not like  'CCC%'";
            // A null Contato becomes 0. Zero or a negative value selects the general search branch
            // below instead of the single-contact branch.
            var contato = model.Contato.GetValueOrDefault();
            var nroSolicitacao = model.NroSolicitacao;
            // With a contact given, only the contact and the optional request number narrow the
            // result. The date, status, plate, OS and budget filters in the else branch are not
            // applied at all.
            if (contato > 0)
            {
                sql += " and OSO.CONTATO = :iPbContato";

                if (!string.IsNullOrEmpty(nroSolicitacao))
                {
                    sql += " and OSO.NRO_SOLICITACAO in (:nroSolicitacao)";
                }
            }
            else
            {
                // When a start date is given, ItemIndex picks the column to filter. 0 filters by
                // the contact date, and any other value filters by the service record's scheduling
                // date. Both use the same dataI/dataF range.
                if (model.DtInicial != null)
                {
                    if (model.ItemIndex == 0)
                    {
                        sql += " and CCO.DTA_CONTATO between :dataI and :dataF";
                    }
                    else
                    {
                        sql += " and OAT.DTA_AGENDAMENTO between :dataI and :dataF";
                    }
                }

                // Only a true Atendimento adds a filter, keeping requests that have neither a
                // budget nor an OS. A false or null value adds nothing.
                if (model.Atendimento != null)
                {
                    if (model.Atendimento.Value)
                    {
                        sql += @" and (OSO.NRO_ORCAMENTO is null and  OOS.NRO_OS is null)";
                    }
                }

                // If both Orcamento and Os are true, a request qualifies by having either one.
                // Otherwise each true flag adds its own condition. If Atendimento is also true,
                // these conditions contradict its "neither" filter and no rows come back.
                if (model.Orcamento != null && model.Os != null && model.Orcamento.Value && model.Os.Value)
                {
                    sql += " and (OSO.NRO_ORCAMENTO is not null or OOS.NRO_OS is not null)";
                }
                else
                {
                    if (model.Orcamento != null)
                    {
                        if (model.Orcamento.Value)
                        {
                            sql += @" and OSO.NRO_ORCAMENTO is not null";
                        }
                    }

                    if (model.Os != null)
                    {
                        if (model.Os.Value)
                        {
                            sql += @" and OOS.NRO_OS is not null";
                        }
                    }
                }

                // Null and empty strings are both treated as "no filter" for plate, OS number and
                // budget number.
                if (model.Placa != null && model.Placa != "")
                {
                    sql += " and OAT.PLACA = :placa";
                }

                if (model.NroOS != null && model.NroOS != "")
                {
                    sql += " and OOS.NRO_OS = :nroOS";
                }

                if (model.NroOrcamento != null && model.NroOrcamento != "")
                {
                    // This compares the outer-joined budget table, so requests with no matching
                    // budget row fail this filter.
                    sql += " and OOR.NRO_ORCAMENTO = :NroOrcamento";
                }
            }

            // Default range used when no start date is given. It is bound even when no date
            // condition was appended.
            var dataInicio = DateTime.Now.PrimeiraHora();
            var dataFim = DateTime.Now.UltimaHora();
            // A start date requires an end date: if DtInicial is set and DtFinal is null, reading
            // DtFinal.Value throws InvalidOperationException.
            if (model.DtInicial != null)
            {
                dataInicio = model.DtInicial.Value;
                dataFim = model.DtFinal.Value;
            }

            // IsOracle decides the parameter prefix. Any database that is not Oracle is treated as
            // SQL Server.
            var bancoDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            if (bancoDados == "SQLSERVER")
            {
                // Every colon in the text becomes @. This is sound only while the SQL has no
                // colons other than parameter markers, as is the case for all the text built
                // above.
                sql = sql.Replace(":", "@");
            }

            // Anonymous-object property names must match the markers: iPbContato, nroSolicitacao,
            // dataI, dataF, placa, nroOS and NroOrcamento. The dates go through PrimeiraHora and
            // UltimaHora once more before binding.
            return DbContext.ObterLista<MntProgramacaoMecanicoModel>(sql, new { empresa = model.Empresa, revenda = model.Revenda, 
                iPbContato = contato, nroSolicitacao, dataI = dataInicio.PrimeiraHora(), dataF = dataFim.UltimaHora(), 
                placa = model.Placa, nroOS = model.NroOS, nroOrcamento= model.NroOrcamento  }, transaction: transaction);
        }

        /// <summary>
        /// Returns the service lines of one request that can still be booked. A line qualifies when
        /// it is in situation 1 or 2, its AGENDADO flag is not 'S', and its linked OS line is open
        /// ('O'), paused ('P') or absent. Because of SQL null logic, lines whose AGENDADO is null
        /// are excluded as well. Each row also carries hours already programmed, hours worked and
        /// hours already booked.
        /// </summary>
        public List<MntProgramacaoMecanicoServicesModel> ObterProgramacaoMecanicoServicosData(int empresa, int revenda, int contato, int nroSolicitacao, int? mecanico, IDbTransaction transaction = null)
        {
            // The dealer's brand data decides, just below, whether TempoProgramado is restricted
            // to one mechanic.
            GerRevendaDadosMarcaModel marca = new GerRevendaModulo().ObterDadosMarca(empresa, revenda);
            string sql = @"Select OSS.SERVICO Servico, 
                                  OSE.MODELO_SERVICO ModeloServico, 
                                  OSE.MAODEOBRA MaoDeObra, 
                                  OSE.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia, 
                                  OSE.ADICIONAL_SERVICO AdicionalServico, 
                                  OMO.DES_RESUMIDA Descricao, 
                                  OSS.QUANTIDADE Quantidade, 
                                  OSL.TIPO_SERVICO TipoServico,  
                                  OSS.CONTATO Contato, 
                                  OSS.NRO_SOLICITACAO NroSolicitacao, 
                                  OSS.NRO_LANCAMENTO NroLancamento, 
                                  OSO.NRO_OS NroOs, 
                                  OSO.NRO_LANCAMENTO NroLancamentoOs, 
                                  OSO.SITUACAO Situacao, ";
            // TempoProgramado is the sum of TEMPO over the bookings for the same service line.
            // This opening subquery is closed by one of the two branches that follow.
            sql += @"(select SUM(OPO.TEMPO) 
                      from OFI_PROGRAMACAO_OFICINA OPO 
                      where OPO.EMPRESA = OSS.EMPRESA 
                        and OPO.REVENDA = OSS.REVENDA 
                        and OPO.CONTATO = OSS.CONTATO 
                        and OPO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                        and OPO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO ";
            // Only for this specific brand code with type 'C', and only when a mechanic is given,
            // is the programmed time limited to that mechanic's bookings. In every other case the
            // mecanico parameter is bound but unused.
            if (marca.Marca == "RENNOTIA" && marca.TipoMarca == "C" && mecanico != null)
            {
                sql += " and OPO.MECANICO = :mecanico) TempoProgramado, ";
            }
            else
            {
                sql += " ) TempoProgramado, ";
            }
            // TempoTrabalhado sums the real hours recorded against the linked OS line. When there
            // is no OS line the join columns are null, so the sum is null.
            sql += @"(select SUM(CDT.HORA_REAL) 
                      from OFI_CDT CDT 
                      where CDT.EMPRESA = OSO.EMPRESA 
                        and CDT.REVENDA = OSO.REVENDA 
                        and CDT.NRO_OS  = OSO.NRO_OS 
                        and CDT.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO) TempoTrabalhado, ";
             // JaAgendado is the total booked time in hours for the service line. On SQL Server,
             // DATEDIFF(MINUTE, end, start) is start minus end, so it is negative for normal
             // bookings. Each row is converted to hours with 0.0166666 and cast to two decimals,
             // then the sum's sign is flipped. For a 08:00–09:30 booking: DATEDIFF is -90, -90 ×
             // 0.0166666 ≈ -1.4999, cast to -1.50, summed, then flipped to 1.50.
             if (DbContext.IsSqlServer())
            {
               sql += @"ROUND((select case when (sum(cast((DATEDIFF(MINUTE, DTA_ENCERRAMENTO, DTA_AGENDAMENTO) * 0.0166666) as numeric(17,2)))) < 0
                       then (sum(cast((DATEDIFF(MINUTE, DTA_ENCERRAMENTO, DTA_AGENDAMENTO) * 0.0166666) as numeric(17,2)))) * -1
                       else
                       sum(cast((DATEDIFF(MINUTE, DTA_ENCERRAMENTO, DTA_AGENDAMENTO) * 0.0166666) as numeric(17,2)))
                       END ";
            }
            else
            {
               // On Oracle, subtracting two dates gives days. The multiplication by 24 added below
               // turns the sum into hours: a 90-minute booking is 0.0625 days, and 0.0625 × 24 =
               // 1.5.
               sql += @"ROUND((select sum(OPO.DTA_ENCERRAMENTO - OPO.DTA_AGENDAMENTO) ";
            }
            // FROM and WHERE shared by both database variants of the JaAgendado subquery. The text
            // must stay between the opening fragment above and the closing fragment below.
            sql += @"from OFI_PROGRAMACAO_OFICINA OPO 
                     where OPO.EMPRESA = OSS.EMPRESA
                     and OPO.REVENDA = OSS.REVENDA
                     and OPO.CONTATO = OSS.CONTATO
                     and OPO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO ";
            // Closes the subquery and the ROUND to 4 places. On Oracle the day total is multiplied
            // by 24 before rounding.
            if (DbContext.IsSqlServer())
            {
                sql += @"and OPO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO), 4)  JaAgendado, ";
            }
            else
            {
                sql += @"and OPO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO) * 24, 4) JaAgendado, ";
            }
            // Turns the OS line situation code into a label. Codes not listed, or a missing OS
            // line, give null.
            sql += @"case OSO.SITUACAO 
                          when 'A' then 'Andamento' 
                          when 'B' then 'Bloqueado' 
                          when 'E' then 'Em Serviço' 
                          when 'F' then 'Fechado' 
                          when 'N' then 'Nota Fiscal Emitida' 
                          when 'O' then 'Aberto' 
                          when 'P' then 'Parado'  
                          end SituacaoStr, 
                   OSS.AGENDADO Agendado 
                   from OFI_SERVICO_SOLICITADO OSS 
                   left outer join OFI_SERVICO_OS OSO on OSO.EMPRESA = OSS.EMPRESA 
                    and OSO.REVENDA = OSS.REVENDA 
                    and OSO.CONTATO = OSS.CONTATO 
                    and OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                    and OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO , OFI_SERVICO OSE, OFI_MAODEOBRA OMO, OFI_SOLICITACAO OSL 
                   where OSS.EMPRESA = :empresa
                     and OSS.REVENDA = :revenda
                     and oss.CONTATO  = :contato
                     and oss.NRO_SOLICITACAO  = :nroSolicitacao
                     and OSS.SITUACAO in (1, 2) 
                     and OSL.EMPRESA = OSS.EMPRESA 
                     and OSL.REVENDA = OSS.REVENDA 
                     and OSL.CONTATO = OSS.CONTATO 
                     and OSL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                     and OSE.EMPRESA = OSS.EMPRESA 
                     and OSE.SERVICO = OSS.SERVICO 
                     and OMO.EMPRESA = OSE.EMPRESA 
                     and OMO.MAODEOBRA = OSE.MAODEOBRA

                     and (OSO.SITUACAO = 'O' or OSO.SITUACAO is null or OSO.SITUACAO = 'P') and (OSS.AGENDADO <> 'S') ";


            // Parameters bind by name, so empresa, revenda, contato, nroSolicitacao and mecanico
            // must match the markers. mecanico is sent even when the SQL does not use it.
            return DbContext.ObterLista<MntProgramacaoMecanicoServicesModel>(sql, new { empresa, revenda, contato, nroSolicitacao, mecanico }, transaction: transaction);
        }

        /// <summary>
        /// Books the selected services for one mechanic, starting at DataAgendada. It rejects the
        /// booking if it would run into the mechanic's next booking. Services are chained one after
        /// another, each starting where the previous one ended. Every failure is rethrown as
        /// BeltaroException carrying only the message.
        /// </summary>
        public void SalvarProgramacaoMecanico(MntProgramacaoMecanicoPostModel model, IDbTransaction transaction = null)
        {
            // Every failure, including the overlap check below, reaches the catch at the end and
            // is rethrown with only its message. Any rollback is left to whoever owns the
            // transaction.
            try
            {
                // RealocaTempo is set to false before the loop. The relocation block inside the
                // loop runs only when it is true.
                model.RealocaTempo = false;
                // Seconds are dropped from the start. Later steps compare it for equality with
                // stored DTA_AGENDAMENTO values and chain it with minute-precision end times.
                model.DataAgendada = model.DataAgendada.ZeraSegundos();
                DateTime dTtFim;
                DateTime dtDataInicio = model.DataAgendada;
                var sql = "select SECAO_OFICINA from OFI_MECANICO where EMPRESA = :Empresa and REVENDA = :Revenda and MECANICO = :Mecanico";
                var secao = DbContext.Obter<string>(sql, model, transaction: transaction);

                // The earliest booking of this mechanic that starts strictly after the requested
                // time, or the OLE Automation zero date when there is none.
                DateTime dTmProxServ = BuscaHoraProximoServico(model.Empresa, model.Revenda, model.Mecanico, model.DataAgendada);
                DateTime dtDataFim = new DateTime();
                decimal duracao = 0.0M;

                // Quantidade is in hours. The total is turned into minutes below, so services of
                // 1.5 h and 0.75 h give 2.25 × 60 = 135 minutes.
                foreach (var servico in model.ServicosSelecionados)
                {
                    duracao += servico.Quantidade;
                }

                duracao *= 60;

                // The end is only computed when a later booking exists. Otherwise dtDataFim stays
                // at DateTime's default (year 1), which compares below the zero-date sentinel, so
                // the check below never fires.
                if (dTmProxServ > DateTime.FromOADate(0))  //Verifica Se existe um Serviço Agendado para a Data
                {
                    // Convert.ToInt32 rounds the decimal minutes to the nearest integer. The end
                    // is computed with the weekday/Saturday timetable logic of
                    // CalculaTerminoAgendamento, so breaks and the lunch gap push it later.
                    dtDataFim = CalculaTerminoAgendamento(model.DataAgendada, Convert.ToInt32(duracao), false, model.Empresa, model.Revenda, model.Mecanico);
                }

                // Only an end strictly after the next booking's start is rejected. Ending exactly
                // when the next booking starts is accepted.
                if (CompareDateTime(dtDataFim, dTmProxServ) > 0)  //Dta Hora Fim é Maior Que Dta Hora Inicio do Próx Serv
                {
                    throw new BeltaroException("Final do serviço selecionado ultrapassa o início de um serviço já agendado.");
                }

                // Services are booked in list order. dtDataInicio is moved to the end of each
                // booked service, so the next one starts there.
                foreach (var servico in model.ServicosSelecionados)
                {
                    if (model.RealocaTempo != null)
                    {
                        if (model.RealocaTempo.Value)
                        {
                            // This block looks for a booking that starts exactly at the current
                            // start. It shifts that booking's start to the end of the current
                            // service, then its end by that booking's own TEMPO hours.
                            sql = @"select * from OFI_PROGRAMACAO_OFICINA where Empresa = :Empresa and Revenda = :Revenda and Mecanico = :Mecanico and Dta_Agendamento = :dtDataInicio ";
                            var programacaoOficina = DbContext.Obter<ProgramacaoOficinaModel>(sql, new { empresa = model.Empresa, revenda = model.Revenda, mecanico = model.Mecanico, dtDataInicio = dtDataInicio }, transaction: transaction);
                            if (programacaoOficina != null)
                            {
                                // The new start of the existing booking is where the current
                                // service, of servico.Quantidade hours, would end.
                                dTtFim = CalculaTerminoAgendamento(dtDataInicio, Convert.ToInt32(servico.Quantidade * 60), false, model.Empresa, model.Revenda, model.Mecanico);
                                if (dTtFim > DateTime.FromOADate(0))
                                {
                                    sql = @"update OFI_PROGRAMACAO_OFICINA 
                                set DTA_AGENDAMENTO = :dtDataFinal
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda
                                  and Mecanico = :Mecanico
                                  and Dta_Agendamento = :dtDataInicio";
                                    // The row is located by its old start time, dtDataInicio, and
                                    // moved to dTtFim.
                                    DbContext.Execute(sql, new { empresa = model.Empresa, revenda = model.Revenda, mecanico = model.Mecanico, dtDataInicio = dtDataInicio, dtDataFinal = dTtFim }, transaction: transaction);
                                }

                                // The existing booking's own duration, TEMPO in hours, is laid out
                                // from its new start to get its new end.
                                dTtFim = CalculaTerminoAgendamento(dTtFim, Convert.ToInt32(programacaoOficina.Tempo * 60), false, model.Empresa, model.Revenda, model.Mecanico);
                                if (dTtFim > DateTime.FromOADate(0))
                                {
                                    sql = @"update OFI_PROGRAMACAO_OFICINA 
                                set DTA_ENCERRAMENTO = :dtDataFinal
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda
                                  and Mecanico = :Mecanico
                                  and Dta_Agendamento = :dtDataInicio";
                                    DbContext.Execute(sql, new { empresa = model.Empresa, revenda = model.Revenda, mecanico = model.Mecanico, dtDataInicio = dtDataInicio, dtDataFinal = dTtFim }, transaction: transaction);
                                }
                            }
                        }
                    }
                    // Names the database so that DataHoraPSql can write a date literal in the
                    // right syntax.
                    var bancoDados = Conexao.BancoDados();
                    // The date literal is inlined into the SQL for whichever database is in use.
                    // It is compared against the exact start time of the current service.
                    sql = @"select * from OFI_PROGRAMACAO_OFICINA where Empresa = :Empresa and Revenda = :Revenda and Mecanico = :Mecanico and Dta_Agendamento = " + ((DateTime?)dtDataInicio).DataHoraPSql(bancoDados);
                    // The start time is inlined as a literal, while company, dealer and mechanic
                    // stay bound parameters.
                    var programacaoOficinas = DbContext.ObterLista<ProgramacaoOficinaModel>(sql, new { empresa = model.Empresa, revenda = model.Revenda, mecanico = model.Mecanico }, transaction: transaction);
                    // A service is written only when no booking of this mechanic starts at this
                    // exact minute. If one does, nothing is inserted for this service,
                    // dtDataInicio is not advanced, and the next service tries the same start. A
                    // null list also skips the insert, since null == 0 is false.
                    if (programacaoOficinas?.Count == 0)
                    {
                        // Quantidade is passed in hours; CalculaFinalAgendamento converts it to
                        // minutes. gravaAgenda true makes it insert the booking row through
                        // GravaTempo.
                        dTtFim = CalculaFinalAgendamento(model.Empresa, model.Revenda, model.Mecanico, servico.Contato, servico.NroSolicitacao, servico.NroLancamento, dtDataInicio, servico.Quantidade, true, transaction);
                        // The next service starts at the returned end. Only a year-1 value,
                        // DateTime's default, leaves the start where it was.
                        if (dTtFim.Year > 1)
                        {
                            dtDataInicio = dTtFim;
                        }
                    }

                    // Services already on an OS have their OS line set to situation 'A' and
                    // assigned to this mechanic. Services without an OS are marked as scheduled on
                    // the request line instead.
                    if (servico.NroOS > 0)
                    {
                        sql = @"select SERV.RETER_INSS, SOL.TIPO_SERVICO_OS, SOS.* from OFI_SERVICO_OS SOS, OFI_SOLICITACAO SOL, OFI_SERVICO SERV where SOS.Empresa = :Empresa and SOS.Revenda = :Revenda and SOS.Nro_Os = :NroOS and SOS.Nro_Lancamento = :NroLancamentoOS and SOL.EMPRESA = SOS.EMPRESA and SOL.REVENDA = SOS.REVENDA and SOL.CONTATO = SOS.CONTATO and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO and SERV.EMPRESA = SOS.EMPRESA and SERV.SERVICO = SOS.SERVICO";
                        // The query checks whether the OS line exists. Only the row count is used.
                        var ordemServico = DbContext.ObterLista<string>(sql, new { empresa = model.Empresa, revenda = model.Revenda, servico.NroOS, servico.NroLancamentoOS }, transaction: transaction);
                        if (ordemServico?.Count > 0)
                        {
                            sql = @"update OFI_SERVICO_OS 
                                set SITUACAO = :Situacao, MECANICO = :Mecanico
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda
                                  and NRO_OS = :NroOS
                                  and NRO_LANCAMENTO = :NroLancamento";
                          // The OS line is found by NroOS and NroLancamentoOS; the anonymous
                          // property name nroLancamento feeds the :NroLancamento marker.
                          DbContext.Execute(sql, new { situacao = "A", mecanico = model.Mecanico, empresa = model.Empresa, revenda = model.Revenda, servico.NroOS, nroLancamento = servico.NroLancamentoOS}, transaction: transaction);
                        }
                    }
                    else
                    {
                        // The request line is updated only if it exists.
                        sql = @"select Count(*) from OFI_SERVICO_SOLICITADO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento";
                        var numeroRegistros = DbContext.ObterScalar<int>(sql, new { empresa = model.Empresa, revenda = model.Revenda, contato = servico.Contato, nroSolicitacao = servico.NroSolicitacao, nroLancamento = servico.NroLancamento }, transaction: transaction);
                        if (numeroRegistros > 0)
                        {
                            sql = @"update OFI_SERVICO_SOLICITADO
                                set AGENDADO = :Agendado, MECANICO = :Mecanico
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda
                                  and CONTATO = :Contato
                                  and NRO_SOLICITACAO = :NroSolicitacao
                                  and NRO_LANCAMENTO = :NroLancamento";
                            // Setting AGENDADO to 'S' takes the line out of
                            // ObterProgramacaoMecanicoServicosData, which skips lines already
                            // marked 'S'.
                            DbContext.Execute(sql, new { agendado = "S", mecanico = model.Mecanico, empresa = model.Empresa, revenda = model.Revenda, contato = servico.Contato, nroSolicitacao = servico.NroSolicitacao, nroLancamento = servico.NroLancamento }, transaction: transaction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception type, stack and inner exception are dropped; callers see
                // one exception type carrying the message.
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Lays out duracao hours of work from dataHoraIni across the mechanic's shifts, one
        /// calendar day per loop pass. It uses the weekday or Saturday timetable depending on what
        /// the calendar reports for the day. It then calls GravaTempo with the start and the end of
        /// the last segment placed, optionally flags earlier paused bookings, and returns the end
        /// that GravaTempo stored in tLcDataHoraFim.
        /// </summary>
        private DateTime CalculaFinalAgendamento(int empresa, int revenda, int mecanico, int contato, int nroSolicitacao, int nroLancamento, DateTime dataHoraIni, decimal duracao, bool gravaAgenda = false, IDbTransaction transaction = null)
        {
            var returnValue = default(DateTime);

            // The OLE Automation zero date is the "not set" value for every time below. The checks
            // "> returnValue" test whether a shift or break time exists.
            returnValue = DateTime.FromOADate(0);
            // Clears the shared end time, so a value from an earlier call is not returned if
            // GravaTempo is never reached.
            tLcDataHoraFim = returnValue;
            var tDlLcHoraFim = returnValue;
            var tLcDataHoraInicio = dataHoraIni;
            var tLcInicioManha = returnValue;
            var tLcFimManha = returnValue;
            var tLcInicioTarde = returnValue;
            var tLcFimTarde = returnValue;
            var tLcIniIntervalo1 = returnValue;
            var tLcFimIntervalo1 = returnValue;
            var tLcIniIntervalo2 = returnValue;
            var tLcFimIntervalo2 = returnValue;
            var tLcInicioManhaSab = returnValue;
            var tLcFimManhaSab = returnValue;
            var tLcInicioTardeSab = returnValue;
            var tLcFimTardeSab = returnValue;
            var tLcIniIntervalo1Sab = returnValue;
            var tLcFimIntervalo1Sab = returnValue;
            var tLcIniIntervalo2Sab = returnValue;
            var tLcFimIntervalo2Sab = returnValue;
            // Opens the write gate for this call, whatever an earlier booking left in it.
            bLcExecutouSQL = true;
            var tLcDataRecurso2 = returnValue;
            var tLcHoraRecurso2 = returnValue;
            var tLcDataRecurso1 = returnValue;
            var tLcHoraRecurso3 = returnValue;
            var tLcDataRecurso3 = returnValue;
            var tLcDataRecurso = returnValue;
            var tLcHoraRecurso = returnValue;
            var tLcDataRecurso6 = returnValue;
            var tLcInicioIntervalo = returnValue;
            var tLcTerminoIntervalo = returnValue;
            // Minutes still to place. It starts at duracao × 60 and shrinks as each shift segment
            // is used.
            var dPlMinutos = 0D;

            {
                // Weekday timetable: the mechanic's HORARIO_OFICINA joined to its timetable row.
                // If either is missing, every weekday time stays unset.
                var sql = @"Select OHM.INICIO_INTERVALO1 InicioIntervalo1, OHM.FINAL_INTERVALO1 FinalIntervalo1, OHM.INICIO_INTERVALO2 InicioIntervalo2, OHM.FINAL_INTERVALO2 FinalIntervalo2, OHM.INICIO_TURNO1 InicioTurno1, OHM.FINAL_TURNO1 FinalTurno1, OHM.INICIO_TURNO2 InicioTurno2, OHM.FINAL_TURNO2 FinalTurno2 from OFI_MECANICO MEC, OFI_HORARIO_MECANICO OHM where MEC.EMPRESA  = :Empresa and MEC.REVENDA  = :Revenda and MEC.MECANICO = :Mecanico and OHM.EMPRESA  = MEC.EMPRESA and OHM.REVENDA  = MEC.REVENDA and OHM.HORARIO_OFICINA = MEC.HORARIO_OFICINA ";
                var horarios = DbContext.Obter<HorariosMecanicoModel>(sql, new { empresa, revenda, mecanico }, transaction: transaction);

                if (horarios != null)
                {
                    // The times are read through their text form. Only hour, minute and second are
                    // used later, because IfTest puts them on the day being processed.
                    tLcInicioManha = horarios.InicioTurno1.ToString().ToDateTime();
                    tLcFimManha = horarios.FinalTurno1.ToString().ToDateTime();
                    tLcInicioTarde = horarios.InicioTurno2.ToString().ToDateTime();
                    tLcFimTarde = horarios.FinalTurno2.ToString().ToDateTime();
                    tLcIniIntervalo1 = horarios.InicioIntervalo1.ToString().ToDateTime();
                    tLcFimIntervalo1 = horarios.FinalIntervalo1.ToString().ToDateTime();
                    tLcIniIntervalo2 = horarios.InicioIntervalo2.ToString().ToDateTime();
                    tLcFimIntervalo2 = horarios.FinalIntervalo2.ToString().ToDateTime();
                }
            }

            {
                // Caso seja Sabado
                  var sql = @"Select OHM.INICIO_INTERVALO1 InicioIntervalo1, OHM.FINAL_INTERVALO1 FinalIntervalo1, OHM.INICIO_INTERVALO2 InicioIntervalo2, OHM.FINAL_INTERVALO2 FinalIntervalo2, OHM.INICIO_TURNO1 InicioTurno1, OHM.FINAL_TURNO1 FinalTurno1, OHM.INICIO_TURNO2 InicioTurno2, OHM.FINAL_TURNO2 FinalTurno2 from OFI_MECANICO MEC, OFI_HORARIO_MECANICO OHM where MEC.EMPRESA  = :Empresa and MEC.REVENDA  = :Revenda and MEC.MECANICO = :Mecanico and OHM.EMPRESA  = MEC.EMPRESA and OHM.REVENDA  = MEC.REVENDA and OHM.HORARIO_OFICINA = MEC.HORARIO_OFICINA_SAB";
                // Same query through HORARIO_OFICINA_SAB. These times are used for any working day
                // the calendar reports with a value other than 3.
                var horarios = DbContext.Obter<HorariosMecanicoModel>(sql, new { empresa, revenda, mecanico  }, transaction: transaction);

                if (horarios != null)
                {
                    tLcInicioManhaSab = horarios.InicioTurno1.ToString().ToDateTime();
                    tLcFimManhaSab = horarios.FinalTurno1.ToString().ToDateTime();
                    tLcInicioTardeSab = horarios.InicioTurno2.ToString().ToDateTime();
                    tLcFimTardeSab = horarios.FinalTurno2.ToString().ToDateTime();
                    tLcIniIntervalo1Sab = horarios.InicioIntervalo1.ToString().ToDateTime();
                    tLcFimIntervalo1Sab = horarios.FinalIntervalo1.ToString().ToDateTime();
                    tLcIniIntervalo2Sab = horarios.InicioIntervalo2.ToString().ToDateTime();
                    tLcFimIntervalo2Sab = horarios.FinalIntervalo2.ToString().ToDateTime();
                }
            }

            // The loop runs only when some timetable has a complete shift to place minutes in.
            var bDlContinuaLCzinho = (tLcInicioManha.Hour > 0 && tLcFimManha.Hour > 0) || (tLcInicioTarde.Hour > 0 && tLcFimTarde.Hour > 0)
                || (tLcInicioManhaSab.Hour > 0 && tLcFimManhaSab.Hour > 0) || (tLcInicioTardeSab.Hour > 0 && tLcFimTardeSab.Hour > 0);

            try
            {
                tLcDataHoraInicio = dataHoraIni;
                // Hours to minutes: 2.25 hours become 135.0 minutes.
                dPlMinutos = Convert.ToDouble(duracao * 60);
                // This loop ends only once the remaining minutes reach 1 or less. If the days
                // visited have no usable shift, the loop never ends.
                while (bDlContinuaLCzinho)
                {
                    // A result of 0 or less marks a non-working day, which is skipped without
                    // using any minutes. 3 selects the weekday timetable, and any other positive
                    // value selects the Saturday one.
                    var bLcResultado = new GerCalendario().VerificaDiaUtil(empresa, revenda, tLcDataHoraInicio.Date);
                    if (bLcResultado > 0)
                    {
                        // All the day's time slots are reset first, so a slot missing from today's
                        // timetable cannot keep yesterday's value.
                        tLcDataRecurso = returnValue;
                        tLcHoraRecurso = returnValue;
                        tLcDataRecurso1 = returnValue;
                        tLcDataRecurso6 = returnValue;
                        tLcDataRecurso2 = returnValue;
                        tLcDataRecurso3 = returnValue;
                        tLcHoraRecurso2 = returnValue;
                        tLcHoraRecurso3 = returnValue;

                        if (bLcResultado == 3)
                        {
                            // Morning start and end, afternoon start and end, break 1 start and
                            // end, and break 2 start and end, all placed on the current date. Any
                            // time with hour 0 becomes the unset sentinel.
                            tLcDataRecurso = IfTest(tLcDataHoraInicio.Date, tLcInicioManha);
                            tLcHoraRecurso = IfTest(tLcDataHoraInicio.Date, tLcFimManha);
                            tLcDataRecurso1 = IfTest(tLcDataHoraInicio.Date, tLcInicioTarde);
                            tLcDataRecurso6 = IfTest(tLcDataHoraInicio.Date, tLcFimTarde);
                            tLcDataRecurso2 = IfTest(tLcDataHoraInicio.Date, tLcIniIntervalo1);
                            tLcDataRecurso3 = IfTest(tLcDataHoraInicio.Date, tLcFimIntervalo1);
                            tLcHoraRecurso2 = IfTest(tLcDataHoraInicio.Date, tLcIniIntervalo2);
                            tLcHoraRecurso3 = IfTest(tLcDataHoraInicio.Date, tLcFimIntervalo2);
                        }
                        else
                        {
                            tLcDataRecurso = IfTest(tLcDataHoraInicio.Date, tLcInicioManhaSab);
                            tLcHoraRecurso = IfTest(tLcDataHoraInicio.Date, tLcFimManhaSab);
                            tLcDataRecurso1 = IfTest(tLcDataHoraInicio.Date, tLcInicioTardeSab);
                            tLcDataRecurso6 = IfTest(tLcDataHoraInicio.Date, tLcFimTardeSab);
                            tLcDataRecurso2 = IfTest(tLcDataHoraInicio.Date, tLcIniIntervalo1Sab);
                            tLcDataRecurso3 = IfTest(tLcDataHoraInicio.Date, tLcFimIntervalo1Sab);
                            tLcHoraRecurso2 = IfTest(tLcDataHoraInicio.Date, tLcIniIntervalo2Sab);
                            tLcHoraRecurso3 = IfTest(tLcDataHoraInicio.Date, tLcFimIntervalo2Sab);
                        }

                        // On later days work resumes at the morning start, or at the afternoon
                        // start if there is no morning shift. On the first day it starts at the
                        // requested time itself.
                        if (tLcDataHoraInicio.Date > dataHoraIni.Date)
                        {
                            if (tLcDataRecurso > returnValue)
                            {
                                // With no morning start the afternoon start is used even if it is
                                // unset too; the shift checks below then skip the day.
                                tLcInicioIntervalo = tLcDataRecurso;
                            }
                            else
                            {
                                tLcInicioIntervalo = tLcDataRecurso1;
                            }
                        }
                        else
                        {
                            tLcInicioIntervalo = tLcDataHoraInicio;
                        }

                        // The end assuming uninterrupted work. Each break or gap crossed later
                        // adds its length to this value.
                        tDlLcHoraFim = tLcInicioIntervalo.AddMinutes(dPlMinutos);
                        // The whole day's placement, including the stop check, sits inside this
                        // block. A day with neither a complete morning nor a complete afternoon
                        // shift never lowers the remaining minutes.
                        if ((tLcDataRecurso > returnValue && tLcHoraRecurso > returnValue) || (tLcDataRecurso1 > returnValue && tLcDataRecurso6 > returnValue))
                        {
                            //Verifica se o serviço termina manhã
                            if (tLcInicioIntervalo >= tLcDataRecurso && tLcInicioIntervalo <= tLcHoraRecurso)
                            {
                                //Validacao estourou almoco
                                if (tLcDataRecurso2 > returnValue && tLcInicioIntervalo < tLcDataRecurso2)
                                {
                                    // If the work would run into break 1, the minutes up to the
                                    // break are used up, the end moves by the break length, and
                                    // work resumes at the break end. Example: morning 08:00–12:00,
                                    // break 10:00–10:15, start 09:00, 135 minutes. The naive end
                                    // is 11:15, which passes 10:00, so 60 minutes are used, 75
                                    // remain, the end becomes 11:30, and work resumes at 10:15.
                                    if (tDlLcHoraFim > tLcDataRecurso2)
                                    {
                                        tLcTerminoIntervalo = tLcDataRecurso2;
                                        dPlMinutos = dPlMinutos - Math.Round(MinuteSpan(tLcTerminoIntervalo, tLcInicioIntervalo), 0);

                                        tDlLcHoraFim = tDlLcHoraFim.AddMinutes(Math.Truncate(MinuteSpan(tLcDataRecurso3, tLcDataRecurso2)));
                                        tLcInicioIntervalo = tLcDataRecurso3;

                                    }
                                }
                                // Se terminar muito cedo ou ficar em intervalo
                                if (tDlLcHoraFim > tLcHoraRecurso)
                                {
                                    tLcTerminoIntervalo = tLcHoraRecurso;
                                }
                                else
                                {
                                    tLcTerminoIntervalo = tDlLcHoraFim;
                                }
                                // Morning segments are rounded to whole minutes before being
                                // subtracted. Afternoon segments are subtracted unrounded.
                                dPlMinutos = dPlMinutos - Math.Round(MinuteSpan(tLcTerminoIntervalo, tLcInicioIntervalo), 0);
                                // If there is an afternoon shift, work continues at its start and
                                // the end moves by the lunch gap. In the example, 12:00 to 13:00
                                // moves the unused end to 12:30. The recorded segment end, 11:30,
                                // is not changed.
                                if (tLcDataRecurso1 > returnValue && tLcDataRecurso6 > returnValue)
                                {
                                    tDlLcHoraFim = tDlLcHoraFim.AddMinutes(Math.Truncate(MinuteSpan(tLcDataRecurso1, tLcHoraRecurso)));
                                    tLcInicioIntervalo = tLcDataRecurso1;
                                }
                                else
                                {
                                    // Without an afternoon shift, the resume point is set to the
                                    // morning end, which keeps the afternoon block below from
                                    // running.
                                    tLcInicioIntervalo = tLcHoraRecurso;
                                }
                            }
                            //Verifica se o serviço termina à tarde
                            if (tLcDataRecurso1 > returnValue && tLcDataRecurso6 > returnValue)
                            {
                                //Apenas se não terminou de manhã restando minutos
                                if (dPlMinutos > 0 && tLcInicioIntervalo >= tLcDataRecurso1 && tLcInicioIntervalo <= tLcDataRecurso6)
                                {
                                    //Validacao estourou almoco
                                    if (tLcHoraRecurso2 > returnValue && tLcInicioIntervalo < tLcHoraRecurso2)
                                    {
                                        // Break 2 is handled like break 1: minutes up to the break
                                        // are used, the end moves by the break length, and work
                                        // resumes at the break end.
                                        if (tDlLcHoraFim > tLcHoraRecurso2)
                                        {
                                            tLcTerminoIntervalo = tLcHoraRecurso2;

                                            dPlMinutos = dPlMinutos - MinuteSpan(tLcTerminoIntervalo, tLcInicioIntervalo);

                                            tDlLcHoraFim = tDlLcHoraFim.AddMinutes(MinuteSpan(tLcHoraRecurso3, tLcHoraRecurso2));

                                            tLcInicioIntervalo = tLcHoraRecurso3;
                                        }
                                    }
                                    // The afternoon segment stops at the afternoon end or at the
                                    // moved end, whichever is earlier. Minutes left over carry to
                                    // the next working day.
                                    if (tDlLcHoraFim > tLcDataRecurso6)
                                    {
                                        tLcTerminoIntervalo = tLcDataRecurso6;

                                    }
                                    else
                                    {
                                        tLcTerminoIntervalo = tDlLcHoraFim;
                                    }

                                    dPlMinutos = dPlMinutos - MinuteSpan(tLcTerminoIntervalo, tLcInicioIntervalo);
                                }
                            }

                            // Up to one leftover minute is accepted as done, so rounding
                            // remainders such as 0.6 minutes do not cause another day's pass.
                            if (dPlMinutos <= 1)
                            {
                                bDlContinuaLCzinho = false;
                            }
                        }
                    }
                    // Always moves to the next calendar day; on that day, the check above snaps
                    // the start to the first shift.
                    tLcDataHoraInicio = tLcDataHoraInicio.AddDays(1);
                }

                // tLcTerminoIntervalo is the end of the last segment placed. For work spanning
                // days it lies on the last day. With gravaAgenda false, GravaTempo only records it
                // in tLcDataHoraFim.
                GravaTempo(dataHoraIni, tLcTerminoIntervalo, gravaAgenda, empresa, revenda, mecanico, nroLancamento, contato, nroSolicitacao, duracao, transaction);

                // After a successful insert, this service line's bookings in situation 'P' move to
                // 'E'. The flag then records whether exactly one row was updated.
                if (gravaAgenda)
                {
                    if (bLcExecutouSQL)
                    {
                        var sql = @"update OFI_PROGRAMACAO_OFICINA set SITUACAO = 'E' where EMPRESA = :Empresa  and REVENDA = :Revenda  and CONTATO = :Contato  and NRO_SOLICITACAO = :NroSolicitacao  and NRO_LANCAMENTO  = :NroLancamento  and SITUACAO = 'P'";
                        bLcExecutouSQL = DbContext.Execute(sql, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao, nroLancamento = nroLancamento }, transaction: transaction) == 1;
                    }
                }

                returnValue = tLcDataHoraFim;

            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception with the original's message and inner exception.
                // The original exception itself, its type and its stack are not kept.
                throw new Exception(ex.Message, ex.InnerException);
            }

            return returnValue;
        }

        /// <summary>
        /// Stores the end time in the shared field. When asked to record the booking, it inserts
        /// one OFI_PROGRAMACAO_OFICINA row built as a SQL string with inlined values. The write
        /// happens only while bLcExecutouSQL is true, and the flag is updated to whether exactly
        /// one row was inserted. It returns true whenever it does not throw.
        /// </summary>
        private bool GravaTempo(DateTime tPfDataInicio, DateTime tPfDataFim, bool bPfGravaAgenda, int empresa, int revenda, int mecanico, int iPfNroLancamento, int iPfContato, int iPfNroSolicitacao, decimal duracao, IDbTransaction transaction = null)
        {
            // Set before any check, so CalculaFinalAgendamento gets the end even when nothing is
            // written.
            tLcDataHoraFim = tPfDataFim;
            var iLcNroOS = 0;
            var iLcNroOSLanc = 0;
            var bancoDados = Conexao.BancoDados();

            try
            {
                if (bPfGravaAgenda)
                {
                    // Without a positive contact and request number nothing is inserted.
                    if (iPfContato > 0 && iPfNroSolicitacao > 0)
                    {
                        var sql = @"Select SECAO_OFICINA from OFI_MECANICO  where EMPRESA  = :Empresa   and REVENDA  = :Revenda   and MECANICO = :Mecanico";
                        var cLcSecao = DbContext.Obter<string>(sql, new { empresa, revenda, mecanico }, transaction: transaction);
                        sql = @"Select TIPO_SERVICO from OFI_SOLICITACAO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :Nro_Solicitacao";
                        var cLcTipoServico = DbContext.Obter<string>(sql, new { empresa = empresa, revenda = revenda, contato = iPfContato, nro_Solicitacao = iPfNroSolicitacao }, transaction: transaction);
                        iLcNroOS = 0;
                        iLcNroOSLanc = 0;
                        // A request line linked to an OS line gives the booking the OS numbers and
                        // type 'O'. Otherwise the type is 'A' and both OS columns are null.
                        if (iPfNroLancamento > 0)
                        {
                            sql = @"Select NRO_OS NroOs, NRO_LANCAMENTO NroLancamento from OFI_SERVICO_OS where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO_SOL = :NroLancamentoSol";
                            var tabSERVOS = DbContext.Obter<ServicoOSModel>(sql, new { empresa, revenda, contato = iPfContato, nroSolicitacao = iPfNroSolicitacao, nroLancamentoSol = iPfNroLancamento }, transaction: transaction);

                            if (tabSERVOS != null)
                            {
                                iLcNroOS = tabSERVOS.NroOS;
                                iLcNroOSLanc = tabSERVOS.NroLancamento;
                            }
                        }

                        // Column order here must match the order in which values are appended
                        // below.
                        sql = @"Insert into OFI_PROGRAMACAO_OFICINA(EMPRESA, REVENDA, MECANICO, DTA_AGENDAMENTO, DTA_ENCERRAMENTO, SECAO_OFICINA, TEMPO, SITUACAO, TIPO, TIPO_SERVICO, CONTATO, NRO_SOLICITACAO, NRO_LANCAMENTO, NRO_OS, NRO_LANCAMENTO_OS";
                        // Company, dealer and mechanic are written as numbers. Start and end are
                        // written as date literals for the current database.
                        sql += ") values (" + empresa.ToString() + "," + revenda.ToString() + "," + mecanico.ToString() + "," + ((DateTime?)tPfDataInicio).DataHoraPSql(bancoDados) + "," + ((DateTime?)tPfDataFim).DataHoraPSql(bancoDados) + ",";
                        if (!string.IsNullOrEmpty(cLcSecao))
                        {
                            // The value written is the first character of the section code,
                            // unquoted, taken by FirstOrDefault on the string.
                            sql += cLcSecao.FirstOrDefault().ToString() + ",";
                        }
                        else
                        {
                            sql += "null, ";
                        }
                        // TEMPO gets the duration in hours with two decimals. Any comma is turned
                        // into a dot so that a culture using a decimal comma still yields a SQL
                        // number: 2.25 gives "2.25" either way. The booking situation is always
                        // 'A'.
                        sql += duracao.ToString("N2").Replace(",", ".") + ", 'A', ";
                        if (iLcNroOS > 0)
                        {
                            sql += "'O', ";
                        }
                        else
                        {
                            sql += "'A', ";
                        }
                        // The service type is quoted with any single quotes doubled. When missing,
                        // an empty string literal is written instead of null.
                        sql += ((!string.IsNullOrEmpty(cLcTipoServico) ? "'" + cLcTipoServico.Replace("'", "''") + "'" : "''") + ", " + iPfContato.ToString() + ", " + iPfNroSolicitacao.ToString() + ", ");
                        if (iPfNroLancamento > 0)
                        {
                            sql += iPfNroLancamento.ToString() + ", ";
                        }
                        else
                        {
                            sql += "null, ";
                        }
                        if (iLcNroOS > 0)
                        {
                            sql += iLcNroOS.ToString() + ", " + iLcNroOSLanc.ToString() + " )";
                        }
                        else
                        {
                            sql += "null, null )";
                        }
                        // Skipped if an earlier statement in this booking did not affect exactly
                        // one row.
                        if (this.bLcExecutouSQL)
                        {
                            this.bLcExecutouSQL = DbContext.Execute(sql, null, transaction: transaction) == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Same rewrapping as in CalculaFinalAgendamento: message and inner exception only.
                throw new Exception(ex.Message, ex.InnerException);
            }

            return true;
        }

        /// <summary>
        /// Minutes from the second argument to the first, fractional and possibly negative. For
        /// (10:00, 09:00) it gives 60.
        /// </summary>
        private double MinuteSpan(DateTime tLcFimIntervalo1, DateTime tLcIniIntervalo2)
        {
            return (tLcFimIntervalo1 - tLcIniIntervalo2).TotalMinutes;
        }

        /// <summary>
        /// Puts the clock time of tPfHora on the date of tPfData, for example 08:30 on the
        /// processed day. If the hour is 0 it returns the zero-date sentinel, so a time such as
        /// 00:45 counts as "no such shift or break".
        /// </summary>
        private DateTime IfTest(DateTime tPfData, DateTime tPfHora)
        {
            if (tPfHora.Hour > 0)
            {
                return new DateTime(tPfData.Year, tPfData.Month, tPfData.Day, tPfHora.Hour, tPfHora.Minute, tPfHora.Second);
            }

            return DateTime.FromOADate(0);
        }

        /// <summary>
        /// -1, 0 or 1 as double, depending on whether the first time is earlier than, equal to or
        /// later than the second.
        /// </summary>
        private double CompareDateTime(DateTime inicio, DateTime final)
        {
            if (inicio < final)
            {
                return -1;
            }
            else if (inicio > final)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Works time between two clock times, using time of day only, so the dates are ignored and
        /// a span past midnight comes out negative. For a mechanic (tipoConsultor false) it
        /// subtracts break 1, the lunch gap between shifts and break 2 when the span covers them.
        /// Consultors get the raw difference. Example: 08:00 to 14:00 with break 1 10:00–10:15,
        /// morning end 12:00 and afternoon start 13:00 gives 6:00 − 0:15 − 1:00 = 4:45.
        /// </summary>
        public TimeSpan CalculaDuracaoAgendamento(DateTime horaIni, DateTime horaFim, bool tipoConsultor, int empresa, int revenda, int codigo, IDbTransaction transaction = null)
        {
            var returnValue = new TimeSpan();
            returnValue = horaFim.TimeOfDay - horaIni.TimeOfDay;

            if (!tipoConsultor)
            {
                // Reads only the weekday timetable (HORARIO_OFICINA), whatever day horaIni falls
                // on.
                var sql = @"select B.INICIO_INTERVALO1 InicioIntervalo1,
                                                                                            B.FINAL_INTERVALO1 FinalIntervalo1,
                                                                                            B.INICIO_INTERVALO2 InicioIntervalo2,
                                                                                            B.FINAL_INTERVALO2 FinalIntervalo2,
                                                                                            B.FINAL_TURNO1 FinalTurno1,
                                                                                            B.FINAL_TURNO2 FinalTurno2,
                                                                                            B.INICIO_TURNO1 InicioTurno1,
                                                                                            B.INICIO_TURNO2 InicioTurno2
                                                                                    from OFI_HORARIO_MECANICO B
                                                                                    where B.EMPRESA = (select A.EMPRESA
                                                                                                        from OFI_MECANICO A
                                                                                                        where A.EMPRESA = B.EMPRESA
                                                                                                            and A.REVENDA = B.REVENDA
                                                                                                            and A.HORARIO_OFICINA = B.HORARIO_OFICINA
                                                                                                            and A.EMPRESA = :empresa
                                                                                                            and A.REVENDA = :revenda
                                                                                                            and A.MECANICO = :codigo) ";
                var intervalosMecanico = DbContext.Obter<HorariosMecanicoModel>(sql, new { empresa = empresa, revenda = revenda, codigo = codigo }, transaction: transaction);

                // Without a timetable row the raw difference is returned unchanged.
                if (!(intervalosMecanico is null))
                {
                    returnValue = ValidacoesDatasDuracaoAgendamento(intervalosMecanico, returnValue, horaIni, horaFim);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Each break, and the lunch gap, is subtracted only when the start is before it begins and
        /// the end is after it ends. A span that starts or ends inside a break keeps the full
        /// difference. The three checks are independent, so each can subtract.
        /// </summary>
        private TimeSpan ValidacoesDatasDuracaoAgendamento(HorariosMecanicoModel intervalosMecanico, TimeSpan duracao, DateTime horaIni, DateTime horaFim)
        {
            if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) < 0)
            {
                if (horaFim.TimeOfDay.CompareTime(intervalosMecanico.FinalIntervalo1.TimeOfDay) > 0)
                {
                    duracao -= (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                }
            }

            // The lunch gap only counts when both the morning end and the afternoon start have a
            // nonzero hour.
            if (intervalosMecanico.FinalTurno1.TimeOfDay.Hours != 0)
            {
                if (intervalosMecanico.InicioTurno2.TimeOfDay.Hours != 0)
                {
                    if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) < 0)
                    {
                        if (horaFim.TimeOfDay.CompareTime(intervalosMecanico.InicioTurno2.TimeOfDay) > 0)
                        {
                            duracao -= (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                        }
                    }
                }
            }

            if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) < 0)
            {
                if (horaFim.TimeOfDay.CompareTime(intervalosMecanico.FinalIntervalo2.TimeOfDay) > 0)
                {
                    duracao -= (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                }
            }

            return duracao;
        }

        /// <summary>
        /// Finds when work of duracao minutes starting at horaIni ends, pushing the end past breaks
        /// and the lunch gap it crosses. Work that runs past the day end moves its overflow to the
        /// next working day. The timetable is chosen per day, weekday or Saturday. inicio changes
        /// the checks to look at where the end lands rather than what the span crosses. antecipando
        /// changes how breaks are applied and checks whether the end falls before the day's first
        /// shift. For consultors no timetable is used. The result always has seconds cleared.
        /// </summary>
        public DateTime CalculaTerminoAgendamento(DateTime horaIni, int duracao, bool tipoConsultor, int empresa, int revenda, int codigo, bool inicio = false, bool antecipando = false, IDbTransaction transaction = null)
        {
            // Raw end before any adjustment, for example 09:00 + 135 minutes = 11:15.
            var dTmTermino = horaIni.AddMinutes(duracao);
            var sql = string.Empty;
            var bPrimeiraVez = true;
            HorariosMecanicoModel intervalosMecanico = null;
            var dTmFim = DateTime.FromOADate(0);
            var dTmHoraInicioTurno = DateTime.FromOADate(0);
            var dbMinutosExtrapolados = 0D;

            if (!tipoConsultor)
            {
                // The body repeats only when the end runs past the day end, restarting on the
                // next working day with the overflowing minutes. Otherwise bPrimeiraVez is cleared
                // at the end, so the overflow to the previous working day is never applied.
                while (bPrimeiraVez)
                {
                    sql = @"select B.INICIO_INTERVALO1 InicioIntervalo1, B.FINAL_INTERVALO1 FinalIntervalo1, B.INICIO_INTERVALO2 InicioIntervalo2, B.FINAL_INTERVALO2 FinalIntervalo2, B.FINAL_TURNO1 FinalTurno1, B.FINAL_TURNO2 FinalTurno2, B.INICIO_TURNO1 InicioTurno1, B.INICIO_TURNO2 InicioTurno2 from OFI_HORARIO_MECANICO B where B.EMPRESA = (select A.EMPRESA from OFI_MECANICO A where A.EMPRESA = B.EMPRESA and A.REVENDA = B.REVENDA ";
                    // The Saturday timetable is chosen when DiaDaSemana returns the text "sábado"
                    // for the current day; any other text uses the weekday timetable.
                    if (horaIni.DiaDaSemana() == "sábado")
                    {
                        sql += @"and A.HORARIO_OFICINA_SAB = B.HORARIO_OFICINA ";
                    }
                    else
                    {
                        sql += @"and A.HORARIO_OFICINA = B.HORARIO_OFICINA ";
                    }

                    sql += @"and A.EMPRESA = :Empresa and A.REVENDA = :Revenda and A.MECANICO = :Mecanico )";
                    intervalosMecanico = DbContext.Obter<HorariosMecanicoModel>(sql, new { empresa, revenda, mecanico = codigo }, transaction: transaction);

                    if (intervalosMecanico != null)
                    {
                        // On a pass after an overflow, the day restarts at its first-shift start
                        // and the end becomes that start plus the overflowing minutes, before
                        // breaks are applied again.
                        if (dbMinutosExtrapolados > 0)
                        {
                            horaIni = horaIni.Date + intervalosMecanico.InicioTurno1.TimeOfDay;
                            dTmTermino = horaIni.AddMinutes(dbMinutosExtrapolados);
                        }

                        var tsTurno = new TimeSpan();

                        // The day ends at the afternoon end if it is after midnight, otherwise at
                        // the morning end.
                        if (intervalosMecanico.FinalTurno2.TimeOfDay.MinutesBetween(tsTurno) > 0)
                        {
                            dTmFim = intervalosMecanico.FinalTurno2;
                        }
                        else
                        {
                            dTmFim = intervalosMecanico.FinalTurno1;
                        }

                        dTmHoraInicioTurno = intervalosMecanico.InicioTurno1;

                        if (antecipando)
                        {
                            if (inicio)
                            {
                                // In antecipando with inicio, an end that lands inside break 2 is
                                // moved to the break end when duracao is 0, and pulled back by the
                                // break length otherwise.
                                if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalIntervalo2.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) >= 0)
                                    {
                                        if (duracao == 0)
                                        {
                                            dTmTermino += (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                                        }
                                        else
                                        {
                                            dTmTermino -= (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In antecipando without inicio, the end moves later by the break
                                // 2 length when the start is before break 2 and the end is after
                                // its start.
                                if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) > 0)
                                    {
                                        dTmTermino += (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                                    }
                                }
                            }

                            // The lunch gap is handled the same two ways, and only when both the
                            // morning end and the afternoon start have a nonzero hour.
                            if (intervalosMecanico.FinalTurno1.TimeOfDay.Hours != 0)
                            {
                                if (intervalosMecanico.InicioTurno2.TimeOfDay.Hours != 0)
                                {
                                    if (inicio)
                                    {
                                        if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioTurno2.TimeOfDay) < 0)
                                        {
                                            if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) >= 0)
                                            {
                                                if (duracao == 0)
                                                {
                                                    dTmTermino += (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                                                }
                                                else
                                                {
                                                    dTmTermino -= (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) < 0)
                                        {
                                            if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) > 0)
                                            {
                                                dTmTermino += (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                                            }
                                        }
                                    }
                                }
                            }

                            // Break 1 in antecipando mode: with inicio, an end between the break 1
                            // start and the break 2 start is adjusted by the break 1 length, later
                            // for zero duration and earlier otherwise.
                            if (inicio)
                            {
                                if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) >= 0)
                                    {
                                        if (duracao == 0)
                                        {
                                            dTmTermino += (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                                        }
                                        else
                                        {
                                            dTmTermino -= (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) > 0)
                                    {
                                        dTmTermino += (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Normal mode applies break 1, then the lunch gap, then break 2. Each
                            // step sees the end already moved by the previous one. Example with
                            // break 1 10:00–10:15, morning end 12:00, afternoon start 13:00: 09:00
                            // + 180 minutes = 12:00, break 1 moves it to 12:15, which is past
                            // 12:00, so the gap moves it to 13:15.
                            if (inicio)
                            {
                                // With inicio, break 1 is added whenever the end lands between the
                                // break 1 start and the break 2 start, whatever the start time.
                                if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) >= 0)
                                    {
                                        dTmTermino += (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                                    }
                                }
                            }
                            else
                            {
                                // Without inicio, break 1 is added only when the start is before
                                // it and the end is after its start. For 09:00 + 135 minutes,
                                // 11:15 becomes 11:30.
                                if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) < 0)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo1.TimeOfDay) > 0)
                                    {
                                        dTmTermino += (intervalosMecanico.FinalIntervalo1.TimeOfDay - intervalosMecanico.InicioIntervalo1.TimeOfDay);
                                    }
                                }
                            }

                            if (intervalosMecanico.FinalTurno1.TimeOfDay.Hours != 0)
                            {
                                if (intervalosMecanico.InicioTurno2.TimeOfDay.Hours != 0)
                                {
                                    if (inicio)
                                    {
                                        if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioTurno2.TimeOfDay) < 0)
                                        {
                                            if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) >= 0)
                                            {
                                                dTmTermino += (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) < 0)
                                        {
                                            if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalTurno1.TimeOfDay) > 0)
                                            {
                                                dTmTermino += (intervalosMecanico.InicioTurno2.TimeOfDay - intervalosMecanico.FinalTurno1.TimeOfDay);
                                            }
                                        }
                                    }
                                }
                            }

                            if (intervalosMecanico != null)
                            {
                                if (inicio)
                                {
                                    if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.FinalIntervalo2.TimeOfDay) < 0)
                                    {
                                        // With inicio, an end inside break 2 is moved to the break
                                        // end.
                                        if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) >= 0)
                                        {
                                            dTmTermino += (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without inicio, break 2 is added when the span crosses its
                                    // start.
                                    if (horaIni.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) < 0)
                                    {
                                        if (dTmTermino.TimeOfDay.CompareTime(intervalosMecanico.InicioIntervalo2.TimeOfDay) > 0)
                                        {
                                            dTmTermino += (intervalosMecanico.FinalIntervalo2.TimeOfDay - intervalosMecanico.InicioIntervalo2.TimeOfDay);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Cleared so the next pass reloads the timetable for the new day, which may be
                    // a Saturday.
                    intervalosMecanico = null;

                    var Calendario = new GerCalendario();

                    if (antecipando)
                    {
                        // The first-shift start is placed on horaIni's date so it can be compared
                        // with the end.
                        dTmHoraInicioTurno = horaIni.Date + dTmHoraInicioTurno.TimeOfDay;
                        if (CompareDateTime(dTmTermino, dTmHoraInicioTurno) < 0)
                        {
                            // Records how many minutes the end falls before the first-shift start
                            // and moves horaIni to the previous working day. The loop still ends
                            // after this pass.
                            dbMinutosExtrapolados = dTmTermino.TimeOfDay.MinutesBetween(dTmHoraInicioTurno.TimeOfDay);

                            horaIni = Calendario.BuscaDiaUtilAnterior(empresa, revenda, horaIni);
                        }
                    }
                    else
                    {
                        // The timetable's day end is put on horaIni's date before comparing with
                        // dTmTermino. A day end of 00:00 (no timetable found) has no overflow.
                        dTmFim = horaIni.Date + dTmFim.TimeOfDay;
                        if (dTmFim.TimeOfDay > TimeSpan.Zero && CompareDateTime(dTmTermino, dTmFim) > 0)  //Comparar quando passar do Dia
                        {
                            // Minutes past the day end. With a day end of 18:00 and an end of
                            // 19:10 they are 70. The next pass starts on the next working day
                            // after horaIni, at first-shift start + 70 minutes, for example 08:00
                            // → 09:10, before its own breaks.
                            dbMinutosExtrapolados = dTmTermino.TimeOfDay.MinutesBetween(dTmFim.TimeOfDay);

                            horaIni = Calendario.ProximoDiaUtil(empresa, revenda, horaIni.AddDays(1));
                            continue;
                        }
                    }

                    bPrimeiraVez = false;
                }
            }

            // Seconds and milliseconds are cleared, so the caller's equality checks and chained
            // starts work at minute precision.
            return new DateTime(dTmTermino.Year, dTmTermino.Month, dTmTermino.Day, dTmTermino.Hour, dTmTermino.Minute, 0, 0);
        }

        /// <summary>
        /// Checks, without writing anything, whether TempoAgendamento hours from DataAgendada would
        /// run into the mechanic's next booking. It uses the same rule as the first part of
        /// SalvarProgramacaoMecanico.
        /// </summary>
        public void SelecionarServicoMecanico(MntProgramacaoMecanicoSelecionarServicosModel model)
        {
            try
            {
                DateTime dTmProxServ = BuscaHoraProximoServico(model.Empresa, model.Revenda, model.Mecanico, model.DataAgendada);
                DateTime dtDataFim = new DateTime();
                int duracao;

                // Hours to minutes in integer arithmetic: 2 hours become 120.
                duracao = model.TempoAgendamento * 60;

                if (dTmProxServ > DateTime.FromOADate(0))  //Verifica Se existe um Serviço Agendado para a Data
                {
                    dtDataFim = CalculaTerminoAgendamento(model.DataAgendada, duracao, false, model.Empresa, model.Revenda, model.Mecanico);
                }

                // Ending exactly at the next booking's start is allowed; only a later end fails.
                if (CompareDateTime(dtDataFim, dTmProxServ) > 0)  //Dta Hora Fim é Maior Que Dta Hora Inicio do Próx Serv
                {
                    throw new BeltaroException("Final do serviço selecionado ultrapassa o início de um serviço já agendado.", null, 412);
                }
            }
            catch (Exception ex)
            {
                // This catch also wraps the 412 thrown above, so the caller gets a new
                // BeltaroException built from the message only.
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Earliest booking start of the mechanic strictly after dataAgendada, or the OLE
        /// Automation zero date when no row comes back. The query is run without a transaction
        /// argument.
        /// </summary>
        private DateTime BuscaHoraProximoServico(int empresa, int revenda, int mecanico, DateTime dataAgendada)
        {
            var sql = @"Select min(DTA_AGENDAMENTO) DtaAgendamento from OFI_PROGRAMACAO_OFICINA where EMPRESA  = :Empresa and REVENDA  = :Revenda and MECANICO = :Mecanico and DTA_AGENDAMENTO > :dataAgendada";
          var dTmProxHoraServ = DbContext.Obter<DataAgendamento>(sql, new { empresa, revenda, mecanico, dataAgendada  });
            if (dTmProxHoraServ == null)
            {
                return DateTime.FromOADate(0);
            }

            return dTmProxHoraServ.DtaAgendamento;
        }

        /// <summary>
        /// Lists every booking of one contact, newest start first, with mechanic name, section, OS
        /// line situation, booking type, service type, request, labour description and colour as
        /// readable text. It then sets the last booking end and a delivery time. The delivery time
        /// comes from the service record if stored, or else from the last end plus the test/wash
        /// minutes.
        /// </summary>
        public ObterServicosAgendadosResponse ObterServicosAgendados(ObterServicosAgendadosRequest request)
        {
         var sql = @"SELECT OPO.EMPRESA Empresa,
                        	      OPO.REVENDA Revenda,
                        	      OPO.MECANICO Mecanico,
                        	      (SELECT OFM.NOME
                        	       FROM OFI_MECANICO OFM
                        	       WHERE OFM.EMPRESA = OPO.EMPRESA
                        		     AND OFM.REVENDA = OPO.REVENDA
                        		     AND OFM.MECANICO = OPO.MECANICO) NomeMecanico,
                        	      OPO.DTA_AGENDAMENTO DtaAgendamento,
                        	      OPO.DTA_ENCERRAMENTO DtaEncerramento,
                        	      OPO.TEMPO Tempo, ";
         // Oracle joins text with ||. SQL Server casts each part to varchar and uses +. The same
         // choice is repeated for each "code - description" column below.
         if (DbContext.IsOracle())
         {
                    sql += @" (select (SEO.SECAO_OFICINA || ' - ' || SEO.DES_SECAO) ";
         }
         else
         {
                    sql += @" (select (CAST(SEO.SECAO_OFICINA AS varchar(1000))+ ' - ' + CAST(SEO.DES_SECAO AS varchar(1000))) ";
         }
                    // Situation labels come from the outer-joined OS line, so bookings without an
                    // OS get a null situation. Codes not listed also give null.
                    sql += @"  	        FROM OFI_SECAO SEO
                        	        WHERE SEO.EMPRESA = OPO.EMPRESA
                        	      	AND SEO.REVENDA = OPO.REVENDA
                        	      	AND SEO.SECAO_OFICINA = OPO.SECAO_OFICINA) SecaoOficina,
                        	      (CASE OSO.SITUACAO WHEN 'A' THEN 'Agendado'
                        	      	WHEN 'F' THEN 'Encerrado'
                        	      	WHEN 'N' THEN 'Encerrado'
                        	      	WHEN 'P' THEN 'Parado'
                        	      	WHEN 'E' THEN 'Executando'
                        	      END) Situacao,
                        	      (CASE OPO.TIPO WHEN 'A' THEN 'Agendamento'
                        	      	WHEN 'I' THEN 'Improdutivo'
                        	      	WHEN 'O' THEN 'Ordem de Serviço'
                        	      END) Tipo, ";
         if (DbContext.IsOracle())
         {
                    sql += @" (select (OTS.TIPO_SERVICO || ' - ' || OTS.DES_TIPO_SERVICO) ";
         }
         else
         {
                    sql += @" (select (CAST(OTS.TIPO_SERVICO AS varchar(1000))+ ' - ' + CAST(OTS.DES_TIPO_SERVICO AS varchar(1000))) ";
         }
                    sql +=@"  	FROM OFI_TIPO_SERVICO OTS
                        	WHERE OTS.EMPRESA = OPO.EMPRESA
                        		AND OTS.REVENDA = OPO.REVENDA
                        		AND OTS.TIPO_SERVICO = OPO.TIPO_SERVICO) TipoServico,
                        	OPO.CONTATO Contato, ";
         if (DbContext.IsOracle())
         {
                    sql += @" (select (OSL.NRO_SOLICITACAO || ' - ' || OSL.DES_SOLICITACAO) ";
         }
         else
         {
                    sql += @" (select (CAST(OSL.NRO_SOLICITACAO AS varchar(1000))+ ' - ' + CAST(OSL.DES_SOLICITACAO AS varchar(1000))) ";
         }
                    sql +=@"       FROM OFI_SOLICITACAO OSL
                        	 WHERE OSL.EMPRESA = OPO.EMPRESA
                        		AND OSL.REVENDA = OPO.REVENDA
                        		AND OSL.CONTATO = OPO.CONTATO
                        		AND OSL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO) NroSolicitacao,
                        	OPO.NRO_LANCAMENTO NroLancamento,
                        	OPO.NRO_OS NroOs,
                        	OPO.NRO_LANCAMENTO_OS NroLancamentoOs, ";
         if (DbContext.IsOracle())
         {
                    sql += @" (select (X.MAODEOBRA || ' - ' || X.DES_RESUMIDA) ";
         }
         else
         {
                    sql += @" (select (CAST(X.MAODEOBRA AS varchar(1000))+ ' - ' + CAST(X.DES_RESUMIDA AS varchar(1000))) ";
         }
                    // Labour description for the booked request line, reached through the service
                    // to its labour code.
                    sql +=@"   	   FROM OFI_SERVICO Z, OFI_SERVICO_SOLICITADO Y, OFI_MAODEOBRA X
                         	  WHERE Y.EMPRESA = OPO.EMPRESA
                        		AND Y.REVENDA = OPO.REVENDA
                        		AND Y.CONTATO = OPO.CONTATO
                        		AND Y.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                        		AND Y.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO
                        		AND Y.EMPRESA = Z.EMPRESA
                        		AND Y.SERVICO = Z.SERVICO
                        		AND Z.EMPRESA = X.EMPRESA
                        		AND Z.MAODEOBRA = X.MAODEOBRA) MaoDeObra,
                        	( SELECT CORES.DESCRICAO
                        	FROM OFI_SOLICITACAO SOL, VWB_CORES_SERVICO CORES
                        	WHERE SOL.EMPRESA = OPO.EMPRESA
                        		AND SOL.REVENDA = OPO.REVENDA
                        		AND SOL.CONTATO = OPO.CONTATO
                        		AND SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                        		AND SOL.ID_VWB_COR_SERVICO = CORES.ID) CorVw
                        FROM OFI_PROGRAMACAO_OFICINA OPO
                        LEFT OUTER JOIN OFI_SERVICO_OS OSO ON
                        	(OSO.EMPRESA = OPO.EMPRESA
                        	AND OSO.REVENDA = OPO.REVENDA
                        	AND OSO.NRO_OS = OPO.NRO_OS
                        	AND OSO.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO_OS),
                        	OFI_ATENDIMENTO OAT
                        WHERE OPO.EMPRESA = :Empresa
                        	AND OPO.REVENDA = :Revenda
                        	AND OPO.CONTATO = :Contato
                        	AND OAT.EMPRESA = OPO.EMPRESA
                        	AND OAT.REVENDA = OPO.REVENDA
                        	AND OAT.CONTATO = OPO.CONTATO
                        ORDER BY
                        	OPO.DTA_AGENDAMENTO DESC";

            // The parameters bind by name to :Empresa, :Revenda and :Contato. This query runs
            // without a transaction.
            var response = new ObterServicosAgendadosResponse()
            {
                ServicosAgendados = DbContext.ObterLista<ObterServicosAgendadosModel>(sql, new { empresa = request.Empresa,
                revenda = request.Revenda, contato = request.Contato  }),
            };

            // Without any bookings this stays at the current time and DataHoraUltimoServico is not
            // set.
            var dataHoraUltimo = DateTime.Now;
            if (response.ServicosAgendados.Count > 0)
            {
                // Rows are ordered by start time, not end time, so the latest end is found by
                // scanning all rows. Ends of 10:00, 12:00 and 11:00 give 12:00.
                var item = response.ServicosAgendados.FirstOrDefault();
                if (item != null)
                {
                    dataHoraUltimo = item.DtaEncerramento;
                }

                foreach (var servicos in response.ServicosAgendados)
                {
                    if (CompareDateTime(dataHoraUltimo, servicos.DtaEncerramento) < 0)
                    {
                        dataHoraUltimo = servicos.DtaEncerramento;
                    }
                }

                response.DataHoraUltimoServico = dataHoraUltimo;
            }

            // A stored delivery time on the service record takes precedence.
            var atendimento = ofiAtendimento.ObterAtendimento(request.Empresa, request.Revenda, request.Contato);

            if (atendimento != null)
            {
                if (atendimento.DtaEntrega.HasValue)
                {
                    response.DataHoraEntrega = atendimento.DtaEntrega.Value;
                }
            }

            // Year 1 means no delivery time was set. Example: last end 16:30 plus a 30-minute
            // parameter gives 17:00. With no bookings the current time is used as the base.
            if (response.DataHoraEntrega.Year == 1)
            {
                dataHoraUltimo = dataHoraUltimo.AddMinutes(ofiParametroModulo.ObterTempoTesteLavagem(request.Empresa, request.Revenda));
                response.DataHoraEntrega = dataHoraUltimo;
            }

            return response;
        }

        /// <summary>
        /// Returns true or throws a BeltaroException with status 412 carrying the message that
        /// OfiAtendimentoModulo filled through the ref argument; it never returns false.
        /// </summary>
        public bool AgendamentoMecanicoPermitido(int empresa, int revenda, long contato, DateTime horario)
        {
            var mensagem = "";

            if (!new OfiAtendimentoModulo().AgendamentoMecanicoPermitido(empresa, revenda, contato, horario, ref mensagem))
            {
                throw new BeltaroException(mensagem, null, 412);
            }

            return true;
        }
    }
}
