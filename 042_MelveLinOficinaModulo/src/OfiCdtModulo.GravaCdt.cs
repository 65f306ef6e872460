/*
 * Records a mechanic's time entry on a work order service and keeps the related OFI_CDT and
 * OFI_SERVICO_OS rows in step. GravaCDT first reads the mechanic's shift and break times and the
 * CDT parameters. It then opens one transaction and passes it through every write: sequence and
 * NroLancamento, idle time, the start entry, the mechanic's open flag, the service line data, and
 * finally the closing stage. The helpers here move a closing time out of a break or a shift gap,
 * split entries at the first break, zero charged hours under apportionment, and build the service
 * line status update. Several helpers change the request objects they receive, so DtaEncerramento
 * and UltimoCdt carry their new values into later steps.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Models;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Interfaces.Oficina;
using System;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.VW;
using MelveLin.Fabrica.GM;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Drabetix;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.RENNOTIA;

namespace MelveLin.Oficina.Modulo
{
    #region Classe OfiCdtModulo

    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Splits running work at the first break. It acts only when UltimoCdt is set, the first
        /// break has a start, UltimoCdt falls before that start and the closing time falls after
        /// it. It then writes a LANCHE entry for the break, copies the entries found at UltimoCdt
        /// into entries covering the break, and moves UltimoCdt to the break end. In every other
        /// case UltimoCdt is returned unchanged. FinalIntervalo1 is read with .Value, so the break
        /// must have an end whenever the conditions hold.
        /// </summary>
        private DateTime? ValidaIntervalo(GravaFinalCdtRequest request, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {           
            if (request.UltimoCdt != null)
            {
                // Only TimeOfDay is compared, so dates are ignored. Example: UltimoCdt 09:10,
                // break 12:00–13:00 and closing 15:30 split the work; a closing of 11:50 leaves
                // everything as it is.
                if (request.InicioIntervalo1 != null && request.UltimoCdt.Value.TimeOfDay < request.InicioIntervalo1.Value.TimeOfDay)
                {                    
                    if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.InicioIntervalo1.Value.TimeOfDay)
                    {
                        if (request.InicioIntervalo1 != null)
                        {
                            // Receives the mechanic, the break start and UltimoCdt, and runs
                            // before the LANCHE row and the copies are written, inside the same
                            // transaction.
                            AlteraDataEncerramentoSituacaoAeF(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico, request.InicioIntervalo1.Value, request.UltimoCdt.Value, modulo, transaction);
                        }                    

                        // The LANCHE row spans the break from InicioIntervalo1 to FinalIntervalo1,
                        // with situation 'F' and HoraReal taken from CalculaHoraReal over that
                        // span. The same object is then reused as the template for the copies
                        // below.
                        var ultimoParado = new InsereOfiCdt
                        {
                            Empresa = request.DadosPrincipais.Empresa,
                            Revenda = request.DadosPrincipais.Revenda,
                            Mecanico = request.DadosPrincipais.Mecanico,
                            DtaInicio = request.InicioIntervalo1.Value,
                            NroOs = Convert.ToInt32(request.DadosPrincipais.NroOs),
                            Servico = Convert.ToInt32(request.DadosPrincipais.Servico),
                            NroLancamento = request.DadosPrincipais.NroLancamento,
                            Sequencia = 1,
                            SecaoOficina = request.DadosPrincipais.SecaoOficina,
                            TipoServico = "LANCHE",
                            HoraReal = modulo.CalculaHoraReal(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico, request.InicioIntervalo1.Value, request.FinalIntervalo1.Value),
                            DtaEncerramento = request.FinalIntervalo1,
                            TipoHora = request.DadosPrincipais.TipoHora.ToChar(),
                            Situacao = 'F'
                        };

                        // The LANCHE row is stored only when idle time is recorded; otherwise the
                        // object still serves as the template for the copies.
                        if (request.GravaTempoParado)
                        {
                            InsereOfiCdtAuxiliar(ultimoParado, transaction);
                        }                  

                        var eOfiCdt = new OfiCdtModel
                        {
                            Empresa = request.DadosPrincipais.Empresa,
                            Revenda = request.DadosPrincipais.Revenda,
                            Mecanico = request.DadosPrincipais.Mecanico,
                            DataInicio = request.UltimoCdt.Value,
                            Sequencia = request.DadosPrincipais.Sequencia
                        };
                                              
                        // The empty list is replaced by the query result; the flag passed as the
                        // second argument is the negation of GravaTempoParado.
                        var ofiCdtTabela = new List<OfiCdtTabela>();
                        if (!request.GravaTempoParado)
                        {
                            ofiCdtTabela = ObterRegistroOfiCdt(eOfiCdt, true, transaction);
                        }
                        else
                        {
                            ofiCdtTabela = ObterRegistroOfiCdt(eOfiCdt, false, transaction);
                        }

                        // Each found entry is written through the same template object. Every
                        // insert therefore keeps DtaInicio at the break start, DtaEncerramento at
                        // the break end and Situacao 'F', while taking the found entry's keys and
                        // hours, with TipoHora 'N' and HoraReal 0. An empty list inserts nothing.
                        foreach (var x in ofiCdtTabela)
                        {
                            ultimoParado.Sequencia = x.Sequencia;
                            ultimoParado.NroOs = x.NroOs;
                            ultimoParado.NroLancamento = x.NroLancamento;
                            ultimoParado.SecaoOficina = x.SecaoOficina;
                            ultimoParado.Servico = x.Servico;
                            ultimoParado.TipoServico = x.TipoServico;
                            ultimoParado.ExecutadoSecao = x.ExecutadoSecao;
                            ultimoParado.TipoHora = 'N';
                            ultimoParado.HoraCobrada = x.HoraCobrada;
                            ultimoParado.HoraPadrao = x.HoraPadrao;
                            ultimoParado.HoraMaquina = x.HoraMaquina;
                            ultimoParado.HoraReal = 0;

                            InsereOfiCdtAuxiliar(ultimoParado, transaction);
                        }
                        // The break end becomes the new last CDT, so later steps count from after
                        // the break, e.g. 13:00 for a 12:00–13:00 break.
                        request.UltimoCdt = request.FinalIntervalo1;
                    }
                }
            }
            return request.UltimoCdt;
        }

        /// <summary>
        /// Moves the closing time past the breaks by the break length. A time strictly inside the
        /// first break goes to the break end plus the minutes already spent inside it; a time
        /// exactly at the break end is pulled back to the break start. The shift gap and then the
        /// second break are handled the same way, each using the already shifted value. Nothing
        /// changes unless the first break has both a start and an end. The result is also written
        /// into request.DadosPrincipais.DtaEncerramento.
        /// </summary>
        private DateTime ManipulaDtaEncerramento(GravaFinalCdtRequest request)
        {
            if (request.InicioIntervalo1 != null)
            {
                if (request.FinalIntervalo1 != null)
                {
                    if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.InicioIntervalo1.Value.TimeOfDay
                        && request.DadosPrincipais.DtaEncerramento.TimeOfDay < request.FinalIntervalo1.Value.TimeOfDay)
                    {
                        // Example: break 12:00–13:00 and closing 12:20 give 13:00 + (12:20 −
                        // 12:00) = 13:20 on the same date. If the sum passes 24 hours, adding the
                        // TimeSpan to the date rolls into the next day.
                        request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + (request.FinalIntervalo1.Value.TimeOfDay  + (request.DadosPrincipais.DtaEncerramento.TimeOfDay - request.InicioIntervalo1.Value.TimeOfDay));
                    }
                    else if (request.DadosPrincipais.DtaEncerramento.TimeOfDay == request.FinalIntervalo1.Value.TimeOfDay)
                    {
                        // Example: with a 12:00–13:00 break, a closing of exactly 13:00 becomes
                        // 12:00.
                        request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + request.InicioIntervalo1.Value.TimeOfDay;
                    }
                    // The shift-gap check runs on the value already moved by the first break, so a
                    // time pushed past that break can be moved again.
                    request.DadosPrincipais.DtaEncerramento = ManipulaDtaEncerramentoDois(request);

                    // The second break is checked only inside the first break's null checks, so
                    // without a complete first break the second one is never applied.
                    if (request.InicioIntervalo2 != null)
                    {
                        if (request.FinalIntervalo2 != null)
                        {
                            if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.InicioIntervalo2.Value.TimeOfDay
                                && request.DadosPrincipais.DtaEncerramento.TimeOfDay < request.FinalIntervalo2.Value.TimeOfDay)
                            {
                                // Same rule for the second break, e.g. break 15:00–15:15 and
                                // closing 15:05 give 15:15 + 0:05 = 15:20.
                                request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + (request.FinalIntervalo2.Value.TimeOfDay + (request.DadosPrincipais.DtaEncerramento.TimeOfDay - request.InicioIntervalo2.Value.TimeOfDay));
                            }
                            else if (request.DadosPrincipais.DtaEncerramento.TimeOfDay == request.FinalIntervalo2.Value.TimeOfDay)
                            {
                                request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + request.InicioIntervalo2.Value.TimeOfDay;
                            }
                        }
                    }
                }
            }              
            return request.DadosPrincipais.DtaEncerramento;
        }
        
        /// <summary>
        /// Applies the same rule to the gap between the end of the first shift and the start of the
        /// second, and only when the second shift has a start; FinalTurno1 is then read with
        /// .Value. Example: first shift ends 12:00 and second starts 13:30; a closing of 12:45
        /// becomes 13:30 + 0:45 = 14:15, while a closing of exactly 13:30 becomes 12:00. The result
        /// is also written back into the request.
        /// </summary>
        private DateTime ManipulaDtaEncerramentoDois(GravaFinalCdtRequest request)
        {
            if (request.InicioTurno2 != null)
            {
                if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.FinalTurno1.Value.TimeOfDay
                    && request.DadosPrincipais.DtaEncerramento.TimeOfDay < request.InicioTurno2.Value.TimeOfDay)
                {
                    request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + (request.InicioTurno2.Value.TimeOfDay + (request.DadosPrincipais.DtaEncerramento.TimeOfDay - request.FinalTurno1.Value.TimeOfDay));
                }
                else if (request.DadosPrincipais.DtaEncerramento.TimeOfDay == request.InicioTurno2.Value.TimeOfDay)
                {
                    request.DadosPrincipais.DtaEncerramento = request.DadosPrincipais.DtaEncerramento.Date + request.FinalTurno1.Value.TimeOfDay;
                }
            }
            return request.DadosPrincipais.DtaEncerramento;
        }
        
        private void AtualizaHoraPadraoCobradaZero(GravaCdtRequest request, DateTime ultimoCdt, string usaRateio, IDbTransaction transaction = null)
        {
            // Only the exact text "S" zeroes anything; any other value, null included, leaves the
            // rows untouched.
            if (usaRateio == "S")
            {
                // First pass: this mechanic's entries on the work order that started at or after
                // DTA_INICIO_SERVICO of the line with this NroLancamento, and before ultimoCdt.
                // The outer filter does not restrict NRO_LANCAMENTO, so entries of other lines of
                // the same work order in that window are zeroed as well.
                DbContext.Execute(@"UPDATE OFI_CDT set HORA_PADRAO = 0, HORA_COBRADA = 0
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and MECANICO = :mecanico
                                        and NRO_OS = :nroOs
                                        and DTA_INICIO >= (select DTA_INICIO_SERVICO from OFI_SERVICO_OS
                                                            where EMPRESA = :empresa
                                                              and REVENDA = :revenda
                                                              and NRO_OS = :nroOs
                                                              and NRO_LANCAMENTO = :nroLancamento )
                                        and DTA_INICIO < :ultimoCdt", new { request.Empresa, request.Revenda, request.Mecanico, request.NroOs, request.NroLancamento, ultimoCdt }, transaction);
                // The key columns are joined as text to match the same service in the subquery.
                // SQL Server needs explicit casts and "+", while the other branch uses the "||"
                // operator. The joined values are separated by '|', so different key triples
                // cannot produce the same text.
                if (DbContext.IsSqlServer())
                {
                    // Second pass: entries that started before request.DtaInicio are zeroed when
                    // the same work order, NroLancamento and service also have an entry of this
                    // mechanic at or after DtaInicio.
                    DbContext.Execute(@"UPDATE OFI_CDT set HORA_PADRAO = 0, HORA_COBRADA = 0
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and MECANICO = :mecanico
                                            and DTA_INICIO < :dtaInicio
                                            and (cast(NRO_OS as varchar)+'|'+cast(NRO_LANCAMENTO as varchar)+'|'+cast(SERVICO as varchar)) in
                                                (select cast(NRO_OS as varchar)+'|'+cast(NRO_LANCAMENTO as varchar)+'|'+cast(SERVICO as varchar)
                                                   from OFI_CDT
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and MECANICO = :mecanico
                                                    and DTA_INICIO >= :dtaInicio)", new {
                                                                         request.Empresa,
                                                                         request.Revenda,
                                                                         request.Mecanico,
                                                                         request.DtaInicio
                                                                     }, transaction);
                }
                else
                {
                    // Same filter as the SQL Server branch, written with the "||" text join.
                    DbContext.Execute(@"UPDATE OFI_CDT set HORA_PADRAO = 0, HORA_COBRADA = 0
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and MECANICO = :mecanico
                                            and DTA_INICIO < :dtaInicio
                                            and (NRO_OS||'|'||NRO_LANCAMENTO||'|'||SERVICO) in
                                                (SELECT NRO_OS||'|'||NRO_LANCAMENTO||'|'||SERVICO 
                                                   from OFI_CDT
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and MECANICO = :mecanico
                                                    and DTA_INICIO >= :dtaInicio)", new
                                                                         {
                                                                             request.Empresa,
                                                                             request.Revenda,
                                                                             request.Mecanico,
                                                                             request.DtaInicio
                                                                         }, transaction);
                }
            }            
        }

        /// <summary>
        /// Builds the UPDATE for the service line. Situation becomes 'P' when manterAberto is true
        /// and 'F' otherwise, and OBS_MECANICO is always set. QUANTIDADE is recomputed only when
        /// mecanico equals mecanicoExecutouServico, and VAL_SERVICO is set only when sequencia is
        /// 1. The WHERE clause matches only lines still in situation 'E', so once a line moves to
        /// 'P' or 'F', running the statement again changes nothing.
        /// </summary>
        private string RetornaSqlGravaCdt(bool manterAberto, int mecanico, int mecanicoExecutouServico, int sequencia)
        {
            var script = "";
            if (manterAberto == true)
            {
                script = "Update OFI_SERVICO_OS set SITUACAO = 'P',";
            }
            else
            {
                script = "Update OFI_SERVICO_OS set SITUACAO = 'F',";
            }
            
            script += " OBS_MECANICO = :obsMecanico";

            if (mecanico == mecanicoExecutouServico)
            {
                // QUANTIDADE becomes the mechanic's summed HORA_COBRADA for this work order and
                // NroLancamento; in SQL, SUM over no rows yields NULL.
                script += ", QUANTIDADE = (SELECT sum(HORA_COBRADA) from OFI_CDT\n                                                           where EMPRESA = :empresa\n                                                             and REVENDA = :revenda\n                                                             and NRO_OS = :nroOs\n                                                             and MECANICO = :mecanico\n                                                             and NRO_LANCAMENTO = :nroLancamento)";
            }

            if (sequencia == 1)
            {
                script += ", VAL_SERVICO = :valorUnitario";
            }

            script += @" where EMPRESA = :empresa
                                         and REVENDA = :revenda
                                         and NRO_OS = :nroOs
                                         and NRO_LANCAMENTO = :nroLancamento
                                         and SITUACAO = 'E'";
            return script;

        }
        /// <summary>
        /// The mechanic's OFI_CDT entries of the given start time, each with the mechanic of the
        /// work order service line it points at (MecanicoOs, null when the line has none). As in
        /// ObterRegistroOfiCdt, the sequence is matched only when idle time is not being recorded;
        /// a given hour type keeps only the entries of that type.
        /// </summary>
        private List<OfiCdtTabelaOfiServicoOs> ObtemRegistroOfiCdtOfiServicoOs(ConsultaLocAuxiliar consulta, bool gravaTempoParado, string tipoHora, IDbTransaction transaction = null)
        {
            var sql = @"SELECT CDT.EMPRESA Empresa,
                               CDT.REVENDA Revenda,
                               CDT.MECANICO Mecanico,
                               CDT.DTA_INICIO DtaInicio,
                               CDT.SEQUENCIA Sequencia,
                               CDT.NRO_OS NroOs,
                               CDT.NRO_LANCAMENTO NroLancamento,
                               CDT.SECAO_OFICINA SecaoOficina,
                               CDT.SERVICO Servico,
                               CDT.TIPO_SERVICO TipoServico,
                               CDT.EXECUTADO_SECAO ExecutadoSecao,
                               CDT.HORA_REAL HoraReal,
                               CDT.DTA_ENCERRAMENTO DtaEncerramento,
                               CDT.TIPO_HORA TipoHora,
                               CDT.HORA_PADRAO HoraPadrao,
                               CDT.HORA_COBRADA HoraCobrada,
                               CDT.HORA_MAQUINA HoraMaquina,
                               CDT.SITUACAO Situacao,
                               CDT.MOTIVO_PARADA MotivoParada,
                               SOS.MECANICO MecanicoOs
                          FROM OFI_CDT CDT
                          LEFT JOIN OFI_SERVICO_OS SOS ON (SOS.EMPRESA = CDT.EMPRESA
                                                       AND SOS.REVENDA = CDT.REVENDA
                                                       AND SOS.NRO_OS = CDT.NRO_OS
                                                       AND SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)
                         WHERE CDT.EMPRESA = :Empresa
                           AND CDT.REVENDA = :Revenda
                           AND CDT.MECANICO = :Mecanico
                           AND CDT.DTA_INICIO = :UltimoCdt";

            if (!gravaTempoParado)
            {
                sql += " AND CDT.SEQUENCIA = :Sequencia";
            }

            if (!string.IsNullOrEmpty(tipoHora))
            {
                sql += " AND CDT.TIPO_HORA = :tipoHora";
            }

            // Sequencia and tipoHora are always bound, even when the filters that use them were
            // not appended.
            return DbContext.ObterLista<OfiCdtTabelaOfiServicoOs>(sql, new
            {
                consulta.Empresa,
                consulta.Revenda,
                consulta.Mecanico,
                consulta.UltimoCdt,
                consulta.Sequencia,
                tipoHora
            }, transaction);
        }

        /// <summary>
        /// Closes or pauses the service line once for each entry found at UltimoCdt, and only when
        /// NroOs and NroLancamento are both positive. UltimoCdt is read with .Value, so it must be
        /// set.
        /// </summary>
        private void SelecionaEAtualizaCdtOS(GravaFinalCdtRequest request, bool manterAberto, IDbTransaction transaction = null)
        {
            if (request.DadosPrincipais.NroOs > 0 && request.DadosPrincipais.NroLancamento > 0)
            {
                var eConsultaLocAuxiliar = new ConsultaLocAuxiliar
                {
                    Empresa = request.DadosPrincipais.Empresa,
                    Revenda = request.DadosPrincipais.Revenda,
                    Mecanico = request.DadosPrincipais.Mecanico,
                    UltimoCdt = request.UltimoCdt.Value,
                    Sequencia = request.DadosPrincipais.Sequencia
                };                

                var retornaOfiCdt = ObtemRegistroOfiCdtOfiServicoOs(eConsultaLocAuxiliar, request.GravaTempoParado, request.DadosPrincipais.TipoHora, transaction);

                // Only MecanicoOs of each entry is used; an empty result leaves the service line
                // unchanged.
                foreach (var cdtOsAux in retornaOfiCdt.Select(x => x.MecanicoOs))
                {
                    var mecanico = 0;
                    // A line without a mechanic counts as the request's own mechanic, so
                    // QUANTIDADE is recomputed. A line whose mechanic differs from the request's
                    // keeps its QUANTIDADE.
                    if (cdtOsAux != null)
                    {
                        mecanico = (int)cdtOsAux;
                    }
                    else
                    {
                        mecanico = request.DadosPrincipais.Mecanico;
                    }

                    string script = RetornaSqlGravaCdt(manterAberto, request.DadosPrincipais.Mecanico, mecanico, request.DadosPrincipais.Situacao);


                    // Every iteration binds the same work order and NroLancamento, and the
                    // statement matches only situation 'E'. The first execution therefore sets the
                    // new situation and QUANTIDADE, and later iterations find no row to change.
                    DbContext.Execute(script, new
                    {
                        request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda,
                        request.DadosPrincipais.NroOs,
                        request.DadosPrincipais.Mecanico,
                        request.DadosPrincipais.NroLancamento,
                        request.DadosPrincipais.ObsMecanico
                    }, transaction);
                }
            }
        }

        /// <summary>
        /// Records a CDT entry for the request's mechanic and service. Schedule, break times and
        /// CDT parameters are read before the transaction opens, so failures there propagate
        /// unwrapped. Every later step shares one transaction, which is committed at the end or
        /// rolled back on any exception.
        /// </summary>
        public void GravaCDT(GravaCdtRequest request, IOfiTorreControleInterface modulo)
        {
            var ofiParametroCDTModulo = new OfiParametroCDTModulo();
            var ofiServicoOsModulo = new OfiServicoOSModulo();
            var ofiMecanicoModulo = new OfiMecanicoModulo();
            var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();

            // Replaced by GravaTempoParado's result before any entry is written.
            bool gravaTempoParado = true;
            bool gravaInicioCdt = false;
            bool gravaFinalCdt = false;
            // Midnight of the start day, e.g. a start at 08:15 gives 00:00 of that date. It is
            // used as InicioUltimoCdt and passed to SelecionaNroOSAtualizaOfParametroAux.
            DateTime? ultimoCDT = request.DtaInicio.Date;
            int nroLancamento = 0;
            
            // Shift and break times are built for the start date, so every break comparison uses
            // that day's schedule.
            var horarioMecanico = RetornaHorarioMecanicoCdt(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio);            
            var intervalosMontados = RetornaIntervalosMontados(horarioMecanico, request.DtaInicio);
            var FinalTurno1 = intervalosMontados.FinalTurno1;
            var InicioTurno2 = intervalosMontados.InicioTurno2;
            var FinalTurno2 = intervalosMontados.FinalTurno2;
            var InicioIntervalo1 = intervalosMontados.InicioIntervalo1;
            var FinalIntervalo1 = intervalosMontados.FinalIntervalo1;
            var InicioIntervalo2 = intervalosMontados.InicioIntervalo2;
            var FinalIntervalo2 = intervalosMontados.FinalIntervalo2;
            
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(request.Empresa, request.Revenda);
            
            var validacoesParametroCdt = ValidacoesParametroCdt(parametroCdt);
            var EncerrarServicoHoraLanche = validacoesParametroCdt.EncerrarServicoHoraLanche;
            var ServicoImprodutivo = validacoesParametroCdt.ServicoImprodutivo;
            var AtualizaServCdt = validacoesParametroCdt.AtualizaServCdt;
            // DtaUltimoCDT is read with .Value below, so ValidacoesParametroCdt must supply it.
            var DtaUltimoCDT = validacoesParametroCdt.DtaUltimoCDT;

            var transaction = DbContext.IniciaTransacao();

            try
            {

                // The sequence is resolved inside the transaction before anything is inserted, and
                // it replaces the value the caller sent.
                request.Sequencia = RetornaSequencia(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio, request.Sequencia, transaction);

                // NroLancamento is first taken from RetornaNroLancamentoCdt, called with 0. It is
                // then replaced by GravaServico's result, and GravaServico receives the request
                // already holding the first value.
                int sequenceLanc = ofiServicoOsModulo.RetornaNroLancamentoCdt(request.Empresa, request.Revenda, request.NroOs, request.Servico, request.Mecanico, nroLancamento, transaction);
                request.NroLancamento = sequenceLanc;

                var dadosTipoHoraRequest = new DadosTipoHoraRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Mecanico = request.Mecanico,
                    TipoHora = request.TipoHora,
                    SituacaoUltimoCdt = request.Situacao,
                    DtaInicio = request.DtaInicio,
                    InicioUltimoCdt = ultimoCDT,
                    DtaEncerramento = request.DtaEncerramento,
                    SegueServicos = request.SegueServicos,
                };

                // Returns whether idle time is recorded and the updated last CDT; both replace the
                // local values and flow into the start and final stages.
                var retornaDadosTipoHora = GravaTempoParado(dadosTipoHoraRequest, DtaUltimoCDT.Value, gravaTempoParado, transaction);
                gravaTempoParado = retornaDadosTipoHora.GravaTempoParado;
                DtaUltimoCDT = retornaDadosTipoHora.UltimoCdt;

                var nroLancamentoAuxiliar = GravaServico(request);
                request.NroLancamento = nroLancamentoAuxiliar;
                

                ValidaGravaLogAlteracaoCdt(request, AtualizaServCdt, transaction);

                // The two flags, derived from AlterarServico and the situation as text, decide
                // whether the start and final stages write entries.
                var retornaValidacoesAlteracao = ValidaGravaAlteracao(request.AlterarServico, request.Situacao.ToString());
                gravaInicioCdt = retornaValidacoesAlteracao.GravaInicioCdt;
                gravaFinalCdt = retornaValidacoesAlteracao.GravaFinalCdt;               

                var validacaoGravaInicioCdtRequest = new GravaInicioCdtRequest
                {
                    DadosPrincipais = request,
                    GravaInicioCdt = gravaInicioCdt,
                    GravaTempoParado = gravaTempoParado,
                    UltimoCdt = DtaUltimoCDT, 
                    InicioIntervalo1 = InicioIntervalo1,
                    FinalIntervalo1 = FinalIntervalo1,
                    InicioIntervalo2 = InicioIntervalo2,
                    FinalIntervalo2 = FinalIntervalo2,
                    FinalTurno1 = FinalTurno1,
                    FinalTurno2 = FinalTurno2,
                    InicioTurno2 = InicioTurno2,
                    ServicoImprodutivo = ServicoImprodutivo
                };               

                // The start stage receives the last CDT returned by GravaTempoParado, before that
                // value is reset below.
                GravaInicioCdtAuxiliar(validacaoGravaInicioCdtRequest, modulo, transaction);

                // Marks the mechanic as having an open CDT ("S") from the start time.
                ofiMecanicoModulo.AtualizaMecanicoCdtAbertoSim(request.Empresa, request.Revenda, request.Mecanico, request.DtaInicio, "S", transaction);

                AtualizaDataEfetivaServico(request.Empresa, request.Revenda, request.NroOs, request.DtaInicio, transaction);
                                
                var atualizaDadosOfiServicoOsAuxiliar = new AtualizaDadosOfiServicoOsAuxiliar
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    Mecanico = request.Mecanico,
                    DtaInicio = request.DtaInicio,
                    NroLancamento = request.NroLancamento,
                    ObsMecanico = request.ObsMecanico
                };

                AtualizaDadosOfiServicoOsAuxiliar(atualizaDadosOfiServicoOsAuxiliar, transaction);
               
                // Receives the last CDT from GravaTempoParado and the start-day midnight, so it
                // must run before DtaUltimoCDT is overwritten on the next line.
                SelecionaNroOSAtualizaOfParametroAux(request.Empresa, request.Revenda, DtaUltimoCDT.Value, ultimoCDT.Value, transaction);

                // From here on the new entry's start counts as the last CDT, so the final stage
                // works from request.DtaInicio.
                DtaUltimoCDT = request.DtaInicio;

                var validacaoGravaFinalCdt = new GravaFinalCdtRequest
                {
                    DadosPrincipais = request,
                    GravaInicioCdt = gravaInicioCdt,
                    GravaTempoParado = gravaTempoParado,
                    UltimoCdt = DtaUltimoCDT,
                    InicioIntervalo1 = InicioIntervalo1,
                    FinalIntervalo1 = FinalIntervalo1,
                    InicioIntervalo2 = InicioIntervalo2,
                    FinalIntervalo2 = FinalIntervalo2,
                    FinalTurno1 = FinalTurno1,
                    FinalTurno2 = FinalTurno2,
                    InicioTurno2 = InicioTurno2,
                    ServicoImprodutivo = ServicoImprodutivo,
                    GravaFinalCdt = gravaFinalCdt,
                    EncerrarServicoHoraLanche = EncerrarServicoHoraLanche
                };               

                // The final stage also receives the apportionment flag from the CDT parameters and
                // whether the service stays open.
                GravaFinalCdt(validacaoGravaFinalCdt, parametroCdt.UsaRateioMultServ, request.ManterAberto, modulo, transaction);

                // The work order's alteration date is updated with its keys passed as strings,
                // still inside the transaction.
                funcoesGeraisOficinaModulo.AtualizaDataAlteracaoOS(request.Empresa.ToString(), request.Revenda.ToString(), request.NroOs.ToString(), transaction);

                // The commit happens only after every step has succeeded.
                DbContext.FazCommit(transaction);
            }
            catch (Exception ex)
            {
                // The rollback undoes every write since IniciaTransacao. The original exception is
                // kept inside the BeltaroException, which carries code 412.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Erro ao gravar serviço no CDT.", ex.ToString(), new System.Diagnostics.StackTrace(true), 412);
            }
        }
    }
    #endregion Classe OfiCdtModulo
}
