/*
 * Builds a day's mechanic schedule in half-hour slots. ConsultarAgenda first loads the productive,
 * status-0 mechanics that match the request's company, dealer, team, section and shift. For each
 * slot from 08:00 to 18:30 it calls ListarProgramacaoMecanicos, which unions workshop programming
 * rows (Ordem 1) with CDT work rows (Ordem 2) active at that instant. Each kept row becomes a slot
 * item under its mechanic's AgendaModel, found or created by CriarObterAgendaMecanico in a shared
 * list. The response is null when no mechanic matches or no slot returns any row.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.ProgramacaoOficina.AgendaMecanico;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiAgendaMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// model.Data must hold a value, since .Value is read for every slot; only its date part is
        /// used, so any time of day in it is ignored.
        /// </summary>
        public ResponseConsultarAgendaModel ConsultarAgenda(RequestConsultarAgendaModel model)
        {
            // The mechanic module is built on this module's DbContext.
            OfiMecanicoModulo modulo = new OfiMecanicoModulo(DbContext);
            var mecanicos = modulo.PesquisarMecanicos(new OfiMecanicoPesquisarModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Equipe = model.CodigoEquipe,
                Secao = model.CodigoSecao,
                Horario = model.CodigoHorario,
                Produtivo = 'S',
                Status = 0,
            });

            if (!mecanicos.IsAny())
            {
                return null;
            }

            // These ids are passed to every slot query so both SQL branches are limited to the
            // listed mechanics.
            var mecanicosId = mecanicos.Select(x => x.Mecanico).ToArray();

            List<AgendaModel> agenda = new List<AgendaModel>();

            // The outer loop runs hours 8 to 18 inclusive and the inner one yields minutes 0 and
            // 30, giving 22 slots, the last at 18:30; each slot costs one query plus one CDT
            // parameter lookup.
            var horarios = 8;
            var minutos = 0;
            for (int i = horarios; i <= 18; i++)
            {
                for (int j = minutos; j <= 30; j = j + 30)
                {
                    var programacoesMecanicos = ListarProgramacaoMecanicos(model.Empresa, model.Revenda, mecanicosId, model.Data.Value.Date.AddHours(i).AddMinutes(j));

                    // mecknanach holds the previous row's mechanic, starting at 0 before the first
                    // row of each slot.
                    var mecknanach = 0;
                    foreach (var programacao in programacoesMecanicos)
                    {
                        // Rows arrive sorted by mechanic, then Ordem, so an Ordem 2 row following
                        // any row of the same mechanic is dropped. A mechanic with programming at
                        // this slot shows only those rows, and of several CDT rows only the first
                        // is kept.
                        if (programacao.Ordem == 2 && programacao.Mecanico == mecknanach)
                        {
                            continue;
                        }

                        // The id is zero-padded to 7 digits so the final string sort follows
                        // numeric order, e.g. 42 becomes "0000042 - Name". Both branches of the
                        // query are filtered by the listed mechanics; if Find still gives null,
                        // the label ends in " - ".
                        var mecanico = programacao.Mecanico.ToString().PadLeft(7, '0') + " - " + mecanicos.Find(q => q.Mecanico == programacao.Mecanico)?.Nome;
                        var agendaMecanico = CriarObterAgendaMecanico(agenda, mecanico);
                        // Horario is zero-padded, e.g. i=8 and j=30 give "08:30".
                        agendaMecanico.Agenda.Add(new ItemAgendaModel()
                        {
                            Horario = i.ToString().PadLeft(2, '0') + ":" + j.ToString().PadLeft(2, '0'),
                            Situacao = programacao.Situacao,
                            Placa = programacao.Placa,
                        });

                        mecknanach = programacao.Mecanico;
                    }
                }
            }

            if (!agenda.IsAny())
            {
                return null;
            }

            // Sorting by the padded label orders mechanics by id.
            return new ResponseConsultarAgendaModel
            {
                AgendaMecanico = agenda.OrderBy(x => x.Mecanico).ToArray()
            };
        }

        /// <summary>
        /// Matches on the whole label string; when no entry has it, an empty entry is appended to
        /// agendaGeral and returned, so each label keeps one entry that every later slot appends
        /// to.
        /// </summary>
        private static AgendaModel CriarObterAgendaMecanico(List<AgendaModel> agendaGeral, string mecanico)
        {
            var agendaMecanico = agendaGeral.Find(q => q.Mecanico == mecanico);

            if (agendaMecanico != null)
            {
                return agendaMecanico;
            }

            AgendaModel model = new AgendaModel()
            {
                Mecanico = mecanico,
                Agenda = new List<ItemAgendaModel>()
            };
            agendaGeral.Add(model);
            return model;
        }

        public List<ProgramacaoMecanicoModel> ListarProgramacaoMecanicos(int empresa, int revenda, int[] mecanicos, DateTime horaProgramada)
        {
            // Looked up on every call, so once per slot; its TipoServico is a service type whose
            // CDT rows get an empty plate.
            OfiParametroCDTModulo modulo = new OfiParametroCDTModulo();
            var parametrosCDT = modulo.GetParametroCDT(empresa, revenda);

            // UNION drops identical rows, and the final ORDER BY on Mecanico, Ordem is what the
            // skip in ConsultarAgenda depends on. A CDT row with no DTA_ENCERRAMENTO counts as
            // active from DTA_INICIO until HORA_PADRAO hours later, since dividing by 24 turns
            // hours into a fraction of a day: HORA_PADRAO 1.5 gives 0.0625 day, 90 minutes. A
            // 'LANCHE' CDT row, or one of the parameter's service type, gets an empty plate.
            string consulta = @"SELECT * FROM (
                            SELECT PO.MECANICO Mecanico, 1 Ordem, 
	                            CASE PO.SITUACAO
	                            WHEN 'A' THEN 'AG'
	                            WHEN 'X' THEN 'ES'
	                            WHEN 'E' THEN 'SE'
	                            WHEN 'P' THEN 'SP'
	                            ELSE PO.SITUACAO END Situacao,
	                            CASE WHEN PO.NRO_OS IS NULL THEN 
		                            (SELECT PLACA FROM OFI_ATENDIMENTO WHERE EMPRESA = PO.EMPRESA AND REVENDA = PO.REVENDA AND CONTATO = PO.CONTATO)
	                            ELSE 
		                            (SELECT ATENDE.PLACA FROM OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATENDE 
	                                  WHERE ATENDE.EMPRESA = OS.EMPRESA AND ATENDE.REVENDA = OS.REVENDA AND ATENDE.CONTATO = OS.CONTATO 
	                                    AND OS.EMPRESA = PO.EMPRESA AND OS.REVENDA = PO.REVENDA AND OS.NRO_OS = PO.NRO_OS)
	                            END Placa
                            FROM OFI_PROGRAMACAO_OFICINA PO
                             WHERE PO.EMPRESA = :empresa
                               AND PO.REVENDA = :revenda
                               AND :horaProgramada between PO.DTA_AGENDAMENTO and PO.DTA_ENCERRAMENTO
                               AND PO.MECANICO IN :mecanicos
                            UNION
                            SELECT CDT.MECANICO Mecanico, 2 Ordem,
	                            CASE SOS.SITUACAO 
	                            WHEN 'A' THEN 'ES'
	                            WHEN 'E' THEN 'ES'
	                            WHEN 'P' THEN 'SP'
	                            WHEN 'O' THEN 'SP'
	                            WHEN 'N' THEN 'SE'
	                            WHEN 'F' THEN 'SE'
	                            ELSE SOS.SITUACAO END Situacao,
	                            CASE WHEN CDT.TIPO_SERVICO != 'LANCHE' AND CDT.TIPO_SERVICO != :tipoServicoCdt THEN 
		                            (SELECT ATENDE.PLACA FROM OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATENDE 
	                                  WHERE ATENDE.EMPRESA = OS.EMPRESA AND ATENDE.REVENDA = OS.REVENDA AND ATENDE.CONTATO = OS.CONTATO 
	                                    AND OS.EMPRESA = CDT.EMPRESA AND OS.REVENDA = CDT.REVENDA AND OS.NRO_OS = CDT.NRO_OS)
	                            ELSE ''
	                            END PLACA
                              FROM OFI_CDT CDT, OFI_SERVICO_OS SOS 
                             WHERE CDT.EMPRESA = SOS.EMPRESA AND CDT.REVENDA = SOS.REVENDA AND CDT.NRO_OS = SOS.NRO_OS AND CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO
                               AND CDT.EMPRESA = :empresa 
                               AND CDT.REVENDA = :revenda 
                               AND CDT.MECANICO IN :mecanicos
                               AND ( (:horaProgramada between CDT.DTA_INICIO and CDT.DTA_ENCERRAMENTO) 
                                     OR 
                                     (:horaProgramada between CDT.DTA_INICIO and CDT.DTA_INICIO + (CAST(CDT.HORA_PADRAO AS NUMERIC(12,8))/24.0000000000) and CDT.DTA_ENCERRAMENTO IS NULL)
                                   )
                              ) T ORDER BY T.Mecanico, T.Ordem";

            // The same mechanic array fills both IN lists, and the same instant is checked against
            // both tables.
            return DbContext.ObterLista<ProgramacaoMecanicoModel>(consulta, new { empresa, revenda, mecanicos, horaProgramada, tipoServicoCdt = parametrosCDT.TipoServico });
        }
    }
}
