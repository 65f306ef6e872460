/*
 * Creates follow-up contacts in CAC_CONTATO after a sale or service, one pass per active survey
 * schedule in CAC_AGENDA_PESQUISA that matches Tipo. GravaContatoPV first decides whether any
 * survey applies. It then loads the schedules and runs the GeraContato* filters, which set flags
 * on a shared ValidacoesGravaContato. SetaGravaContatoEnviaMensagem combines those flags, and for
 * each schedule that passes the method works out the contact time, picks a vendor through
 * BuscaFatVendedor and inserts rows built by MontaSqlInsertCacContato, optionally sending internal
 * messages and writing log lines. Every query runs on the caller's transaction or on one
 * GravaContatoPV opens, and it commits or rolls back only a transaction it opened.
 * FechaContatoPosVenda separately closes the follow-up contact linked to a given contact.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Every query in the class goes through the DbContext inherited from BaseModulo. The helper
    /// methods are public, so each can also be called on its own with a caller's transaction.
    /// </summary>
    public class GravaContatoPosVenda : BaseModulo
    {

        public GravaContatoPosVenda() { }

        /// <summary>
        /// Hands the database context to BaseModulo; the methods here read and write only through
        /// the inherited DbContext and the transaction they are given.
        /// </summary>
        public GravaContatoPosVenda(IMelveLinDbContext context) : base(context) { }

        /// <summary>
        /// Contato is the source contact the follow-up derives from, with 0 meaning there is none.
        /// Cliente is the customer the new contacts belong to, and Tipo picks the schedule types
        /// and changes how several filters behave. Usuario goes into all three user columns of each
        /// new contact and, when above zero, causes a second copy to be inserted. The three
        /// trailing strings only feed filters through the request object; an empty value means that
        /// filter restricts nothing.
        /// </summary>
        public void GravaContatoPV(int Empresa, int Revenda, int Cliente, long Contato, int Usuario, string Tipo, IDbTransaction transaction = null, string tipoServicoOS = "", string tipoVeiculo = "", string chassi = "")
        {
            // Records whether this call owns the transaction. Only an owned transaction is
            // committed or rolled back here, so a caller that passes its own keeps control of the
            // outcome.
            bool executeCommitTransaction = false;
            if (transaction == null)
            {
                executeCommitTransaction = true;
                // Every later query and insert receives this transaction, so when this call opened
                // it the whole schedule loop is stored completely or not at all.
                transaction = DbContext.BeginTrasaction();
            }

            // One request object serves every schedule in the loop. AtivoPassivo is rewritten for
            // each schedule, but Origem is assigned only for some schedule types and NroOs only
            // when an OS number is found, so those values remain on the object for the schedules
            // processed after.
            GravaContatoPosVendaRequest request = new()
            {
                TipoServicoOS = tipoServicoOS,
                TipoVeiculo = tipoVeiculo,
                Chassi = chassi
            };

            // Supplies the revenda's brand, which is read once before any schedule is handled.
            GerRevendaModulo geralRevendaModulo = new GerRevendaModulo();
            // validacoes is also shared by every schedule. Each filter flag is reassigned for a
            // schedule before SetaGravaContatoEnviaMensagem reads it, while UsuarioVendedor is
            // assigned after that call and before the vendor search.
            ValidacoesGravaContato validacoes = new ValidacoesGravaContato();
            // Provides the next CAC_CONTATO number for each insert through BuscaProximoNumeroTran.
            FuncoesGerais funcoGerais = new FuncoesGerais();
            // gravaArquivoLog is only ever set to true, so once a schedule names a log file the
            // flag stays true for the schedules that follow in the same call.
            bool gravaArquivoLog = false;
            // Text for DES_CONTATO. Only the Tipo "14" appointment branches assign it, so other
            // types insert an empty description.
            string descPesquisa = "";

            // resgate is set only in the Tipo "14" branch and is not reset between schedules. It
            // adds the RESGATE and CONTATO_ORIGEM columns to the insert and decides which path
            // links the source contact to the new one.
            bool resgate = false;
            // Turns true once a survey applies, and makes every insert carry the POSVENDA marker
            // and the schedule number.
            bool PosVendas = false;
            // The three times start at the application clock. dtaContatoAgenda keeps that value
            // unless a Tipo "14" calendar lookup replaces it, and it is always passed to
            // MontaSqlInsertCacContato.
            DateTime dtaHoraContato = DateTime.Now;
            DateTime dtaContatoAgenda = DateTime.Now;
            DateTime dtaAgendada = DateTime.Now;

            // The brand decides whether the delivery-schedule flag is read and, in the fallback
            // insert, whether MOTIVO_CONTATO is written.
            string Marca = geralRevendaModulo.ObterMarca(Empresa, Revenda);
            bool existePesquisa = false;

            try
            {
                // Only brand "RENNOTIA" with Tipo "A" reads the delivery-schedule flag. Every other
                // brand and Tipo starts with no survey unless a later check turns it on.
                if (Marca == "RENNOTIA" && Tipo == "A")
                {
                    // Reads VEI_PARAMETRO.GERAR_AGENDA_ENTREGA; 'S' turns the survey on for now.
                    existePesquisa = GeraAgendaEntrega(Empresa, Revenda, transaction: transaction);
                }

                if (Tipo == "O")
                {
                    // For Tipo "O" the current flag passes through, unless the source contact's
                    // linked follow-up already has an answer, which turns it off.
                    existePesquisa = ExistePesquisaContato(Empresa, Revenda, Contato, existePesquisa, transaction: transaction);
                }

                // When the customer row exists, its ACEITA_CONTATADO value replaces what the two
                // checks above decided, so those checks count only when no customer row comes
                // back. The same row later supplies FISJUR to the person-type filter.
                FatClienteResult fatClienteResult = BuscaDadosFatCliente(Cliente, transaction);
                if (fatClienteResult is not null)
                {
                    existePesquisa = fatClienteResult.AceitaContatado == 'S';
                }

                // Without a survey nothing is inserted, no message is sent and no log is written;
                // the method only commits an owned transaction.
                if (existePesquisa)
                {
                    PosVendas = true;

                    // Schedules arrive in NRO_HORAS order and are handled one after another. An
                    // exception in any of them leaves the lambda and reaches the catch below.
                    BuscaCacAgendaPesquisa(Empresa, Revenda, Tipo, transaction: transaction).ForEach(agenda =>
                    {
                        // A schedule with TIPO_PESQUISA 5 whose GERAR_CONTATO_PROSPECT is null or
                        // 'N' zeroes Usuario. The lambda captures the parameter, so it stays 0 for
                        // every later schedule as well. That also stops the second insert, which
                        // needs Usuario above zero.
                        if (agenda.TipoPesquisa == 5 &&
                            (agenda.GerarContatoProspect == null ||
                            agenda.GerarContatoProspect == 'N'))
                        {
                            Usuario = 0;
                        }

                        // Sets AtivoPassivo, and for some schedule types Origem, on the shared
                        // request before the insert reads them.
                        SetaAtivoPassivo(agenda, request);

                        // resultado is bound as :Resgate. It stays 'S' unless the Tipo "14" branch
                        // marks a rescue, where it becomes null.
                        char? resultado = 'S';

                        // The post-visit flag passes by default. Only Tipo "T" and "11" can block
                        // it, when the customer already has an open telemarketing contact with
                        // this schedule's four classification values.
                        validacoes.GravaContatoPosVisita = true;
                        if (Tipo == "T" || Tipo == "11")
                        {
                            validacoes.GravaContatoPosVisita = !ExisteContatoTelemarketing(Empresa, Revenda, Cliente, agenda, transaction);
                        }

                        // Each filter returns true when the schedule leaves its restriction empty,
                        // so only configured restrictions can veto the contact. Most of them query
                        // the source contact's OS, attendance or vehicle by Empresa, Revenda and
                        // Contato.
                        validacoes.TipoPessoaLiberado = GeraContatoTipoPessoa(Tipo, agenda, fatClienteResult);
                        validacoes.TipoServicoOSLiberado = GeraContatoTipoOS(agenda, request);
                        validacoes.TipoServicoLiberado = GeraContatoTipoServico(Empresa, Revenda, Contato, agenda, transaction);
                        validacoes.DepartamentoLiberado = GeraContatoDepartamentoOrigem(Empresa, Revenda, Contato, agenda, transaction);
                        validacoes.OSLiberada = GeraPesquisaOS(Empresa, Revenda, Contato, Tipo, agenda, transaction);
                        validacoes.TipoCategoriaLiberado = GeraContatoCategoriaOS(Empresa, Revenda, Contato, agenda, transaction);
                        validacoes.FontePagadoraLiberado = GeraContatoFontePagadora(Empresa, Revenda, Contato, agenda, transaction);
                        validacoes.TipoVeiculoLiberado = GeraContatoTipoVeiculo(agenda, request.TipoVeiculo);
                        validacoes.MarcaLiberado = GeraContatoMarca(Empresa, Revenda, Contato, agenda, request.Chassi, transaction);
                        validacoes.FamiliaLiberado = GeraContatoFamiliaVeiculo(Empresa, Revenda, Contato, agenda, request.Chassi, transaction);
                        validacoes.ModeloLiberado = GeraContatoModeloVeiculo(Empresa, Revenda, Contato, agenda, request.Chassi, transaction);
                        validacoes.AnoLiberado = GeraContatoAnoFabricacao(Empresa, Revenda, Contato, agenda, request.Chassi, transaction);
                        // BuscaTurno also fills EmpresaDestino and RevendaDestino on the schedule
                        // when they are null. The vendor search and the calendar lookup further
                        // down bind those values, so this call has to come before them.
                        var turno = BuscaTurno(Empresa, Revenda, Contato, Tipo, agenda, transaction);
                        // The Cliente parameter is passed as the customer to check.
                        validacoes.IntervaloPesquisaLiberado = GeraContatoIntervaloPesquisa(Cliente, agenda, Tipo, turno, transaction: transaction);
                        // GravaContato is only ever set to true in this call, so it is cleared
                        // first and a value left over from an earlier schedule does not carry over.
                        validacoes.GravaContato = false;
                        // After this call, GravaContato says whether the schedule may create a
                        // contact and EnviaMensagem says whether it sends messages.
                        SetaGravaContatoEnviaMensagem(validacoes, agenda.TipoResultado);

                        // A user above zero limits the vendor search to that user; 0 lets every
                        // vendor that receives contacts compete.
                        validacoes.UsuarioVendedor = GeraContatoUsuarioVendedor(Empresa, Revenda, Contato, Tipo, agenda, transaction);


                        if (validacoes.GravaContato)
                        {
                            // When above zero, tipoAgendamento is written to LEMBRAR. Going by the
                            // description set with each value, 1 confirms an appointment, 2
                            // reminds of it and 3 follows up a no-show.
                            int tipoAgendamento = 0;
                            // Tipo "14" with a source contact re-decides GravaContato from the
                            // workshop appointment linked to that contact. Here the flag only
                            // decides the rescue marking below, because it is cleared again before
                            // the vendor search.
                            if (Tipo == "14" && Contato > 0)
                            {
                                validacoes.GravaContato = false;

                                string sqlAgendamento = @"select A.DTA_AGENDAMENTO, A.CHASSI, A.SITUACAO_AGENDAMENTO, B.LEMBRAR
                                                      from OFI_ATENDIMENTO A, CAC_CONTATO B
                                                     where A.EMPRESA = B.EMPRESA
                                                       and A.REVENDA = B.REVENDA
                                                       and A.CONTATO = B.CONTATO
                                                       and B.EMPRESA = :Empresa
                                                       and B.REVENDA = :Revenda
                                                       and B.CONTATO = :Contato";

                                // Reads the appointment date, chassis and situation of the
                                // attendance tied to the source contact, together with that
                                // contact's LEMBRAR value.
                                var agendamento = DbContext.Obter<AgendamentoResult>(sqlAgendamento, new { Empresa, Revenda, Contato }, transaction);

                                // Situation 'C' counts only when the appointment is earlier than
                                // the base time plus 23 hours. For Tipo "14" the base time is the
                                // application clock. With the clock at 09:00, an appointment at
                                // 09:00 the day before qualifies, while one at 09:00 the next day
                                // does not.
                                if (agendamento.SituacaoAgendamento == 'C')
                                {
                                    validacoes.GravaContato = true;
                                    // Value throws InvalidOperationException when the row has no
                                    // appointment date. The catch below then rolls back an owned
                                    // transaction and rethrows.
                                    dtaAgendada = agendamento.DtaAgendamento.Value;
                                    if (DateTime.Compare(dtaAgendada, turno.HoraAtualBanco.AddHours(23)) < 0)
                                    {
                                        tipoAgendamento = 3;
                                        string sqlDataCalendario = @" select DTA_CALENDARIO from GER_CALENDARIO 
                                                                        where EMPRESA = :Empresa
                                                                          and REVENDA = :Revenda
                                                                          and DTA_CALENDARIO > :dtaAgendada
                                                                          and TIPO_DA_DATA = 'N'
                                                                     order by 1 ";
                                        // The contact day becomes the first normal calendar day
                                        // after the appointment, with dates in ascending order.
                                        dtaContatoAgenda = DbContext.ObterScalar<DateTime>(sqlDataCalendario, new
                                        {
                                            Empresa,
                                            Revenda,
                                            dtaAgendada,
                                        }, transaction);
                                        descPesquisa = "Contato referente à não comparecimento na oficina.";
                                    }
                                    else
                                    {
                                        validacoes.GravaContato = false;
                                    }
                                }
                                else if (agendamento.DtaAgendamento != null)
                                {
                                    validacoes.GravaContato = true;
                                    dtaAgendada = agendamento.DtaAgendamento.Value;
                                    tipoAgendamento = 1;
                                    descPesquisa = $"Confirmar agendamento na oficina do dia {dtaAgendada}.";
                                    // Worked case: today's end is 23:59:59. An appointment at
                                    // 15:00 today becomes type 2, and the check below clears the
                                    // flag. One tomorrow at 10:00 with LEMBRAR 0 stays type 1 and
                                    // keeps the flag.
                                    if (agendamento.Lembrar == 1 || DateTime.Compare(dtaAgendada, DateTime.Now.Date.AddDays(1).AddSeconds(-1)) < 0)
                                    {
                                        tipoAgendamento = 2;
                                        descPesquisa = $"Lembrar agendamento na oficina do dia {dtaAgendada}";
                                    }

                                    // An appointment before the end of today is not marked as a
                                    // rescue, but tipoAgendamento keeps its value for the
                                    // lead-time step below.
                                    if (DateTime.Compare(dtaAgendada, DateTime.Now.Date.AddDays(1).AddSeconds(-1)) < 0)
                                    {
                                        validacoes.GravaContato = false;
                                    }
                                }

                                // A rescue adds RESGATE and CONTATO_ORIGEM to the insert, with
                                // :Resgate bound to the null in resultado.
                                if (validacoes.GravaContato)
                                {
                                    resgate = true;
                                    resultado = null;
                                }
                            }

                            // Confirmations and reminders move the contact day back by a lead time
                            // read from OFI_PARAMETRO. No-shows keep the day found above.
                            if (tipoAgendamento > 0 && tipoAgendamento < 3)
                            {
                                int diasDatas = 0;

                                string sqlParametroDatas = @"select AGENDA_DIAS_LEMBRAR, AGENDA_DIAS_PREAGENDA
                                                          from OFI_PARAMETRO
                                                         where EMPRESA = :Empresa
                                                           and REVENDA = :Revenda";

                                var ofiParametro = DbContext.Obter<OfiParametroResult>(sqlParametroDatas,
                                    new
                                    {
                                        Empresa,
                                        Revenda,
                                    },
                                    transaction);

                                // Type 1 uses the pre-scheduling days and type 2 the reminder
                                // days. A setting of zero or less leaves diasDatas at 0, so no
                                // lookup runs and dtaContatoAgenda keeps its earlier value.
                                if (tipoAgendamento == 1)
                                {
                                    if (ofiParametro.AgendaDiasPreAgenda > 0)
                                    {
                                        diasDatas = ofiParametro.AgendaDiasPreAgenda;
                                    }
                                }
                                else
                                {
                                    if (ofiParametro.AgendaDiasLembrar > 0)
                                    {
                                        diasDatas = ofiParametro.AgendaDiasLembrar;
                                    }
                                }

                                if (diasDatas > 0)
                                {
                                    // Returns the latest normal calendar day on or before the
                                    // appointment minus the lead time in days, within the 60 days
                                    // before the appointment.
                                    string sqlLembrarAgenda = @"select DTA_CALENDARIO from GER_CALENDARIO
                                                                where EMPRESA = :Empresa
                                                                  and REVENDA = :Revenda
                                                                  and DTA_CALENDARIO <= :dtaAgendada
                                                                  and DTA_CALENDARIO > :dtaAgendadaAlterada
                                                                  and TIPO_DA_DATA = 'N'
                                                             order by 1 desc";
                                    // Worked case: for an appointment at 10:00 on day D with 3
                                    // lead days, the query finds the latest normal day on or
                                    // before D-3 10:00 and after D-60 10:00.
                                    dtaContatoAgenda = DbContext.ObterScalar<DateTime>(sqlLembrarAgenda,
                                        new
                                        {
                                            Empresa,
                                            Revenda,
                                            dtaAgendada = dtaAgendada.AddDays(-diasDatas),
                                            dtaAgendadaAlterada = dtaAgendada.AddDays(-60)
                                        },
                                        transaction);
                                }
                                else
                                {
                                    validacoes.GravaContato = false;
                                }
                            }


                            // Tipo "14" takes the day worked out above, or the application clock
                            // when no lookup ran. Other types add the schedule's delay to the base
                            // time from BuscaTurno.
                            if (Tipo == "14")
                            {
                                dtaHoraContato = dtaContatoAgenda;
                            }
                            else
                            {
                                // TipoTempo 'D' counts NroHoras as days and any other value counts
                                // it as hours. From a base of 10:00 with NroHoras 2, 'D' gives
                                // 10:00 two days later and 'H' gives 12:00 the same day.
                                if (agenda.TipoTempo == 'D')
                                {
                                    dtaHoraContato = turno.HoraAtualBanco.AddDays(agenda.NroHoras);
                                }
                                else
                                {
                                    dtaHoraContato = turno.HoraAtualBanco.AddHours(agenda.NroHoras);
                                }

                                if (dtaHoraContato > dtaHoraContato.Add(turno.HoraFim.TimeOfDay))
                                {
                                    dtaHoraContato = dtaHoraContato.AddDays(1).Add(turno.HoraInicio.TimeOfDay);
                                }
                            }

                            // Looks for normal calendar days at the destination revenda, from the
                            // computed time to 40 days later, earliest first.
                            string sqlDataCalendario1 = @"Select DTA_CALENDARIO from GER_CALENDARIO
                                 where EMPRESA = :EmpresaDestino
                                   and REVENDA = :RevendaDestino
                                   and TIPO_DA_DATA = 'N'
                                   and DTA_CALENDARIO between :dtaHoraContato
                                   and :dtaHoraContatoAlterada
                                 order by DTA_CALENDARIO";

                            // The result is nullable, so an empty result leaves the computed time
                            // as it is.
                            DateTime? proximoDia = DbContext.ObterScalar<DateTime?>(sqlDataCalendario1,
                                new
                                {
                                    agenda.EmpresaDestino,
                                    agenda.RevendaDestino,
                                    dtaHoraContato,
                                    dtaHoraContatoAlterada = dtaHoraContato.AddDays(40)
                                }, transaction);

                            // The time only ever moves forward. A calendar value equal to or
                            // before it is ignored; a later one replaces it, including its time
                            // part as stored.
                            if (proximoDia.HasValue && proximoDia > dtaHoraContato)
                            {
                                dtaHoraContato = proximoDia.Value;
                            }

                            // The source contact's OS number. A positive value adds NRO_OS to the
                            // insert and is kept on the shared request.
                            string sqlNroOS = "Select NRO_OS from CAC_CONTATO\n                                   where EMPRESA = :Empresa\n                                     and REVENDA = :Revenda\n                                     and CONTATO = :Contato";
                            int nroOS = DbContext.ObterScalar<int>(sqlNroOS, new { Empresa, Revenda, Contato }, transaction);

                            if (nroOS > 0)
                            {
                                request.NroOs = nroOS;
                            }

                            // From here on GravaContato means only that a contact was inserted for
                            // this schedule. It is cleared before the search so that it ends true
                            // only after an insert.
                            validacoes.GravaContato = false;
                            // The first search counts each vendor's matching contacts in the day
                            // after the contact time, and orders the vendors by that count, fewest
                            // first.
                            var lstFatVendedor = BuscaFatVendedor(Empresa, Revenda, agenda, validacoes, dtaHoraContato, true, transaction: transaction);
                            for (int j = 0; j < lstFatVendedor.Count; j++)
                            {
                                var fatVendedorResult = lstFatVendedor[j];

                                // A contact number is requested for each vendor examined, before
                                // the capacity test.
                                int proximoNumeroContato = funcoGerais.BuscaProximoNumeroTran(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);

                                // A vendor takes the contact only while NRO_CONTATOS is above the
                                // count. With a limit of 5 and 5 contacts already counted, the
                                // next vendor is tried.
                                if (fatVendedorResult.NroContatos > fatVendedorResult.TotContatos)
                                {
                                    // Only the department comes from the vendor row; all three
                                    // user columns receive Usuario. The contact time is read into
                                    // this object here, before MontaSqlInsertCacContato adjusts
                                    // its ref argument.
                                    var parameters = new
                                    {
                                        empresa = Empresa,
                                        revenda = Revenda,
                                        nroContato = proximoNumeroContato,
                                        dtaHoraContato,
                                        descPesquisa,
                                        request.AtivoPassivo,
                                        fatVendedorResult.Departamento,
                                        agenda.TipoContato,
                                        agenda.SubTipoContato,
                                        usuario = Usuario,
                                        Cliente,
                                        contato = Contato,
                                        agenda.FormaContato,
                                        agenda.OrigemTrafego,
                                        origem = request.Origem,
                                        tipo = Tipo,
                                        agendaPesquisa = agenda.AgendaPesquisa,
                                        nroOS,
                                        lembrar = tipoAgendamento,
                                        request.Chassi,
                                        resgate = resultado
                                    };
                                    // temAgendaPV true adds AGENDA_PESQUISA to the column list. No
                                    // brand is passed, so this path never writes MOTIVO_CONTATO.
                                    string sql = MontaSqlInsertCacContato(Contato, Tipo, request, resgate, PosVendas, ref dtaHoraContato, dtaContatoAgenda, tipoAgendamento, nroOS, temAgendaPV: true);
                                    DbContext.Execute(sql, parameters, transaction);

                                    // With a source contact and a rescue, the source's
                                    // CONTATO_POSVENDA is pointed at the new contact number.
                                    if (Contato > 0 && resgate)
                                    {
                                        AtualizaCacContato(parameters, transaction);
                                    }

                                    // The second insert takes its own contact number and
                                    // otherwise the same values as the first.
                                    if (Usuario > 0)
                                    {
                                        sql = MontaSqlInsertCacContato(Contato, Tipo, request, resgate, PosVendas, ref dtaHoraContato, dtaContatoAgenda, tipoAgendamento, nroOS, temAgendaPV: false);
                                        int proximoNumeroContato2 = funcoGerais.BuscaProximoNumeroTran(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);
                                        DbContext.Execute(sql, parameters with { nroContato = proximoNumeroContato2 }, transaction);
                                    }

                                    // Only the first vendor with room gets the contact, and break
                                    // ends the search.
                                    validacoes.GravaContato = true;
                                    break;
                                }
                            }

                            if (validacoes.GravaContato == false)
                            {
                                // When every vendor is full, the first matching vendor in VENDEDOR
                                // order gets the contact anyway. This time the insert includes the
                                // brand, so RENNOTIA rows get MOTIVO_CONTATO.
                                lstFatVendedor = BuscaFatVendedor(Empresa, Revenda, agenda, validacoes, dtaHoraContato, temTotal: false, transaction: transaction);
                                // When no vendor matches at all, this schedule inserts nothing and
                                // moves on to the message and log steps.
                                if (lstFatVendedor != null && lstFatVendedor.Count > 0)
                                {
                                    int proximoNumeroContato = funcoGerais.BuscaProximoNumeroTran(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);

                                    // The list holds at least one vendor here.
                                    var fatVendedorResult = lstFatVendedor[0];
                                    var parameters = new
                                    {
                                        empresa = Empresa,
                                        revenda = Revenda,
                                        nroContato = proximoNumeroContato,
                                        dtaHoraContato,
                                        descPesquisa,
                                        request.AtivoPassivo,
                                        fatVendedorResult.Departamento,
                                        agenda.TipoContato,
                                        agenda.SubTipoContato,
                                        usuario = Usuario,
                                        Cliente,
                                        contato = Contato,
                                        agenda.FormaContato,
                                        agenda.OrigemTrafego,
                                        origem = request.Origem,
                                        tipo = Tipo,
                                        agendaPesquisa = agenda.AgendaPesquisa,
                                        nroOS,
                                        lembrar = tipoAgendamento,
                                        request.Chassi,
                                        resgate = resultado
                                    };
                                    // This call passes the brand and temAgendaPV true, so the
                                    // column list can gain both AGENDA_PESQUISA and
                                    // MOTIVO_CONTATO.
                                    string sql = MontaSqlInsertCacContato(Contato, Tipo, request, resgate, PosVendas, ref dtaHoraContato, dtaContatoAgenda, tipoAgendamento, nroOS, Marca, true);

                                    DbContext.Execute(sql, parameters, transaction);

                                    // In this path the source contact is linked to the new one
                                    // when resgate is false.
                                    if (Contato > 0 && !resgate)
                                    {
                                        AtualizaCacContato(parameters, transaction);

                                    }

                                    if (Usuario > 0)
                                    {
                                        // The copy's SQL is built without a brand and with
                                        // temAgendaPV left at its default.
                                        sql = MontaSqlInsertCacContato(Contato, Tipo, request, resgate, PosVendas, ref dtaHoraContato, dtaContatoAgenda, tipoAgendamento, nroOS);
                                        // This insert takes the new number and otherwise the
                                        // same values as the first insert.
                                        proximoNumeroContato = funcoGerais.BuscaProximoNumeroTran(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1);
                                        DbContext.Execute(sql, parameters with { nroContato = proximoNumeroContato }, transaction);
                                    }
                                }
                            }
                        }

                        // The revenda's file directory is read for every schedule, whether or not
                        // the schedule has log files.
                        string sqlDirArquivos = @"select DIR_ARQUIVOS                  
                                                from GER_REVENDA                   
                                                where EMPRESA = :Empresa
                                                and REVENDA = :Revenda";
                        string dirArquivos = DbContext.ObterScalar<string>(sqlDirArquivos, new { Empresa, Revenda }, transaction);

                        // Directory.Exists returns false for a null or missing path, so the log
                        // names then carry no directory prefix.
                        if (!System.IO.Directory.Exists(dirArquivos))
                        {
                            dirArquivos = "";
                        }

                        string nomeArquivoDiario = "";
                        string nomeArquivoMensal = "";
                        // File names use today's application date, not the contact date. Worked
                        // case: a daily base "pos" on day 5 of month 3 gives
                        // "<dir>pos_0503<year>.txt", and a monthly base "pos" gives
                        // "<dir>pos_03<year>.txt".
                        if (!string.IsNullOrEmpty(agenda.ArqLogDiario) || !string.IsNullOrEmpty(agenda.ArqLogMensal))
                        {
                            if (!string.IsNullOrEmpty(agenda.ArqLogDiario))
                            {
                                nomeArquivoDiario = $"{dirArquivos}{agenda.ArqLogDiario}_{DateTime.Now.Day.ToString("00")}{DateTime.Now.Month.ToString("00")}{DateTime.Now.Year}.txt";
                            }

                            if (!string.IsNullOrEmpty(agenda.ArqLogMensal))
                            {
                                nomeArquivoMensal = $"{dirArquivos}{agenda.ArqLogMensal}_{DateTime.Now.Month.ToString("00")}{DateTime.Now.Year}.txt";
                            }

                            gravaArquivoLog = true;
                        }

                        // It returns null without a query when neither a log nor a message is
                        // wanted and Tipo is not "14". The two uses below run only under those
                        // same flags.
                        var infoMensagem = BuscaInfoMensagem(Empresa, Revenda, Contato, Tipo,
                            validacoes, gravaArquivoLog, transaction);

                        string textoMensagem = "";

                        // Each placeholder is replaced only when its value is present; otherwise
                        // the tag stays in the text as written.
                        if (validacoes.EnviaMensagem && agenda.UsuarioEnvio.Length > 0)
                        {
                            textoMensagem = agenda.TextoMensagem;

                            if (!string.IsNullOrEmpty(infoMensagem.Nome) && textoMensagem.IndexOf("<NOME>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<NOME>", infoMensagem.Nome);
                            }

                            if (!string.IsNullOrEmpty(infoMensagem.StrTelefone) && textoMensagem.IndexOf("<FONE>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<FONE>", infoMensagem.StrTelefone);
                            }

                            if (!string.IsNullOrEmpty(infoMensagem.StrCelular) && textoMensagem.IndexOf("<CELULAR>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<CELULAR>", infoMensagem.StrCelular);
                            }

                            if (!string.IsNullOrEmpty(infoMensagem.Placa) && textoMensagem.IndexOf("<PLACA>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<PLACA>", infoMensagem.Placa);
                            }

                            // Any year of 0 or more is filled in; only a negative value keeps the
                            // <ANO> tag.
                            if (infoMensagem.AnoFabricacao > -1 && textoMensagem.IndexOf("<ANO>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<ANO>", infoMensagem.AnoFabricacao.ToString());
                            }

                            if (!string.IsNullOrEmpty(infoMensagem.NomeMarca) && textoMensagem.IndexOf("<MARCA>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<MARCA>", infoMensagem.NomeMarca);
                            }

                            if (!string.IsNullOrEmpty(infoMensagem.DesModelo) && textoMensagem.IndexOf("<MODELO>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<MODELO>", infoMensagem.DesModelo);
                            }

                            // A null or non-positive OS number leaves <NRO_OS> in the text.
                            if (infoMensagem.NroOs.GetValueOrDefault() > 0 && textoMensagem.IndexOf("<NRO_OS>") > -1)
                            {
                                textoMensagem = textoMensagem.Replace("<NRO_OS>", infoMensagem.NroOs.ToString());
                            }

                            string sqlUsuarioEnvio = @"Select USUARIO from GER_USUARIO
                                                where USUARIO in (:UsuarioEnvio)
                                                order by USUARIO";
                            // Each user id in UsuarioEnvio that exists in GER_USUARIO receives the
                            // same message, sent from user 0 with the schedule's title.
                            DbContext.ObterListaScalar<int>(sqlUsuarioEnvio, new { agenda.UsuarioEnvio }, transaction: transaction, true).ForEach(usuario =>
                            {
                                GravaMensagem(0, usuario, agenda.TituloMensagem, textoMensagem, transaction);
                            });
                        }

                        if (gravaArquivoLog)
                        {
                            // Writes the same customer line to both names. An empty name is still
                            // passed when only one kind of log is configured.
                            GravaArquivoLog(nomeArquivoDiario, nomeArquivoMensal, infoMensagem);
                        }
                    });
                }

                // A failure in any schedule skips the commit, and the exception is passed on to
                // the caller.
                if (executeCommitTransaction)
                {
                    // Commits only when this call began the transaction; otherwise the caller
                    // decides.
                    DbContext.CommitTransaction();
                }
            }
            catch
            {
                if (executeCommitTransaction)
                {
                    // Rolls back only an owned transaction. throw rethrows the original exception
                    // in both cases, keeping its stack trace.
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Formats a fixed-width header and one data row with the same width per column, from NRO
        /// OS at 8 to ANO at 4, and hands both to FuncoesGerais.AjustaArquivo once per file name.
        /// </summary>
        public static void GravaArquivoLog(string nomeArquivoDiario, string nomeArquivoMensal, MensagemModel mensagemModel)
        {
            string cabecalho = FuncoesGerais.AlinhaEsq("NRO OS", 8) +
            FuncoesGerais.AlinhaEsq("DATA OS", 20) +
            FuncoesGerais.AlinhaEsq("DATA PROMETIDA", 20) +
            FuncoesGerais.AlinhaEsq("NOME", 71) +
            FuncoesGerais.AlinhaEsq("TELEFONE", 16) +
            FuncoesGerais.AlinhaEsq("CELULAR", 16) +
            FuncoesGerais.AlinhaEsq("MAIL", 71) +
            FuncoesGerais.AlinhaEsq("VIA", 11) +
            FuncoesGerais.AlinhaEsq("ENDEREÇO", 71) +
            FuncoesGerais.AlinhaEsq("COMPLEMENTO", 16) +
            FuncoesGerais.AlinhaEsq("BAIRRO", 31) +
            FuncoesGerais.AlinhaEsq("CEP", 9) +
            FuncoesGerais.AlinhaEsq("CIDADE", 51) +
            FuncoesGerais.AlinhaEsq("UF", 3) +
            FuncoesGerais.AlinhaEsq("CHASSI", 18) +
            FuncoesGerais.AlinhaEsq("PLACA", 8) +
            FuncoesGerais.AlinhaEsq("MARCA", 51) +
            FuncoesGerais.AlinhaEsq("FAMÍLIA", 41) +
            FuncoesGerais.AlinhaEsq("MODELO", 21) +
            FuncoesGerais.AlinhaEsq("DESCRIÇÃO MODELO", 41) +
            FuncoesGerais.AlinhaEsq("ANO", 4);

            // Fields must stay in the header's order. Numbers and dates use their default
            // ToString, so dates follow the current culture, and a null nullable value prints as
            // empty text.
            string dadosMensagem = FuncoesGerais.AlinhaEsq(mensagemModel.NroOs.ToString(), 8) +
                FuncoesGerais.AlinhaEsq(mensagemModel.DtaEmissao.ToString(), 20) +
                FuncoesGerais.AlinhaEsq(mensagemModel.DtaPrometida.ToString(), 20) +
                FuncoesGerais.AlinhaEsq(mensagemModel.Nome, 71) +
                FuncoesGerais.AlinhaEsq(mensagemModel.StrTelefone, 16) +
                FuncoesGerais.AlinhaEsq(mensagemModel.StrCelular, 16) +
                FuncoesGerais.AlinhaEsq(mensagemModel.Mailing, 71) +
                FuncoesGerais.AlinhaEsq(mensagemModel.TipoViaEntrega, 11) +
                FuncoesGerais.AlinhaEsq(mensagemModel.LogradouroEntrega, 71) +
                FuncoesGerais.AlinhaEsq(mensagemModel.ComplementoEntrega, 16) +
                FuncoesGerais.AlinhaEsq(mensagemModel.BairroEntrega, 31) +
                FuncoesGerais.AlinhaEsq(mensagemModel.CepEntrega.ToString(), 9) +
                FuncoesGerais.AlinhaEsq(mensagemModel.MunicipioEntrega, 51) +
                FuncoesGerais.AlinhaEsq(mensagemModel.UFEntrega, 3) +
                FuncoesGerais.AlinhaEsq(mensagemModel.Chassi, 18) +
                FuncoesGerais.AlinhaEsq(mensagemModel.Placa, 8) +
                FuncoesGerais.AlinhaEsq(mensagemModel.NomeMarca, 51) +
                FuncoesGerais.AlinhaEsq(mensagemModel.DesFamilia, 41) +
                FuncoesGerais.AlinhaEsq(mensagemModel.Modelo, 21) +
                FuncoesGerais.AlinhaEsq(mensagemModel.DesModelo, 41) +
                FuncoesGerais.AlinhaEsq(mensagemModel.AnoFabricacao.ToString(), 4);

            FuncoesGerais.AjustaArquivo(nomeArquivoDiario, cabecalho, dadosMensagem);
            FuncoesGerais.AjustaArquivo(nomeArquivoMensal, cabecalho, dadosMensagem);
        }

        /// <summary>
        /// Queues an internal message in GER_MENSAGEM with situation 'N'. Its time is moved past
        /// any time already used for the same sender and receiver.
        /// </summary>
        public void GravaMensagem(int UsuarioOrigem, int UsuarioDestino, string Assunto, string Mensagem, IDbTransaction transaction = null)
        {
            //Verifica se já existe alguma mensagem com a data/hora atual
            string sqlDtaMsg = @"Select DTA_MENSAGEM from GER_MENSAGEM
                                        where DTA_MENSAGEM    =  :DataHora
                                          and USUARIO_ORIGEM  =  :UsuarioOrigem
                                          and USUARIO_DESTINO =  :UsuarioDestino";
            // When a message already exists at this time, the insert uses one second after the
            // latest message from that time on.
            DateTime dataHoraAtual = DateTime.Now;
            // First checks for a message at exactly the current time for this sender and receiver.
            DateTime? DataHora = DbContext.ObterScalar<DateTime?>(sqlDtaMsg, new { DataHora = dataHoraAtual, UsuarioOrigem, UsuarioDestino }, transaction);

            if (DataHora.HasValue)
            {
                sqlDtaMsg = @"Select DTA_MENSAGEM from GER_MENSAGEM
                                                where DTA_MENSAGEM    >  :DataHora
                                                  and USUARIO_ORIGEM  =  :UsuarioOrigem
                                                  and USUARIO_DESTINO =  :UsuarioDestino
                                                order by DTA_MENSAGEM desc";
                // Worked case: the clock reads 10:00:00 and rows exist at 10:00:00 and 10:00:05,
                // so the newest later row gives 10:00:06. With only the 10:00:00 row, ?? falls
                // back to it and gives 10:00:01.
                DataHora = (DbContext.ObterScalar<DateTime?>(sqlDtaMsg, new { DataHora = dataHoraAtual, UsuarioOrigem, UsuarioDestino }, transaction) ?? DataHora.Value).AddSeconds(1);
            }

            sqlDtaMsg = @"Insert into GER_MENSAGEM (DTA_MENSAGEM, USUARIO_ORIGEM,USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO) 
                                                                values(:DataHora, :UsuarioOrigem, :UsuarioDestino, :Assunto, :Mensagem, 'N')";
            // With no collision DataHora is null, so the current time is used.
            DbContext.Execute(sqlDtaMsg, new { DataHora = DataHora ?? dataHoraAtual, UsuarioOrigem, UsuarioDestino, Assunto, Mensagem }, transaction);
        }

        /// <summary>
        /// Loads customer, OS and vehicle data for the source contact, which both the message
        /// placeholders and the log line use. The default query reaches the vehicle through the
        /// workshop attendance. Tipo "14" replaces it with a query through the vehicle proposal,
        /// even when neither a log nor a message is wanted.
        /// </summary>
        public MensagemModel BuscaInfoMensagem(int Empresa, int Revenda, long Contato, string Tipo, ValidacoesGravaContato validacoes, bool gravaArquivoLog, IDbTransaction transaction = null)
        {
            string sqlMensagem = "";
            if (gravaArquivoLog || validacoes.EnviaMensagem)
            {
                // Inner conditions tie the contact and the customer to the attendance, so a
                // contact without an OFI_ATENDIMENTO row returns nothing. The OS, vehicle record,
                // model, family and brand are outer joins and may come back empty.
                sqlMensagem = @"Select FCL.NOME, FCL.DDD_CELULAR, FCL.CELULAR, FCL.DDD_TELEFONE, FCL.TELEFONE,
                                                      FCL.TIPOVIA_ENTREGA, FCL.LOGRADOURO_ENTREGA, FCL.COMPLEMENTO_ENTREGA,
                                                      FCL.BAIRRO_ENTREGA, FCL.CEP_ENTREGA, FCL.MUNICIPIO_ENTREGA, FCL.UF_ENTREGA,
                                                      FCL.MAILING, OOS.NRO_OS, OOS.DTA_EMISSAO, OOS.DTA_PROMETIDA,
                                                      OFS.CHASSI, OFS.PLACA, OFS.ANO_FABRICACAO, VMO.DES_MODELO,
                                                      VMO.MODELO, VFA.DES_FAMILIA, GMA.NOME_MARCA
                                                 from OFI_ATENDIMENTO OAT
                                                      left outer join OFI_ORDEM_SERVICO OOS
                                                   on OOS.EMPRESA = OAT.EMPRESA
                                                  and OOS.REVENDA = OAT.REVENDA
                                                  and OOS.CONTATO = OAT.CONTATO
                                                      left outer join OFI_FICHA_SEGUIMENTO OFS
                                                   on OFS.CHASSI  = OAT.CHASSI
                                                      left outer join VEI_MODELO VMO
                                                   on VMO.EMPRESA = OFS.EMPRESA
                                                  and VMO.MODELO  = OFS.MODELO
                                                      left outer join VEI_FAMILIA VFA
                                                   on VFA.EMPRESA = VMO.EMPRESA
                                                  and VFA.FAMILIA = VMO.FAMILIA
                                                      left outer join GER_MARCA GMA
                                                   on GMA.MARCA   = VFA.MARCA
                                                      , CAC_CONTATO CCO, FAT_CLIENTE FCL
                                                where OAT.EMPRESA = :Empresa
                                                  and OAT.REVENDA = :Revenda
                                                  and OAT.CONTATO = :Contato
                                                  and CCO.EMPRESA = OAT.EMPRESA
                                                  and CCO.REVENDA = OAT.REVENDA
                                                  and CCO.CONTATO = OAT.CONTATO
                                                  and FCL.CLIENTE = CCO.CLIENTE";
            }

            if (Tipo == "14")
            {
                // Here the contact and customer are the base and every vehicle-side table is an
                // outer join, so a contact without a proposal still returns the customer data.
                sqlMensagem = @"Select FCL.NOME, FCL.DDD_CELULAR, FCL.CELULAR, FCL.DDD_TELEFONE, FCL.TELEFONE,
                                                      FCL.TIPOVIA_ENTREGA, FCL.LOGRADOURO_ENTREGA, FCL.COMPLEMENTO_ENTREGA,
                                                      FCL.BAIRRO_ENTREGA, FCL.CEP_ENTREGA, FCL.MUNICIPIO_ENTREGA, FCL.UF_ENTREGA,
                                                      FCL.MAILING, OOS.NRO_OS, OOS.DTA_EMISSAO, OOS.DTA_PROMETIDA,
                                                      OFS.CHASSI, OFS.PLACA, OFS.ANO_FABRICACAO, VMO.DES_MODELO,
                                                      VMO.MODELO, VFA.DES_FAMILIA, GMA.NOME_MARCA
                                                 from CAC_CONTATO CCO
                                                     left outer join VEI_PROPOSTA VP
                                                  on VP.EMPRESA = CCO.EMPRESA
                                                 and VP.REVENDA = CCO.REVENDA
                                                 and VP.CONTATO = CCO.CONTATO
                                                     left outer join VEI_VEICULO VV
                                                  on VP.VEICULO = VV.VEICULO
                                                 and VP.EMPRESA_VEICULO = VV.EMPRESA
                                                     left outer join OFI_ORDEM_SERVICO OOS
                                                  on OOS.EMPRESA = VP.EMPRESA
                                                 and OOS.REVENDA = VP.REVENDA
                                                 and OOS.CONTATO = VP.CONTATO
                                                     left outer join OFI_FICHA_SEGUIMENTO OFS
                                                  on OFS.CHASSI  = VV.CHASSI
                                                     left outer join VEI_MODELO VMO
                                                  on VMO.EMPRESA = OFS.EMPRESA
                                                 and VMO.MODELO  = OFS.MODELO
                                                     left outer join VEI_FAMILIA VFA
                                                  on VFA.EMPRESA = VMO.EMPRESA
                                                 and VFA.FAMILIA = VMO.FAMILIA
                                                     left outer join GER_MARCA GMA
                                                  on GMA.MARCA   = VFA.MARCA
                                                     , FAT_CLIENTE FCL
                                                where CCO.EMPRESA =  :Empresa
                                                  and CCO.REVENDA =  :Revenda
                                                  and CCO.CONTATO =  :Contato
                                                  and FCL.CLIENTE = CCO.CLIENTE";
            }

            // When neither condition above holds, there is no query to run and null is returned.
            if (string.IsNullOrEmpty(sqlMensagem))
            {
                return null;
            }
            MensagemModel mensagemModel = DbContext.Obter<MensagemModel>(sqlMensagem, new { Empresa, Revenda, Contato }, transaction);
            // Phones are formatted as "(DDD)number" only when an area code above zero exists; DDD
            // 11 with number 5551234 gives "(11)5551234". Otherwise StrCelular and StrTelefone are
            // not set here.
            if (mensagemModel.DDDCelular > 0)
            {
                mensagemModel.StrCelular = $"({mensagemModel.DDDCelular}){mensagemModel.Celular}";
            }
            if (mensagemModel.DDDTelefone > 0)
            {
                mensagemModel.StrTelefone = $"({mensagemModel.DDDTelefone}){mensagemModel.Telefone}";
            }
            return mensagemModel;
        }

        /// <summary>
        /// Points the source contact's CONTATO_POSVENDA at a new contact. parameters must expose
        /// NroContato, Empresa, Revenda and Contato, as the anonymous objects in GravaContatoPV do.
        /// </summary>
        public void AtualizaCacContato(object parameters, IDbTransaction transaction = null)
        {
            string sql = @"Update CAC_CONTATO set CONTATO_POSVENDA = :NroContato
                                                                   where EMPRESA = :Empresa
                                                                     and REVENDA = :Revenda
                                                                     and CONTATO = :Contato";
            DbContext.Execute(sql, parameters, transaction);
        }

        /// <summary>
        /// Builds the INSERT text for one new CAC_CONTATO row; values are bound later by name from
        /// the caller's parameter object. It also rewrites the caller's dtaHoraContato through ref.
        /// </summary>
        public static string MontaSqlInsertCacContato(long Contato, string Tipo, GravaContatoPosVendaRequest request, bool resgate, bool PosVendas, ref DateTime dtaHoraContato, DateTime? dtaContatoAgenda, int lembrarAux, int nroOs, string Marca = "", bool temAgendaPV = false)
        {
            bool temMarca = !string.IsNullOrEmpty(Marca);

            // Eighteen fixed columns. The new row's own number goes to CONTATO and the source
            // contact to CONTATO_ORIGEM_POSVENDA.
            string sql = " INSERT INTO CAC_CONTATO (EMPRESA,REVENDA,CONTATO,DTA_CONTATO,\n                                                                  SITUACAO,DES_CONTATO,ATIVO_PASSIVO,DEPARTAMENTO,\n                                                                  TIPO_CONTATO,SUB_TIPO_CONTATO,USUARIO_ABRIU,\n                                                                  USUARIO_ENCAMINHADO_ORIGINAL,USUARIO_ENCAMINHADO,\n                                                                  CLIENTE,CONTATO_ORIGEM_POSVENDA,FORMA_CONTATO,ORIGEM_TRAFEGO,ORIGEM";
            if (PosVendas)
            {
                // POSVENDA is added whenever PosVendas is set. AGENDA_PESQUISA is added only with
                // temAgendaPV, and MOTIVO_CONTATO only when the brand argument equals the brand
                // literal.
                sql += ",POSVENDA" + (temAgendaPV ? ", AGENDA_PESQUISA" : "");
                if (temMarca && Marca == "RENNOTIA")
                {
                    sql += ",MOTIVO_CONTATO";
                }
            }
            // The other optional columns come in the same order as their values further down:
            // NRO_OS, LEMBRAR, CHASSI, then RESGATE with CONTATO_ORIGEM.
            if (nroOs > 0)
            {
                sql += ",NRO_OS";
            }

            if (lembrarAux > 0)
            {
                sql += ",LEMBRAR";
            }
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql += ",CHASSI";
            }
            if (resgate)
            {
                sql = $"{sql}, RESGATE, CONTATO_ORIGEM";
            }

            // Whenever a date is passed, the ref time becomes that date plus the hour of the
            // current ref value, with minutes and seconds dropped. GravaContatoPV always passes a
            // date, so a midnight calendar day and a computed 14:37 give 14:00 on that day. If the
            // date already carries a time, the hours are added on top of it.
            if (dtaContatoAgenda.HasValue)
            {
                dtaHoraContato = dtaContatoAgenda.Value.AddHours(dtaHoraContato.Hour);
            }

            // Fourteen fixed values come first: the new number, the time, situation 'A', the
            // description, and :Usuario three times, for the opener and both forwarding columns.
            sql = $"{sql})\n" +
                $"        VALUES (:Empresa,\n" +
                $"        :Revenda,\n" +
                $"        :NroContato,\n" +
                $"        :dtaHoraContato,\n" +
                $"        'A',\n" +
                $"        :descPesquisa,\n" +
                $"        :AtivoPassivo,\n" +
                $"        :Departamento,\n" +
                $"        :TipoContato,\n" +
                $"        :SubTipoContato,\n" +
                $"        :Usuario,\n" +
                $"        :Usuario,\n" +
                $"        :Usuario,\n" +
                $"        :Cliente,";

            // A source contact of 0 stores null as the origin; any other value binds :Contato.
            sql = $"{sql}{(Contato == 0 ? "null," : ":Contato,")}" +
                $":FormaContato, :OrigemTrafego,";
            // ORIGEM comes from the request when a schedule set it. Otherwise Tipo "T", "P", "A",
            // "7" and "11" store 'V', and Tipo "8", "9", "10" and "15" store 'O'. Any other Tipo,
            // such as "O" or "14", is stored as given.
            if (request.Origem.HasValue)
            {
                sql = $"{sql}:Origem";
            }
            else if (Tipo == "T" || Tipo == "P" || Tipo == "A" || Tipo == "7" || Tipo == "11")
            {
                sql = $"{sql}'V'";
            }
            else if (Tipo == "8" || Tipo == "9" || Tipo == "10" || Tipo == "15")
            {
                sql = $"{sql}'O'";
            }
            else
            {
                sql = $"{sql}:Tipo";
            }
            // Values for the POSVENDA group are 'S' and the schedule number, plus 'F' for
            // MOTIVO_CONTATO under the same brand test as the column list.
            if (PosVendas)
            {
                sql = $"{sql}, 'S', :AgendaPesquisa";
                if (temMarca && Marca == "RENNOTIA")
                {
                    sql = $"{sql},'F'";
                }
            }

            if (nroOs > 0)
            {
                sql = $"{sql},:NroOS";
            }

            if (lembrarAux > 0)
            {
                sql = $"{sql},:Lembrar";
            }
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql = $"{sql},:Chassi";
            }

            if (resgate)
            {
                // RESGATE takes :Resgate, and CONTATO_ORIGEM takes the source contact, or null
                // when there is none.
                sql = $"{sql}, :Resgate" + (Contato > 0 ? ", :Contato" : ", null");
            }

            sql = $"{sql})";

            return sql;
        }

        /// <summary>
        /// Lists candidate vendors at the schedule's destination revenda. With temTotal it also
        /// counts the contacts already routed to each vendor's user for the same form, type,
        /// subtype and traffic origin, and orders by that count. Without temTotal it orders by
        /// vendor number.
        /// </summary>
        public List<FatVendedorResult> BuscaFatVendedor(int Empresa, int Revenda, CacAgendaPesquisaModel agenda, ValidacoesGravaContato validacoes, DateTime dtaHoraContato, bool temTotal = false, IDbTransaction transaction = null)
        {
            string sqlFatVend = "Select VEN.VENDEDOR, VEN.NRO_CONTATOS, VEN.DEPARTAMENTO, VEN.USUARIO";

            if (temTotal)
            {
                // Worked window: for a contact time of 10:00, the count covers contacts from 10:01
                // to 09:59 the next day, because the bound values shift the time by one minute and
                // by one day less a minute.
                sqlFatVend += @",(Select count(CONTATO) from CAC_CONTATO
                                                            where EMPRESA = :Empresa
                                                            and REVENDA = :Revenda
                                                            and USUARIO_ENCAMINHADO = VEN.USUARIO
                                                            and FORMA_CONTATO = :FormaContato
                                                            and TIPO_CONTATO  = :TipoContato
                                                            and SUB_TIPO_CONTATO = :SubTipoContato
                                                            and ORIGEM_TRAFEGO   = :OrigemTrafego
                                                            and ((DTA_CONTATO between  :dtaHoraContato and  :dtaHoraContato2)
                                                                or (DTA_CONTATO between :dtaHoraContato and :dtaHoraContato))) TOT_CONTATOS";
            }

            sqlFatVend += @" from FAT_VENDEDOR VEN
                                    where VEN.EMPRESA = :EmpresaDestino
                                    and VEN.REVENDA = :RevendaDestino";

            // A chosen user narrows the list to that user without the RECEBE_CONTATOS test;
            // otherwise every vendor that receives contacts qualifies.
            if (validacoes.UsuarioVendedor > 0)
            {
                sqlFatVend += " and VEN.USUARIO = :UsuarioVendedor";
            }
            else
            {
                sqlFatVend += @" and VEN.RECEBE_CONTATOS = 'S'";
            }

            // Vendors marked inactive are left out, and a null ATIVO counts as active.
            sqlFatVend += @" and (VEN.ATIVO = 'S' or VEN.ATIVO is null)";

            // The department and sender lists narrow the search only when a specific user was
            // chosen.
            if (validacoes.UsuarioVendedor > 0 && agenda.Departamento.Length > 0)
            {
                sqlFatVend += @" and VEN.DEPARTAMENTO in (:Departamento)";
            }

            if (validacoes.UsuarioVendedor > 0 && agenda.UsuarioEnvio.Length > 0)
            {
                sqlFatVend += @" and VEN.USUARIO in (:UsuarioEnvio)";
            }

            // Ordinal 5 is TOT_CONTATOS, the fifth selected column, which exists only with
            // temTotal.
            sqlFatVend = $"{sqlFatVend} order by {(temTotal ? "5" : "VENDEDOR")}";

            return DbContext.ObterLista<FatVendedorResult>(sqlFatVend, new
            {
                Empresa,
                Revenda,
                dtaHoraContato = dtaHoraContato.AddMinutes(1),
                dtaHoraContato2 = dtaHoraContato.AddDays(1).AddMinutes(-1),
                dtaHoraContatoBase = dtaHoraContato,
                agenda.EmpresaDestino,
                agenda.RevendaDestino,
                agenda.Departamento,
                agenda.UsuarioEnvio,
                agenda.FormaContato,
                agenda.TipoContato,
                agenda.SubTipoContato,
                agenda.OrigemTrafego,
                validacoes.UsuarioVendedor
            }, transaction: transaction);
        }

        /// <summary>
        /// Decides which user, if any, the new contact must go to, with 0 meaning no fixed user. A
        /// later step here overrides an earlier one when it finds a user.
        /// </summary>
        public int GeraContatoUsuarioVendedor(int Empresa, int Revenda, long Contato, string Tipo, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            int UsuarioVendedor = 0;
            // Tipo "14" with forwarding 'V' takes the user who opened the source contact, but only
            // when that user is an active vendor receiving contacts.
            if (Tipo == "14" && agenda.TipoEncaminhamento == 'V')
            {
                string sqlUsuario14 = @"Select USUARIO_ABRIU from CAC_CONTATO
                                            where EMPRESA = :Empresa
                                              and REVENDA = :Revenda
                                              and CONTATO = :Contato";

                int UsuarioAtendimento = DbContext.ObterScalar<int>(sqlUsuario14, new
                {
                    Empresa,
                    Revenda,
                    Contato
                }, transaction);

                if (UsuarioAtendimento > 0)
                {
                    UsuarioVendedor = UsuarioAtendimento;

                    string sqlvendedorusuario = @"select VENDEDOR from FAT_VENDEDOR
                                            where EMPRESA = :Empresa
                                              and REVENDA = :Revenda
                                              and USUARIO = :usuarioVendedor
                                              and RECEBE_CONTATOS = 'S'
                                              and ((ATIVO = 'S') or (ATIVO is null))";

                    // A lookup result of 0 means no such vendor, and the user is dropped again.
                    if (DbContext.ObterScalar<int>(sqlvendedorusuario, new
                    {
                        Empresa,
                        Revenda,
                        usuarioVendedor = UsuarioVendedor
                    }, transaction) == 0)
                    {
                        UsuarioVendedor = 0;
                    }
                }
            }

            // For other types with a source contact, forwarding 'V' takes the user the source
            // contact was forwarded to, when that user is above zero.
            if (Contato > 0 && agenda.TipoEncaminhamento == 'V' && Tipo != "14")
            {
                string sqlUsuarioEnvio = @"Select USUARIO_ENCAMINHADO from CAC_CONTATO
                                                    where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and CONTATO = :Contato";

                int UsuarioContato = DbContext.ObterScalar<int>(sqlUsuarioEnvio, new { Empresa, Revenda, Contato }, transaction);

                if (UsuarioContato > 0)
                {
                    UsuarioVendedor = UsuarioContato;
                }
            }

            // When the schedule centralizes contacts, a user above zero returned by this query
            // replaces the choice made above.
            if (agenda.CentralizarContatos == 'S')
            {
                string sqlPosenviadoPara = @"Select CCO.USUARIO_ENCAMINHADO
                                                     from CAC_CONTATO CCO, CAC_AGENDA_PESQUISA CAP
                                                    where CCO.EMPRESA =  :Empresa
                                                      and CCO.REVENDA =  :Revenda
                                                      and CCO.CLIENTE =  :Cliente
                                                      and CCO.SITUACAO = 'A'
                                                      and CCO.FORMA_CONTATO    = :FormaContato
                                                      and CCO.TIPO_CONTATO     = :TipoContato
                                                      and CCO.SUB_TIPO_CONTATO = :SubTipoContato
                                                      and CCO.ORIGEM_TRAFEGO   = :OrigemTrafego
                                                      and CAP.EMPRESA = CCO.EMPRESA
                                                      and CAP.REVENDA = CCO.REVENDA
                                                      and CAP.AGENDA_PESQUISA = CCO.AGENDA_PESQUISA
                                                      and CAP.CENTRALIZAR_CONTATOS = 'S'";
                int UsuarioCentralizado = DbContext.ObterScalar<int>(sqlPosenviadoPara, new { Empresa, Revenda, Contato }, transaction);

                if (UsuarioCentralizado > 0)
                {
                    UsuarioVendedor = UsuarioCentralizado;
                }
            }
            return UsuarioVendedor;
        }

        /// <summary>
        /// GravaContato turns on only when all fourteen filter flags are true. When it is on and
        /// TIPO_RESULTADO is 'M', it is switched off again and EnviaMensagem on. EnviaMensagem is
        /// never set back to false here.
        /// </summary>
        public static void SetaGravaContatoEnviaMensagem(ValidacoesGravaContato validacoes, char? TipoResultado)
        {
            if (validacoes.TipoPessoaLiberado &&
                   validacoes.TipoVeiculoLiberado &&
                   validacoes.TipoCategoriaLiberado &&
                   validacoes.FontePagadoraLiberado &&
                   validacoes.TipoServicoLiberado &&
                   validacoes.TipoServicoOSLiberado &&
                   validacoes.GravaContatoPosVisita &&
                   validacoes.IntervaloPesquisaLiberado &&
                   validacoes.MarcaLiberado &&
                   validacoes.FamiliaLiberado &&
                   validacoes.ModeloLiberado &&
                   validacoes.AnoLiberado &&
                   validacoes.OSLiberada &&
                   validacoes.DepartamentoLiberado)
            {
                validacoes.GravaContato = true;
            }
            if (validacoes.GravaContato)
            {
                if (TipoResultado == 'M')
                {
                    validacoes.GravaContato = false;
                    validacoes.EnviaMensagem = true;
                }
            }
        }

        /// <summary>
        /// Looks for the customer's contacts on the same schedule inside a window around the base
        /// time. The result is true when such a contact is found, and true without a query when the
        /// schedule has no interval. GravaContatoPV does not pass dtaContatoAgenda.
        /// </summary>
        public bool GeraContatoIntervaloPesquisa(int Cliente, CacAgendaPesquisaModel agenda, string Tipo, TurnoModel turno, DateTime? dtaContatoAgenda = null, IDbTransaction transaction = null)
        {
            bool intervaloLiberado = false;
            // A null interval compares as false, so Value below is read only for a positive
            // number.
            if (agenda.IntervaloBrirazoPesquisa > 0)
            {
                DateTime menorDataPesquisa = turno.HoraAtualBanco.AddDays(-1 * agenda.IntervaloBrirazoPesquisa.Value);

                DateTime maiorDataPesquisa = turno.HoraAtualBanco.AddDays(agenda.IntervaloBrirazoPesquisa.Value);

                // The window is shifted by the schedule delay. With an interval of 30 days, a base
                // of 10:00 on day D, TipoTempo 'H' and NroHoras 48, it runs from D-28 10:00 to
                // D+32 10:00. Any TipoTempo other than 'H' shifts by days.
                if (agenda.TipoTempo == 'H')
                {
                    menorDataPesquisa = menorDataPesquisa.AddHours(agenda.NroHoras);
                    maiorDataPesquisa = maiorDataPesquisa.AddHours(agenda.NroHoras);
                }
                else
                {
                    menorDataPesquisa = menorDataPesquisa.AddDays(agenda.NroHoras);
                    maiorDataPesquisa = maiorDataPesquisa.AddDays(agenda.NroHoras);
                }

                if (Tipo != "14")
                {
                    if (maiorDataPesquisa > maiorDataPesquisa.Add(turno.HoraFim.TimeOfDay))
                    {
                        maiorDataPesquisa = maiorDataPesquisa.AddDays(1).Add(turno.HoraFim.TimeOfDay);
                    }
                }
                else
                {
                    // Tipo "14" uses dtaContatoAgenda when it is given, and otherwise keeps the
                    // date worked out above.
                    maiorDataPesquisa = dtaContatoAgenda ?? maiorDataPesquisa;
                }

                // The query is not limited to this Empresa and Revenda; only the customer, the
                // schedule number and the time window narrow it.
                string sqlAgenda = @"Select CCO.CONTATO from CAC_CONTATO CCO
                                                where CCO.EMPRESA > 0
                                                and CCO.REVENDA > 0
                                                and CCO.CONTATO > 0
                                                and CCO.CLIENTE = :Cliente
                                                and CCO.AGENDA_PESQUISA = :AgendaPesquisa
                                                and CCO.DTA_CONTATO between :DataContatoIni AND :DataContatoFim";

                intervaloLiberado = (DbContext.ObterScalar<long>(sqlAgenda,
                    new
                    {
                        Cliente,
                        agenda.AgendaPesquisa,
                        DataContatoIni = menorDataPesquisa,
                        DataContatoFim = maiorDataPesquisa
                    },
                    transaction) > 0);
            }
            else
            {
                intervaloLiberado = true;
            }

            return intervaloLiberado;
        }

        /// <summary>
        /// Passes when the vehicle's manufacturing year fits the schedule, and passes without a
        /// query when no starting year is set. The vehicle is taken from the chassis when one is
        /// given, otherwise from the source contact's workshop attendance.
        /// </summary>
        public bool GeraContatoAnoFabricacao(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, string Chassi, IDbTransaction transaction = null)
        {
            bool anoFabLiberado = false;
            if (agenda.AnoFabInicial > 0)
            {
                string sqlAnoFab = "";
                if (!string.IsNullOrEmpty(Chassi))
                {
                    sqlAnoFab = @"Select ANO_FABRICACAO from OFI_FICHA_SEGUIMENTO
                                     where CHASSI  = :Chassi";
                }
                else
                {
                    sqlAnoFab = @"Select OFS.ANO_FABRICACAO from OFI_ATENDIMENTO OAT, OFI_FICHA_SEGUIMENTO OFS
                                where OAT.EMPRESA = :Empresa
                                  and OAT.REVENDA = :Revenda
                                  and OAT.CONTATO = :Contato
                                  and OFS.CHASSI  = OAT.CHASSI";
                }

                // A positive final year makes an inclusive range, so 2015 to 2018 accepts 2016.
                // Otherwise only the starting year itself matches.
                if (agenda.AnoFabFinal > 0)
                {
                    sqlAnoFab += " and ANO_FABRICACAO between :AnoFabInicial and :AnoFabFinal";
                }
                else
                {
                    sqlAnoFab += " and ANO_FABRICACAO = :AnoFabInicial";
                }

                // A year above zero counts as found; no row, or a year of 0, leaves the filter
                // failed.
                anoFabLiberado = (DbContext.ObterScalar<int>(sqlAnoFab,
                    new
                    {
                        Empresa,
                        Revenda,
                        Contato,
                        agenda.AnoFabInicial,
                        agenda.AnoFabFinal,
                        Chassi
                    },
                    transaction) > 0);
            }
            else
            {
                anoFabLiberado = true;
            }

            return anoFabLiberado;
        }

        /// <summary>
        /// Model filter: a blank or whitespace-only MODELO_VEI means no restriction. Otherwise the
        /// vehicle's model, found by chassis or through the attendance, must be in that list.
        /// </summary>
        public bool GeraContatoModeloVeiculo(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, string Chassi = "", IDbTransaction transaction = null)
        {
            bool veiModelo = false;
            if (!string.IsNullOrEmpty(agenda.ModeloVei) && agenda.ModeloVei.Trim() != "")
            {
                string sqlModeloVei = "";
                if (!string.IsNullOrEmpty(Chassi))
                {
                    sqlModeloVei = @"Select MODELO from OFI_FICHA_SEGUIMENTO
                                     where CHASSI  = :Chassi
                                       and MODELO IN (:ModeloVei)";
                }
                else
                {
                    sqlModeloVei = @"Select OFS.MODELO from OFI_ATENDIMENTO OAT, OFI_FICHA_SEGUIMENTO OFS
                                     where OAT.EMPRESA =  :Empresa
                                       and OAT.REVENDA =  :Revenda
                                       and OAT.CONTATO =  :Contato
                                       and OFS.CHASSI  = OAT.CHASSI
                                       and OFS.MODELO IN (:ModeloVei)";
                }
                // Any non-empty model value returned passes.
                veiModelo = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlModeloVei, new { Empresa, Revenda, Contato, agenda.ModeloVei, Chassi }, transaction));
            }
            else
            {
                veiModelo = true;
            }
            return veiModelo;
        }

        public bool GeraContatoFamiliaVeiculo(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, string Chassi = "", IDbTransaction transaction = null)
        {
            bool veiFamilia = false;
            if (!string.IsNullOrEmpty(agenda.FamiliaVei) && agenda.FamiliaVei.Trim() != "")
            {
                string sqlFamiliaVei = "";

                // FAMILIA_VEI is read as comma-separated numbers with quotes stripped, so
                // "'3','7'" becomes 3 and 7, bound as a list. An empty item, such as one left by a
                // trailing comma, makes Int32.Parse throw FormatException, which aborts the whole
                // call.
                var validaFamiliaVei = agenda.FamiliaVei.Replace("'", "").Split(',').Select(item => Int32.Parse(item)).ToList();
                if (!string.IsNullOrEmpty(Chassi))
                {
                    // The chassis path goes from the vehicle record to its model's family; the
                    // other path starts from the source contact's attendance.
                    sqlFamiliaVei = @"Select VMO.FAMILIA from OFI_FICHA_SEGUIMENTO OFS, VEI_MODELO VMO
                                    where OFS.CHASSI  = :Chassi
                                      and VMO.EMPRESA = OFS.EMPRESA
                                      and VMO.MODELO  = OFS.MODELO
                                      and VMO.FAMILIA IN :validaFamiliaVei";
                }
                else
                {
                    sqlFamiliaVei = @"Select VMO.FAMILIA 
                                        from OFI_ATENDIMENTO OAT, 
                                             OFI_FICHA_SEGUIMENTO OFS,
                                             VEI_MODELO VMO
                                         where OAT.EMPRESA =  :Empresa
                                           and OAT.REVENDA =  :Revenda
                                           and OAT.CONTATO =  :Contato
                                           and OFS.CHASSI  = OAT.CHASSI
                                           and VMO.EMPRESA = OFS.EMPRESA
                                           and VMO.MODELO  = OFS.MODELO
                                           and VMO.FAMILIA IN :validaFamiliaVei";
                }

                veiFamilia = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlFamiliaVei, new { Empresa, Revenda, Contato, validaFamiliaVei, Chassi }, transaction));
            }
            else
            {
                veiFamilia = true;
            }

            return veiFamilia;
        }

        /// <summary>
        /// Brand filter: the vehicle's brand is reached through its model and family, by chassis or
        /// through the attendance, and must be in MARCA_VEI. A blank list means no restriction.
        /// </summary>
        public bool GeraContatoMarca(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, string Chassi = "", IDbTransaction transaction = null)
        {
            bool veiMarca = false;
            if (!string.IsNullOrEmpty(agenda.MarcaVei) && agenda.MarcaVei.Trim() != "")
            {
                string sqlMarcaVei = "";
                if (!string.IsNullOrEmpty(Chassi))
                {
                    sqlMarcaVei = @"Select VFA.MARCA from OFI_FICHA_SEGUIMENTO OFS,
                                        VEI_MODELO VMO, VEI_FAMILIA VFA
                                   where OFS.CHASSI  = :Chassi
                                     and VMO.EMPRESA = OFS.EMPRESA
                                     and VMO.MODELO  = OFS.MODELO
                                     and VFA.EMPRESA = VMO.EMPRESA
                                     and VFA.FAMILIA = VMO.FAMILIA
                                     and VFA.MARCA IN (:MarcaVei)";
                }
                else
                {
                    sqlMarcaVei = @"Select VFA.MARCA
                                    from OFI_ATENDIMENTO OAT, OFI_FICHA_SEGUIMENTO OFS,
                                    VEI_MODELO VMO, VEI_FAMILIA VFA
                                   where OAT.EMPRESA =  :Empresa
                                     and OAT.REVENDA =  :Revenda
                                     and OAT.CONTATO =  :Contato
                                     and OFS.CHASSI  = OAT.CHASSI
                                     and VMO.EMPRESA = OFS.EMPRESA
                                     and VMO.MODELO  = OFS.MODELO
                                     and VFA.EMPRESA = VMO.EMPRESA
                                     and VFA.FAMILIA = VMO.FAMILIA
                                     and VFA.MARCA IN (:MarcaVei)";
                }

                if (!string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlMarcaVei, new { Empresa, Revenda, Contato, agenda.MarcaVei, Chassi }, transaction)))
                {
                    veiMarca = true;
                }
            }
            else
            {
                veiMarca = true;
            }
            return veiMarca;
        }

        /// <summary>
        /// Vehicle type filter, run without a query. An empty request value passes, and schedule
        /// type 'A' accepts any value. Otherwise the whole string must equal the schedule's single
        /// character, so "N" matches 'N' but "NU" does not.
        /// </summary>
        public static bool GeraContatoTipoVeiculo(CacAgendaPesquisaModel agenda, string TipoVeiculo)
        {
            bool veiculoLiberado = false;

            if (!string.IsNullOrEmpty(TipoVeiculo))
            {
                if (agenda.TipoVeiculo == 'A')
                {
                    veiculoLiberado = true;
                }
                else if (agenda.TipoVeiculo.ToString() == TipoVeiculo)
                {
                    veiculoLiberado = true;
                }
            }
            else
            {
                veiculoLiberado = true;
            }

            return veiculoLiberado;
        }

        /// <summary>
        /// Payment source filter. Both sides are wrapped in commas so that only whole items match:
        /// FONTE_PAGADORA "1,12" becomes ",1,12,", which contains ",12," but not ",2,". Each of the
        /// four OS sources counts only when its GERAR_CONTATO flag is 'S', and one match is enough.
        /// </summary>
        public bool GeraContatoFontePagadora(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            bool fontePagadora = false;

            if (!string.IsNullOrEmpty(agenda.FontePagadora) && agenda.FontePagadora.Trim() != "")
            {
                string sqlFontePagadora = @"Select FONTE_PAGADORA_EXT, FONTE_PAGADORA_REV,
                                                       FONTE_PAGADORA_INT, FONTE_PAGADORA_GAR from OFI_ORDEM_SERVICO
                                                       where EMPRESA = :Empresa
                                                         and REVENDA = :Revenda
                                                         and CONTATO = :Contato";

                // Reads the four payment sources of the source contact's OS. A null source becomes
                // ",," and matches only a list that has an empty item.
                FontePagadoraResult fontePagadoraResult = DbContext.Obter<FontePagadoraResult>(sqlFontePagadora, new { Empresa, Revenda, Contato }, transaction);

                string fontesPagadoras = $",{agenda.FontePagadora},";
                string fontePagdoraEXT = $",{fontePagadoraResult.FontePagadoraEXT},";
                string fontePagdoraREV = $",{fontePagadoraResult.FontePagadoraREV},";
                string fontePagdoraINT = $",{fontePagadoraResult.FontePagadoraINT},";
                string fontePagdoraGAR = $",{fontePagadoraResult.FontePagadoraGAR},";

                if (agenda.GerarContatoEXT == 'S' && fontesPagadoras.Contains(fontePagdoraEXT))
                {
                    fontePagadora = true;
                }
                else if (agenda.GerarContatoREV == 'S' && fontesPagadoras.Contains(fontePagdoraREV))
                {
                    fontePagadora = true;
                }
                else if (agenda.GerarContatoGAR == 'S' && fontesPagadoras.Contains(fontePagdoraGAR))
                {
                    fontePagadora = true;
                }
                else if (agenda.GerarContatoInt == 'S' && fontesPagadoras.Contains(fontePagdoraINT))
                {
                    fontePagadora = true;
                }
            }
            else
            {
                fontePagadora = true;
            }

            return fontePagadora;
        }

        /// <summary>
        /// Category filter: passes when the source contact's OS has a CATEGORIA_OS in
        /// TIPO_CATEGORIA_OS, or when the schedule lists no categories.
        /// </summary>
        public bool GeraContatoCategoriaOS(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            bool categoriaLiberada;

            if (!string.IsNullOrEmpty(agenda.TipoCategoriaOS) && agenda.TipoCategoriaOS.Trim() != "")
            {
                string sqlCategoriaOS = @"Select CATEGORIA_OS from OFI_ORDEM_SERVICO
                                                    where EMPRESA = :Empresa
                                                      and REVENDA = :Revenda
                                                      and CONTATO = :Contato
                                                      and CATEGORIA_OS IN (:TipoCategoriaOS)
                        ";

                categoriaLiberada = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlCategoriaOS,
                        new
                        {
                            Empresa,
                            Revenda,
                            Contato,
                            agenda.TipoCategoriaOS
                        },
                        transaction));
            }
            else
            {
                categoriaLiberada = true;

            }

            return categoriaLiberada;
        }

        public bool GeraPesquisaOS(int Empresa, int Revenda, long Contato, string Tipo, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            bool isPesquisaOS;

            // Applies only to schedule type 1 with Tipo "O". It passes when none of the four
            // service flags equals 1.
            if (agenda.SomenteOsEncerrada == 'S' && agenda.TipoPesquisa == 1 && Tipo == "O")
            {
                string sqlParmPesquisa = @"select SERVICO_EXTERNO,
                                                SERVICO_INTERNO, 
                                                SERVICO_GARANTIA, 
                                                SERVICO_REVISAO 
                                            from OFI_ORDEM_SERVICO 
                                            where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and CONTATO = :Contato";

                OSResultModel osResultModel = DbContext.Obter<OSResultModel>(sqlParmPesquisa, new { Empresa, Revenda, Contato }, transaction);

                isPesquisaOS = osResultModel.ServicoExterno != 1 &&
                    osResultModel.ServicoInterno != 1 &&
                    osResultModel.ServicoGarantia != 1 &&
                    osResultModel.ServicoRevisao != 1;
            }
            else
            {
                isPesquisaOS = true;
            }
            return isPesquisaOS;
        }

        /// <summary>
        /// Department filter: the source contact's own DEPARTAMENTO must be in DEPARTAMENTO_ORIGEM;
        /// a blank list passes.
        /// </summary>
        public bool GeraContatoDepartamentoOrigem(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            bool isConsultaDepartamentoOrigem;

            if (!string.IsNullOrEmpty(agenda.DepartamentoOrigem) && agenda.DepartamentoOrigem.Trim() != "")
            {
                string sqlParmDeptoOrigem = @"Select CONTATO from CAC_CONTATO
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and DEPARTAMENTO in (:DepartamentoOrigem)";

                isConsultaDepartamentoOrigem = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlParmDeptoOrigem, new { Empresa, Revenda, Contato, agenda.DepartamentoOrigem }, transaction));
            }
            else
            {
                isConsultaDepartamentoOrigem = true;
            }
            return isConsultaDepartamentoOrigem;
        }

        /// <summary>
        /// Service type filter: passes when any request line in OFI_SOLICITACAO for the source
        /// contact has a listed TIPO_SERVICO; a blank list passes.
        /// </summary>
        public bool GeraContatoTipoServico(int Empresa, int Revenda, long Contato, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            bool tipoServicoLiberado = false;

            if (!string.IsNullOrEmpty(agenda.TipoServico) && agenda.TipoServico.Trim() != "")
            {
                string sqlTipoServico = @"Select TIPO_SERVICO from OFI_SOLICITACAO
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and TIPO_SERVICO in (:TipoServico)";

                tipoServicoLiberado = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlTipoServico, new { Empresa, Revenda, Contato, agenda.TipoServico }, transaction));
            }
            else
            {
                tipoServicoLiberado = true;
            }

            return tipoServicoLiberado;
        }

        public static bool GeraContatoTipoOS(CacAgendaPesquisaModel agenda, GravaContatoPosVendaRequest request)
        {
            bool tipoOsLiberado = false;

            if (!string.IsNullOrEmpty(request.TipoServicoOS))
            {

                if (request.TipoServicoOS == "E" || request.TipoServicoOS.IndexOf('E') > -1)
                {
                    if (agenda.GerarContatoEXT == 'S')
                    {
                        tipoOsLiberado = true;
                    }
                }

                if (request.TipoServicoOS == "R" || request.TipoServicoOS.IndexOf('R') > -1)
                {
                    if (agenda.GerarContatoREV == 'S')
                    {
                        tipoOsLiberado = true;
                    }
                }

                if (request.TipoServicoOS == "G" || request.TipoServicoOS.IndexOf('G') > -1)
                {
                    if (agenda.GerarContatoGAR == 'S')
                    {
                        tipoOsLiberado = true;
                    }
                }

                if (request.TipoServicoOS == "I" || request.TipoServicoOS.IndexOf('I') > -1)
                {
                    if (agenda.GerarContatoInt == 'S')
                    {
                        tipoOsLiberado = true;
                    }
                }
            }
            else
            {
                tipoOsLiberado = true;
            }

            return tipoOsLiberado;
        }

        /// <summary>
        /// INICIATIVA 'P' makes the contact passive and any other value active. Schedule types 12
        /// and 13 force origin 'K' and active, 14 forces 'M' and active, and 16 sets origin 'S'
        /// while keeping the initiative. Other types leave Origem as it was.
        /// </summary>
        public static void SetaAtivoPassivo(CacAgendaPesquisaModel agenda, GravaContatoPosVendaRequest request)
        {
            request.AtivoPassivo = agenda.Iniciativa == 'P' ? 'P' : 'A';

            if (agenda.TipoPesquisa == 12 || agenda.TipoPesquisa == 13)
            {
                request.Origem = 'K';
                request.AtivoPassivo = 'A';
            }
            else if (agenda.TipoPesquisa == 14)
            {
                request.Origem = 'M';
                request.AtivoPassivo = 'A';
            }
            else if (agenda.TipoPesquisa == 16)
            {
                request.Origem = 'S';
            }
        }

        /// <summary>
        /// When any of the three flags is set, a customer passes only if its FISJUR is "F", "J" or
        /// "O" and the matching flag is 'S'. With PF 'S' and the other two null, a "J" customer is
        /// rejected.
        /// </summary>
        public static bool GeraContatoTipoPessoa(string Tipo, CacAgendaPesquisaModel agenda, FatClienteResult fatClienteResult)
        {
            bool tipoPessoaLiberado;

            // Tipo values outside this list are not filtered by person type. When none of the
            // three flags is set, any person type passes.
            if (Tipo == "V" || Tipo == "O" || Tipo == "8" || Tipo == "9" || Tipo == "9" || Tipo == "10" || Tipo == "14" || Tipo == "15")
            {
                tipoPessoaLiberado = agenda.GerarContatoPF == null && agenda.GerarContatoPJ == null && agenda.GerarContatoO == null;
                if (agenda.GerarContatoPF == 'S' && fatClienteResult.Fisjur == "F")
                {
                    tipoPessoaLiberado = true;
                }

                if (agenda.GerarContatoPJ == 'S' && fatClienteResult.Fisjur == "J")
                {
                    tipoPessoaLiberado = true;
                }

                if (agenda.GerarContatoO == 'S' && fatClienteResult.Fisjur == "O")
                {
                    tipoPessoaLiberado = true;
                }
            }
            else
            {
                tipoPessoaLiberado = true;
            }

            return tipoPessoaLiberado;
        }

        /// <summary>
        /// Looks for an open ('A') contact of this customer with origin 'V' and this schedule's
        /// form, type, subtype and traffic origin. A contact number above zero means one exists.
        /// </summary>
        public bool ExisteContatoTelemarketing(int Empresa, int Revenda, int Cliente, CacAgendaPesquisaModel agenda, IDbTransaction transaction = null)
        {
            string sqlContatoTelemarketing = @"Select CONTATO from CAC_CONTATO
                                                            where EMPRESA = :Empresa
                                                              and REVENDA = :Revenda
                                                              and CLIENTE = :Cliente
                                                              and ORIGEM  = 'V' 
                                                              and SITUACAO = 'A'
                                                              and FORMA_CONTATO    = :FormaContato
                                                              and TIPO_CONTATO     = :TipoContato
                                                              and SUB_TIPO_CONTATO = :SubTipoContato
                                                              and ORIGEM_TRAFEGO   = :OrigemTrafego";

            return (DbContext.ObterScalar<long>(sqlContatoTelemarketing, new
            {
                Empresa,
                Revenda,
                Cliente,
                agenda.FormaContato,
                agenda.TipoContato,
                agenda.SubTipoContato,
                agenda.OrigemTrafego
            }, transaction) > 0);
        }

        /// <summary>
        /// Loads the revenda's active schedules, narrowed to the TIPO_PESQUISA values mapped from
        /// Tipo. Tipo "V" also loads type 12 and "A" loads type 13, which SetaAtivoPassivo then
        /// gives origin 'K'. A Tipo outside the switch, such as "12", adds no filter and so loads
        /// every active schedule.
        /// </summary>
        public List<CacAgendaPesquisaModel> BuscaCacAgendaPesquisa(int Empresa, int Revenda, string Tipo, IDbTransaction transaction = null)
        {
            string sqlCacAgendaPesquisa = @"select EMPRESA Empresa,
				                                    REVENDA Revenda,
				                                    AGENDA_PESQUISA AgendaPesquisa,
				                                    TIPO_PESQUISA TipoPesquisa,
				                                    NRO_HORAS NroHoras,
				                                    DES_AGENDA_PESQUISA DesAgendaPesquisa,
				                                    GERAR_CONTATO_PF GerarContatoPF,
				                                    GERAR_CONTATO_PJ GerarContatoPJ,
				                                    GERAR_CONTATO_O GerarContatoO,
				                                    GERAR_CONTATO_EXT GerarContatoEXT,
				                                    GERAR_CONTATO_REV GerarContatoREV,
				                                    GERAR_CONTATO_GAR GerarContatoGAR,
				                                    TIPO_VEICULO TipoVeiculo,
				                                    FORMA_CONTATO FormaContato,
				                                    TIPO_CONTATO TipoContato,
				                                    SUB_TIPO_CONTATO SubTipoContato,
				                                    ORIGEM_TRAFEGO OrigemTrafego,
				                                    TIPO_SERVICO TipoServico,
				                                    SITUACAO Situacao,
				                                    DEPARTAMENTO Departamento,
				                                    TIPO_TEMPO TipoTempo,
				                                    TIPO_ENCAMINHAMENTO TipoEncaminhamento,
				                                    QUESTIONARIO Questionario,
				                                    USUARIO_ENVIO UsuarioEnvio,
				                                    MARCAR_CONTATO_RESGATE MarcarContatoResgate,
				                                    GERAR_CONTATO_INT GerarContatoInt,
				                                    TIPO_CATEGORIA_OS TipoCategoriaOS,
				                                    INTERVALO_BRIRAZO_PESQUISA IntervaloBrirazoPesquisa,
				                                    EMPRESA_DESTINO EmpresaDestino,
				                                    REVENDA_DESTINO RevendaDestino,
				                                    DEPARTAMENTO_ORIGEM DepartamentoOrigem,
				                                    TIPO_RESULTADO TipoResultado,
				                                    MARCA_VEI MarcaVei,
				                                    FAMILIA_VEI FamiliaVei,
				                                    MODELO_VEI ModeloVei,
				                                    ANO_FAB_INICIAL AnoFabInicial,
				                                    ANO_FAB_FINAL AnoFabFinal,
				                                    TITULO_MENSAGEM TituloMensagem,
				                                    TEXTO_MENSAGEM TextoMensagem,
				                                    ARQ_LOG_DIARIO ArqLogDiario,
				                                    ARQ_LOG_MENSAL ArqLogMensal,
				                                    CENTRALIZAR_CONTATOS CentralizarContatos,
				                                    INICIATIVA Iniciativa,
				                                    FONTE_PAGADORA FontePagadora,
				                                    GERAR_CONTATO_PROSPECT GerarContatoProspect,
				                                    SOMENTE_OS_ENCERRADA SomenteOsEncerrada
                                            from CAC_AGENDA_PESQUISA 
	                                        where EMPRESA = :Empresa
	                                          and REVENDA = :Revenda
	                                          and SITUACAO = 'A'";

            switch (Tipo)
            {
                case "O":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 1";
                    break;
                case "V":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA in (2,12)";
                    break;
                case "T":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 3";
                    break;
                case "11":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 11";
                    break;
                case "M":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 4";
                    break;
                case "P":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 5";
                    break;
                case "A":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA in (6,13)";
                    break;
                case "7":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 7";
                    break;
                case "8":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 8";
                    break;
                case "9":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 9";
                    break;
                case "10":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 10";
                    break;
                case "14":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 14";
                    break;
                case "15":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 15";
                    break;
                case "16":
                    sqlCacAgendaPesquisa += " AND TIPO_PESQUISA = 16";
                    break;
            }

            // NRO_HORAS order sets the order in which GravaContatoPV handles the schedules, and
            // with it which schedule runs first when a shared value such as Usuario changes.
            sqlCacAgendaPesquisa += " order by NRO_HORAS";

            return DbContext.ObterLista<CacAgendaPesquisaModel>(sqlCacAgendaPesquisa, new { Empresa, Revenda }, transaction: transaction);
        }

        /// <summary>
        /// Returns the customer's FISJUR and ACEITA_CONTATADO; GravaContatoPV treats a null result
        /// as no customer row.
        /// </summary>
        public FatClienteResult BuscaDadosFatCliente(int Cliente, IDbTransaction transaction = null)
        {
            string sqlFatCliente = @"Select FISJUR, ACEITA_CONTATADO from FAT_CLIENTE where CLIENTE = :Cliente";

            return DbContext.Obter<FatClienteResult>(sqlFatCliente, new { Cliente }, transaction);
        }

        /// <summary>
        /// Returns false when the contact's CONTATO_POSVENDA points to a contact whose RESPOSTA is
        /// filled. Otherwise it returns geraPos unchanged.
        /// </summary>
        public bool ExistePesquisaContato(int Empresa, int Revenda, long Contato, bool geraPos, IDbTransaction transaction = null)
        {
            string sqlPesquisaOS = @"Select CONTATO from CAC_CONTATO cc
                                        where CC.EMPRESA = :Empresa
                                          and CC.REVENDA = :Revenda
                                          and CC.CONTATO = :Contato
                                          and exists (select RESPOSTA from CAC_CONTATO CC1
                                                           where CC1.EMPRESA = CC.EMPRESA     
                                                             AND CC1.REVENDA  = CC.REVENDA    
                                                             AND CC1.CONTATO = CC.CONTATO_POSVENDA
                                                             AND CC1.RESPOSTA IS NOT NULL)";

            if (DbContext.ObterScalar<long>(sqlPesquisaOS, new { Empresa, Revenda, Contato }, transaction) > 0)
            {
                geraPos = false;
            }

            return geraPos;
        }

        /// <summary>
        /// True only when GERAR_AGENDA_ENTREGA is 'S' for the revenda.
        /// </summary>
        public bool GeraAgendaEntrega(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string sqlGerarAgenda = @"SELECT GERAR_AGENDA_ENTREGA FROM VEI_PARAMETRO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            return DbContext.ObterScalar<char>(sqlGerarAgenda, new { Empresa, Revenda }, transaction) == 'S';
        }

        /// <summary>
        /// Gets the working window shared by the destination's active vendors that receive
        /// contacts, and the base time that the schedule delays start from.
        /// </summary>
        public TurnoModel BuscaTurno(int Empresa, int Revenda, long Contato, string Tipo, CacAgendaPesquisaModel agendaPesquisa, IDbTransaction transaction = null)
        {
            // Defaults the destination to the calling revenda. The change is made on the schedule
            // object itself, so later code that binds the destination sees it.
            if (agendaPesquisa.EmpresaDestino == null)
            {
                agendaPesquisa.EmpresaDestino = Empresa;
            }

            if (agendaPesquisa.RevendaDestino == null)
            {
                agendaPesquisa.RevendaDestino = Revenda;
            }

            // min(HORA_FIM) and max(HORA_INICIO) give the narrowest window all matching vendors
            // share; shifts of 08:00-18:00 and 09:00-17:00 give 09:00 to 17:00.
            string sqlTurno = @"Select min(HORA_FIM) HORA_FIM, max(HORA_INICIO) HORA_INICIO
                                     from FAT_VENDEDOR VEN, OFI_HORARIO_RECEPCAO HOR
                                    where VEN.EMPRESA = :EmpresaDestino
                                      and VEN.REVENDA = :RevendaDestino
                                      and VEN.RECEBE_CONTATOS = 'S'
                                      and (VEN.ATIVO = 'S' or VEN.ATIVO IS NULL)
                                      and HOR.EMPRESA = VEN.EMPRESA
                                      and HOR.REVENDA = VEN.REVENDA
                                      and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO";

            if (!agendaPesquisa.Departamento.IsNullOrEmpty())
            {
                sqlTurno += " and VEN.DEPARTAMENTO in (:Departamento)";
            }

            if (!agendaPesquisa.UsuarioEnvio.IsNullOrEmpty())
            {
                sqlTurno += " and VEN.USUARIO in (:UsuarioEnvio)";
            }

            // The schedule object is the parameter source, so :EmpresaDestino, :RevendaDestino,
            // :Departamento and :UsuarioEnvio come from its properties.
            TurnoModel turnoModel = DbContext.Obter<TurnoModel>(sqlTurno, agendaPesquisa, transaction);
            // The base time comes from the application clock. Tipo "V" instead starts from the
            // real delivery date of the proposal linked to the contact.
            turnoModel.HoraAtualBanco = DateTime.Now;

            if (Tipo == "V")
            {
                turnoModel.HoraAtualBanco = BuscaDtaEntregaReal(Empresa, Revenda, Contato, transaction);
            }
            return turnoModel;
        }

        /// <summary>
        /// Returns DTA_ENTREGA_REAL from the delivery schedule of the vehicle proposal tied to the
        /// contact.
        /// </summary>
        public DateTime BuscaDtaEntregaReal(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            string sqlEntregaReal = @"Select DTA_ENTREGA_REAL from VEI_AGENDA_ENTREGA VAE, VEI_PROPOSTA VPR
                                                where VPR.EMPRESA  =  :Empresa
                                                  and VPR.REVENDA  =  :Revenda
                                                  and VPR.CONTATO  =  :Contato
                                                  and VAE.EMPRESA  = VPR.EMPRESA
                                                  and VAE.REVENDA  = VPR.REVENDA
                                                  and VAE.PROPOSTA = VPR.PROPOSTA";

            return DbContext.ObterScalar<DateTime>(sqlEntregaReal, new { Empresa, Revenda, Contato }, transaction);
        }

        /// <summary>
        /// Closes the follow-up contact linked to a contact. It reads CONTATO_POSVENDA, optionally
        /// checks the linked contact's schedule type, and sets situation 'F' with the database's
        /// current time. A tipoPesquisa of 0 or less skips the type check.
        /// </summary>
        public void FechaContatoPosVenda(int empresa, int revenda, int contato, int tipoPesquisa = -1, System.Data.Common.DbTransaction transaction = null)
        {
            int posvendaPai = 0;
            
            // Verifica se o contato tem posvenda
            string sql = "SELECT CONTATO_POSVENDA FROM CAC_CONTATO " +
                         "WHERE EMPRESA = :empresa " +
                         "  AND REVENDA = :revenda " +
                         "  AND CONTATO = :contato";

            int? posvenda = DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, contato }, transaction);

            // A null link leaves posvendaPai at 0, and nothing is updated; a stored link of 0
            // gives the same result.
            if (posvenda.HasValue)
            {
                posvendaPai = posvenda.Value;

                // Pesquisa o codigo da agenda
                sql = "SELECT AGENDA_PESQUISA FROM CAC_CONTATO " +
                      "WHERE EMPRESA = :empresa " +
                      "  AND REVENDA = :revenda " +
                      "  AND CONTATO = :contato";

                int? agendaPesquisa = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato = posvendaPai }, transaction);
                // The type check runs only when a type is asked for and the linked contact has a
                // schedule; a linked contact without a schedule is closed anyway.
                if (tipoPesquisa > 0 && agendaPesquisa.HasValue)
                {
                    // Verifica se a agenda eh de OS
                    sql = "SELECT TIPO_PESQUISA " +
                          "FROM CAC_AGENDA_PESQUISA " +
                          "WHERE EMPRESA = :empresa " +
                          "   AND REVENDA = :revenda " +
                          "   AND AGENDA_PESQUISA = :agendaPesquisa ";

                    int? tipoPesq = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, agendaPesquisa }, transaction);

                    // A different or missing schedule type sets posvendaPai to -1, which fails the
                    // positive test below.
                    if (tipoPesq != tipoPesquisa)
                    {
                        // Somente OS eh continuada
                        posvendaPai = -1;
                    }
                }
            }

            if (posvendaPai > 0)
            {
                // Verifica o tipo de banco de dados para chamar a função de data
                DateTime dataHoraAtual;
                // The closing time is read from the database server rather than the application
                // clock: SYSDATE on Oracle and CURRENT_TIMESTAMP elsewhere, each selected from
                // GER_DBVERSAO.
                if (DbContext.IsOracle())
                {
                    sql = "SELECT SYSDATE  FROM GER_DBVERSAO WHERE VERSAO > ''";
                    dataHoraAtual = DbContext.ObterScalar<DateTime>(sql, new { }, transaction);
                }
                else
                {
                    sql = "SELECT CURRENT_TIMESTAMP CAMPO1 FROM GER_DBVERSAO WHERE VERSAO IS NOT NULL";
                    dataHoraAtual = DbContext.ObterScalar<DateTime>(sql, new { }, transaction);
                }

                sql = "UPDATE CAC_CONTATO SET SITUACAO = 'F', " +
                      "      DTA_FECHAMENTO = :dataHoraAtual " +
                      "WHERE EMPRESA = :empresa " +
                      "  AND REVENDA = :revenda " +
                      "  AND CONTATO = :contato ";

                // Only the linked follow-up is closed; the contact passed in keeps its situation.
                DbContext.Execute(sql, new { dataHoraAtual, empresa, revenda, contato = posvendaPai }, transaction);
            }
        }
    }
}
