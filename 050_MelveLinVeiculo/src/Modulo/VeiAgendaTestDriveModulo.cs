/*
 * Reads and writes test-drive bookings in VEI_AGENDA_TESTDRIVE, keyed by company, dealership,
 * chassis and booking date-time. Insert, delete, cancel and the single-record read each run one
 * SQL statement on that key, and Dapper binds the parameters by property name from the model or an
 * anonymous object. The update is different. It loads the branch's test-drive reception hour for a
 * weekday or for Saturday, looks up a slot length and a slot count for that hour and chassis, and
 * then rewrites a run of consecutive slots that starts at the requested time.
 */
using System;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAgendaTestDriveModulo : BaseModulo
    {
        /// <summary>
        /// The aliases turn the column names into the model's property names, which are the same
        /// names the insert binds. A column renamed on only one side is no longer filled when read.
        /// </summary>
        private const string SQL_FROM_AGENDA_TESTDRIVE = @"select VAT.EMPRESA Empresa, 
                                                          VAT.REVENDA Revenda, 
                                                          VAT.CHASSI Chassi, 
                                                          VAT.DTA_AGENDAMENTO DtaAgendamento, 
                                                          VAT.VENDEDOR Vendedor, 
                                                          VAT.SITUACAO Situacao,
                                                          VAT.CLIENTE Cliente, 
                                                          VAT.CONTATO Contato,
                                                          VAT.DTA_REAGENDAMENTO DtaReagendamento, 
                                                          VAT.OBSERVACAO Observacao,
                                                          VAT.OBSERVACAO_AGENDAMENTO ObservacaoAgendamento,
                                                          VAT.DTA_REALIZACAO DtaRealizacao,
                                                          VAT.CARTEIRA_HABILITACAO CarteiraHabilitacao
                                                     from VEI_AGENDA_TESTDRIVE VAT ";

        /// <summary>
        /// Matches on the full four-part key. DtaAgendamento is compared exactly, so a date-time
        /// with a different time part finds no row.
        /// </summary>
        private const string SQL_WHERE_PK_AGENDA_TESTDRIVE = @" where VAT.EMPRESA = :Empresa
                                                          and VAT.REVENDA = :Revenda
                                                          and VAT.CHASSI = :Chassi
                                                          and VAT.DTA_AGENDAMENTO = :DtaAgendamento";

        /// <summary>
        /// Inserts one booking with all thirteen columns taken from the model by property name. It
        /// runs through Conexao.GetInstance() rather than the inherited DbContext.
        /// </summary>
        public void PostVeiAgendaTestDrive(VeiAgendaTestDriveModel VeiAgendaTestDrive)
        {
            var sql = @"insert into VEI_AGENDA_TESTDRIVE 
                        ( EMPRESA,  REVENDA,  CHASSI,  DTA_AGENDAMENTO, VENDEDOR,  SITUACAO,  CLIENTE,  CONTATO,  DTA_REAGENDAMENTO, OBSERVACAO,  OBSERVACAO_AGENDAMENTO, DTA_REALIZACAO, CARTEIRA_HABILITACAO) values 
                        ( :Empresa, :Revenda, :Chassi, :DtaAgendamento, :Vendedor, :Situacao, :Cliente, :Contato, :DtaReagendamento, :Observacao, :ObservacaoAgendamento, :DtaRealizacao, :CarteiraHabilitacao)";

            Conexao.GetInstance().Execute(sql, VeiAgendaTestDrive);
        }

        /// <summary>
        /// Writes SITUACAO, OBSERVACAO, DTA_REALIZACAO and CLIENTE from the model into several
        /// consecutive slots of the same chassis. It leaves the model's DtaAgendamento moved to the
        /// last slot written.
        /// </summary>
        public void PutVeiAgendaTestDrive(VeiAgendaTestDriveModel VeiAgendaTestDrive)
        {
            // A null result counts as a missing hour in both checks below. Once they pass, the
            // hour chosen for the booking's day type is non-null.
            var horarioTestDrive = new VeiParametroModulo().RetornaHorarioTestDrive(VeiAgendaTestDrive.Empresa, VeiAgendaTestDrive.Revenda);

            // The missing-hours checks depend on the booking date. A branch with no weekday hours
            // can still book on a Saturday, and the reverse also holds.
            if (horarioTestDrive == null || horarioTestDrive.HorarioTestdrive == null)
            {
                var _dataAtual = VeiAgendaTestDrive.DtaAgendamento;
                if (_dataAtual.DayOfWeek != DayOfWeek.Saturday)
                {
                    throw new BeltaroException("Verifique o horário do registro nos parâmetros. ", null, 412);
                }
            }

            if (horarioTestDrive == null || horarioTestDrive.HorarioTestdriveSabado == null)
            {
                var _dataAtual = VeiAgendaTestDrive.DtaAgendamento;
                if (_dataAtual.DayOfWeek == DayOfWeek.Saturday)
                {
                    throw new BeltaroException("Verifique o horário do registro no sábado nos parâmetros. ", null, 412);
                }
            }

            // Picks the weekday or Saturday reception hour, again based on the booking date, and uses
            // it as the key for looking up the duration.
            var data = VeiAgendaTestDrive.DtaAgendamento.DayOfWeek != DayOfWeek.Saturday ? horarioTestDrive?.HorarioTestdrive : horarioTestDrive?.HorarioTestdriveSabado;

            // Joins the reception-hour table to the vehicle's follow-up record by company and
            // dealership, filtered by chassis and the chosen hour. DURACAO_TEST_DRIVE sets the
            // loop count below and TEMPO_ATENDIMENTO the length of one slot.
            var sqlDuracao = @"SELECT 
                                                    OFS.DURACAO_TEST_DRIVE DuracaoTestDrive
                                                    ,HOR.TEMPO_ATENDIMENTO TempoAtendimento
                                                        FROM   OFI_HORARIO_RECEPCAO HOR 
														INNER JOIN OFI_FICHA_SEGUIMENTO OFS
															ON OFS.EMPRESA = HOR.EMPRESA
																AND OFS.REVENDA = HOR.REVENDA
                                                        WHERE  
                                                            HOR.empresa = :Empresa
                                                            AND HOR.revenda = :Revenda
                                                            AND OFS.chassi = :Chassi 
                                                            AND HOR.HORARIO_RECEPCAO = :horarioTestDrive ";



            var duracao = DbContext.Obter<VeiAgendaTestDriveParametro>(sqlDuracao, new { VeiAgendaTestDrive.Empresa, VeiAgendaTestDrive.Revenda, VeiAgendaTestDrive.Chassi, horarioTestDrive = data   , });

            // No row means the hour or the chassis had no match, so nothing is updated.
            if (duracao == null)
            {
                throw new BeltaroException("Verifique o horário da recepção e o veículo selecionado! ", null, 412);
            }

            // Only the time part of TempoAtendimento is used as the slot length. This steps back
            // one slot because the loop adds a slot before each update, so writing starts at the
            // requested time; for example 10:00 with a 00:30 slot becomes 09:30 here.
            VeiAgendaTestDrive.DtaAgendamento = VeiAgendaTestDrive.DtaAgendamento.Add(-duracao.TempoAtendimento.TimeOfDay);

            // Verifica se o cliente já possui um horário agendado.
            string sqlClienteHorarioAgendado = @"Select CLIENTE
                                       from VEI_AGENDA_TESTDRIVE
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CHASSI = :Chassi
                                        and DTA_AGENDAMENTO = :DtaAgendamento
                                        and SITUACAO = 'A' ";

            // This check runs after the step back, so it reads the slot one step before the
            // requested time (09:30 in the example). It throws when CLIENTE of an 'A' row there,
            // read as an int, is above zero.
            if (DbContext.ObterScalar<int>(sqlClienteHorarioAgendado, new { VeiAgendaTestDrive.Empresa, VeiAgendaTestDrive.Revenda, VeiAgendaTestDrive.Chassi, VeiAgendaTestDrive.DtaAgendamento }) > 0)
            {
                throw new BeltaroException("Deverá ser encerrado o primeiro horário agendado para o cliente.", null, 412);
            }

            // Each execution touches only rows with that exact key. A slot with no row is skipped
            // with no error, because the UPDATE then affects zero rows.
            var sqlUpdateAgenda = @"update VEI_AGENDA_TESTDRIVE set SITUACAO = :Situacao,
                                                                OBSERVACAO = :Observacao,
                                                                DTA_REALIZACAO = :DtaRealizacao,
                                                                CLIENTE = :Cliente
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND CHASSI = :Chassi
                                   AND DTA_AGENDAMENTO = :DtaAgendamento";

            // Runs DuracaoTestDrive + 1 times, advancing one slot before each update. With a
            // duration of 2 and 00:30 slots starting from 09:30, it writes 10:00, 10:30 and 11:00.
            for (int i = 0; i <= duracao.DuracaoTestDrive; i++)
            {
                VeiAgendaTestDrive.DtaAgendamento = VeiAgendaTestDrive.DtaAgendamento.Add(duracao.TempoAtendimento.TimeOfDay);
                base.DbContext.Execute(sqlUpdateAgenda, VeiAgendaTestDrive);
            }

        }

        public void DeleteVeiAgendaTestDrive(Int32 Empresa
            , Int32 Revenda
            , String Chassi
            , DateTime DtaAgendamento)
        {
            string sql = @"DELETE FROM VEI_AGENDA_TESTDRIVE 
            WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND CHASSI = :Chassi
            AND DTA_AGENDAMENTO = :DtaAgendamento";
            base.DbContext.Execute(sql, new { Empresa, Revenda, Chassi, DtaAgendamento });
        }

        /// <summary>
        /// Keeps the row and only sets SITUACAO to 'C' for the exact key.
        /// </summary>
        public void CancelaVeiAgendaTestDrive(int empresa, int revenda, string chassi, DateTime dtaAgendamento)
        {
            var sql = @"UPDATE VEI_AGENDA_TESTDRIVE SET SITUACAO = 'C' WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CHASSI = :chassi AND DTA_AGENDAMENTO = :dtaAgendamento ";

            base.DbContext.Execute(sql, new { empresa, revenda, chassi, dtaAgendamento });
        }

        /// <summary>
        /// Combines the shared column list with the key filter and maps the matching row onto the
        /// model.
        /// </summary>
        public VeiAgendaTestDriveModel GetVeiAgendaTestDrive(Int32 Empresa
            , Int32 Revenda
            , String Chassi
            , DateTime DtaAgendamento)
        {
            String query;

            query = SQL_FROM_AGENDA_TESTDRIVE + SQL_WHERE_PK_AGENDA_TESTDRIVE;

            return base.DbContext.Obter<VeiAgendaTestDriveModel>(query
                , new { Empresa, Revenda, Chassi, DtaAgendamento });
        }
    }
}
