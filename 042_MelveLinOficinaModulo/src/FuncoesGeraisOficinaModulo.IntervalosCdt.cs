/*
 * Records and closes CDT time entries for a workshop mechanic, with every write going through the
 * caller's IDbTransaction. GravarInicioCdt opens an entry and updates the mechanic, the service
 * order line and the CDT parameters. When an open entry runs across a break, each
 * GravarFinalCdtAntes* method splits it at one window: it closes the part before the break, can
 * insert a closed "LANCHE" entry for the break, and reopens copies after the break. Each of these
 * methods returns the start time of the remaining segment, and AtualizarProgramacaoOficinaCdt
 * later closes that segment. FecharServicoLanche and ValidaDataEncerramento move a closing time
 * that falls inside a break window.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
	public partial class FuncoesGeraisOficinaModulo : BaseModulo
	{
		public void GravarInicioCdt(GravaCdtModel filtro, int sequenciaCdt, int nroLancamentoCdt, IDbTransaction transaction)
		{
			OfiParametroCDTModulo ofiParametroCDTModulo = new OfiParametroCDTModulo(base.DbContext);
			OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
			OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo(base.DbContext);
			OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo(base.DbContext);
			OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo(base.DbContext);
			// Parameters are read through a module built without the DbContext and with a null
			// transaction, so this read is not part of the caller's transaction.
			OfiParametroCDTModel parametroCDT = new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda, null);
			// The new entry starts open ('A') with zero real hours; the worked hours are set
			// later, when AtualizaDadosCdtAberto closes it.
			InclusaoCdtModel inclusaoCdtModel = new InclusaoCdtModel
			{
				Empresa = filtro.Empresa,
				Revenda = filtro.Revenda,
				Mecanico = filtro.Mecanico,
				DataInicio = filtro.DataInicio,
				Sequencia = sequenciaCdt,
				NroOs = filtro.NroOs,
				NroLancamento = nroLancamentoCdt,
				SecaoOficina = filtro.SecaoOficina,
				Servico = filtro.Servico,
				TipoServico = filtro.TipoServico,
				ExecutadoSecao = filtro.ExecutadoSecao,
				HoraReal = default(decimal),
				TipoHora = StringExtensionMethods.ToChar(filtro.TipoHora),
				HoraPadrao = (decimal?)filtro.HoraPadrao,
				HoraCobrada = (decimal?)filtro.HoraCobrada,
				HoraMaquina = StringExtensionMethods.ToChar(filtro.HoraMaquina),
				Situacao = 'A'
			};
			ofiCdtModulo.InsereCdt(inclusaoCdtModel, transaction);
			// Marks the mechanic as having an open entry ('S') and stores DataInicio as the
			// mechanic's last-closed CDT time, in that order, both inside the same transaction.
			ofiMecanicoModulo.AtualizaCdtAberto(filtro.Empresa, filtro.Revenda, filtro.Mecanico, 'S', transaction);
			ofiMecanicoModulo.AtualizaUltimoCdtFechado(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio, transaction);
			// Order-related updates run only when the entry is linked to a service order; a zero
			// or negative NroOs skips all of them.
			if (filtro.NroOs > 0)
			{
				// The effective start on the order is written only when DataInicio compares later
				// than DateTime.MinValue, so an unset start date leaves the order's date
				// untouched.
				if (CNPUtils.CompareDateTime(filtro.DataInicio, DateTime.MinValue) > 0.0)
				{
					ofiOrdemServicoModulo.AtualizaDataEfetivaIntServico(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.DataInicio, transaction);
				}
				// The service line is set to 'E' both in its status record and in its dated
				// record, which also carries the mechanic, the observation and the start time.
				if (nroLancamentoCdt > 0)
				{
					OfiServicoOsSituacaoModel situacaoServico = new OfiServicoOsSituacaoModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						NroOs = filtro.NroOs,
						NroLancamento = nroLancamentoCdt,
						Situacao = 'E'
					};
					ofiServicoOSModulo.AtualizaSituacaoServicoOs(situacaoServico, transaction);
					OfiServicoOsDataSituacaoModel dataSituacaoServico = new OfiServicoOsDataSituacaoModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						NroOs = filtro.NroOs,
						NroLancamento = nroLancamentoCdt,
						Situacao = 'E',
						Mecanico = filtro.Mecanico,
						ObsMecanico = filtro.ObsMecanico,
						DataInicioServico = filtro.DataInicio
					};
					ofiServicoOSModulo.AtualizaDataServicoOs(dataSituacaoServico, transaction);
				}
			}
			// A last-CDT state of "F" is switched back to "A" and dated at this start. Any other
			// state keeps its value, and only the date may move forward.
			if (parametroCDT.SituacaoUltimoCDT == "F")
			{
				OfiParametroCDTModel ultimoCdtAberto = new OfiParametroCDTModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					SituacaoUltimoCDT = "A",
					DataUltimoCDT = filtro.DataInicio
				};
				ofiParametroCDTModulo.AtualizaUltimoCdt(ultimoCdtAberto, transaction);
			}
			else
			{
				// The stored date advances only when two things hold: the start falls on a later
				// calendar day, and the day of the stored date has at least one CDT record in the
				// window from midnight to 23:59:59. Example: stored day D, new start on D+1 at
				// 08:00, records found on D, so the date becomes D+1 at midnight.
				if (!(filtro.DataInicio.Date > parametroCDT.DataUltimoCDT.Value.Date) || ofiCdtModulo.VerificaRegistrosCdt(filtro.Empresa, filtro.Revenda, parametroCDT.DataUltimoCDT.Value.Date, parametroCDT.DataUltimoCDT.Value.Date.AddDays(1.0).AddSeconds(-1.0), null) <= 0)
				{
					return;
				}
				// This model sets no SituacaoUltimoCDT and truncates the date to midnight, unlike
				// the "F" branch, which keeps the full start time.
				OfiParametroCDTModel ultimoCdtAvancado = new OfiParametroCDTModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					DataUltimoCDT = filtro.DataInicio.Date
				};
				ofiParametroCDTModulo.AtualizaUltimoCdt(ultimoCdtAvancado, transaction);
			}
		}

		/// <summary>
		/// Returns filtro.DataEncerramento after moving it out of the mechanic's break windows for
		/// the start day, and also writes the moved value back into filtro.
		/// </summary>
		public DateTime FecharServicoLanche(GravaCdtModel filtro)
		{
			OfiParametroCDTModel parametroCDT = new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda, null);
			HorariosMecanicoModel horariosMecanicoModel = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);
			// All bounds combine DataInicio's date with the schedule's time of day, so a closing
			// on a later day is tested against the start day's windows.
			DateTime finalTurno1 = filtro.DataInicio.Date + horariosMecanicoModel.FinalTurno1.TimeOfDay;
			DateTime inicioTurno2 = filtro.DataInicio.Date + horariosMecanicoModel.InicioTurno2.TimeOfDay;
			DateTime inicioIntervalo1 = filtro.DataInicio.Date + horariosMecanicoModel.InicioIntervalo1.TimeOfDay;
			DateTime finalIntervalo1 = filtro.DataInicio.Date + horariosMecanicoModel.FinalIntervalo1.TimeOfDay;
			// inicioIntervalo2..finalIntervalo2 is the third window applied below.
			DateTime inicioIntervalo2 = filtro.DataInicio.Date + horariosMecanicoModel.InicioIntervalo2.TimeOfDay;
			DateTime finalIntervalo2 = filtro.DataInicio.Date + horariosMecanicoModel.FinalIntervalo2.TimeOfDay;
			// Unless the parameter is "S", the closing time is returned unchanged. The windows are
			// applied in sequence, so a time pushed out of one window can land in a later window
			// and be moved again.
			if (parametroCDT.FecharServicoLanche == "S")
			{
				if (inicioIntervalo1 > DateTime.MinValue && finalIntervalo1 > DateTime.MinValue)
				{
					filtro.DataEncerramento = ValidaDataEncerramento(filtro.DataEncerramento, inicioIntervalo1, finalIntervalo1);
				}
				if (inicioTurno2 > DateTime.MinValue)
				{
					// The gap between the end of turn 1 and the start of turn 2 is treated as a
					// break window; it is applied only when turn 2 has a start time.
					filtro.DataEncerramento = ValidaDataEncerramento(filtro.DataEncerramento, finalTurno1, inicioTurno2);
				}
				if (inicioIntervalo2 > DateTime.MinValue && finalIntervalo2 > DateTime.MinValue)
				{
					// This applies the same rule as ValidaDataEncerramento. A time strictly inside
					// the window is pushed forward by the window's length, and a time exactly at
					// its end is pulled back to its start.
					if (filtro.DataEncerramento > inicioIntervalo2 && filtro.DataEncerramento < finalIntervalo2)
					{
						filtro.DataEncerramento += finalIntervalo2.TimeOfDay - inicioIntervalo2.TimeOfDay;
					}
					else if (filtro.DataEncerramento == finalIntervalo2)
					{
						filtro.DataEncerramento = inicioIntervalo2;
					}
				}
			}
			// A null DataEncerramento fails every lifted comparison above and reaches .Value,
			// which throws InvalidOperationException.
			return filtro.DataEncerramento.Value;
		}

		/// <summary>
		/// Example with a 12:00–13:00 window: a closing at 12:20 becomes 13:20, a closing at 13:00
		/// becomes 12:00, and a closing at 12:00 or outside the window is returned as is.
		/// </summary>
		public DateTime ValidaDataEncerramento(DateTime? dataEncerramento, DateTime dataInicial, DateTime dataFinal)
		{
			if (dataEncerramento > dataInicial && dataEncerramento < dataFinal)
			{
				// The shift is the difference of times of day only, so the window's calendar dates
				// do not affect how far the closing moves.
				dataEncerramento += dataFinal.TimeOfDay - dataInicial.TimeOfDay;
			}
			else if (dataEncerramento == dataFinal)
			{
				dataEncerramento = dataInicial;
			}
			// A null dataEncerramento matches neither branch, and .Value then throws
			// InvalidOperationException.
			return dataEncerramento.Value;
		}

		/// <summary>
		/// Splits the open work at interval 1 when the segment starting at dataUltimoCdt began
		/// before the interval and closes after its start. Otherwise it returns dataUltimoCdt
		/// unchanged. A null dataUltimoCdt fails the lifted comparison and throws at .Value.
		/// </summary>
		public DateTime GravarFinalCdtAntesIntervalo1(GravaCdtModel filtro, int sequenciaCdt, DateTime? dataUltimoCdt, bool gravaTempoParado, IDbTransaction transaction)
		{
			OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(base.DbContext);
			OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
			HorariosMecanicoModel horariosMecanicoModel = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);
			DateTime inicioIntervalo1 = filtro.DataInicio.Date + horariosMecanicoModel.InicioIntervalo1.TimeOfDay;
			DateTime finalIntervalo1 = filtro.DataInicio.Date + horariosMecanicoModel.FinalIntervalo1.TimeOfDay;
			if (dataUltimoCdt < inicioIntervalo1 && filtro.DataEncerramento > inicioIntervalo1)
			{
				// When the interval start is not set, the close is skipped, but the break entry
				// and the reopening below still run.
				if (inicioIntervalo1 > DateTime.MinValue)
				{
					InclusaoCdtModel cdtAberto = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = dataUltimoCdt.Value,
						DataEncerramento = inicioIntervalo1,
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, dataUltimoCdt.Value, inicioIntervalo1, transaction)
					};
					ofiCdtModulo.AtualizaDadosCdtAberto(cdtAberto, transaction);
				}
				if (gravaTempoParado)
				{
					// The break is stored as its own closed ('F') entry, typed "LANCHE", spanning
					// the whole interval and numbered with sequenciaCdt.
					InclusaoCdtModel cdtLanche = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = inicioIntervalo1,
						Sequencia = sequenciaCdt,
						SecaoOficina = filtro.SecaoOficina,
						TipoServico = "LANCHE",
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioIntervalo1, finalIntervalo1, transaction),
						DataEncerramento = finalIntervalo1,
						TipoHora = StringExtensionMethods.ToChar(filtro.TipoHora),
						Situacao = 'F'
					};
					ofiCdtModulo.InsereCdt(cdtLanche, transaction);
				}
				DadosCdtModel filtroCdtsAnteriores = new DadosCdtModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					DataInicio = dataUltimoCdt.Value,
					Sequencia = ((!gravaTempoParado) ? sequenciaCdt : 0)
				};
				foreach (InclusaoCdtModel cdtAnterior in ofiCdtModulo.ObterListaDadosCdt(filtroCdtsAnteriores, transaction))
				{
					// Each entry that started at dataUltimoCdt is copied as a new open entry
					// starting at the interval end. The copy has zero hours and TipoHora 'N' and
					// keeps the order, line, section and hour fields.
					InclusaoCdtModel cdtReaberto = new InclusaoCdtModel
					{
						Empresa = cdtAnterior.Empresa,
						Revenda = cdtAnterior.Revenda,
						Mecanico = cdtAnterior.Mecanico,
						DataInicio = finalIntervalo1,
						Sequencia = cdtAnterior.Sequencia,
						NroOs = cdtAnterior.NroOs,
						NroLancamento = cdtAnterior.NroLancamento,
						SecaoOficina = cdtAnterior.SecaoOficina,
						Servico = cdtAnterior.Servico,
						TipoServico = cdtAnterior.TipoServico,
						ExecutadoSecao = cdtAnterior.ExecutadoSecao,
						HoraReal = default(decimal),
						TipoHora = 'N',
						HoraPadrao = cdtAnterior.HoraPadrao,
						HoraCobrada = cdtAnterior.HoraCobrada,
						HoraMaquina = cdtAnterior.HoraMaquina,
						Situacao = 'A'
					};
					ofiCdtModulo.InsereCdt(cdtReaberto, transaction);
				}
				// Example: last start 10:00, interval 12:00–13:00, closing 15:00. The entry is
				// closed 10:00–12:00, a LANCHE entry covers 12:00–13:00, the entries reopen at
				// 13:00, and 13:00 is returned. With a closing at 11:30 nothing is written and
				// 10:00 is returned.
				dataUltimoCdt = finalIntervalo1;
			}
			return dataUltimoCdt.Value;
		}

		/// <summary>
		/// Same split as the interval 1 method, applied to the gap between turn 1 and turn 2, and
		/// it returns inicioTurno2 when it acts.
		/// </summary>
		public DateTime GravarFinalCdtAntesFinalTurno1(GravaCdtModel filtro, int sequenciaCdt, DateTime? dataUltimoCdt, bool gravaTempoParado, IDbTransaction transaction)
		{
			OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(base.DbContext);
			OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
			HorariosMecanicoModel horariosMecanicoModel = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);
			DateTime finalTurno1 = filtro.DataInicio.Date + horariosMecanicoModel.FinalTurno1.TimeOfDay;
			DateTime inicioTurno2 = filtro.DataInicio.Date + horariosMecanicoModel.InicioTurno2.TimeOfDay;
			// The closing must be after the start of turn 2, not merely after the end of turn 1,
			// so a closing inside the gap does not split. A schedule whose turn 1 ends after turn
			// 2 starts is skipped.
			if (dataUltimoCdt < finalTurno1 && filtro.DataEncerramento > inicioTurno2 && finalTurno1 <= inicioTurno2)
			{
				// Unlike the interval methods, the close happens only if an open entry exists at
				// dataUltimoCdt.
				if (ofiCdtModulo.ObterDadosCdtAberto(filtro.Empresa, filtro.Revenda, filtro.Mecanico, dataUltimoCdt.Value, transaction) != null)
				{
					InclusaoCdtModel cdtAberto = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = dataUltimoCdt.Value,
						DataEncerramento = finalTurno1,
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, dataUltimoCdt.Value, finalTurno1, transaction)
					};
					ofiCdtModulo.AtualizaDadosCdtAberto(cdtAberto, transaction);
				}
				// The break entry here always has sequence 1 and is written only when turn 2 has a
				// start time.
				if (gravaTempoParado && inicioTurno2 > DateTime.MinValue)
				{
					InclusaoCdtModel cdtLanche = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = finalTurno1,
						Sequencia = 1,
						SecaoOficina = filtro.SecaoOficina,
						TipoServico = "LANCHE",
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, finalTurno1, inicioTurno2, transaction),
						DataEncerramento = inicioTurno2,
						TipoHora = StringExtensionMethods.ToChar(filtro.TipoHora),
						Situacao = 'F'
					};
					ofiCdtModulo.InsereCdt(cdtLanche, transaction);
				}
				DadosCdtModel filtroCdtsAnteriores = new DadosCdtModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					DataInicio = dataUltimoCdt.Value,
					Sequencia = ((!gravaTempoParado) ? sequenciaCdt : 0)
				};
				foreach (InclusaoCdtModel cdtAnterior in ofiCdtModulo.ObterListaDadosCdt(filtroCdtsAnteriores, transaction))
				{
					InclusaoCdtModel cdtReaberto = new InclusaoCdtModel
					{
						Empresa = cdtAnterior.Empresa,
						Revenda = cdtAnterior.Revenda,
						Mecanico = cdtAnterior.Mecanico,
						DataInicio = inicioTurno2,
						Sequencia = cdtAnterior.Sequencia,
						NroOs = cdtAnterior.NroOs,
						NroLancamento = cdtAnterior.NroLancamento,
						SecaoOficina = cdtAnterior.SecaoOficina,
						Servico = cdtAnterior.Servico,
						TipoServico = cdtAnterior.TipoServico,
						ExecutadoSecao = cdtAnterior.ExecutadoSecao,
						HoraReal = default(decimal),
						TipoHora = 'N',
						HoraPadrao = cdtAnterior.HoraPadrao,
						HoraCobrada = cdtAnterior.HoraCobrada,
						HoraMaquina = cdtAnterior.HoraMaquina,
						Situacao = 'A'
					};
					ofiCdtModulo.InsereCdt(cdtReaberto, transaction);
				}
				dataUltimoCdt = inicioTurno2;
			}
			return dataUltimoCdt.Value;
		}

		/// <summary>
		/// Its window runs from the start of interval 2 to the end of interval 2, matching the
		/// third window used in FecharServicoLanche.
		/// </summary>
		public DateTime GravarFinalCdtAntesIntervalo2(GravaCdtModel filtro, int sequenciaCdt, DateTime? dataUltimoCdt, bool gravaTempoParado, IDbTransaction transaction)
		{
			OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(base.DbContext);
			OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
			HorariosMecanicoModel horariosMecanicoModel = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);
			DateTime inicioIntervalo2 = filtro.DataInicio.Date + horariosMecanicoModel.InicioIntervalo2.TimeOfDay;
			DateTime finalIntervalo2 = filtro.DataInicio.Date + horariosMecanicoModel.FinalIntervalo2.TimeOfDay;
			// A split happens only when the segment began before interval 2 and closes after its
			// start; the returned value is then finalIntervalo2.
			if (dataUltimoCdt < inicioIntervalo2 && filtro.DataEncerramento > inicioIntervalo2)
			{
				if (inicioIntervalo2 > DateTime.MinValue)
				{
					InclusaoCdtModel cdtAberto = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = dataUltimoCdt.Value,
						DataEncerramento = inicioIntervalo2,
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, dataUltimoCdt.Value, inicioIntervalo2, transaction)
					};
					ofiCdtModulo.AtualizaDadosCdtAberto(cdtAberto, transaction);
				}
				if (gravaTempoParado)
				{
					// As in the turn-gap method, the break entry gets sequence 1 rather than
					// sequenciaCdt.
					InclusaoCdtModel cdtLanche = new InclusaoCdtModel
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						Mecanico = filtro.Mecanico,
						DataInicio = inicioIntervalo2,
						Sequencia = 1,
						SecaoOficina = filtro.SecaoOficina,
						TipoServico = "LANCHE",
						HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioIntervalo2, finalIntervalo2, transaction),
						DataEncerramento = finalIntervalo2,
						TipoHora = StringExtensionMethods.ToChar(filtro.TipoHora),
						Situacao = 'F'
					};
					ofiCdtModulo.InsereCdt(cdtLanche, transaction);
				}
				DadosCdtModel filtroCdtsAnteriores = new DadosCdtModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					DataInicio = dataUltimoCdt.Value,
					Sequencia = ((!gravaTempoParado) ? sequenciaCdt : 0)
				};
				foreach (InclusaoCdtModel cdtAnterior in ofiCdtModulo.ObterListaDadosCdt(filtroCdtsAnteriores, transaction))
				{
					InclusaoCdtModel cdtReaberto = new InclusaoCdtModel
					{
						Empresa = cdtAnterior.Empresa,
						Revenda = cdtAnterior.Revenda,
						Mecanico = cdtAnterior.Mecanico,
						DataInicio = finalIntervalo2,
						Sequencia = cdtAnterior.Sequencia,
						NroOs = cdtAnterior.NroOs,
						NroLancamento = cdtAnterior.NroLancamento,
						SecaoOficina = cdtAnterior.SecaoOficina,
						Servico = cdtAnterior.Servico,
						TipoServico = cdtAnterior.TipoServico,
						ExecutadoSecao = cdtAnterior.ExecutadoSecao,
						HoraReal = default(decimal),
						TipoHora = 'N',
						HoraPadrao = cdtAnterior.HoraPadrao,
						HoraCobrada = cdtAnterior.HoraCobrada,
						HoraMaquina = cdtAnterior.HoraMaquina,
						Situacao = 'A'
					};
					ofiCdtModulo.InsereCdt(cdtReaberto, transaction);
				}
				dataUltimoCdt = finalIntervalo2;
			}
			return dataUltimoCdt.Value;
		}

		/// <summary>
		/// Closes the remaining segment that starts at dDataUltimoCdt, which can be the value
		/// returned by the split methods, and then updates the workshop schedule line. A null or
		/// unset DataEncerramento makes the method return without writing anything.
		/// </summary>
		public void AtualizarProgramacaoOficinaCdt(GravaCdtModel filtro, int nroLancamentoCdt, DateTime dDataUltimoCdt, IDbTransaction transaction)
		{
			if (!(filtro.DataEncerramento > DateTime.MinValue))
			{
				return;
			}
			OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
			OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(base.DbContext);
			OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(base.DbContext);
			string marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, null);
			InclusaoCdtModel inclusaoCdtModel = new InclusaoCdtModel
			{
				Empresa = filtro.Empresa,
				Revenda = filtro.Revenda,
				Mecanico = filtro.Mecanico,
				DataInicio = dDataUltimoCdt,
				DataEncerramento = filtro.DataEncerramento
			};
			// Real hours are computed for the span from dDataUltimoCdt to DataEncerramento and
			// stored on the open entry by AtualizaDadosCdtAberto.
			inclusaoCdtModel.HoraReal = (decimal)ofiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, dDataUltimoCdt, filtro.DataEncerramento.Value, transaction);
			ofiCdtModulo.AtualizaDadosCdtAberto(inclusaoCdtModel, transaction);
			int nroLancamento = 0;
			// A schedule-specific launch number is looked up only when the dealer's brand matches
			// "TOYO" in CNPMarcas.VerificaMarca.
			if (CNPMarcas.VerificaMarca(marca, "TOYO"))
			{
				OfiProgramacaoOficinaCompletoModel filtroNumeroLancamento = new OfiProgramacaoOficinaCompletoModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					NroOs = filtro.NroOs,
					NroSolicitacao = filtro.NroSolicitacao,
					NroLancamentoOs = nroLancamentoCdt
				};
				nroLancamento = ofiProgramacaoOficinaModulo.ObterNumeroLancamento(filtroNumeroLancamento, transaction);
			}
			// A lookup result of 0, or no lookup at all, falls back to the CDT launch number.
			nroLancamento = ((nroLancamento != 0) ? nroLancamento : nroLancamentoCdt);
			OfiProgramacaoOficinaCompletoModel filtroProgramacao = new OfiProgramacaoOficinaCompletoModel
			{
				Empresa = filtro.Empresa,
				Revenda = filtro.Revenda,
				Mecanico = filtro.Mecanico,
				NroOs = filtro.NroOs,
				NroLancamento = nroLancamento,
				NroSolicitacao = filtro.NroSolicitacao
			};
			ofiProgramacaoOficinaModulo.AtualizaSituacaoProgramacaoOficinaCdt(filtroProgramacao, transaction);
		}

		public void UsaRateioMultServCdt(GravaCdtModel filtro, int nroLancamentoCdt, DateTime dDataUltimoCdt, IDbTransaction transaction)
		{
			// Recalculates hours only when UsaRateioMultServ is anything other than "S", and that
			// includes null or empty. When it is "S", nothing is written.
			if (new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda, null).UsaRateioMultServ != "S")
			{
				OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(base.DbContext);
				DadosCdtModel dadosCdtModel = new DadosCdtModel
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					NroOs = filtro.NroOs,
					NroLancamento = nroLancamentoCdt,
					DataInicio = dDataUltimoCdt
				};
				ofiCdtModulo.AtualizaHoraServicoCdt(dadosCdtModel, transaction);
				// The same model is reused. The service-hour update runs with dDataUltimoCdt
				// first; then the start is switched to filtro.DataInicio for the base-hour update,
				// so the order of these two calls matters.
				dadosCdtModel.DataInicio = filtro.DataInicio;
				ofiCdtModulo.AtualizaHoraCdtBase(dadosCdtModel, transaction);
			}
		}
	}
}
