/*
 * Lists the test-drive time slots of each test-drive vehicle of a company and store on a given
 * day, and records a booking for one vehicle and slot. Both public methods first read the store's
 * vehicle parameters, then the slot length, start and end from the reception schedules, and pick
 * the weekday or Saturday schedule to load the vehicle rows. GeraHorarioEAdicionaNoObjetoAgenda
 * then marks each slot in a vehicle's Horarios as blocked, free or booked. GravarAgenda reuses
 * that marking for the one requested slot and checks the extra slots a longer test drive needs. It
 * then either closes an existing row or inserts a new one, updating interests, contacts,
 * providences and activities in the CRM tables along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Holds no state of its own besides the three helper modules below; each query in the class
    /// runs through Conexao.GetInstance() or the inherited DbContext.
    /// </summary>
    public class AgendaTestDriveModulo : BaseModulo
    {
        /// <summary>
        /// Used only by GravaContato, to get the next INTERESSE number for CAC_INTERESSE.
        /// </summary>
        private readonly MelveLin.Geral.FuncoesGerais funcoesGerais = new MelveLin.Geral.FuncoesGerais();
        /// <summary>
        /// Creates the CRM contact in the "I" branch of GravaContato.
        /// </summary>
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();
        /// <summary>
        /// Posts the 'TDR' activity at the end of GravarAgenda, for brands accepted by the
        /// "TOYO|LX" check.
        /// </summary>
        private readonly CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();

        /// <summary>
        /// Returns one ProcurarAgendaResult per test-drive vehicle on the day's reception schedule,
        /// each with Horarios and HorariosVendedor filled for every slot of the day. Returns null,
        /// not an empty list, when no slot length is found. Throws a 412 BeltaroException when the
        /// store has no parameter row or no weekday test-drive schedule.
        /// </summary>
        public IList<ProcurarAgendaResult> ProcurarAgenda(ProcurarAgendaRequest request)
        {
            Conexao db = Conexao.GetInstance();

            int empresa = request.Empresa;
            int revenda = request.Revenda;
            DateTime dataAgenda = request.DataAgenda;
            DateTime dataProcessamento = request.DataProcessamento;
            bool utilizarHoraAtual = request.UtilizarHoraAtual;
            string nomeCliente = request.NomeCliente;

            // Brand code of the store; inside GeraHorarioEAdicionaNoObjetoAgenda it decides
            // whether client names are appended to booked slots.
            string aplicacaoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "MARCA");

            var veiParametrosIniciais = this.ObterVeiParametroFiltro(empresa, revenda);

			// The weekday schedule is required even on Saturdays. GerarHorarioRecepcao falls back
			// to it, and ObterTempoAtendimento filters by schedule only when it is set.
			if (veiParametrosIniciais == null || !veiParametrosIniciais.HorarioTestdrive.HasValue)
            {
                throw new BeltaroException("Horário de Agenda Test Drive não definido nos Parâmetros de Veículos.", null, 412, "");
            }

            // TempoAtendimento is the slot length held as a time of day, e.g. 00:30 for half-hour
            // slots; only its hour, minute and second parts are read.
            HorarioRecepcaoAtendimentoResult horarioRecepcaoAtendimento = this.ObterTempoAtendimento(empresa, revenda, dataAgenda, veiParametrosIniciais);
            if (horarioRecepcaoAtendimento == null || !horarioRecepcaoAtendimento.TempoAtendimento.HasValue)
            {
                // A store whose schedules give no slot length gets null back rather than an
                // exception, unlike the missing-parameter case above.
                return null;
            }

            DateTime tempoAtendimento = horarioRecepcaoAtendimento.TempoAtendimento.Value;
            int? horarioRecepcao = GerarHorarioRecepcao(dataAgenda, veiParametrosIniciais);

            // Vehicles are loaded for the one chosen schedule. The slot list below spans the start
            // and end aggregated over every schedule ObterTempoAtendimento matched, so slots
            // outside a vehicle's own hours are marked '#' later.
            IList<ProcurarAgendaResult> resultados = this.ObterListaProcurarAgenda(empresa, revenda, horarioRecepcao);
            // On the processing day with UtilizarHoraAtual set, the list starts after the current
            // time instead of at the schedule start.
            IList<DateTime> listaHorariosDeAtendimento = GerarListaHorariosDeAtendimento(dataAgenda, dataProcessamento, utilizarHoraAtual, horarioRecepcaoAtendimento, tempoAtendimento);

            foreach (var veiculoDado in resultados)
            {
                foreach (var horario in listaHorariosDeAtendimento)
                {
                    // The slot keeps the date part of the stored schedule times. The lookup of an
                    // existing booking therefore gets the agenda day combined with the slot's
                    // clock time, while the raw slot is what is compared against the vehicle's
                    // hours.
                    DateTime dataAgendaTestDrive = new DateTime(dataAgenda.Year, dataAgenda.Month, dataAgenda.Day, horario.Hour, horario.Minute, horario.Second);
                    // Passing true also fills HorariosVendedor with the seller's name for each
                    // booked slot.
                    this.GeraHorarioEAdicionaNoObjetoAgenda(empresa, revenda, veiculoDado, horario, dataAgendaTestDrive, aplicacaoMarca, nomeCliente, true);
                }
            }

            return resultados;
        }

        /// <summary>
        /// Books the slot HoraAgenda on DataAgenda for the vehicle Chassi. A missing parameter row,
        /// a missing slot length or an unknown vehicle makes it return without writing anything,
        /// while rule violations throw a 412 BeltaroException. A slot that already holds a row has
        /// that row closed with SITUACAO 'F'; otherwise a new 'A' row is inserted. A
        /// DuracaoTestDrive above 1 then writes the following slots too.
        /// </summary>
        public void GravarAgenda(GravarAgendaRequest request)
        {
            int empresa = request.Empresa;
            int revenda = request.Revenda;
            string chassi = request.Chassi;
            // Keeps characters 0–1 and 3–4 of HoraAgenda and appends seconds, so "09:30" becomes
            // "09:30:00", the same form as the Horarios keys. HoraAgenda needs at least five
            // characters or Substring throws.
            string horaAgenda = request.HoraAgenda.Substring(0, 2) + ":" + request.HoraAgenda.Substring(3, 2) + ":00";

            VeiParametroFiltro veiParametrosIniciais = this.ObterVeiParametroFiltro(empresa, revenda);
            if (veiParametrosIniciais == null)
            {
                return;
            }
            
            // Only the day of DataAgenda is passed, so the Saturday test inside looks at the day
            // alone.
            HorarioRecepcaoAtendimentoResult horarioRecepcaoAtendimento = this.ObterTempoAtendimento(empresa, revenda, request.DataAgenda.Date, veiParametrosIniciais);
            if (horarioRecepcaoAtendimento == null || !horarioRecepcaoAtendimento.TempoAtendimento.HasValue)
            {
                return;
            }
            DateTime tempoAtendimento = horarioRecepcaoAtendimento.TempoAtendimento.Value;

            DateTime dataAgendamentoTestDrive = new DateTime(request.DataAgenda.Year, request.DataAgenda.Month, request.DataAgenda.Day, int.Parse(horaAgenda.Substring(0, 2)), int.Parse(horaAgenda.Substring(3, 2)), 0);
            // End of the first slot: 10:00 with a TempoAtendimento of 00:30 gives 10:30. Seconds
            // of the slot length are not added here.
            DateTime dataAgendamentoTestDriveHora = dataAgendamentoTestDrive.AddHours(tempoAtendimento.Hour).AddMinutes(tempoAtendimento.Minute);

            // Only bookings on the processing day are checked against the clock, and it is the
            // slot end that must not have passed. At 10:40 a 10:00 half-hour slot, ending 10:30,
            // is refused, while 10:15, ending 10:45, is accepted.
            if (dataAgendamentoTestDrive.Date == request.DataProcessamento.Date && dataAgendamentoTestDriveHora < DateTime.Now)
            {
                throw new BeltaroException($"Hora {"do agendamento"} menor que {"hora atual"}.", null, 412, "");
            }

            string aplicacaoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "MARCA");

            // For brands accepted by the "TOYO|LX" check, any day before the processing date is
            // refused; for other brands, past days get past this point.
            if (request.DataProcessamento.Date > dataAgendamentoTestDrive.Date && CNPMarcas.VerificaMarca(aplicacaoMarca, "TOYO|LX"))
            {
                throw new BeltaroException("A data selecionada é menor do que a data atual", null, 412, "");
            }

            // Same weekday/Saturday choice as in ProcurarAgenda, so the vehicle row found carries
            // the hours and breaks of the schedule in force that day.
            int? horarioRecepcao = GerarHorarioRecepcao(request.DataAgenda, veiParametrosIniciais);
            // Filtered by chassi, so only rows of this vehicle come back; the first one is used.
            ProcurarAgendaResult procurarAgenda = this.ObterListaProcurarAgenda(empresa, revenda, horarioRecepcao, chassi).FirstOrDefault();
            if (procurarAgenda == null)
            {
                return;
            }

            Conexao db = Conexao.GetInstance();

            // The checks inside compare whole DateTime values, date included, so the slot is given
            // a fixed date here while the real booking date goes in separately for the lookup of
            // an existing row. Passing false leaves HorariosVendedor untouched.
            this.GeraHorarioEAdicionaNoObjetoAgenda(empresa, revenda, procurarAgenda, new DateTime(1899, 12, 30, dataAgendamentoTestDrive.Hour, dataAgendamentoTestDrive.Minute, 0), dataAgendamentoTestDrive, aplicacaoMarca, horarioVendedor: false);

            // After the call, Horarios holds this slot's marker: "#" when blocked, null when no
            // row exists, or "-"/"*" plus client data when one does. A missing key also leaves the
            // message null.
            procurarAgenda.Horarios.TryGetValue(horaAgenda, out string mensagemPermissaoHorario);
            if (mensagemPermissaoHorario == "#")
            {
                throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
            }

            // A free slot for a test drive longer than one slot gets further checks at the start
            // of its second slot, dataAgendamentoTestDriveHora. For a duration of 3 or more, only
            // that second slot is checked here.
            if (string.IsNullOrEmpty(mensagemPermissaoHorario) && procurarAgenda.DuracaoTestDrive > 1)
            {
                OfiHorarioRecepcaoResult ofiHorarioRecepcao;

                // Same Saturday rule as GerarHorarioRecepcao: the Saturday schedule is used only
                // when it is above 0.
                if (dataAgendamentoTestDrive.Date.DayOfWeek == DayOfWeek.Saturday && veiParametrosIniciais.HorarioTestdriveSabado > 0)
                    ofiHorarioRecepcao = this.ObterHorarioRecepcaoResult(empresa, revenda, veiParametrosIniciais.HorarioTestdriveSabado);
                else
                    ofiHorarioRecepcao = this.ObterHorarioRecepcaoResult(empresa, revenda, veiParametrosIniciais.HorarioTestdrive);

                if (ofiHorarioRecepcao != null)
                {
                    // Only a duration of exactly 2 checks the second slot against the schedule's
                    // start and end, both moved onto the booking day. The end is exclusive, so a
                    // second slot starting exactly at HoraFim is refused.
                    if (procurarAgenda.DuracaoTestDrive == 2)
                    {
                        if (dataAgendamentoTestDriveHora < this.GeraDateTimeComHorasManipuladas(dataAgendamentoTestDriveHora, ofiHorarioRecepcao.HoraInicio))
                        {
                            throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                        }

                        if (dataAgendamentoTestDriveHora >= this.GeraDateTimeComHorasManipuladas(dataAgendamentoTestDriveHora, ofiHorarioRecepcao.HoraFim))
                        {
                            throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                        }
                    }

                    // Each break is half-open: with a break from 12:00 to 13:00, a second slot at
                    // 12:00 is refused and one at 13:00 passes.
                    if (this.CompareDateTimeComHorario(dataAgendamentoTestDriveHora, ofiHorarioRecepcao.Intervalo1Ini, ofiHorarioRecepcao.Intervalo1Fim))
                    {
                        throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                    }

                    if (this.CompareDateTimeComHorario(dataAgendamentoTestDriveHora, ofiHorarioRecepcao.Intervalo2Ini, ofiHorarioRecepcao.Intervalo2Fim))
                    {
                        throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                    }

                    if (this.CompareDateTimeComHorario(dataAgendamentoTestDriveHora, ofiHorarioRecepcao.Intervalo3Ini, ofiHorarioRecepcao.Intervalo3Fim))
                    {
                        throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                    }
                }

                // Refuses the booking when any row for this vehicle already sits at the second
                // slot's time, whatever its SITUACAO.
                if (db.GetScalar<int>(
                    $" SELECT  COUNT(1) FROM VEI_AGENDA_TESTDRIVE " +
                    $" WHERE EMPRESA 		      = {empresa} " +
                    $" \t  AND REVENDA 		  = {revenda}" +
                    $" \t  AND CHASSI 	      = '{EscaparTexto(chassi)}' " +
                    $" \t  AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgendamentoTestDriveHora, db.BancoDeDados)) > 0)
                {
                    throw new BeltaroException("Não existe tempo disponível para a realização do Test Drive deste Modelo de Veículo.", null, 412, "");
                }
            }

            // Row of the requested slot itself; it is read below only when the slot already has a
            // booking.
            VeiAgendaTestDriveModel agendaSelecionada = ObterAgendaTestDriveModel(request.Empresa, request.Revenda, request.Chassi, dataAgendamentoTestDrive);

            int duracaoTestDrive = procurarAgenda.DuracaoTestDrive;
            int? vendedor = request.Vendedor;

            // For brands accepted by the "TOYO|LX" check, the seller linked to the logged-in user
            // replaces request.Vendedor, and a user without a linked seller stops the booking.
            if (CNPMarcas.VerificaMarca(aplicacaoMarca, "TOYO|LX"))
            {
                string sqlVendedor = $" SELECT VENDEDOR    FROM FAT_VENDEDOR " +
                                     $"  WHERE EMPRESA = {request.Empresa}" +
                                     $"    AND REVENDA = {request.Revenda}" +
                                     $"    AND USUARIO = {request.Usuario}";
                var vendedorDoUsuario = Conexao.GetInstance().GetScalar<object>(sqlVendedor);
                if (vendedorDoUsuario == null)
                {
                    throw new BeltaroException("Usuario logado não possui vendedor vinculado.", null, 412, "");
                }

                vendedor = Convert.ToInt32(vendedorDoUsuario);
            }

            // Booking over an existing row is allowed only when that row is already 'F' or carries
            // a client. An open row with Cliente 0 makes this throw.
            if (!string.IsNullOrEmpty(mensagemPermissaoHorario))
            {
                if (agendaSelecionada.Situacao != 'F')
                {
                    if (agendaSelecionada.Cliente == 0)
                    {
                        throw new BeltaroException("Deverá ser encerrado o primeiro horário agendado para o cliente.", null, 412, "");
                    }
                }
            }

            // Existing row: it is closed with 'F', and the matching interest gets its realized
            // test-drive date.
            if (!string.IsNullOrEmpty(mensagemPermissaoHorario))
            {
                string sqlUpdate = $"UPDATE VEI_AGENDA_TESTDRIVE SET SITUACAO = 'F' WHERE EMPRESA  = :empresa    AND REVENDA  = :revenda    AND CHASSI   = :chassi    AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgendamentoTestDrive, db.BancoDeDados) + "  ";
                db.Execute(sqlUpdate, new { empresa, revenda, request.Chassi });

                // Looks for an interest on the client's active contact of origin 'V' whose
                // test-drive model is this vehicle's model.
                string selectInteresse = $" SELECT " +
                          $"	CI.INTERESSE " +
                          $" FROM CAC_CONTATO CC, " +
                          $"	CAC_INTERESSE CI, " +
                          $"	OFI_FICHA_SEGUIMENTO OFS " +
                          $" WHERE CC.EMPRESA             = {request.Empresa} " +
                          $" AND CC.REVENDA             = {request.Revenda} " +
                          $" AND CC.CLIENTE             = {request.Cliente} " +
                          $" AND CC.ORIGEM              = 'V' " +
                          $" AND CC.SITUACAO            = 'A' " +
                          $" AND CI.EMPRESA             = CC.EMPRESA " +
                          $" AND CI.REVENDA             = CC.REVENDA " +
                          $" AND CI.CONTATO             = CC.CONTATO " +
                          $" AND OFS.CHASSI             = '{EscaparTexto(request.Chassi)}' " +
                          $" AND OFS.MODELO             = CI.MODELO_TESTE_DRIVE " +
                          $" AND OFS.VEICULO_TEST_DRIVE = 'S' ";
                var scalarInteresse = db.GetScalar<string>(selectInteresse);

                if (!string.IsNullOrEmpty(scalarInteresse))
                {
                    // DTA_TEST_DRIVE_REA receives request.DataAgenda as passed, not the slot's
                    // computed time.
                    var sqlUpdateInteresse = $@"UPDATE CAC_INTERESSE  
	    SET DTA_TEST_DRIVE_REA = {CNPUtils.DataHoraPSql(request.DataAgenda, db.BancoDeDados)} WHERE INTERESSE          = :Interesse 
   AND EMPRESA            = :Empresa 
   AND REVENDA            = :Revenda";
                    db.Execute(sqlUpdateInteresse, new { Interesse = scalarInteresse, Empresa = request.Empresa, Revenda = request.Revenda });
                }

                // Function "A" in GravaContato adds a 'TEST-DRIVE REALIZADO' providence to the
                // contact already stored on this slot's row.
                if (request.RegistrarInteresse)
                {
                    this.GravaContato(dataAgendamentoTestDrive, "A", empresa, revenda, chassi, request.Usuario, procurarAgenda.Modelo, vendedor, procurarAgenda.CodModelo, request.Cliente);
                }
            }
            else
            {
                // New slot: a row in situation 'A' carrying the chosen seller and the client.
                var sqlInsert = $" INSERT INTO VEI_AGENDA_TESTDRIVE " +
                    $" (EMPRESA, REVENDA, VENDEDOR, DTA_AGENDAMENTO, CHASSI, CLIENTE, SITUACAO) " +
                    $" VALUES (:Empresa,:Revenda,:Vendedor," + CNPUtils.DataHoraPSql(dataAgendamentoTestDrive, db.BancoDeDados) + ",\t\t\t " +
                    $" :Chassi,:Cliente,'A')\t";

                db.Execute(sqlInsert, new { request.Empresa, request.Revenda, Vendedor = vendedor, request.Chassi, request.Cliente });

                // The CRM update runs only for the three brand codes listed and only with a
                // contact number above 0. A BeltaroException from it is swallowed, so the steps
                // below still run; any other exception propagates unchanged.
                try
                {
                    // Exact string comparison on the brand code, unlike the VerificaMarca checks
                    // used elsewhere.
                    if (aplicacaoMarca == "RALRETOR" || aplicacaoMarca == "CHRY" || aplicacaoMarca == "JEEP")
                    {
                        if (request.Contato > 0)
                        {
                            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo();

                            var requestRalretor = new VeiAtualizaCRMFCAModel()
                                              {
                                                  Empresa        = request.Empresa
                                                , Revenda        = request.Revenda
                                                , Contato        = request.Contato
                                                , CodigoStatus   = 9
                                                , Usuario        = request.Usuario
                                                , CodigoMotivo   = 0
                                                , Providencia    = 0
                                                , FormaContato   = 0
                                                , Cliente        = 0
                                                , ProdutoComprado = ""
                                                , Chassi         = ""
                                                , Descricao      = "AGENDAMENTO DE TEST-DRIVE"
                                              };
                            lanreriaParametroModulo.AtualizaCRMFCA(requestRalretor);
                        }
                    }
                }
                catch (BeltaroException) { }
                catch (Exception)
                {
                    throw;
                }

                // With an interest given, its planned test-drive date is set to the slot and its
                // test-drive model to the vehicle's MODELO. Nothing is written when the vehicle
                // row has no model.
                if (request.Interesse > 0)
                {
                    string sqlModelTemp = $"SELECT MODELO FROM OFI_FICHA_SEGUIMENTO WHERE CHASSI  = '{EscaparTexto(request.Chassi)}'";
                    var modeloTemp = db.GetScalar<string>(sqlModelTemp);
                    if (!string.IsNullOrEmpty(modeloTemp))
                    {
                        var sqlUpdateTemp = $" UPDATE CAC_INTERESSE SET " +
                            $"  DTA_TESTE_DRIVE = " + CNPUtils.DataHoraPSql(dataAgendamentoTestDrive, db.BancoDeDados) + ", " +
                            $" MODELO_TESTE_DRIVE = :modelo " +
                            $" WHERE INTERESSE       = :interesse" +
                            $"    AND EMPRESA         = :empresa" +
                            $"    AND REVENDA         = :revenda ";
                        db.Execute(sqlUpdateTemp, new { modelo = modeloTemp, interesse = request.Interesse, empresa = request.Empresa, revenda = request.Revenda });
                    }
                }
                else
                {
                    // Without one, it looks for an interest of the client whose model matches the
                    // vehicle and that has no planned test-drive date yet.
                    string sqlInteresse = $" SELECT CI.INTERESSE " +
                     $"	FROM CAC_CONTATO CC, " +
                     $"	CAC_INTERESSE CI, " +
                     $"	OFI_FICHA_SEGUIMENTO OFS " +
                     $" WHERE CC.EMPRESA    = {request.Empresa} " +
                     $" AND CC.REVENDA      = {request.Revenda} " +
                     $" AND CC.CLIENTE      = {request.Cliente} " +
                     $" AND CC.ORIGEM       = 'V'" +
                     $" AND CC.SITUACAO     = 'A'" +
                     $" AND CI.EMPRESA      = CC.EMPRESA " +
                     $" AND CI.REVENDA      = CC.REVENDA " +
                     $" AND CI.CONTATO      = CC.CONTATO " +
                     $" AND OFS.CHASSI      = '{EscaparTexto(request.Chassi)}' " +
                     $" AND OFS.MODELO      = CI.MODELO_TESTE_DRIVE" +
                     $" AND OFS.VEICULO_TEST_DRIVE = 'S'" +
                     $" AND CI.DTA_TESTE_DRIVE IS NULL";

                    var interesse = db.GetScalar<string>(sqlInteresse);
                    // Found: only the realized date is set. Not found and RegistrarInteresse on:
                    // GravaContato "I" creates a contact, providence and interest and links the
                    // contact to the row inserted above, which is why the insert comes first.
                    if (!string.IsNullOrEmpty(interesse))
                    {
                        var sqlUpdateInteresse = "UPDATE CAC_INTERESSE " +
                            " \t    SET DTA_TEST_DRIVE_REA = " + CNPUtils.DataHoraPSql(request.DataAgenda, db.BancoDeDados) + " WHERE INTERESSE          = :Interesse " +
                            "   AND EMPRESA            = :Empresa " +
                            "   AND REVENDA            = :Revenda";

                        db.Execute(sqlUpdateInteresse, new { Interesse = interesse, Empresa = request.Empresa, Revenda = request.Revenda });
                    }
                    else if (request.RegistrarInteresse)
                    {
                        this.GravaContato(dataAgendamentoTestDrive, "I", empresa, revenda, chassi, request.Usuario, procurarAgenda.Modelo, vendedor, procurarAgenda.CodModelo, request.Cliente);
                    }
                }
            }

            // Runs after either branch, so extra slots are written both for a new booking and for
            // one that closed an existing row.
            if (duracaoTestDrive > 1)
            {
                DateTime dataAgendaTestDriveLoop = dataAgendamentoTestDrive;
                for (int indice = 0; indice < duracaoTestDrive - 1; indice++)
                {
                    // Each further slot advances by the hour and minute parts of TempoAtendimento. With
                    // 00:30 and a duration of 3, the rows are 10:00 (written above), then 10:30
                    // and 11:00. An existing row at that time is set to 'F'; otherwise a new 'A'
                    // row is inserted.
                    dataAgendaTestDriveLoop = dataAgendaTestDriveLoop.AddHours(tempoAtendimento.Hour).AddMinutes(tempoAtendimento.Minute);
                    if (db.GetScalar<int>(
                        $" SELECT  COUNT(1)" +
                        $"	     FROM VEI_AGENDA_TESTDRIVE " +
                        $"  WHERE EMPRESA         = {request.Empresa}" +
                        $"    AND REVENDA         = {request.Revenda}" +
                        $"    AND CHASSI          = '{EscaparTexto(request.Chassi)}'" +
                        $"    AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgendaTestDriveLoop, db.BancoDeDados)) > 0)
                    {
                        db.Execute($"UPDATE VEI_AGENDA_TESTDRIVE SET SITUACAO = 'F' WHERE EMPRESA         = :Empresa    AND REVENDA         = :Revenda    AND CHASSI          = :Chassi    AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgendaTestDriveLoop, db.BancoDeDados), new { Empresa = request.Empresa, Revenda = request.Revenda, Chassi = request.Chassi });
                    }
                    else
                    {
                        db.Execute("INSERT INTO VEI_AGENDA_TESTDRIVE " +
                        " (EMPRESA, REVENDA, VENDEDOR, DTA_AGENDAMENTO, CHASSI, CLIENTE, SITUACAO) " +
                        " VALUES (:Empresa, :Revenda, :Vendedor, " + CNPUtils.DataHoraPSql(dataAgendaTestDriveLoop, db.BancoDeDados) + ", :Chassi, :Cliente, 'A')", new { request.Empresa, request.Revenda, Vendedor = vendedor, request.Chassi, request.Cliente });
                    }
                }
            }

            // Brands accepted by the "TOYO|LX" check also get a pending ('P') 'TDR' activity on
            // the request's contact and file, scheduled at the slot's start.
            if (CNPMarcas.VerificaMarca(aplicacaoMarca, "TOYO|LX"))
            {
                var atividade = new CacAtividadeModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = request.Contato,
                    Atividade = "TDR",
                    Ficha = request.Ficha,
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = dataAgendamentoTestDrive,
                    DtaContatoRealizado = null,
                    Observacao = "TEST-DRIVE AGENDADO",
                    Chassi = chassi,
                    Integrado = "N"
                };

                cacAtividadeModulo.PostCacAtividade(atividade);
            }
        }

        /// <summary>
        /// Picks the reception schedule for a day. It uses the Saturday schedule when the day is a
        /// Saturday and that value is above 0 (a null fails the comparison), and otherwise the
        /// weekday one, which may itself be null.
        /// </summary>
        private static int? GerarHorarioRecepcao(DateTime dataAgenda, VeiParametroFiltro veiParametrosIniciais)
        {
            int? horarioRecepcao = veiParametrosIniciais.HorarioTestdrive;
            if (dataAgenda.DayOfWeek == DayOfWeek.Saturday && veiParametrosIniciais.HorarioTestdriveSabado > 0)
            {
                horarioRecepcao = veiParametrosIniciais.HorarioTestdriveSabado;
            }

            return horarioRecepcao;
        }
        /// <summary>
        /// Builds the day's slot times from the aggregated start and end, one TempoAtendimento step
        /// apart; 08:00–09:00 with 00:30 gives 08:00, 08:30 and 09:00. HoraInicio and HoraFim must
        /// have values, since .Value on a null throws InvalidOperationException.
        /// </summary>
        private IList<DateTime> GerarListaHorariosDeAtendimento(DateTime dataAgenda, DateTime dataProcessamento, bool utilizarHoraAtual, HorarioRecepcaoAtendimentoResult horarioRecepcaoAtendimento, DateTime tempoAtendimento)
        {
            // Slot length in minutes. The seconds term is integer division and adds 0 for any
            // second from 0 to 59, so 00:30:45 gives 30.
            double tempoEmMinutos = tempoAtendimento.Hour * 60 + tempoAtendimento.Minute + (tempoAtendimento.Second / 60);

            // On the processing day with UtilizarHoraAtual, the start is replaced by a time
            // derived from the clock, keeping the date part of the stored start. This writes into
            // the caller's horarioRecepcaoAtendimento object.
            if (horarioRecepcaoAtendimento.HoraInicio.HasValue && utilizarHoraAtual && dataAgenda.Date == dataProcessamento.Date)
            {
                var dataIni = horarioRecepcaoAtendimento.HoraInicio.Value;
                // With a step of 30 at 10:17:45, TruncDateTimeByStep returns 11:00:00, and the
                // next line adds one more step, so the list starts at 11:30.
                var hAtual = TruncDateTimeByStep(DateTime.Now, tempoEmMinutos);
                horarioRecepcaoAtendimento.HoraInicio = new DateTime(dataIni.Year, dataIni.Month, dataIni.Day, hAtual.Hour, hAtual.Minute, hAtual.Second);
                horarioRecepcaoAtendimento.HoraInicio = horarioRecepcaoAtendimento.HoraInicio.Value.AddHours(tempoAtendimento.Hour).AddMinutes(tempoAtendimento.Minute).AddSeconds(tempoAtendimento.Second);
            }

            return GerarListaDeHorasEntre(horarioRecepcaoAtendimento.HoraInicio.Value, horarioRecepcaoAtendimento.HoraFim.Value, tempoEmMinutos);
        }
        /// <summary>
        /// Reads the store's test-drive settings from VEI_PARAMETRO, keyed by company and store.
        /// </summary>
        private VeiParametroFiltro ObterVeiParametroFiltro(int empresa, int revenda)
        {
            string sql = " SELECT EMPRESA Empresa," +
                         "                REVENDA Revenda," +
                         "                HORARIO_TESTDRIVE HorarioTestdrive," +
                         "                HORARIO_TESTDRIVE_SABADO HorarioTestdriveSabado," +
                         "                REGISTRAR_INTERESSE_TESTDRIVE RegistrarInteresseTestdrive," +
                         "                PREENCHER_PESQUISA_TESTDRIVE PreencherPesquisaTestdrive" +
                         "             FROM VEI_PARAMETRO VeiParametro" +
                         "             WHERE   VeiParametro.EMPRESA = :empresa" +
                         "                AND  VeiParametro.REVENDA = :revenda";

            return this.DbContext.Obter<VeiParametroFiltro>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// Aggregates over the reception schedules of the store's test-drive vehicles: largest slot
        /// length, earliest start, latest end. Without a GROUP BY the aggregate yields one row,
        /// with null values when nothing matches, and callers stop on a null TempoAtendimento.
        /// </summary>
        private HorarioRecepcaoAtendimentoResult ObterTempoAtendimento(int empresa, int revenda, DateTime dataAgenda, VeiParametroFiltro veiParametrosIniciais)
        {
            string sql = "SELECT MAX(HOR.TEMPO_ATENDIMENTO) TempoAtendimento, " +
                    "               MIN(HOR.HORA_INICIO) HoraInicio, " +
                    "                MAX(HOR.HORA_FIM) HoraFim " +
                    "            FROM OFI_FICHA_SEGUIMENTO OFS, OFI_HORARIO_RECEPCAO HOR " +
                    "            WHERE HOR.EMPRESA = OFS.EMPRESA " +
                    "                AND HOR.REVENDA = OFS.REVENDA " +
                    "                AND OFS.VEICULO_TEST_DRIVE = 'S' " +
                    "                AND OFS.EMPRESA = :empresa" +
                    "                AND OFS.REVENDA = :revenda";

            // Filters only when the weekday schedule is set. On a Saturday with a Saturday
            // schedule both are included, so the span covers both. This tests HasValue, while
            // GerarHorarioRecepcao requires the Saturday value to be above 0, so a Saturday value
            // of 0 still joins the IN list here.
            if (veiParametrosIniciais.HorarioTestdrive.HasValue)
            {
                if (dataAgenda.DayOfWeek == DayOfWeek.Saturday && veiParametrosIniciais.HorarioTestdriveSabado.HasValue)
                {
                    sql += $" AND HOR.HORARIO_RECEPCAO IN ({veiParametrosIniciais.HorarioTestdrive}, {veiParametrosIniciais.HorarioTestdriveSabado})";
                }
                else
                {
                    sql += $" AND HOR.HORARIO_RECEPCAO = {veiParametrosIniciais.HorarioTestdrive}";
                }
            }

            return this.DbContext.Obter<HorarioRecepcaoAtendimentoResult>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// Returns times from horaInicial in steps of stepMinutes and ends with the first step at
        /// or after horaFinal, which the line after the loop appends. 08:00 to 09:00 in 40-minute
        /// steps gives 08:00, 08:40 and 09:20; equal start and end give the start plus one step.
        /// Throws when the end precedes the start or lies more than 24 hours after it; a step of 0
        /// or less becomes 15.
        /// </summary>
        private IList<DateTime> GerarListaDeHorasEntre(DateTime horaInicial, DateTime horaFinal, double stepMinutes = 15)
        {
            if (horaFinal < horaInicial)
            {
                throw new InvalidOperationException("Hora final deve ser maior que hora inicial!");
            }

            if ((horaFinal - horaInicial).TotalHours > 24)
            {
                throw new InvalidOperationException("Hora final não devem ser maior que 24h!");
            }

            if (stepMinutes <= 0)
            {
                stepMinutes = 15;
            }

            List<DateTime> lista = new List<DateTime>();

            // The loop works on a Utc-kind copy of the start, made by a file-time round trip.
            DateTime dataAtual = DateTime.FromFileTimeUtc(horaInicial.ToFileTimeUtc());
            do
            {
                lista.Add(dataAtual);
                dataAtual = dataAtual.AddMinutes(stepMinutes);
            } while (dataAtual < horaFinal);

            lista.Add(dataAtual);

            return lista;
        }
        /// <summary>
        /// Looks up the row of one vehicle at one exact date and time, with the client's number and
        /// name from FAT_CLIENTE when the row has a client. Values are written into the SQL text by
        /// replacing the placeholders. With nomeCliente given, only rows whose client name contains
        /// it match, so a row of another client, or with no client, is not returned.
        /// </summary>
        private AgendamentoVeiculoClienteResult ObterAgendamentoVeiculoCliente(int empresa, int revenda, string chassi, DateTime dataAgendamento, string nomeCliente)
        {
            string sql = " SELECT " +
                         "	OAT.EMPRESA Empresa, " +
                         "	OAT.REVENDA Revenda, " +
                         "	OAT.SITUACAO Situacao, " +
                         "	OAT.DTA_AGENDAMENTO DataAgendamento, " +
                         "	OAT.VENDEDOR Vendedor, " +
                         "	FCC.CLIENTE Cliente, " +
                         "	FCC.NOME NomeCliente" +
                         " FROM VEI_AGENDA_TESTDRIVE OAT " +
                         " LEFT OUTER JOIN FAT_CLIENTE FCC ON FCC.CLIENTE = OAT.CLIENTE" +
                         " WHERE OAT.EMPRESA         = :empresa " +
                         "   AND OAT.REVENDA         = :revenda " +
                         "   AND OAT.CHASSI          = :chassi " +
                         "   AND OAT.DTA_AGENDAMENTO =  :data_agendamento";
            if (!string.IsNullOrWhiteSpace(nomeCliente))
                sql += " AND FCC.NOME like '%" + EscaparTexto(nomeCliente) + "%' ";

            sql = sql.Replace(":empresa", empresa.ToString());
            sql = sql.Replace(":revenda", revenda.ToString());
            sql = sql.Replace(":chassi", "'" + EscaparTexto(chassi) + "'");
            sql = sql.Replace(":data_agendamento", CNPUtils.DataHoraPSql(dataAgendamento, Conexao.GetInstance().BancoDeDados));

            return Conexao.GetInstance().Obter<AgendamentoVeiculoClienteResult>(sql);
        }
        /// <summary>
        /// Reads the full VEI_AGENDA_TESTDRIVE row at an exact vehicle and time, with the same
        /// placeholder replacement as above; GravarAgenda reads Situacao and Cliente from it.
        /// </summary>
        private VeiAgendaTestDriveModel ObterAgendaTestDriveModel(int empresa, int revenda, string chassi, DateTime dtaAgendamento)
        {
            string sql = " SELECT EMPRESA Empresa " +
                          " , REVENDA Revenda " +
                          " , CHASSI Chassi " +
                          " , DTA_AGENDAMENTO DtaAgendamento " +
                          " , VENDEDOR Vendedor " +
                          " , SITUACAO Situacao " +
                          " , CLIENTE Cliente " +
                          " , CONTATO Contato " +
                          " , DTA_REAGENDAMENTO DtaReagendamento " +
                          " , OBSERVACAO Observacao " +
                          " , OBSERVACAO_AGENDAMENTO ObservacaoAgendamento " +
                          " , DTA_REALIZACAO DtaRealizacao " +
                          " , CARTEIRA_HABILITACAO CarteiraHabilitacao " +
                          " " +
                          " FROM VEI_AGENDA_TESTDRIVE VeiAgendaTestdrive " +
                          "  WHERE EMPRESA = :empresa" +
                          "  AND REVENDA = :revenda" +
                          "  AND CHASSI =  :chassi" +
                          " AND DTA_AGENDAMENTO = :dtaAgendamento";

            sql = sql.Replace(":empresa", empresa.ToString())
                      .Replace(":revenda", revenda.ToString())
                      .Replace(":chassi", "'" + EscaparTexto(chassi) + "'")
                      .Replace(":dtaAgendamento", CNPUtils.DataHoraPSql(dtaAgendamento, Conexao.GetInstance().BancoDeDados));

            return Conexao.GetInstance().Obter<VeiAgendaTestDriveModel>(sql);
        }
        /// <summary>
        /// Loads one row per test-drive vehicle of the store, with model, plate, the given
        /// schedule's hours and three breaks, and the store's name. A null schedule number turns
        /// the condition into IS NULL, and a chassi narrows the result to that vehicle. A null list
        /// from ObterLista becomes an empty one, so callers can iterate it.
        /// </summary>
        private IList<ProcurarAgendaResult> ObterListaProcurarAgenda(int empresa, int revenda, int? horarioRecepcao, string chassi = null)
        {
            var sql = " SELECT OFS.EMPRESA 		Empresa " +
                       " ,OFS.REVENDA   			Revenda" +
                       " ,OFS.DURACAO_TEST_DRIVE DuracaoTestDrive " +
                       " ,VIM.MODELO				CodModelo " +
                       " ,VIM.DES_MODELO			Modelo " +
                       " ,OFS.PLACA				Placa " +
                       " ,OFS.CHASSI				Chassi " +
                       " ,HOR.HORA_INICIO		HoraInicio " +
                       " ,HOR.HORA_FIM			HoraFim " +
                       " ,HOR.INTERVALO1_INI		Intervalo1Ini " +
                       " ,HOR.INTERVALO1_FIM		Intervalo1Fim " +
                       " ,HOR.INTERVALO2_INI		Intervalo2Ini " +
                       " ,HOR.INTERVALO2_FIM		Intervalo2Fim " +
                       " ,HOR.INTERVALO3_INI		Intervalo3Ini " +
                       " ,HOR.INTERVALO3_FIM		Intervalo3Fim " +
                       " ,GR.RAZAO_SOCIAL		RazaoSocial " +
                       " FROM OFI_FICHA_SEGUIMENTO OFS " +
                       " ,VEI_MODELO VIM" +
                       " ,OFI_HORARIO_RECEPCAO HOR " +
                       " ,GER_REVENDA GR " +
                       " WHERE HOR.EMPRESA = OFS.EMPRESA " +
                       "	AND HOR.REVENDA = OFS.REVENDA " +
                       "	AND OFS.VEICULO_TEST_DRIVE = 'S'" +
                       "	AND GR.EMPRESA = OFS.EMPRESA" +
                       "	AND GR.REVENDA = OFS.REVENDA" +
                       "	AND OFS.EMPRESA = VIM.EMPRESA" +
                       "	AND OFS.MODELO = VIM.MODELO" +
                       "	AND OFS.EMPRESA = :empresa" +
                       "	AND OFS.REVENDA = :revenda" +
                       "	AND HOR.HORARIO_RECEPCAO = :horario_recepcao";

            if (!string.IsNullOrWhiteSpace(chassi))
                sql += " AND OFS.CHASSI = :chassi ";

            // The :chassi replacement matters only when the filter above was appended; otherwise
            // the text has no such placeholder.
            sql = sql.Replace(":empresa", empresa.ToString())
                     .Replace(":revenda", revenda.ToString())
                     .Replace(":chassi", "'" + EscaparTexto(chassi) + "'");

            var horarioReplace = horarioRecepcao.HasValue ? "= " + horarioRecepcao.ToString() : " IS NULL ";
            // The replaced text includes the leading " = ", so a null schedule yields
            // "HOR.HORARIO_RECEPCAO IS NULL" and a value yields "HOR.HORARIO_RECEPCAO= 12".
            sql = sql.Replace(" = :horario_recepcao", horarioReplace);

            var agendas = Conexao.GetInstance().ObterLista<ProcurarAgendaResult>(sql);
            if (agendas == null)
                agendas = new List<ProcurarAgendaResult>();

            return agendas;
        }
        /// <summary>
        /// Adds one entry to veiculoDado.Horarios, keyed by the slot's clock time as "HH:mm:ss",
        /// and when horarioVendedor is true one to HorariosVendedor under the same key. The value
        /// is "#" for a slot outside the vehicle's hours or inside a break, and null for a free
        /// slot. A booked slot gets "*" (SITUACAO "A") or "-" (any other), then the client number
        /// and, for brands accepted by the "TOYO|LX" check, " - " and the client name.
        /// </summary>
        private void GeraHorarioEAdicionaNoObjetoAgenda(int empresa, int revenda, ProcurarAgendaResult veiculoDado, DateTime horario, DateTime dataAgendamentoHora, string aplicacaoMarca, string nomeCliente = null, bool horarioVendedor = false)
        {
            var veiculoDataHorario = horario.ToString("HH:mm:ss");
            string mensagemPermissaoHorario = null;
            AgendamentoVeiculoClienteResult agendamento;
            // These compare whole DateTime values, so horario and the schedule times must share
            // their date part for only the clock time to count. The start is inclusive and the end
            // exclusive: with hours 08:00–18:00, a slot at 18:00 is blocked.
            if (veiculoDado.HoraInicio.HasValue && horario < veiculoDado.HoraInicio)
            {
                mensagemPermissaoHorario = "#";
            }

            if (veiculoDado.HoraFim.HasValue && horario >= veiculoDado.HoraFim)
            {
                mensagemPermissaoHorario = "#";
            }

            // Unlike CompareDateTimeComHorario, breaks here include both ends: with a break from
            // 12:00 to 13:00, both 12:00 and 13:00 are blocked.
            if (veiculoDado.Intervalo1Ini.HasValue &&
                veiculoDado.Intervalo1Fim.HasValue &&
                horario >= veiculoDado.Intervalo1Ini &&
                horario <= veiculoDado.Intervalo1Fim)
            {
                mensagemPermissaoHorario = "#";
            }

            if (veiculoDado.Intervalo2Ini.HasValue &&
                veiculoDado.Intervalo2Fim.HasValue &&
                horario >= veiculoDado.Intervalo2Ini &&
                horario <= veiculoDado.Intervalo2Fim)
            {
                mensagemPermissaoHorario = "#";
            }

            if (veiculoDado.Intervalo3Ini.HasValue &&
                veiculoDado.Intervalo3Fim.HasValue &&
                horario >= veiculoDado.Intervalo3Ini &&
                horario <= veiculoDado.Intervalo3Fim)
            {
                mensagemPermissaoHorario = "#";
            }

            // Blocked slots return before any database lookup.
            if (mensagemPermissaoHorario == "#")
            {
                if (horarioVendedor)
                {
                    veiculoDado.HorariosVendedor.Add(veiculoDataHorario, null);
                }
                veiculoDado.Horarios.Add(veiculoDataHorario, mensagemPermissaoHorario);
                return;
            }

            // The lookup uses the real date and time of the booking, not horario.
            agendamento = this.ObterAgendamentoVeiculoCliente(empresa, revenda, veiculoDado.Chassi, dataAgendamentoHora, nomeCliente);
            if (agendamento == null)
            {
                if (horarioVendedor)
                {
                    veiculoDado.HorariosVendedor.Add(veiculoDataHorario, null);
                }
                veiculoDado.Horarios.Add(veiculoDataHorario, mensagemPermissaoHorario);
                return;
            }  

            // A found row always yields "-" or "*", so a non-empty marker other than "#" means the
            // slot is taken.
            mensagemPermissaoHorario = "-";
            if (agendamento.Situacao == "A")
            {
                mensagemPermissaoHorario = "*";
            }
            if (agendamento.Cliente.HasValue)
            {
                mensagemPermissaoHorario += $"{agendamento.Cliente}";

                if(CNPMarcas.VerificaMarca(aplicacaoMarca, "TOYO|LX"))
                {
                    // One extra query per booked slot with a client, for the client's name.
                    var nomeClienteAgendamento = Conexao.GetInstance().GetScalar<string>($"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = {agendamento.Cliente}");
                    mensagemPermissaoHorario += $" - {nomeClienteAgendamento}";
                }
            }

            if (horarioVendedor)
            {
                // Seller name of the booked slot, looked up through FatVendedorModulo; free and
                // blocked slots map to null.
                veiculoDado.HorariosVendedor.Add(veiculoDataHorario, new FatVendedorModulo().ObterVendedorNome(empresa, revenda, agendamento.Vendedor));
            }

            veiculoDado.Horarios.Add(veiculoDataHorario, mensagemPermissaoHorario);
        }
        /// <summary>
        /// Reads one reception schedule with hours, slot length and breaks; a null number selects
        /// the row whose HORARIO_RECEPCAO IS NULL.
        /// </summary>
        private OfiHorarioRecepcaoResult ObterHorarioRecepcaoResult(int empresa, int revenda, int? horarioTestDrive)
        {
            string horarioReplace = !horarioTestDrive.HasValue ? "IS NULL" : "=  " + horarioTestDrive.ToString();

            var sql = "SELECT EMPRESA Empresa," +
                      " REVENDA Revenda," +
                      " HORARIO_RECEPCAO HorarioRecepcao," +
                      " DES_HORARIO DesHorario," +
                      " HORA_INICIO HoraInicio," +
                      " HORA_FIM HoraFim," +
                      " TEMPO_ATENDIMENTO TempoAtendimento," +
                      " INTERVALO1_INI Intervalo1Ini," +
                      " INTERVALO1_FIM Intervalo1Fim," +
                      " INTERVALO2_INI Intervalo2Ini," +
                      " INTERVALO2_FIM Intervalo2Fim," +
                      " INTERVALO3_INI Intervalo3Ini," +
                      " INTERVALO3_FIM Intervalo3Fim" +
                      "  FROM OFI_HORARIO_RECEPCAO OfiHorarioRecepcao " +
                      " WHERE EMPRESA = :empresa" +
                      " AND        REVENDA = :revenda" +
                      " AND        HORARIO_RECEPCAO " + horarioReplace +
                      " ";

            sql = sql.Replace(":empresa", empresa.ToString()).Replace(":revenda", revenda.ToString());

            return Conexao.GetInstance().Obter<OfiHorarioRecepcaoResult>(sql);
        }
        /// <summary>
        /// Combines the day of dataRetorno with the clock time of horasRetorno, seconds included.
        /// </summary>
        private DateTime GeraDateTimeComHorasManipuladas(DateTime dataRetorno, DateTime horasRetorno)
        {
            return new DateTime(dataRetorno.Year, dataRetorno.Month, dataRetorno.Day, horasRetorno.Hour, horasRetorno.Minute, horasRetorno.Second);
        }
        /// <summary>
        /// True when data falls in [ini, fim) after both bounds are moved onto data's day with
        /// seconds dropped, and false when either bound is missing. An interval whose end lies
        /// before its start never matches.
        /// </summary>
        private bool CompareDateTimeComHorario(DateTime data, DateTime? intervalorIni, DateTime? intervaloFim)
        {
            if (!intervalorIni.HasValue || !intervaloFim.HasValue)
            {
                return false;
            }
            var ini = intervalorIni.Value;
            ini = new DateTime(data.Year, data.Month, data.Day, ini.Hour, ini.Minute, 0);
            var fim = intervaloFim.Value;
            fim = new DateTime(data.Year, data.Month, data.Day, fim.Hour, fim.Minute, 0);

            return data >= ini && data < fim;
        }

        /// <summary>
        /// Funcao "I" opens a new CRM contact for the booking: contact, first providence, interest,
        /// and a link from the slot's row to the contact. Any other value, "A" in GravarAgenda,
        /// appends a 'TEST-DRIVE REALIZADO' providence to the contact stored on the slot's row. The
        /// row at dataAgenda must already exist for that link or lookup to find it.
        /// </summary>
        private void GravaContato(DateTime dataAgenda, string funcao, int empresa, int revenda, string chassi, int usuario, string modelo, int? vendedor, string codModelo, int cliente)
        {
            Conexao db = Conexao.GetInstance();

            if (funcao == "I")
            {
                int formaContato = 0;
                int tipoContato = 0;
                int subTipoContato = 0;
                int origemTrafego = 0;
                double preco = 0.00;

                // Contact type, subtype, form and traffic origin come from VEI_PARAMETRO and stay
                // 0 when the store has no row.
                var parametroContato = db.Obter<ObterVeiParametroGravarContatoResult>($" SELECT TIPO_CONTATO  TipoContato, " +
                    $"	    SUB_TIPO_CONTATO SubTipoContato, " +
                    $"    FORMA_CONTATO	FormaContato, " +
                    $"	    ORIGEM_TRAFEGO	OrigemTrafego FROM VEI_PARAMETRO " +
                    $" WHERE EMPRESA = {empresa}" +
                    $"   AND REVENDA = {revenda}");

                if (parametroContato != null)
                {
                    tipoContato = parametroContato.TipoContato;
                    subTipoContato = parametroContato.SubTipoContato;
                    formaContato = parametroContato.FormaContato;
                    origemTrafego = parametroContato.OrigemTrafego;
                }

                // The follow-up user is the user linked to the seller when one is found, otherwise
                // the logged-in user.
                var usuarioAcompanhamento = usuario;
                var usuarioDoVendedor = !vendedor.HasValue ? null : db.GetScalar<object>($" SELECT USUARIO FROM FAT_VENDEDOR " +
                    $" WHERE EMPRESA  = {empresa}" +
                    $"   AND REVENDA  = {revenda}" +
                    $"   AND VENDEDOR = {vendedor}");
                if (usuarioDoVendedor != null)
                {
                    usuarioAcompanhamento = Convert.ToInt32(usuarioDoVendedor);
                }

                var nroContato = cacContatoModulo.NovoContato("A", "AGENDAMENTO DE TEST-DRIVE", "A", "V", 0, tipoContato, subTipoContato, usuario, usuarioAcompanhamento, cliente, formaContato, origemTrafego, empresa, revenda, 0, "0", "", "", 0, 0, false, false, null, null);

                // The price stays 0 when the model has no row.
                var precoModelo = db.GetScalar<object>($" SELECT PRECO_PUBLICO FROM VEI_MODELO " +
                     $" WHERE EMPRESA = {empresa}" +
                     "  AND MODELO =   '" + EscaparTexto(codModelo) + "'");
                if (precoModelo != null)
                {
                    preco = Convert.ToDouble(precoModelo);
                }

                // The new contact's first providence is numbered 1, forwarded to the follow-up
                // user, with the model price as the negotiated value.
                var sqlProv = " INSERT INTO CAC_PROVIDENCIA ( " +
                    "		EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, " +
                    "	TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, " +
                    "	DES_PROVIDENCIA, ATIVO_PASSIVO, USUARIO_ENCAMINHADO," +
                    "	VLR_NEGOCIADO, PROVIDENCIA_ENCERRADA,RECLAMACAO ) " +
                    " VALUES ( :empresa, :revenda, :iLcNroContato, 1, :iLcUsuarioVendedor, :iLcFormaContato, " +
                    " 'C', 'N', " + CNPUtils.DataHoraPSql(DateTime.Now, db.BancoDeDados) + ", 'AGENDAMENTO DE TEST-DRIVE', " +
                    "'A', :iLcUsuarioVendedor, :sLcPreco, 'N', 'N')";

                db.Execute(sqlProv, new { empresa, revenda, iLcNroContato = nroContato, iLcUsuarioVendedor = usuarioAcompanhamento, iLcFormaContato = formaContato, sLcPreco = preco });

                var nroInteresse = funcoesGerais.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE");

                // DTA_FECHAMENTO gets only the day of dataAgenda, while DTA_TESTE_DRIVE gets date
                // and time; the model code goes into both MODELO and MODELO_TESTE_DRIVE.
                var sqlInteresse = " INSERT INTO CAC_INTERESSE (INTERESSE, EMPRESA, REVENDA, " +
                    " CONTATO, MODELO, QTD_PRETENDIDA, POSSIBILIDADE_FECHAR,  " +
                    " PRETENDIDO_NU, DTA_FECHAMENTO, PRECO, TIPO_MOEDA,       " +
                    " DTA_TESTE_DRIVE, MODELO_TESTE_DRIVE) " +
                    " VALUES(" +
                    " :iLcNroInteresse, :empresa, :revenda, :iLcNroContato, :codModelo, 1, 1, 'N', " +
                    "  " + CNPUtils.DataPSql(dataAgenda, db.BancoDeDados) + ", :sLcPreco, 'R', " +
                    "  " + CNPUtils.DataHoraPSql(dataAgenda, db.BancoDeDados) + ", :codModelo)";

                db.Execute(sqlInteresse, new { iLcNroInteresse = nroInteresse, empresa, revenda, iLcNroContato = nroContato, codModelo, sLcPreco = preco });

                // Links the new contact to the slot's row, which is why GravarAgenda inserts that
                // row before calling here.
                var sqlAgendaTDrive = " UPDATE VEI_AGENDA_TESTDRIVE SET CONTATO = :iLcNroContato " +
                    " WHERE EMPRESA = :empresa" +
                    "   AND REVENDA = :revenda" +
                    "   AND CHASSI  = :chassi " +
                    "   AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgenda, db.BancoDeDados);
                db.Execute(sqlAgendaTDrive, new { iLcNroContato = nroContato, empresa, revenda, chassi });

                return;
            }

            // Defaults: providence 1, form of contact 1, and contact 0 when the row has no
            // contact.
            var numeroContato = 1;
            var formaContato2 = 1;
            var codAtendProv = 0;

            var tabAgenda2 = db.GetScalar<object>($" SELECT CONTATO FROM VEI_AGENDA_TESTDRIVE " +
             $" WHERE EMPRESA = {empresa} " +
             $"   AND REVENDA = {revenda} " +
             $"   AND CHASSI  = '{EscaparTexto(chassi)}'  " +
             $"   AND DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(dataAgenda, db.BancoDeDados) + " ");
            if (tabAgenda2 != null)
            {
                codAtendProv = Convert.ToInt32(tabAgenda2);
            }

            var tabContato = db.GetScalar<object>($" SELECT FORMA_CONTATO FROM CAC_CONTATO " +
             $" WHERE EMPRESA = {empresa} " +
             $"   AND REVENDA = {revenda} " +
             $"   AND CONTATO  = '{codAtendProv}'");
            if (tabContato != null)
            {
                formaContato2 = Convert.ToInt32(tabContato);
            }

            // The next providence number is the contact's highest plus one; a highest of 3 gives
            // 4.
            var tabProvidencia = db.GetScalar<object>($" SELECT MAX(PROVIDENCIA) NRO_PROVIDENCIA FROM CAC_PROVIDENCIA " +
             $" WHERE EMPRESA = {empresa}" +
             $"   AND REVENDA = {revenda} " +
             $"   AND CONTATO  = '{codAtendProv}'");
            if (tabProvidencia != null)
            {
                numeroContato = Convert.ToInt32(tabProvidencia) + 1;
            }

            var sqlFinal = "INSERT INTO CAC_PROVIDENCIA ( " +
                "	EMPRESA " +
                "	,REVENDA " +
                "	,CONTATO " +
                "	,PROVIDENCIA " +
                "	,USUARIO " +
                "	,FORMA_CONTATO " +
                "	,TIPO_PROVIDENCIA " +
                "	,SUB_TIPO_PROVIDENCIA " +
                "	,DTA_PROVIDENCIA " +
                "	,DES_PROVIDENCIA " +
                "	,ATIVO_PASSIVO " +
                "	,USUARIO_ENCAMINHADO " +
                "	,PROVIDENCIA_ENCERRADA " +
                "	,RECLAMACAO)" +
                "VALUES (" +
                "	:empresa," +
                "    :revenda," +
                "    :iLcNroContato," +
                "    :iLcNroProvidencia," +
                "    :usuario," +
                "    :iLcFormaContato," +
                "    'C'," +
                "    'N'," +
                "    " + CNPUtils.DataHoraPSql(DateTime.Now, db.BancoDeDados) + "," +
                "    'TEST-DRIVE REALIZADO'," +
                "    'A'," +
                "    :usuario," +
                "    'N'," +
                "    'N')";
            // The providence is written under the row's contact and forwarded to the same user who
            // records it.
            db.Execute(sqlFinal, new { empresa, revenda, iLcNroContato = codAtendProv, iLcNroProvidencia = numeroContato, usuario, iLcFormaContato = formaContato2 });
        }
        /// <summary>
        /// Moves the minute to step, adds step again and clears the seconds, so the result depends
        /// on the hour but not on the current minute. For 10:17:45 with a step of 30: baseMinute is
        /// -13, sum becomes 10:30:45, then 11:00:45, returned as 11:00:00. With a step of 15 the
        /// result is hh:30:00 for any minute, so 10:50 gives 10:30.
        /// </summary>
        private DateTime TruncDateTimeByStep(DateTime data, double step)
        {
            var baseMinute = data.Minute - step;
            var sum = data.AddMinutes(baseMinute * -1);
            sum = sum.AddMinutes(step);
            return new DateTime(sum.Year, sum.Month, sum.Day, sum.Hour, sum.Minute, 0);
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; a null comes
        /// back as null.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }
    }
}
