/*
 * Records a mechanic's start on a service order line. It first checks the requested start time
 * against the shift and break limits held in contexto and rejects overlaps with entries already
 * recorded. It then fills the time from the mechanic's last recorded point up to the start with
 * filler and "LANCHE" entries through GravarCdtOutrosLancamentos, advancing the local cursor
 * dataUltimoCdtAberto after each one. Next it writes the main entry and updates the service order
 * line and the mechanic-service link. Finally each active extra service in
 * contexto.cdt.OutrosServicosOs gets its own entry at the same start time. contexto is passed by
 * ref through every write, and horaCalculadaEntrega carries the scheduled start from the main
 * entry into the extra services.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Net;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Records the opening work entry for the mechanic at dataInicial, sequence 1, then one
        /// entry per active extra service, sequence 2 upward. All writes use contexto.transaction,
        /// so a thrown precondition error leaves the caller's transaction to undo any gap entries
        /// written before it.
        /// </summary>
        private void RegistraCdtInicial(ref InicioCdtContexto contexto)
        {
            // The main entry is built from the request. SecaoOficina falls back to 0 when
            // SecaoMecanico is null. Empresa, Revenda, Mecanico, DtaInicio and Sequencia are
            // filled in only later, just before the entry is written.
            OfiCdtCompletoModel iOfiCdtCompletoDTO = new OfiCdtCompletoModel
            {
                NroOs = contexto.cdt.NroOs,
                NroLancamento = contexto.cdt.NroLancamento,
                HoraPadrao = contexto.cdt.HoraPadrao,
                SecaoOficina = contexto.cdt.SecaoMecanico ?? 0,
                ExecutadoSecao = contexto.cdt.SecaoServico,
                TipoServico = contexto.cdt.TipoServico
            };

            iOfiCdtCompletoDTO.TipoHora = contexto.cdt.TipoHora;

            // The service type is loaded once. Its TipoServicoOS decides the charged-time
            // reduction both for the main entry and for every extra service in the loop below,
            // even though each extra service has its own TipoServico.
            OfiTipoServicoModel iOfiTipoServico = new OfiTipoServicoModulo(DbContext).GetOfiTipoServico(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.TipoServico, contexto.transaction);

            // This is the point from which idle and break gaps are filled. For RENNOTIA it is replaced
            // below by a lookup that also takes the start time.
            DateTime dataUltimoCdtAberto = PegaUltimoCdt(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.transaction);

            // The start time is rejected if it falls before the first turn, inside either break,
            // between the turns, or after the last turn end. Break ranges include their start and
            // exclude their end, so a start exactly at horaFimIntervalo1 is accepted.
            if (contexto.dataInicial < contexto.horaIniTurno1)
            {
                // Each start-time rejection is a BeltaroException carrying PreconditionFailed
                // (412), and each is thrown before anything is written.
                throw new BeltaroException("Horário de inicio fora do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            if (contexto.dataInicial >= contexto.horaIniIntervalo1 && contexto.dataInicial < contexto.horaFimIntervalo1)
            {
                throw new BeltaroException("Horário de inicio do serviço dentro do período de intervalo do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // When there is no second turn, horaIniTurno2 is the OLE zero date, so the upper bound
            // can never be met and this check does nothing. With a second turn, a start exactly at
            // horaFimTurno1 is rejected here.
            if (contexto.dataInicial >= contexto.horaFimTurno1 && contexto.dataInicial < contexto.horaIniTurno2)
            {
                throw new BeltaroException("Horário de inicio fora do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            if (contexto.dataInicial >= contexto.horaIniIntervalo2 && contexto.dataInicial < contexto.horaFimIntervalo2)
            {
                throw new BeltaroException("Horário de inicio do serviço dentro do período de intervalo do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // An unset horaFimTurno2 (OLE zero date) skips this check. The comparison is strict,
            // so a start exactly at the end of the second turn is accepted.
            if (contexto.dataInicial > contexto.horaFimTurno2 && contexto.horaFimTurno2 != DateTime.FromOADate(0))
            {
                throw new BeltaroException("Horário de inicio fora do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // This applies only when there is no second turn. The comparison is strict, so a start
            // exactly at horaFimTurno1 is accepted in that case.
            if (contexto.dataInicial > contexto.horaFimTurno1 && contexto.horaIniTurno2 == DateTime.FromOADate(0))
            {
                throw new BeltaroException("Horário de inicio fora do expediente do mecânico.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // Busca último CDT do Mecânico.
            OfiCdtCompletoModel iOfiCdtDTO = ObterCdtMecanicoData(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.dataInicial, contexto.transaction);

            // A null result means no entry was found. An entry whose DtaEncerramento lies after
            // the requested start overlaps it.
            if (iOfiCdtDTO != null)
            {
                if (contexto.dataInicial < iOfiCdtDTO.DtaEncerramento)
                {
                    throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora inicial.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }
            }

            if (contexto.infoRevenda.Marca == "RENNOTIA")
            {
                dataUltimoCdtAberto = PegaUltimoCdtRennotia(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.dataInicial, contexto.transaction);
            }

            // Joga para a hora inicial do turno, caso ultimo CDT seja de outro dia.
            if (!dataUltimoCdtAberto.IsSameDay(contexto.dataInicial))
            {
                // For example, if the last entry ended yesterday at 17:00 and the start is today
                // at 09:30, the cursor moves to today's horaIniTurno1, so gaps are counted only
                // from the start of the turn.
                dataUltimoCdtAberto = contexto.horaIniTurno1;
            }

            // This stays null unless the RENNOTIA chip-scheduling branch sets it. The
            // extra-service loop reads it to chain scheduled start times.
            DateTime? horaCalculadaEntrega = null;


            // Só entrará no if abaixo caso seja maior ou igual à primeira hora inicial do turno.
            if (contexto.dataInicial >= contexto.horaIniTurno1)
            {
                //Caso o mecânico possua serviço em aberto, não será mais permitido a soma com CDT's EMBORCADOS. 
                if (ObterCdtMecanicoDataInicio(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.dataInicial, contexto.transaction) != null
                    && (contexto.infoRevenda.Marca != "RENNOTIA" || contexto.infoRevenda.TipoMarca != 'C'))
                {
                    // An entry already open at this start blocks the request. The only exception
                    // is a RENNOTIA revenda with TipoMarca 'C', which may continue.
                    throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora inicial.", statusCode: (int)HttpStatusCode.PreconditionFailed);
                }

                //Cria os CDTS de acordo com a hora de fim do vale horário de do intervalo.
                if (contexto.horaIniIntervalo1 >= dataUltimoCdtAberto && contexto.dataInicial > contexto.horaIniIntervalo1)
                {
                    // Caso a diferença para a última hora de CDT não seja igual a 0.
                    if (contexto.horaIniIntervalo1 != dataUltimoCdtAberto)
                    {
                        // This gap runs from the cursor to the start of break 1. A gap of exactly
                        // 1.0 minute is written only when ConsiderarMinutoTP is "S". Any other gap
                        // is written with the parameter's service type, and the cursor then moves
                        // to the break start. For example, with the cursor at 11:40, a break from
                        // 12:00 to 13:00 and a start at 14:00, a filler runs 11:40–12:00 and a
                        // LANCHE entry runs 12:00–13:00.
                        if ((contexto.horaIniIntervalo1 - dataUltimoCdtAberto).TotalMinutes.CompareTo(1d) == 0)
                        {
                            if (contexto.cdt.ParametroCdt.ConsiderarMinutoTP == "S")
                            {
                                GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaIniIntervalo1, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            }
                        }
                        else
                        {
                            GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaIniIntervalo1, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            dataUltimoCdtAberto = contexto.horaIniIntervalo1;
                        }
                    }

                    // The break itself is recorded as "LANCHE" from the cursor to the end of the
                    // break. This happens even when no filler was needed because the cursor
                    // already sat on the break start.
                    GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaFimIntervalo1, "LANCHE", 'F', ref contexto);
                    // The cursor moves past the break, so the later blocks and the final filler
                    // start counting after it.
                    dataUltimoCdtAberto = contexto.horaFimIntervalo1;
                }

                //Cria os CDTS de acordo com a hora de fim do primeiro turno.
                if (contexto.horaFimTurno1 >= dataUltimoCdtAberto && contexto.dataInicial > contexto.horaFimTurno1)
                {
                    // The same pattern applies at the end of the first turn. The filler covers
                    // time up to horaFimTurno1, and the span between the two turns is then
                    // recorded as "LANCHE".
                    if (contexto.horaFimTurno1 != dataUltimoCdtAberto)
                    {
                        if ((contexto.horaFimTurno1 - dataUltimoCdtAberto).TotalMinutes.CompareTo(1d) == 0)
                        {
                            if (contexto.cdt.ParametroCdt.ConsiderarMinutoTP == "S")
                            {
                                GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaFimTurno1, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            }
                        }
                        else
                        {
                            GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaFimTurno1, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            dataUltimoCdtAberto = contexto.horaFimTurno1;
                        }
                    }

                    // This entry ends at horaIniTurno2, so the whole gap between the turns is
                    // covered by one entry.
                    GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaIniTurno2, "LANCHE", 'F', ref contexto);
                    dataUltimoCdtAberto = contexto.horaIniTurno2;
                }

                //Cria os CDTS de acordo com a hora de fim do intervalo.
                if (contexto.horaIniIntervalo2 >= dataUltimoCdtAberto && contexto.dataInicial > contexto.horaIniIntervalo2)
                {
                    // The same pattern applies to the second break, which runs from
                    // horaIniIntervalo2 to horaFimIntervalo2.
                    if (contexto.horaIniIntervalo2 != dataUltimoCdtAberto)
                    {
                        if ((contexto.horaIniIntervalo2 - dataUltimoCdtAberto).TotalMinutes.CompareTo(1d) == 0)
                        {
                            if (contexto.cdt.ParametroCdt.ConsiderarMinutoTP == "S")
                            {
                                GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaIniIntervalo2, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            }
                        }
                        else
                        {
                            GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaIniIntervalo2, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                            dataUltimoCdtAberto = contexto.horaIniIntervalo2;
                        }
                    }

                    GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.horaFimIntervalo2, "LANCHE", 'F', ref contexto);
                    dataUltimoCdtAberto = contexto.horaFimIntervalo2;
                }


                // This is the minimum gap, in minutes, that the last filler needs before the
                // start: 1 when ConsiderarMinutoTP is "S", otherwise 2.
                int _diferencaMinimaRegistroTpVaziol = contexto.cdt.ParametroCdt.ConsiderarMinutoTP == "S" ? 1 : 2;

                //Pega a diferença em minutos da data para o CDT anterior, e caso atinja a diferença mínima cria o CDT de intervalo. 
                if (contexto.dataInicial > dataUltimoCdtAberto && Math.Round(CNPUtils.MinuteSpan(contexto.dataInicial, dataUltimoCdtAberto), 0) >= _diferencaMinimaRegistroTpVaziol)
                {
                    // The filler runs from the cursor to the start once the rounded minute span
                    // reaches the minimum. For example, with the cursor at 13:00 and a start at
                    // 13:01, the span is 1, so the filler is written only when "S" is set. With a
                    // start at 13:05 it is always written.
                    GravarCdtOutrosLancamentos(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico ?? 0, contexto.cdt.SecaoMecanico ?? 0, dataUltimoCdtAberto, contexto.dataInicial, contexto.cdt.ParametroCdt.TipoServico, 'F', ref contexto);
                    // The cursor now equals the start, and it is passed to
                    // AtualizaUltimoCdtFechadoStatus below.
                    dataUltimoCdtAberto = contexto.dataInicial;
                }

                iOfiCdtCompletoDTO.Empresa = contexto.cdt.Empresa;
                iOfiCdtCompletoDTO.Revenda = contexto.cdt.Revenda;
                // CodigoMecanico must have a value here. .Value throws InvalidOperationException
                // when it is null, unlike the ?? 0 fallback used in the earlier calls.
                iOfiCdtCompletoDTO.Mecanico = contexto.cdt.CodigoMecanico.Value;
                iOfiCdtCompletoDTO.DtaInicio = contexto.dataInicial;
                // Sequence 1 is kept for the main entry. Extra services are numbered from 2.
                iOfiCdtCompletoDTO.Sequencia = 1;

                // The OLE zero date stands for no tolerance. Because it lies in the past,
                // HoraMaquina becomes 'S'.
                DateTime dataComTolerancia = DateTime.FromOADate(0);

                if (contexto.cdt.ParametroCdt.Tolerancia > 0)
                {
                    // Tolerancia is read as an OLE fraction of a day, and only its time of day is
                    // added. For example, 1/96 gives 00:15, so a start at 08:00 becomes 08:15.
                    // Whole days in the value are dropped.
                    DateTime dataTrue = contexto.dataInicial + DateTime.FromOADate((double)contexto.cdt.ParametroCdt.Tolerancia.GetValueOrDefault(0)).TimeOfDay;

                    dataComTolerancia = dataTrue;
                }

                // The entry is marked 'N' while the start plus tolerance still lies in the future.
                // For example, with a start at 08:00, 15 minutes of tolerance and the clock at
                // 08:10, 08:15 is later than now, so the result is 'N'.
                if (dataComTolerancia > DateTime.Now)
                {
                    iOfiCdtCompletoDTO.HoraMaquina = 'N';
                }
                else
                {
                    iOfiCdtCompletoDTO.HoraMaquina = 'S';
                }

                iOfiCdtCompletoDTO.Situacao = 'A';

                // Without a service, Servico and HoraCobrada stay unset on the entry.
                if (contexto.cdt.Servico > 0)
                {
                    iOfiCdtCompletoDTO.Servico = contexto.cdt.Servico;
                    // For warranty services, and for SCA revendas with type 'C', when the parameter
                    // is 'S', the charged time is the standard time less ValTPRGar. For example,
                    // 2.0 - 0.5 = 1.5.
                    if ((iOfiTipoServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && iOfiTipoServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                    {
                        // A null ValTPRGar counts as 0, leaving the charged time equal to the
                        // standard time.
                        iOfiCdtCompletoDTO.HoraCobrada = iOfiCdtCompletoDTO.HoraPadrao - contexto.cdt.ParametroCdt.ValTPRGar.GetValueOrDefault(0);
                    }
                    else
                    {
                        iOfiCdtCompletoDTO.HoraCobrada = iOfiCdtCompletoDTO.HoraPadrao;
                    }
                }

                // The main entry is written before the mechanic's mark and the service order
                // updates that follow.
                CriaRegistroOfiCdt(iOfiCdtCompletoDTO, contexto.transaction);

                // This passes the cursor with flag 'S'. The cursor is either the end of the last
                // gap entry written or, when none was written, the last entry time or the turn
                // start.
                new OfiMecanicoModulo(DbContext).AtualizaUltimoCdtFechadoStatus(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.CodigoMecanico.Value, dataUltimoCdtAberto, 'S', contexto.transaction);

                // The service order updates run only when the main entry is tied to both an order
                // and a line number. Null values fail the comparison.
                if (iOfiCdtCompletoDTO.NroOs > 0 && iOfiCdtCompletoDTO.NroLancamento > 0)
                {
                    OfiServicoOSModel iOfiServicoOS = contexto.ofiServicoOsModulo.ObterOfiServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, iOfiCdtCompletoDTO.NroOs.GetValueOrDefault(0), iOfiCdtCompletoDTO.NroLancamento.GetValueOrDefault(0), -1, contexto.transaction);

                    if (iOfiServicoOS != null)
                    {
                        // The line is set to "E" and its productive count goes up by one, capped
                        // at 9. A line already at 9 stays at 9.
                        iOfiServicoOS.Situacao = "E";

                        if (iOfiServicoOS.NroProdutivos < 9)
                        {
                            iOfiServicoOS.NroProdutivos += 1;
                        }

                        // Only the first productive sets the mechanic and fills an empty start
                        // date. An existing DtaInicioServico is kept.
                        if (iOfiServicoOS.NroProdutivos == 1)
                        {
                            if (!iOfiServicoOS.DtaInicioServico.HasValue)
                            {
                                iOfiServicoOS.DtaInicioServico = contexto.dataInicial;
                            }

                            iOfiServicoOS.Mecanico = contexto.cdt.CodigoMecanico;
                        }
                        if ((iOfiTipoServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && iOfiTipoServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                        {
                            // The quantity is replaced by the charged time only while it still
                            // equals the standard time. For example, with a quantity of 2.0, a
                            // standard time of 2.0 and a charged time of 1.5, the quantity becomes
                            // 1.5. A quantity already changed is left as it is.
                            if (iOfiServicoOS.Quantidade == (decimal)iOfiCdtCompletoDTO.HoraPadrao.GetValueOrDefault(0))
                            {
                                iOfiServicoOS.Quantidade = (decimal)iOfiCdtCompletoDTO.HoraCobrada.GetValueOrDefault(0);
                            }
                        }

                        // Chip scheduling needs all four conditions: RENNOTIA, TipoMarca 'C',
                        // InsereChipAgendamento 'S' and the insereChipRENNOTIA flag on the
                        // context.
                        if (contexto.infoRevenda.Marca == "RENNOTIA" && contexto.infoRevenda.TipoMarca == 'C' && contexto.cdt.ParametroCdt.InsereChipAgendamento == 'S' && contexto.insereChipRENNOTIA)
                        {
                            OfiServicoSolicitadoModulo iOfiServicoSolicitado = new OfiServicoSolicitadoModulo(DbContext);

                            // A requested-service row is inserted only when none exists for this
                            // contact, solicitation and line number. It takes the charged time as
                            // its quantity and is marked as scheduled.
                            if (iOfiServicoSolicitado.ObterOfiServicoSolicitadoPorId(contexto.cdt.Empresa, contexto.cdt.Revenda, iOfiServicoOS.Contato, iOfiServicoOS.NroSolicitacao, iOfiServicoOS.NroLancamento, contexto.transaction) == null)
                            {
                                iOfiServicoSolicitado.InsereOfiServicoSolicitado(new OfiServicoSolicitadoModel
                                {
                                    Empresa = contexto.cdt.Empresa,
                                    Revenda = contexto.cdt.Revenda,
                                    Contato = iOfiServicoOS.Contato,
                                    NroSolicitacao = iOfiServicoOS.NroSolicitacao,
                                    NroLancamento = iOfiServicoOS.NroLancamento,
                                    Situacao = 1,
                                    Mecanico = contexto.cdt.CodigoMecanico,
                                    Servico = contexto.cdt.Servico,
                                    Quantidade = iOfiCdtCompletoDTO.HoraCobrada.GetValueOrDefault(0),
                                    Agendado = 'S'
                                }, contexto.transaction);
                            }

                            // For RENNOTIA 'C' with chip scheduling, the start date and mechanic are
                            // overwritten even for later productives.
                            iOfiServicoOS.DtaInicioServico = contexto.dataInicial;
                            iOfiServicoOS.Mecanico = contexto.cdt.CodigoMecanico;

                            // The schedule is written from the updated line, before the line
                            // itself is saved below.
                            GravaOfiCdtProgramacao(iOfiServicoOS, ref contexto);

                            // The scheduled end is the start plus the request's quantity in
                            // minutes. For example, a quantity of 1.5 gives 90 minutes, so a start
                            // at 09:00 gives 10:30. Convert.ToInt32 rounds the minutes to the
                            // nearest whole number.
                            horaCalculadaEntrega = contexto.dataInicial.AddMinutes(Convert.ToInt32((contexto.cdt.Quantidade * 60)));
                        }

                        // All changes to the line are saved in one call inside the shared
                        // transaction.
                        contexto.ofiServicoOsModulo.PutOfiServicoOS(iOfiServicoOS, iOfiServicoOS.NroOS, iOfiServicoOS.NroLancamento, contexto.transaction);
                    }

                    if (iOfiCdtCompletoDTO.NroOs.GetValueOrDefault(0) > 0 && iOfiCdtCompletoDTO.NroLancamento.GetValueOrDefault(0) > 0)
                    {
                        // The mechanic is linked to the order line only when no link exists yet,
                        // so a repeated start does not create a duplicate. This runs even when the
                        // line itself was not found above.
                        if (contexto.ofiMecanicoServico.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                        {
                            Empresa = contexto.cdt.Empresa,
                            Revenda = contexto.cdt.Revenda,
                            NroOs = iOfiCdtCompletoDTO.NroOs.GetValueOrDefault(0),
                            NroLancamento = iOfiCdtCompletoDTO.NroLancamento.GetValueOrDefault(0),
                            Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0)
                        }, contexto.transaction) == null)
                        {
                            contexto.ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                            {
                                Empresa = contexto.cdt.Empresa,
                                Revenda = contexto.cdt.Revenda,
                                NroOs = iOfiCdtCompletoDTO.NroOs.GetValueOrDefault(0),
                                NroLancamento = iOfiCdtCompletoDTO.NroLancamento.GetValueOrDefault(0),
                                Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0),
                                ExecutadoSecao = iOfiCdtCompletoDTO.ExecutadoSecao
                            }, contexto.transaction);
                        }
                    }
                }
            }


            // Sequence numbers for extra services start at 2. They increase only after an entry is
            // actually written, so inactive or missing lines leave no holes. For example, with
            // three extras where the second is inactive, the entries get 2 and 3.
            int qtdeSequencia = 2;

            // This count is used only to decide whether extra services join the RENNOTIA schedule.
            // A null count fails the > 0 check.
            int? quantidadeMecanico = RetornaQuantidadeMecanico(contexto.infoRevenda, contexto.cdt.NroOs ?? 0, contexto.cdt.CodigoMecanico.Value);

            //Registrar os tempos de outros serviços ( caso exista )
            foreach (OutrosServicosOsCdt item in contexto.cdt.OutrosServicosOs)
            {
                // Only items marked 'S' are recorded. Others are skipped without taking a sequence
                // number.
                if (item.Ativo == 'S')
                {
                    // Each extra service is looked up on the request's order, using the item's own
                    // line number.
                    OfiServicoOSModel iOfiServicoOutroServico = contexto.ofiServicoOsModulo.ObterOfiServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, contexto.cdt.NroOs.GetValueOrDefault(0), item.NroLancamento.GetValueOrDefault(0), -1, contexto.transaction);

                    if (iOfiServicoOutroServico != null)
                    {
                        // Every extra entry shares the main entry's start time, section and
                        // executing section. It takes its own sequence, service, type and standard
                        // time, with TipoHora 'N'.
                        OfiCdtCompletoModel iOfiCdtOutroServico = new OfiCdtCompletoModel
                        {
                            Empresa = contexto.cdt.Empresa,
                            Revenda = contexto.cdt.Revenda,
                            Mecanico = contexto.cdt.CodigoMecanico.Value,
                            DtaInicio = contexto.dataInicial,
                            Sequencia = qtdeSequencia,
                            NroOs = iOfiServicoOutroServico.NroOS,
                            NroLancamento = iOfiServicoOutroServico.NroLancamento,
                            SecaoOficina = iOfiCdtCompletoDTO.SecaoOficina,
                            Servico = iOfiServicoOutroServico.Servico,
                            TipoServico = iOfiServicoOutroServico.TipoServico,
                            ExecutadoSecao = iOfiCdtCompletoDTO.ExecutadoSecao,
                            TipoHora = 'N',
                            HoraPadrao = (double)iOfiServicoOutroServico.Quantidade
                        };



                        if ((iOfiTipoServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && iOfiTipoServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                        {
                            // For example, a line quantity of 1.0 with ValTPRGar 0.5 gives a
                            // charged time of 0.5.
                            iOfiCdtOutroServico.HoraCobrada = (double)iOfiServicoOutroServico.Quantidade - contexto.cdt.ParametroCdt.ValTPRGar.GetValueOrDefault(0);

                            // The quantity is changed only when this service's time matches
                            // its quantity within 0.001.
                            if (CNPUtils.CompareValue(contexto.ofiServicoOsModulo.BuscaTempoServicoOs(contexto.cdt.Empresa, contexto.cdt.Revenda, iOfiServicoOutroServico.NroOS, iOfiServicoOutroServico.NroLancamento, contexto.transaction).GetValueOrDefault(0), iOfiServicoOutroServico.Quantidade, 0.001) == 0)
                            {
                                // This is saved at once through AlteraQuantidadeServico,
                                // separately from the PutOfiServicoOS call at the end of this
                                // item.
                                contexto.ofiServicoOsModulo.AlteraQuantidadeServico(new AlteraQuantidadeServicoModel
                                {
                                    OriginalEmpresa = contexto.cdt.Empresa,
                                    OriginalRevenda = contexto.cdt.Revenda,
                                    OriginalNroOs = iOfiServicoOutroServico.NroOS,
                                    OriginalNroLancamento = iOfiServicoOutroServico.NroLancamento,
                                    Quantidade = (decimal)iOfiCdtOutroServico.HoraCobrada.GetValueOrDefault(0)
                                }, contexto.transaction);
                            }
                        }
                        else
                        {
                            iOfiCdtOutroServico.HoraCobrada = (double)iOfiServicoOutroServico.Quantidade;
                        }

                        // New extra entries open with situation 'A', the same as the main entry.
                        iOfiCdtOutroServico.Situacao = 'A';

                        CriaRegistroOfiCdt(iOfiCdtOutroServico, contexto.transaction);

                        iOfiServicoOutroServico.Situacao = "E";

                        // An existing start date on the line is kept. A missing one takes the
                        // shared start time.
                        if (iOfiServicoOutroServico.DtaInicioServico == null)
                        {
                            iOfiServicoOutroServico.DtaInicioServico = contexto.dataInicial;
                        }

                        if (contexto.infoRevenda.Marca == "RENNOTIA" && contexto.infoRevenda.TipoMarca == 'C' && contexto.cdt.ParametroCdt.InsereChipAgendamento == 'S' && contexto.insereChipRENNOTIA)
                        {
                            if (quantidadeMecanico > 0)
                            {
                                // Extra services are chained after the main entry's scheduled end.
                                // Each one starts where the previous one ends, and the pointer
                                // then moves on by its charged time. For example, with the main
                                // entry ending at 10:30 and an extra of 0.5, that extra starts at
                                // 10:30 and the next one at 11:00.
                                iOfiServicoOutroServico.DtaInicioServico = horaCalculadaEntrega.Value;
                                horaCalculadaEntrega = horaCalculadaEntrega.Value.AddMinutes(Convert.ToInt32(iOfiCdtOutroServico.HoraCobrada * 60));
                            }
                        }

                        if ((iOfiTipoServico.TipoServicoOS == "G" || (contexto.infoRevenda.Marca == "SCA" && iOfiTipoServico.TipoServicoOS == "C")) && contexto.cdt.ParametroCdt.DiminuirTPRGar == 'S')
                        {
                            // This compares against the main entry's standard time, and sets this
                            // service's own charged time.
                            if (iOfiServicoOutroServico.Quantidade == (decimal)iOfiCdtCompletoDTO.HoraPadrao.GetValueOrDefault(0))
                            {
                                iOfiServicoOutroServico.Quantidade = (decimal)iOfiCdtOutroServico.HoraCobrada.GetValueOrDefault(0);
                            }
                        }

                        // Each extra line is saved once, after its start date, situation and
                        // quantity are set.
                        contexto.ofiServicoOsModulo.PutOfiServicoOS(iOfiServicoOutroServico, iOfiServicoOutroServico.NroOS, iOfiServicoOutroServico.NroLancamento, contexto.transaction);

                        if (iOfiServicoOutroServico.NroOS > 0 && iOfiServicoOutroServico.NroLancamento > 0)
                        {
                            // As for the main line, the mechanic link is created only when none
                            // exists.
                            if (contexto.ofiMecanicoServico.ObterRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsBaseModel
                            {
                                Empresa = contexto.cdt.Empresa,
                                Revenda = contexto.cdt.Revenda,
                                NroOs = iOfiServicoOutroServico.NroOS,
                                NroLancamento = iOfiServicoOutroServico.NroLancamento,
                                Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0)
                            }, contexto.transaction) == null)
                            {
                                contexto.ofiMecanicoServico.CriaRegistroOfiMecanicoServicoOs(new OfiMecanicoServicoOsModel
                                {
                                    Empresa = contexto.cdt.Empresa,
                                    Revenda = contexto.cdt.Revenda,
                                    NroOs = iOfiServicoOutroServico.NroOS,
                                    NroLancamento = iOfiServicoOutroServico.NroLancamento,
                                    Mecanico = contexto.cdt.CodigoMecanico.GetValueOrDefault(0),
                                    ExecutadoSecao = iOfiCdtCompletoDTO.ExecutadoSecao
                                }, contexto.transaction);
                            }

                            if (CNPMarcas.VerificaMarca(contexto.infoRevenda.Marca, "RENNOTIA") && contexto.infoRevenda.TipoMarca == 'C' && contexto.cdt.ParametroCdt.InsereChipAgendamento == 'S' && contexto.insereChipRENNOTIA)
                            {
                                if (quantidadeMecanico > 0)
                                {
                                    // The request's mechanic is used, and the line keeps its own
                                    // mechanic when the request has none.
                                    iOfiServicoOutroServico.Mecanico = contexto.cdt.CodigoMecanico ?? iOfiServicoOutroServico.Mecanico;
                                    GravaOfiCdtProgramacao(iOfiServicoOutroServico, ref contexto);
                                }
                            }
                        }


                        // This is reached only when an entry was written for this item.
                        qtdeSequencia++;
                    }
                }
            }
        }
    }
}
