/*
 * Closes a mechanic's open time entry (OFI_CDT) for the current service at the requested final
 * time, then updates the mechanic and the service order row. It first checks the final time
 * against the shift and break boundaries in horario, checks the requests of in-progress services,
 * asks for confirmation when parts are unused, and makes sure the end comes after the open entry's
 * start. When there are in-progress services, it cuts the worked span into stretches around breaks
 * and the gap between shifts: the first stretch updates the existing row, and later stretches and
 * each break become new rows. Both contexto and horario are passed by ref. horario.comando is
 * reused as the SQL text buffer for each query.
 */
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Closes the mechanic's open time entry at request.HoraFinal: validates the time against
        /// the shift in horario, splits the worked time around breaks, then updates the mechanic
        /// and the service order. Returns true on every path that does not throw; each rejection
        /// is a BeltaroException with code 412, or 209 when a confirmation is needed.
        /// </summary>
        private bool ValidaTipoHoraMecanico(string tipoHora, ref EncerramentoCdtContexto contexto, ref HorarioTurnoContexto horario)
        {
            // The request is read once from contexto. Helpers further down also receive contexto
            // by ref, together with contexto.transaction, so every query and write here runs in
            // the caller's transaction.
            var request = contexto.request;
            // horaVazia is the OLE Automation epoch. It serves as the "not set" value for shift
            // and break boundaries and as the fallback for null dates, so every boundary check
            // below treats a field equal to it as absent.
            DateTime horaVazia = DateTime.FromOADate(0.0);
            OfiParametroCDTModulo parametroCdtModulo = new OfiParametroCDTModulo(base.DbContext);
            // When the CDT parameter LancarHoraExtra is 'S', overtime may be posted, and the two
            // end-of-shift checks for normal hours further down are skipped.
            bool lancarHoraExtra = parametroCdtModulo.GetParametroCDT(request.Empresa, request.Revenda, contexto.transaction).LancarHoraExtra == 'S';
            // The flag "N"/"S" records whether the existing open OFI_CDT row has already been
            // closed by a cut. Once it is "S", each later stretch is inserted with
            // GravaRegistroCdt instead of updating that row again.
            string cdtEncerrado = "N";
            DateTime horaFinal = request.HoraFinal;
            // Takes the date from DataInicioCdt and the time of day from HoraFinal. For example, a
            // start at 14:20 and a HoraFinal time of 17:45 give 17:45 on the start's date. When
            // DataInicioCdt is null, the date part is the OA epoch.
            DateTime dataHoraFinal = request.DataInicioCdt.GetValueOrDefault(horaVazia).Date + horaFinal.TimeOfDay;
            // These shift checks compare the full horaFinal value, not only its time of day, so
            // the horario fields must carry the same date part as HoraFinal.
            if (horaFinal < horario.horaIniTurno1)
            {
                throw new BeltaroException("Horário de inicio fora do expediente do mecânico.", null, 412);
            }
            // Both bounds are inclusive, so an end exactly at the start or the end of break 1 is
            // rejected.
            if (horaFinal >= horario.horaIniIntervalo1 && horaFinal <= horario.horaFimIntervalo1)
            {
                throw new BeltaroException("Horário de inicio do serviço dentro do período de intervalo do mecânico.", null, 412);
            }
            // Rejects an end in the gap between the two shifts, with both endpoints excluded. When
            // horaIniTurno2 is horaVazia, no realistic horaFinal is earlier than it, so this check
            // never fires.
            if (horaFinal > horario.horaFimTurno1 && horaFinal < horario.horaIniTurno2)
            {
                throw new BeltaroException("Horário de termino fora do expediente do mecânico.", null, 412);
            }
            if (horaFinal == horario.horaIniIntervalo2)
            {
                throw new BeltaroException("Horário de inicio do serviço dentro do período de intervalo do mecânico.", null, 412);
            }
            // Same inclusive rule as break 1. An end exactly at either bound of break 2 is
            // rejected.
            if (horaFinal >= horario.horaIniIntervalo2 && horaFinal <= horario.horaFimIntervalo2)
            {
                throw new BeltaroException("Horário de inicio do serviço dentro do período de intervalo do mecânico.", null, 412);
            }
            // Only normal hours ("N") are limited to the shift end. With two shifts, the limit is
            // the end of shift 2 when it is set. With one shift, meaning no shift 2 start, the
            // limit is the end of shift 1. LancarHoraExtra lifts both limits.
            if (tipoHora == "N")
            {
                if (horaFinal > horario.horaFimTurno2 && horario.horaFimTurno2 != horaVazia && !lancarHoraExtra)
                {
                    throw new BeltaroException("Horário de termino fora do expediente do mecânico.", null, 412);
                }
                if (horaFinal > horario.horaFimTurno1 && horario.horaIniTurno2 == horaVazia && !lancarHoraExtra)
                {
                    throw new BeltaroException("Horário de termino fora do expediente do mecânico.", null, 412);
                }
            }
            // Runs only when the request names an OS and lists at least one in-progress service.
            if (request.NroOs.GetValueOrDefault(0) > 0 && MelveLin.Utils.CNPComponentes.EnumerableExtensions.IsAny<RetornaSqlOutrosServicosAnd>(request.ServicosEmAndamento))
            {
                foreach (RetornaSqlOutrosServicosAnd servicoEmAndamento in request.ServicosEmAndamento)
                {
                    if (servicoEmAndamento.ManterAberto != 'S')
                    {
                        // Services kept open skip this check. The warranty time check uses the
                        // fields of contexto.servicoAberto, not those of the loop item, and passes
                        // the MinuteSpan from its start to dataHoraFinal divided by 60. For
                        // example, 150 gives 2.5 before SimpleRoundTo(…, -2) is applied.
                        VerificaTempoServicoGarantia(request.Empresa, request.Revenda, contexto.servicoAberto.NroOs.GetValueOrDefault(0), contexto.servicoAberto.Servico.GetValueOrDefault(0), contexto.servicoAberto.Quantidade, CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(dataHoraFinal, contexto.servicoAberto.DtaInicioServico) / 60.0, -2), contexto.servicoAberto.TipoServico, true, contexto.servicoAberto.ModeloServico, contexto.servicoAberto.MaodeObra, contexto.transaction);
                    }
                    // A false result from this helper rejects the whole close. It is checked per
                    // in-progress service, using that service's own OS and launch number.
                    if (!VerificaSolicitacaoEncerradaPorNroLancamentoScania(request.Empresa, request.Revenda, servicoEmAndamento.NroOs.GetValueOrDefault(0), servicoEmAndamento.NroLancamento.GetValueOrDefault(0)))
                    {
                        throw new BeltaroException("Solicitação já está no Frente ou Faturada, lançamento não pode ser encerrado.", null, 412);
                    }
                }
            }
            if (request.NroOs.GetValueOrDefault(0) > 0)
            {
                // Returns a row when this mechanic has a service in situation 'E' on the OS whose
                // request still has parts in situation 'A' or 'S'. ExecuteScalar yields null when
                // no row matches, and then the confirmation is skipped.
                horario.comando = "Select SOS.EMPRESA \n                                   from OFI_SERVICO_OS SOS, OFI_PECA_OS POS \n                                   where SOS.EMPRESA = :Empresa\n                                     and SOS.REVENDA = :Revenda\n                                     and SOS.NRO_OS = :NroOs \n                                     and SOS.MECANICO = :Mecanico\n                                     and SOS.SITUACAO = 'E' \n                                     and POS.EMPRESA = SOS.EMPRESA\n                                     and POS.REVENDA = SOS.REVENDA\n                                     and POS.NRO_OS = SOS.NRO_OS \n                                     and POS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO \n                                     and POS.SITUACAO in ('A', 'S') ";
                var parametrosPecas = new { Empresa = request.Empresa, Revenda = request.Revenda, NroOs = request.NroOs, Mecanico = contexto.Mecanico };
                int? pecaNaoUtilizada = base.DbContext.ExecuteScalar<int?>(horario.comando, parametrosPecas, contexto.transaction, null, null, false);
                if (pecaNaoUtilizada.HasValue)
                {
                    // Two-step confirmation. A call with no answer throws code 209 carrying a
                    // yes/no dialog, and the client calls again with PerguntaPecasNaoUtilizadas
                    // set. "S" continues, and any other non-empty answer stops with 412.
                    if (string.IsNullOrEmpty(request.PerguntaPecasNaoUtilizadas))
                    {
                        BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Existem peças não utilizadas. Confirma encerramento do serviço?", null, null, null, null);
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 209, "", confirmacao);
                    }
                    if (request.PerguntaPecasNaoUtilizadas != "S")
                    {
                        throw new BeltaroException("Ação não realizada!", null, 412);
                    }
                }
            }
            // Reads the start of the mechanic's open entry (situation 'A'). The filter is narrowed
            // to the OS only when one is given. If several rows match, ExecuteScalar returns the
            // first row's value.
            horario.comando = "Select DTA_INICIO\n                                from OFI_CDT \n                               where EMPRESA = :Empresa\n                                 and REVENDA = :Revenda\n                                 and MECANICO = :Mecanico\n                                 and SITUACAO = 'A' ";
            if (request.NroOs.GetValueOrDefault(0) > 0)
            {
                horario.comando = horario.comando + " and NRO_OS = :NroOs ";
            }
            var parametrosCdtAberto = new { Empresa = request.Empresa, Revenda = request.Revenda, Mecanico = contexto.Mecanico, NroOs = request.NroOs };
            DateTime? inicioCdtAberto = base.DbContext.ExecuteScalar<DateTime?>(horario.comando, parametrosCdtAberto, contexto.transaction, null, null, false);
            // The end must be strictly later than the open entry's start, so an equal time is
            // rejected. Without an open entry, the check is skipped.
            if (inicioCdtAberto.HasValue && dataHoraFinal <= inicioCdtAberto.Value)
            {
                throw new BeltaroException("Hora de encerramento menor/igual que a hora do inicio do serviço.", null, 412);
            }
            // inicioServico starts as the open service's start and may be replaced below by this
            // mechanic's own OFI_CDT start. It then becomes the Inicio filter used to find the row
            // to close.
            DateTime inicioServico = contexto.servicoAberto.DtaInicioServico;
            if (MelveLin.Utils.CNPComponentes.EnumerableExtensions.IsAny<RetornaSqlOutrosServicosAnd>(request.ServicosEmAndamento))
            {
                foreach (RetornaSqlOutrosServicosAnd servicoEmAndamento in request.ServicosEmAndamento)
                {
                    // FinalizaServicoOs receives each in-progress service before the open entry is split. This
                    // runs after all validations, so a rejection above leaves these services
                    // untouched.
                    FinalizaServicoOs(servicoEmAndamento, ref contexto);
                }
            }
            // Every launched service marked Encerrar 'S' must still have a closable request. Other
            // launched services are not checked.
            if (MelveLin.Utils.CNPComponentes.EnumerableExtensions.IsAny<RetornaOutrosServicosOs>(request.ServicosLancados))
            {
                foreach (RetornaOutrosServicosOs servicoLancado in request.ServicosLancados)
                {
                    if (servicoLancado.Encerrar == 'S')
                    {
                        if (!VerificaSolicitacaoEncerradaPorNroLancamentoScania(request.Empresa, request.Revenda, servicoLancado.NroOs.GetValueOrDefault(0), servicoLancado.NroLancamento.GetValueOrDefault(0)))
                        {
                            throw new BeltaroException("Solicitação já está no Frente ou Faturada, lançamento não pode ser encerrado.", null, 412);
                        }
                    }
                }
            }
            // The start is only adjusted when the open service has both an OS and a launch number.
            if (contexto.servicoAberto.NroOs.HasValue && contexto.servicoAberto.NroLancamento.HasValue)
            {
                string sqlInicioCdt = "";
                // With more than one productive mechanic on the launch, the service's start can
                // differ from this mechanic's start. In that case, the start is taken from this
                // mechanic's open entry for that OS and launch.
                if (new OfiServicoOSModulo(base.DbContext).RetornaNroProdutivos(request.Empresa, request.Revenda, contexto.servicoAberto.NroOs, contexto.servicoAberto.NroLancamento, contexto.transaction).GetValueOrDefault(0) > 1)
                {
                    sqlInicioCdt = "Select DTA_INICIO from OFI_CDT\n                                       where EMPRESA = :Empresa\n                                       and REVENDA = :Revenda\n                                       and MECANICO = :Mecanico\n                                       and NRO_OS = :NroOs\n                                       and NRO_LANCAMENTO = :NroLancamento\n                                       and SITUACAO = 'A' ";
                    var parametrosInicio = new { Empresa = request.Empresa, Revenda = request.Revenda, Mecanico = contexto.Mecanico, NroOs = contexto.servicoAberto.NroOs, NroLancamento = contexto.servicoAberto.NroLancamento };
                    DateTime? inicioProdutivo = base.DbContext.ExecuteScalar<DateTime?>(sqlInicioCdt, parametrosInicio, contexto.transaction, null, null, false);
                    if (inicioProdutivo.HasValue)
                    {
                        inicioServico = inicioProdutivo.Value;
                    }
                }
                // When the start and the end fall on different days, the same query runs again, so
                // the open entry's own start replaces the service start, even with a single
                // productive mechanic.
                if (!MelveLin.Utils.CNPComponentes.DateTimeExtensions.IsSameDay(inicioServico, dataHoraFinal))
                {
                    sqlInicioCdt = "Select DTA_INICIO from OFI_CDT\n                                       where EMPRESA = :Empresa\n                                       and REVENDA = :Revenda\n                                       and MECANICO = :Mecanico\n                                       and NRO_OS = :NroOs\n                                       and NRO_LANCAMENTO = :NroLancamento\n                                       and SITUACAO = 'A' ";
                    var parametrosInicio = new { Empresa = request.Empresa, Revenda = request.Revenda, Mecanico = contexto.Mecanico, NroOs = contexto.servicoAberto.NroOs, NroLancamento = contexto.servicoAberto.NroLancamento };
                    DateTime? inicioOutroDia = base.DbContext.ExecuteScalar<DateTime?>(sqlInicioCdt, parametrosInicio, contexto.transaction, null, null, false);
                    if (inicioOutroDia.HasValue)
                    {
                        inicioServico = inicioOutroDia.Value;
                    }
                }
            }
            // The mechanic update, the OFI_CDT split and the OS update run only when the request
            // has in-progress services. Otherwise the method returns true after the checks and
            // queries above.
            if (MelveLin.Utils.CNPComponentes.EnumerableExtensions.IsAny<RetornaSqlOutrosServicosAnd>(request.ServicosEmAndamento))
            {
                DadosMecanicoModel mecanico = AbreDataSetAltMecanico(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), contexto.transaction);
                // Marks the mechanic as having no open entry and stores dataHoraFinal as the last
                // closed time.
                mecanico.CdtAberto = 'N';
                mecanico.UltimoCdtFechado = dataHoraFinal;
                AtualizaDataSetMecanico(mecanico, contexto.transaction);
                // Looks up the entry to close by mechanic, Inicio = inicioServico, sequence 1, and
                // OS and launch 0. If AbreDataSetCdt returns nothing, the split is skipped, but
                // the service order is still updated below.
                AbreDataSetCdtModel filtroCdt = new AbreDataSetCdtModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Mecanico = contexto.servicoAberto.Mecanico.GetValueOrDefault(0),
                    Inicio = inicioServico,
                    Sequencia = 1,
                    NroOs = 0,
                    NroLancamento = 0
                };
                OfiCdtCompletoModel cdt = AbreDataSetCdt(filtroCdt, contexto.transaction).FirstOrDefault();
                if (cdt != null)
                {
                    // inicioCdt stays fixed for the boundary comparisons. inicioTrecho moves
                    // forward to the end of each break or gap as stretches are cut off, so each
                    // HoraReal and each new row starts where the previous cut ended.
                    int secaoOficina = cdt.SecaoOficina;
                    int executadoSecao = cdt.ExecutadoSecao.GetValueOrDefault(0);
                    DateTime inicioCdt = cdt.DtaInicio;
                    DateTime inicioTrecho = cdt.DtaInicio;
                    // Break 1 is cut out only when it is set, starts after the entry began, and
                    // ends before horaFinal. A break already behind the entry's start or still
                    // ahead of the end leaves the span whole here.
                    if (horario.horaIniIntervalo1 > horaVazia && horario.horaIniIntervalo1 > inicioCdt && horario.horaFimIntervalo1 < horaFinal)
                    {
                        // Break times are placed on contexto.dataProcessamento, not on the date of
                        // dataHoraFinal. The existing row is only updated once; later stretches
                        // become new rows through GravaRegistroCdt.
                        cdt.DtaEncerramento = contexto.dataProcessamento + horario.horaIniIntervalo1.TimeOfDay;
                        // HoraReal is the first stretch in hours. For example, a start at 08:00
                        // and a break at 12:00 give a span of 240, and 240 / 60 = 4.0.
                        cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(cdt.DtaEncerramento.GetValueOrDefault(horaVazia), inicioTrecho) / 60.0, -2);
                        cdt.Situacao = 'F';
                        AlteraRegistroOfiCdt(cdt, contexto.transaction);
                        cdtEncerrado = "S";
                        // The first stretch, from the entry start to the break start, goes to
                        // EncerraOutrosServicos before the break row is written.
                        EncerraOutrosServicos(contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.servicoAberto.Mecanico.GetValueOrDefault(0), secaoOficina, executadoSecao, tipoHora, cdt.DtaInicio, contexto.dataProcessamento + horario.horaIniIntervalo1.TimeOfDay, ref contexto);
                        // The break becomes its own closed row with service, OS and launch all 0,
                        // hour type 'N', description "LANCHE" and quantity 0.
                        GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, 0, secaoOficina, 1, 0, 0, 0, contexto.dataProcessamento + horario.horaIniIntervalo1.TimeOfDay, contexto.dataProcessamento + horario.horaFimIntervalo1.TimeOfDay, 'N', "LANCHE", 'F', 0.0, ref contexto);
                        inicioTrecho = contexto.dataProcessamento + horario.horaFimIntervalo1.TimeOfDay;
                    }
                    if (horario.horaIniIntervalo1 > horaVazia)
                    {
                        // The gap between shifts is cut only when shift 2 exists and the entry
                        // runs from before the end of shift 1 to after the start of shift 2.
                        if (horario.horaFimTurno1 > inicioCdt && horario.horaIniTurno2 < horaFinal && horario.horaIniTurno2 > horaVazia)
                        {
                            if (cdtEncerrado == "N")
                            {
                                cdt.DtaEncerramento = contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay;
                                cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(cdt.DtaEncerramento.GetValueOrDefault(horaVazia), inicioTrecho) / 60.0, -2);
                                cdt.Situacao = 'F';
                                AlteraRegistroOfiCdt(cdt, contexto.transaction);
                                cdtEncerrado = "S";
                            }
                            else
                            {
                                // When the original row is already closed, this stretch is
                                // inserted as a new closed row carrying the service, OS, launch
                                // and tipoHora.
                                GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, contexto.servicoAberto.Servico.GetValueOrDefault(0), secaoOficina, 1, executadoSecao, contexto.servicoAberto.NroOs.GetValueOrDefault(0), contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), inicioTrecho, contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay, tipoHora.ToChar(), contexto.servicoAberto.TipoServico, 'F', 0.0, ref contexto);
                            }
                            EncerraOutrosServicos(contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.servicoAberto.Mecanico.GetValueOrDefault(0), secaoOficina, executadoSecao, tipoHora, inicioTrecho, contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay, ref contexto);
                            // The gap between the shifts is also stored as a "LANCHE" row, from
                            // the end of shift 1 to the start of shift 2.
                            GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, 0, secaoOficina, 1, 0, 0, 0, contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay, contexto.dataProcessamento + horario.horaIniTurno2.TimeOfDay, 'N', "LANCHE", 'F', 0.0, ref contexto);
                            inicioTrecho = contexto.dataProcessamento + horario.horaIniTurno2.TimeOfDay;
                        }
                    }
                    else if (horario.horaFimTurno1 > inicioCdt && horario.horaIniTurno2 < horaFinal && horario.horaIniTurno2 > horaVazia)
                    {
                        if (cdtEncerrado == "N")
                        {
                            cdt.DtaEncerramento = contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay;
                            cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(cdt.DtaEncerramento.GetValueOrDefault(horaVazia), inicioTrecho) / 60.0, -2);
                            cdt.Situacao = 'F';
                            AlteraRegistroOfiCdt(cdt, contexto.transaction);
                            cdtEncerrado = "S";
                        }
                        EncerraOutrosServicos(contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.servicoAberto.Mecanico.GetValueOrDefault(0), secaoOficina, executadoSecao, tipoHora, inicioTrecho, contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay, ref contexto);
                        if (horario.horaIniTurno2 > horaVazia)
                        {
                            GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, 0, secaoOficina, 1, 0, 0, 0, contexto.dataProcessamento + horario.horaFimTurno1.TimeOfDay, contexto.dataProcessamento + horario.horaIniTurno2.TimeOfDay, 'N', "LANCHE", 'F', 0.0, ref contexto);
                        }
                        inicioTrecho = contexto.dataProcessamento + horario.horaIniTurno2.TimeOfDay;
                    }
                    // Break 2 follows the same pattern as break 1. It closes or inserts the
                    // stretch up to the break start, writes a LANCHE row, and moves inicioTrecho
                    // to the break end.
                    if (horario.horaIniIntervalo2 > horaVazia && horario.horaIniIntervalo2 > inicioCdt && horario.horaFimIntervalo2 < horaFinal)
                    {
                        if (cdtEncerrado == "N")
                        {
                            cdt.DtaEncerramento = contexto.dataProcessamento + horario.horaIniIntervalo2.TimeOfDay;
                            cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(cdt.DtaEncerramento.GetValueOrDefault(horaVazia), inicioTrecho) / 60.0, -2);
                            cdt.Situacao = 'F';
                            AlteraRegistroOfiCdt(cdt, contexto.transaction);
                            cdtEncerrado = "S";
                        }
                        else
                        {
                            GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, contexto.servicoAberto.Servico.GetValueOrDefault(0), secaoOficina, 1, executadoSecao, contexto.servicoAberto.NroOs.GetValueOrDefault(0), contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), inicioTrecho, contexto.dataProcessamento + horario.horaIniIntervalo2.TimeOfDay, tipoHora.ToChar(), contexto.servicoAberto.TipoServico, 'F', 0.0, ref contexto);
                        }
                        EncerraOutrosServicos(contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.servicoAberto.Mecanico.GetValueOrDefault(0), secaoOficina, executadoSecao, tipoHora, inicioTrecho, contexto.dataProcessamento + horario.horaIniIntervalo2.TimeOfDay, ref contexto);
                        GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, 0, secaoOficina, 1, 0, 0, 0, contexto.dataProcessamento + horario.horaIniIntervalo2.TimeOfDay, contexto.dataProcessamento + horario.horaFimIntervalo2.TimeOfDay, 'N', "LANCHE", 'F', 0.0, ref contexto);
                        inicioTrecho = contexto.dataProcessamento + horario.horaFimIntervalo2.TimeOfDay;
                    }
                    // If nothing was cut, the original row is closed directly at dataHoraFinal. It
                    // gets the stop reason only when the service is kept open with a positive
                    // Motivo.
                    if (cdtEncerrado == "N")
                    {
                        cdt.DtaEncerramento = dataHoraFinal;
                        cdt.HoraReal = CNPUtils.SimpleRoundTo(CNPUtils.MinuteSpan(cdt.DtaEncerramento.GetValueOrDefault(horaVazia), inicioTrecho) / 60.0, -2);
                        cdt.Situacao = 'F';
                        if (contexto.servicoAberto.ManterAberto == 'S' && contexto.servicoAberto.Motivo > 0)
                        {
                            cdt.MotivoParada = contexto.servicoAberto.Motivo;
                        }
                        AlteraRegistroOfiCdt(cdt, contexto.transaction);
                    }
                    else
                    {
                        double quantidadeRateio;
                        // The quantity is shared out to the last stretch only when
                        // UsaRateioMultServ is "S". Otherwise the inserted row carries 0.
                        if (request.ParametroCdt.UsaRateioMultServ == "S")
                        {
                            quantidadeRateio = contexto.servicoAberto.Quantidade;
                        }
                        else
                        {
                            quantidadeRateio = 0.0;
                        }
                        // The last stretch runs from the end of the last break or gap to
                        // dataHoraFinal.
                        GravaRegistroCdt(request.Empresa, request.Revenda, contexto.servicoAberto.Mecanico.GetValueOrDefault(0), 1, contexto.servicoAberto.Servico.GetValueOrDefault(0), secaoOficina, 1, executadoSecao, contexto.servicoAberto.NroOs.GetValueOrDefault(0), contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), inicioTrecho, dataHoraFinal, tipoHora.ToChar(), contexto.servicoAberto.TipoServico, 'F', quantidadeRateio, ref contexto);
                    }
                    // EncerraOutrosServicos gets the last stretch in both branches, so every cut stretch, including
                    // the first one, has passed through EncerraOutrosServicos once.
                    EncerraOutrosServicos(contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.servicoAberto.Mecanico.GetValueOrDefault(0), secaoOficina, executadoSecao, tipoHora, inicioTrecho, dataHoraFinal, ref contexto);
                }
                // The service order row is loaded and updated even when no OFI_CDT entry was found
                // above.
                OfiServicoOSModel servicoOs = AbreDataSetAltServicoOs(request.Empresa, request.Revenda, contexto.servicoAberto.NroOs.GetValueOrDefault(0), contexto.servicoAberto.NroLancamento.GetValueOrDefault(0), contexto.transaction);
                if (servicoOs != null)
                {
                    servicoOs.OBSMecanico = request.ObservacaoMecanico;
                    // One productive mechanic fewer, with the count floored at 0. A null count
                    // stays null after the subtraction and is treated like zero by the next check.
                    servicoOs.NroProdutivos = servicoOs.NroProdutivos - 1;
                    if (servicoOs.NroProdutivos.GetValueOrDefault(0) < 0)
                    {
                        servicoOs.NroProdutivos = 0;
                    }
                    if (servicoOs.NroProdutivos == 0 || !servicoOs.NroProdutivos.HasValue)
                    {
                        // A service kept open only changes its status when QtdFuturo is 0.
                        // Otherwise Situacao stays as loaded.
                        if (contexto.servicoAberto.ManterAberto == 'S')
                        {
                            // Kept open with nothing pending: status "P", and the requested
                            // service is reset to 'N' when the agenda parameter is set or for RENNOTIA
                            // with brand type "C".
                            if (contexto.servicoAberto.QtdFuturo.GetValueOrDefault(0) == 0)
                            {
                                servicoOs.Situacao = "P";
                                if (request.ParametroCdt.AjustarHorAgendaMec == 'S' || contexto.marca.Marca == "RENNOTIA" && contexto.marca.TipoMarca == "C")
                                {
                                    new OfiServicoSolicitadoModulo(base.DbContext).AtualizaSituacaoServicoSolicitado(servicoOs.Empresa, servicoOs.Revenda, servicoOs.Contato, servicoOs.NroSolicitacao, servicoOs.NroLancamentoSOL, 'N', contexto.transaction);
                                }
                            }
                        }
                        else
                        {
                            // A closed service becomes "F" when nothing is left for the future,
                            // and "P" when QtdFuturo is non-zero.
                            if (contexto.servicoAberto.QtdFuturo.GetValueOrDefault(0) == 0)
                            {
                                servicoOs.Situacao = "F";
                            }
                            else
                            {
                                servicoOs.Situacao = "P";
                            }
                            // The quantity is recomputed from the total hours worked. For a
                            // warranty type, or brand "SCA" with type "C", and only when
                            // DiminuirTPRGar is 'S', ValTPRGar is subtracted. For example, 5.5
                            // hours worked and ValTPRGar 0.5 give 5.0. The type comes from
                            // horario.tipoServico.
                            if (request.ParametroCdt.AtualizarServicoPeloCDT == "S")
                            {
                                bool diminuirTprGarantia = (horario.tipoServico == "G" || contexto.marca.Marca == "SCA" && horario.tipoServico == "C") && request.ParametroCdt.DiminuirTPRGar == 'S';
                                if (diminuirTprGarantia)
                                {
                                    servicoOs.Quantidade = TotalHorasTrabalhadas(request.Empresa, request.Revenda, servicoOs.NroOS, servicoOs.NroLancamento, contexto.transaction) - (decimal)request.ParametroCdt.ValTPRGar.GetValueOrDefault(0.0);
                                }
                                else
                                {
                                    servicoOs.Quantidade = TotalHorasTrabalhadas(request.Empresa, request.Revenda, servicoOs.NroOS, servicoOs.NroLancamento, contexto.transaction);
                                }
                            }
                        }
                    }
                    // Saved in every case where the row was found, even when other productive
                    // mechanics remain, so the observation and the lowered count are always
                    // stored.
                    new OfiServicoOSModulo(base.DbContext).PutOfiServicoOS(servicoOs, servicoOs.NroOS, servicoOs.NroLancamento, contexto.transaction);
                }
            }
            // Every path that throws no exception reaches this line, so the result is always true.
            return true;
        }
    }
}
