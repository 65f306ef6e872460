/*
 * Builds a workshop scheduling board and serves a mobile check-in flow through SQL queries.
 * CarregarAgendasApollo reads the day's hours and slot length and lists active consultants. For
 * each appointment from ObterAgendas it derives status, selectability, icons, text and end time,
 * then adds break blocks and a legend; CarregarAgendasApolloAgrupado repeats this per day and
 * regroups by consultant. CarregarCheckinApollo can rebuild a check-in's requests from its
 * attendance before loading header, requests, checklist and evidence. Other methods look up
 * consultants, customers, vehicles, order categories and checklist rules, through either
 * Conexao.GetInstance() or the inherited DbContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models;
using MelveLin.DTO.Responses;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Peca;
using RestSharp;
using Microsoft.IdentityModel.Tokens;
using SolicitacoesModel = MelveLin.DTO.Models.Faturamento.SolicitacoesModel;

namespace MelveLin.Oficina.CheckinOficina
{
    /// <summary>
    /// The class declares no fields of its own, so every method works only from its arguments, the
    /// modules it creates and the database. Queries that use :name placeholders run through
    /// DbContext with a parameter object; the others write their values straight into the SQL text.
    /// </summary>
    public class CheckinOficinaMetodosModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless form passes null to the other constructor, so BaseModulo receives a
        /// null context in that case.
        /// </summary>
        public CheckinOficinaMetodosModulo() : this(null) { }
        public CheckinOficinaMetodosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Altera o número a OS do passante 
        /// caso houveram duas marcações e a mesma já tenha uma OS
        /// </summary>
        public string ValidaOS(string Empresa, string Revenda, string NroCheckin, string NroOs)
        {
            // Only an empty or "0" check-in number triggers the lookup; any other value is
            // returned unchanged at the end. The query takes the check-in number from MOB_CHECKIN
            // rows that share the order's contact, and COALESCE falls back to the order's own
            // NRO_CHECKIN when no such row exists.
            if (string.IsNullOrEmpty(NroCheckin) || NroCheckin == "0")
            {
                var sql = $@"select COALESCE(MC.NRO_CHECKIN, OS.NRO_CHECKIN) NRO_CHECKIN
                                    from OFI_ORDEM_SERVICO OS
                                left join MOB_CHECKIN MC on (OS.EMPRESA = MC.EMPRESA and 
                                                             OS.REVENDA = MC.REVENDA and
                                                             OS.CONTATO = MC.CONTATO) 
                                 where OS.EMPRESA = {Empresa.ToLong()}
                                    and OS.REVENDA =  {Revenda.ToLong()}
                                    and OS.NRO_OS =  {NroOs.ToLong()}";

                // GetData returns a DataSet and only the first column of the first row is read, so
                // when several check-ins share the contact, the row order of the left join decides
                // which one is used.
                var data = Conexao.GetInstance().GetData(sql);

                if (data.Tables[0].Rows.Count > 0)
                {
                    // ToString on a DBNull cell yields an empty string, which passes the null test
                    // and differs from "0", so an empty value is returned here just like a real
                    // number.
                    var NroCheckinMD5 = data.Tables[0].Rows[0][0].ToString();

                    if (NroCheckinMD5 != null && NroCheckinMD5 != "0")
                    {
                        return NroCheckinMD5;
                    }
                }
            }

            return NroCheckin;
        }

        /// <summary>
        /// Carrega as informações para tela de agendamento para o APP Apollo
        /// </summary>
        /// <param name="request"> Empresa ,Revenda ,Data do agendamento </param>
        /// <returns>BuscarAgendasResponse</returns>
        public BuscarAgendasResponse CarregarAgendasApollo(BuscarAgendasRequest request, bool MelveLinWeb = false)
        {
            // Defaults to "N", which makes ObterAgendas filter on both start and end dates; a
            // request value of "S" makes it filter on the start date only.
            string DesConsideraDataTermino = "N";

            if (!string.IsNullOrEmpty(request.DesconsideraDataTermino))
            {
                DesConsideraDataTermino = request.DesconsideraDataTermino;
            }

            // Marca and TipoMarca from this module drive the brand-specific branches below; they
            // are copied into marca and tpMarca once, while a few later checks read
            // revendaModulo.Marca and TipoMarca again directly.
            GerRevendaModulo revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            // These module instances are created once and reused for every consultant and
            // appointment in the loops below.
            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo();
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
            LanreriaEventoDigitalModulo eventoDigitalModulo = new LanreriaEventoDigitalModulo();
            OfiParametroModulo paraOFiModulo = new OfiParametroModulo();

            var marca = revendaModulo.Marca;
            var tpMarca = revendaModulo.TipoMarca;
            // LANRERIA rules apply only when the brand is one of these three and online scheduling is
            // enabled for the dealer.
            var isLANRERIA = ((marca == "RALRETOR") ||
                        (marca == "JEEP") ||
                        (marca == "CHRY")) && lanreriaParametroModulo.UtilizaAgendamentoOnlineLanreria(request.Empresa, request.Revenda);
            // ObterParametrosAgenda aggregates the reception schedules of all active workshop
            // consultants of the dealer, so the board spans the earliest start, the latest end and
            // the longest attendance time among them.
            var response = new BuscarAgendasResponse
            {
                ParametrosAgenda = ObterParametrosAgenda(request.Empresa, request.Revenda, request.DataAgenda),
            };

            // One AgendasRecepcaoModel per consultant; EmpresaRevendaSelecionadas replaces the
            // single company and dealer filter, and DepartamentoSelecionadas adds a department
            // filter.
            response.AgendasRecepcao = ObterAgendasRecepcao(request.Empresa, request.Revenda, request.DataAgenda, null,
                request.EmpresaRevendaSelecionadas, request.DepartamentoSelecionadas);

            //Calcula Intervalo
            response.ParametrosAgenda.Intervalo = response.ParametrosAgenda.IntervaloDB.Minute + (response.ParametrosAgenda.IntervaloDB.Hour * 60);

            // Slot labels for the whole day, used later by CriaAgendaIntervalo to snap break
            // starts. The interval is in minutes: an IntervaloDB of 01:15 gives 15 + 60 = 75. With
            // start 800, end 900 and interval 30 the labels come from 800, 830 and 900; with end
            // 845 the loop still adds 900, because it stops only once the value reaches or passes
            // the end.
            List<string> listaHorarios = new List<string>();

            // Times are handled as HHmm integers: 08:30 becomes "0830" and then 830, so the hour
            // is value / 100 and the minute value % 100, as AdicionaIntervalo expects.
            int inicio = int.Parse(response.ParametrosAgenda.HoraInicioDB.ToString("HHmm"));
            int fim = int.Parse(response.ParametrosAgenda.HoraFimDB.ToString("HHmm"));

            // The first label is the day start itself, added before the loop runs.
            listaHorarios.Add(FuncoesGerais.FormataHrMn(inicio));
            // Intervalo must be positive for this loop to advance, because AdicionaIntervalo
            // returns its input unchanged for 0.
            while (inicio < fim)
            {
                inicio = AdicionaIntervalo(inicio, response.ParametrosAgenda.Intervalo);
                listaHorarios.Add(FuncoesGerais.FormataHrMn(inicio));
            }

            // Each consultant gets its own start and end lists, which CriaAgendaIntervalo uses to
            // skip breaks that overlap one of that consultant's appointments.
            foreach (var recepcao in response.AgendasRecepcao)
            {
                var listaFim = new List<string>();
                var listaIni = new List<string>();

                // DesConsideraDataTermino reaches ObterAgendas as naoUtilizarDataTermino;
                // appointments come back ordered by start time.
                foreach (var agenda in ObterAgendas(recepcao.EmpresaVendedor, recepcao.RevendaVendedor, request.DataAgenda, recepcao.CodigoConsultor, DesConsideraDataTermino))
                {
                    // Finds the slot that holds the appointment start: the window begins at the
                    // day start and spans Intervalo minutes, with fim as its last minute. With day
                    // start 800 and interval 30, fim is 829; an appointment at 915 moves the
                    // window to 830–859 and then 900–929, leaving inicio at 900. An appointment
                    // before the day start stays in the first window.
                    inicio = int.Parse(response.ParametrosAgenda.HoraInicioDB.ToString("HHmm"));
                    fim = AdicionaIntervalo(inicio, response.ParametrosAgenda.Intervalo - 1);

                    // Every appointment starts selectable; the checks below switch it off, and two
                    // bandeira groups further down can switch it back on.
                    agenda.Selecionavel = true;

                    // DataAgendamentoDB.Value throws when the start is null, so this needs a start
                    // date on every row; the SQL selects rows by a DTA_AGENDAMENTO range, which
                    // already leaves NULL starts out.
                    int.TryParse(agenda.DataAgendamentoDB.Value.ToString("HHmm"), out int agendaInicio);
                    while (agendaInicio > fim)
                    {
                        inicio = AdicionaIntervalo(fim, 1);
                        fim = AdicionaIntervalo(inicio, response.ParametrosAgenda.Intervalo - 1);
                    }

                    // Blank plates become "S/P" here, before the status checks, so later tests of
                    // PlacaVeiculo for emptiness see that text instead.
                    if (string.IsNullOrWhiteSpace(agenda.PlacaVeiculo))
                    {
                        agenda.PlacaVeiculo = "S/P";
                    }

                    // Status checks run in a fixed order and each match overwrites the previous
                    // one, so the last matching rule wins. A confirmed appointment with a receipt
                    // user and NroOs "0" goes AGENDADO, CONFIRMADO, RECEBIDO and stays selectable;
                    // with NroOs "12" it ends as O.S. ABERTA and not selectable, unless a later
                    // bandeira rule changes that.
                    var statusAgenda = ObterStatusAgenda("AGENDADO");

                    if (!string.IsNullOrWhiteSpace(agenda.DataConfirmacaoAgendamento))
                    {
                        statusAgenda = ObterStatusAgenda("CONFIRMADO");
                    }

                    // "C" is one of the two SituacaoAgendamento values ObterAgendas lets through;
                    // the other is NULL.
                    if (agenda.SituacaoAgendamento == "C")
                    {
                        statusAgenda = ObterStatusAgenda("NAO COMPARECEU");
                        agenda.Selecionavel = false;
                    }

                    // A cancellation reason overrides the no-show status set just above.
                    if (!string.IsNullOrWhiteSpace(agenda.MotivoCancelamentoAgenda))
                    {
                        statusAgenda = ObterStatusAgenda("BLOQUEADO");
                        agenda.Selecionavel = false;
                    }

                    if (agenda.AgendamentoEntrega == "S")
                    {
                        statusAgenda = ObterStatusAgenda("ENTREGA VEICULO");
                        agenda.Selecionavel = false;
                    }


                    // These brand rules apply only with TipoMarca "C" and no cancellation reason,
                    // so blocked entries keep their BLOQUEADO status here.
                    if (marca == "MB" || marca == "RENNOTIA")
                    {

                        if (tpMarca == "C" && string.IsNullOrEmpty(agenda.MotivoCancelamentoAgenda))
                        {
                            // Comparing a null DataAgendamentoDB with DateTime.Now gives false, so
                            // only past appointments reach the order checks. ObterAgendas
                            // coalesces NroOs to 0, so the inner branches turn on its value, with
                            // anything above 0 meaning an order exists.
                            if (agenda.DataAgendamentoDB < DateTime.Now)
                            {
                                if (!string.IsNullOrEmpty(agenda.NroOs))
                                {
                                    if (agenda.NroOs.ToInt() > 0)
                                    {
                                        statusAgenda = ObterStatusAgenda("O.S. ABERTA");
                                        agenda.Selecionavel = false;
                                    }
                                    else if (agenda.AgendamentoEntrega == "S")
                                    {
                                        statusAgenda = ObterStatusAgenda("ENTREGA VEICULO");
                                        agenda.Selecionavel = false;
                                    }
                                }
                            }

                            // Grace of 15 minutes: an appointment at 10:00 with NroOs "0" becomes
                            // NAO COMPARECEU once the clock passes 10:15.
                            if (agenda.DataAgendamentoDB != null && agenda.DataAgendamentoDB.Value.AddMinutes(15) < DateTime.Now && !string.IsNullOrEmpty(agenda.NroOs))
                            {
                                if (agenda.NroOs.ToInt() == 0)
                                {
                                    statusAgenda = ObterStatusAgenda("NAO COMPARECEU");
                                    agenda.Selecionavel = false;
                                }
                            }

                            if (agenda.Situacao != null)
                            {
                                // Situacao comes from CAC_CONTATO.SITUACAO; the value 70 maps to
                                // VEICULO ENTREGUE unless the appointment is in situation "C".
                                if ((int?)agenda.Situacao == 70 && agenda.SituacaoAgendamento != "C")
                                {
                                    statusAgenda = ObterStatusAgenda("VEICULO ENTREGUE");
                                    agenda.Selecionavel = false;

                                }
                            }
                        }
                    }

                    // Applies to every brand and needs ToLong on the receipt user to give zero or
                    // more; this status does not change selectability.
                    if (!string.IsNullOrWhiteSpace(agenda.UsuEntradaVeiculo) && agenda.UsuEntradaVeiculo.ToLong() >= 0)
                    {
                        statusAgenda = ObterStatusAgenda("RECEBIDO");
                    }

                    // Runs after the receipt check, so an open order replaces RECEBIDO; a NroOs
                    // that does not parse as an int leaves the status as it was.
                    if (int.TryParse(agenda.NroOs, out int nroOsInt) && nroOsInt > 0)
                    {
                        statusAgenda = ObterStatusAgenda("O.S. ABERTA");
                        agenda.Selecionavel = false;
                    }

                    // Reset for every appointment because it is read again further down when the
                    // online icon is added.
                    var origemAgenda = "";
                    if (isLANRERIA)
                    {
                        // Two extra queries run per appointment when LANRERIA rules apply. Origin "C"
                        // combined with event "AF" marks a conflict.
                        var origemEvento = eventoDigitalModulo.BuscaTipoEventoAgendaLANRERIA(request.Empresa, request.Revenda, agenda.CodigoAgenda.ToLong());
                        // Both lookups use the request's company and dealer, not the consultant's
                        // own EmpresaVendedor and RevendaVendedor.
                        origemAgenda = ofiAtendimentoModulo.BuscaOrigemAgendaLANRERIA(request.Empresa, request.Revenda, agenda.CodigoAgenda.ToLong());

                        // Validação do campo origem da mxt_agendamento
                        if (origemEvento == "AF" && origemAgenda == "C")
                        {
                            statusAgenda = ObterStatusAgenda("EM CONFLITO");
                            agenda.Selecionavel = false;
                        }

                        // An origin of "C" disables selection and adds icon 55 whether or not the
                        // conflict status was set above.
                        if (origemAgenda == "C")
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(55));
                            agenda.Selecionavel = false;
                        }
                    }

                    // For these bandeira values selectability is set purely from GerouCheckout,
                    // which re-enables appointments that earlier rules disabled, such as an open
                    // order without a checkout.
                    if (request.Bandeira == "DRARORO" || request.Bandeira == "SZK" || request.Bandeira == "MIT")
                    {
                        if(agenda.GerouCheckout == "S")
                        {
                            statusAgenda = ObterStatusAgenda("CHECKOUT GERADO");
                            agenda.Selecionavel = false;
                        }
                        else {
                            agenda.Selecionavel = true;
                        }
                    }

                    // For these four bandeira values every appointment ends up selectable,
                    // whatever its status.
                    if (request.Bandeira == "HYD" || request.Bandeira == "HYU" || request.Bandeira == "HYUN" || request.Bandeira == "HMB")
                    {
                        agenda.Selecionavel = true;
                    }

                    // Only the two color fields of the final status are stored on the appointment;
                    // the status object is used again only for the late-customer check below.
                    agenda.CorStatus = statusAgenda.Cor;
                    agenda.CorBordaStatus = statusAgenda.Borda;

                    // Status "P" adds icon 0, which ObterIconesAgenda describes as "Cliente
                    // Passante".
                    if (agenda.Status == "P")
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(0));
                    }

                    // Any non-empty IdAgendamentoSb adds icon 55; the LANRERIA origin checks add
                    // the same icon on their own, so an appointment can carry it more than once.
                    if (!string.IsNullOrEmpty(agenda.IdAgendamentoSb))
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(55));
                    }

                    // Runs one query per appointment for RENNOTIA dealers; a rescheduled delivery
                    // adds icon 14, "Entrega Reagendada".
                    if (marca == "RENNOTIA")
                    {
                        if (ofiAtendimentoModulo.ReagendamentoEntrega(request.Empresa, request.Revenda, agenda.CodigoAgenda.ToLong()))
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(14));
                        }
                    }

                    if (isLANRERIA && origemAgenda == "C")
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(55));
                    }

                    // Compares descriptions, so the late check runs only while the final status is
                    // Agendado or Confirmado. With AtrasoAgenda 15, an appointment at 09:00 gets
                    // icon 13 ("Cliente Atrasado") once the clock passes 09:15.
                    if (statusAgenda.Descricao == ObterStatusAgenda("AGENDADO").Descricao ||
                        statusAgenda.Descricao == ObterStatusAgenda("CONFIRMADO").Descricao)
                    {
                        // The dealer parameters are fetched again for every such appointment; a
                        // null AtrasoAgenda counts as 0 and turns the check off.
                        var consParametros = paraOFiModulo.ObterRegistroOfiParametro(request.Empresa, request.Revenda);

                        if ((consParametros.AtrasoAgenda ?? 0) > 0)
                        {
                            // A null start becomes DateTime.MinValue, which always compares as
                            // late.
                            var horaAtrasado = agenda.DataAgendamentoDB.GetValueOrDefault().AddMinutes(consParametros.AtrasoAgenda ?? 0);
                            if (horaAtrasado.CompareTo(DateTime.Now) < 0)
                            {
                                agenda.IconesAgenda.Add(ObterIconesAgenda(13));
                            }
                        }
                    }
                    //WS SB-Agendamento- Inicio
                    if (agenda.MecanicoProgramado > 0)
                    {
                        if (agenda.MecanicoProgramado < agenda.NroServicos)
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(37));
                        }
                        else
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(36));
                        }
                    }
                    //WS SB-Agendamento- fim
                    //Ws Apollo- Inicio
                    if ((agenda.ContatoAnterior ?? 0) > 0)
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(15));
                    }

                    // OrcamentoComprometido is cast to int? and compared with 83; icon 32 reads
                    // "Orç. Comprometido" in ObterIconesAgenda.
                    if ((int?)agenda.OrcamentoComprometido == 83)
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(32));
                    }

                    if (agenda.ClienteAguarda == "S")
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(40));
                    }

                    // && binds tighter than ||, so this reads as (the first brand code with
                    // TipoMarca "A") or brand VALVIVIA.
                    if (marca == "VW" && tpMarca == "A" ||
                        marca == "VALVIVIA")
                    {
                        if ((int?)agenda.SituacaoXentry == 80)
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(55));
                        }
                    }

                    // When the scheduling flag equals 83 the partner field picks the icon: null or
                    // any unlisted value gives 58, 82 gives 59 and 83 gives 60. ObterIconesAgenda
                    // has no case for 58, 59, 60 or 62, so those icons carry an empty description
                    // and hint.
                    if ((int?)agenda.AgendamentoFlychat == 83)
                    {
                        if ((int?)agenda.ParceiroFlychat == null)
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(58));
                        }
                        else if ((int?)agenda.ParceiroFlychat == 82)
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(59));
                        }
                        else if ((int?)agenda.ParceiroFlychat == 83)
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(60));
                        }
                        else
                        {
                            agenda.IconesAgenda.Add(ObterIconesAgenda(58));
                        }
                    }

                    // Any digital origin other than "DMS" adds icon 62; null or empty origins add
                    // nothing.
                    if (!string.IsNullOrEmpty(agenda.OrigemDigitalLorneren) && agenda.OrigemDigitalLorneren != "DMS")
                    {
                        agenda.IconesAgenda.Add(ObterIconesAgenda(62));
                    }

                    //Ws Apollo- Fim

                    //Icone de garantia VW
                    if (revendaModulo.Marca == "VW")
                    {
                        // One query per appointment, using the consultant row's company and
                        // dealer; Convert.ToInt32 throws FormatException when CodigoAgenda is not
                        // numeric. Null ids are skipped, and the appointment's list is replaced
                        // only when at least one id came back.
                        List<int?> listaIdGarantiaCor = new OfiSolicitacaoModulo().ObterListaIdVwbCorServico(recepcao.EmpresaVendedor, recepcao.RevendaVendedor, Convert.ToInt32(agenda.CodigoAgenda));
                        if (listaIdGarantiaCor.Count > 0)
                        {
                            agenda.CorVwbCorServico = new List<StatusIdVwbCorServicoModel>();
                            foreach (int? item in listaIdGarantiaCor)
                            {
                                if (item != null)
                                {
                                    agenda.CorVwbCorServico.Add(ObterStatusIdVwbCorServicoModel((int)item));
                                }
                            }
                        }
                    }


                    //HintAgenda
                    agenda.HintAgenda = HintAgenda(recepcao, agenda, revendaModulo);

                    // The name stays empty when the appointment has none; otherwise ValidaMarca
                    // decides whether the text passes through AjustaNomeClienteLgpd first.
                    var nomeCliente = "";
                    if (!string.IsNullOrEmpty(agenda.NomeCliente))
                    {
                        if (FuncoesGerais.ValidaMarca(request.Empresa, request.Revenda))
                        {
                            nomeCliente = FuncoesGerais.AjustaNomeClienteLgpd(agenda.NomeCliente);
                        }
                        else
                        {
                            nomeCliente = agenda.NomeCliente;
                        }
                    }

                    // numEntrega carries the order number into the text only when NroOs converts
                    // to a value above 0; diaInteiro switches the text to its short all-day form.
                    var numEntrega = "";
                    var diaInteiro = request.AllDayEvent;
                    // The flag is true only for brand RENNOTIA, with an origin contact set, and with
                    // the rescheduled code.
                    agenda.EntregaReagendadaRennotia = (marca == "RENNOTIA" && agenda.ContatoOrigem > 0 && (int?)agenda.EntregaReagendada == 83 ? true : false);

                    //Checks para Novo Apollo
                    if (agenda.NroOs.ToInt() > 0)
                    {
                        numEntrega = agenda.NroOs;
                    }

                    // Blank plates were already replaced by "S/P" near the top of the loop, so
                    // PlacaVeiculo is non-empty here and "S/P" itself may pass through
                    // AjustaPlacaLgpd.
                    var placaVeiculo = "";
                    if (!string.IsNullOrEmpty(agenda.PlacaVeiculo))
                    {
                        if (FuncoesGerais.ValidaMarca(request.Empresa, request.Revenda))
                        {
                            placaVeiculo = FuncoesGerais.AjustaPlacaLgpd(agenda.PlacaVeiculo);
                        }
                        else
                        {
                            placaVeiculo = agenda.PlacaVeiculo;
                        }
                    }
                    else
                    {
                        placaVeiculo = "S/P";
                    }

                    // All-day text uses the stored, unmasked plate, or the name when the plate is
                    // empty. Otherwise the text chains masked plate, times, name and order, for
                    // example "ABC1234 09:00-09:30 | CLIENTE | Nro. O.S.:4521".
                    var texto = "";
                    if (diaInteiro)
                    {
                        texto = Coalesce(agenda.PlacaVeiculo, nomeCliente);
                    }
                    else
                    {
                        texto = placaVeiculo + " ";
                        // A MenuOcultarHora equal to 83 leaves the times out, giving "ABC1234  |
                        // CLIENTE" with the plate's trailing space kept.
                        if ((int?)request.MenuOcultarHora != 83)
                        {
                            // "HH" is the 24-hour format, so 14:00 prints as 14:00, as in the
                            // blocked-appointment texts below.
                            texto += agenda.DataAgendamentoDB.GetValueOrDefault().ToString("HH:mm")
                                + "-"
                                + agenda.DataTerminoDB.GetValueOrDefault().ToString("HH:mm");
                        }
                        if (!string.IsNullOrEmpty(nomeCliente))
                        {
                            texto = texto + " | " + nomeCliente;
                        }
                        if (!string.IsNullOrEmpty(numEntrega))
                        {
                            texto = texto + " | Nro. O.S.:" + numEntrega;
                        }
                    }

                    // Blocked entries replace the text built above. A block from 13:00 the day
                    // before to 10:00 on the requested day, on a board starting at 08:00, reads
                    // "08:00-10:00 | reason".
                    if (!string.IsNullOrEmpty(agenda.MotivoCancelamentoAgenda))
                    {
                        if (diaInteiro)
                        {
                            texto = agenda.DesMotivo;
                        }
                        else
                        {
                            // Only when start and end differ is the range clipped to the requested
                            // day; equal start and end keep the text built above and append the
                            // times and reason to it.
                            if (!CNPUtils.CompareDateTime(agenda.DataAgendamentoDB.GetValueOrDefault(), agenda.DataTerminoDB.GetValueOrDefault()).IsEqual(0))
                            {
                                if (CNPUtils.CompareDateTime(agenda.DataAgendamentoDB.GetValueOrDefault().Date, request.DataAgenda.Date).IsEqual(0)) //mesmo dia:verifica se começo é o dia
                                {
                                    texto = agenda.DataAgendamentoDB.GetValueOrDefault().ToString("HH:mm")
                                            + "-"
                                            + agenda.DataTerminoDB.GetValueOrDefault().ToString("HH:mm")
                                            + " | " + agenda.DesMotivo;
                                }
                                else if (CNPUtils.CompareDateTime(agenda.DataTerminoDB.GetValueOrDefault().Date, request.DataAgenda.Date).IsEqual(0)) //verifica se termino é hoje
                                {
                                    texto = response.ParametrosAgenda.HoraInicioDB.ToString("HH:mm")
                                            + "-"
                                            + agenda.DataTerminoDB.GetValueOrDefault().ToString("HH:mm")
                                            + " | " + agenda.DesMotivo;
                                }
                                else //dias anteriores
                                {
                                    // A block that neither starts nor ends on the requested day
                                    // covers all of it, so the board's own start and end hours are
                                    // shown.
                                    texto = response.ParametrosAgenda.HoraInicioDB.ToString("HH:mm")
                                            + "-"
                                            + response.ParametrosAgenda.HoraFimDB.ToString("HH:mm")
                                            + " | " + agenda.DesMotivo;
                                }
                            }
                            else
                            {
                                texto = texto + " | " + agenda.DataAgendamentoDB.GetValueOrDefault().ToString("HH:mm") +
                                    "-" +
                                    agenda.DataTerminoDB.GetValueOrDefault().ToString("HH:mm") +
                                    " | " + agenda.DesMotivo;
                            }
                        }

                        // Every blocked entry, all-day or not, ends with the appointment code and,
                        // when present, the block reason after " - ", as in " | 5512 - REASON".
                        texto = texto + " | " + agenda.CodigoAgenda + (agenda.DesMotivoBloqueio.IsNullOrEmpty() ? "" : " - " + agenda.DesMotivoBloqueio);
                    }

                    agenda.Texto = texto;
                    // The model description is cut to 12 characters before the year suffix, so a
                    // 16-character name keeps its first 12 and then gets " - " + AnoFabricacao +
                    // "/" + AnoModelo.
                    if (agenda.Veiculo == null)
                    {
                        agenda.Veiculo = "";
                    }
                    else if (agenda.Veiculo.Length > 12)
                    {
                        agenda.Veiculo = agenda.Veiculo.Substring(0, 12);
                    }

                    if (!string.IsNullOrWhiteSpace(agenda.AnoFabricacao))
                    {
                        agenda.Veiculo = agenda.Veiculo + " - " + agenda.AnoFabricacao + "/" + agenda.AnoModelo;
                    }

                    //Caso não tenha data de término, tem que pegar do tempo de atendimento  da recepção
                    if (agenda.DataTerminoDB == null || agenda.DataTerminoDB == agenda.DataAgendamentoDB)
                    {
                        // Without a usable end, the end comes from the attendance time of the
                        // consultant's reception schedule, read as a clock value and added as a
                        // duration: start 09:00 with TEMPO_ATENDIMENTO 00:45 gives HoraFimAgenda
                        // "09:45". Rows[0] requires the schedule row to exist.
                        var sql = $@"
                                  SELECT OHR.TEMPO_ATENDIMENTO
                                   FROM OFI_HORARIO_RECEPCAO OHR
                                  WHERE OHR.EMPRESA = {request.Empresa}
                                    AND OHR.REVENDA = {request.Revenda}
                                    AND OHR.HORARIO_RECEPCAO = {recepcao.HorarioRecepcao}
                                    ";
                        var consulta = Conexao.GetInstance().GetData(sql);

                        // A value that fails to parse leaves DateTime.MinValue, whose TimeOfDay is
                        // zero, so the end then equals the start.
                        DateTime.TryParse(consulta.Tables[0].Rows[0]["TEMPO_ATENDIMENTO"].ToString(), out DateTime tempoAtendimento);

                        agenda.HoraFimAgenda = agenda.DataAgendamentoDB.Value.Add(tempoAtendimento.TimeOfDay).ToString("HH:mm");
                    }
                    else
                    {
                        agenda.HoraFimAgenda = agenda.DataTerminoDB.Value.ToString("HH:mm");
                    }

                    // For the web client, start and end minutes are floored to the slot length by
                    // integer division: with Intervalo 30, 09:47 becomes 09:30 and 10:10 becomes
                    // 10:00; with Intervalo 90 every minute floors to 0, and Intervalo 0 throws
                    // DivideByZeroException. HoraFimAgenda and the text were built before this, so
                    // they keep the unrounded times.
                    if (MelveLinWeb)
                    {
                        if (agenda.DataAgendamentoDB != null)
                        {
                            var dataAgendaMinuto = (agenda.DataAgendamentoDB.Value.Minute / response.ParametrosAgenda.Intervalo * response.ParametrosAgenda.Intervalo);

                            agenda.DataAgendamentoDB = new DateTime(
                                agenda.DataAgendamentoDB.Value.Year,
                                agenda.DataAgendamentoDB.Value.Month,
                                agenda.DataAgendamentoDB.Value.Day,
                                agenda.DataAgendamentoDB.Value.Hour,
                                dataAgendaMinuto,
                                0
                                );
                        }

                        if (agenda.DataTerminoDB != null)
                        {
                            var dataTerminoMinuto = (agenda.DataTerminoDB.Value.Minute / response.ParametrosAgenda.Intervalo * response.ParametrosAgenda.Intervalo);

                            agenda.DataTerminoDB = new DateTime(
                                agenda.DataTerminoDB.Value.Year,
                                agenda.DataTerminoDB.Value.Month,
                                agenda.DataTerminoDB.Value.Day,
                                agenda.DataTerminoDB.Value.Hour,
                                dataTerminoMinuto,
                                0
                            );
                        }
                    }

                    // The slot label comes from inicio as found by the window loop; the custom
                    // format "00:00" pads the HHmm integer, so 900 prints as "09:00" and 1430 as
                    // "14:30".
                    var agendamento = new AgendamentosModel
                    {
                        Horario = inicio.ToString("00:00"),
                    };

                    // The integrator app always gets selectable appointments, whatever the rules
                    // above decided.
                    if (!agenda.Selecionavel)
                    {
                        if (request.Aplicativo == BeltaroAppEnum.BeltaroIntegrador)
                        {
                            agenda.Selecionavel = true;
                        }
                    }

                    // One more query per appointment; an empty CodigoAgenda or no data gives null
                    // delivery and forecast dates.
                    var resultado = ValidaDatasPrevistas(request.Empresa, request.Revenda, agenda.CodigoAgenda);
                    agenda.DtaEntrega = resultado.DtaEntrega;
                    agenda.DtaPrevista = resultado.DtaPrevista;

                    // The order situation for the front end comes from a further query per
                    // appointment.
                    agenda.SituacaoOsFront = ofiAtendimentoModulo.RetornaSituacaoOsOA(request.Empresa, request.Revenda, agenda.CodigoAgenda);

                    agenda.DtaInicioAtendimento = resultado.DtaInicioAtendimento;

                    // Request, part and service lists cost three extra queries per appointment and
                    // are loaded only when RetornaItensAgendamentos is exactly "S".
                    if (!String.IsNullOrEmpty(request.RetornaItensAgendamentos) && request.RetornaItensAgendamentos.Equals("S"))
                    {
                        // A price policy of 0 or below falls back to policy 1 for the service
                        // totals.
                        var politicaPreco = BuscaPoliticaPreco(request.PoliticaPreco);
                        agenda.Solicitacoes = ObterSolicitacoesAgenda(request.Empresa, request.Revenda, agenda.CodigoAgenda);
                        agenda.Pecas = ObterPecasAgenda(request.Empresa, request.Revenda, agenda.CodigoAgenda);
                        agenda.Servicos = ObterServicosAgenda(request.Empresa, request.Revenda, agenda.CodigoAgenda, politicaPreco);
                        // Strips special characters from the loaded lists in place; the return
                        // value is not needed because the same object is changed.
                        if (request.RetiraCaracterEspecial) RetiraCarecteresEspeciais(agenda);
                    }

                    // Each appointment is wrapped in its own AgendamentosModel, so two
                    // appointments in the same slot appear as two entries with the same Horario.
                    agendamento.Agendas.Add(agenda);
                    recepcao.Agendamentos.Add(agendamento);

                    // listaIni and listaFim stay index-aligned, entry i holding the start and
                    // HoraFimAgenda of the i-th appointment; a null start is recorded as "00:00".
                    listaIni.Add(agenda.DataAgendamentoDB == null ? "00:00" : agenda.DataAgendamentoDB.Value.TimeOfDay.ToString("hh\\:mm"));
                    listaFim.Add(agenda.HoraFimAgenda);
                }

                #region intervalo
                // Up to three breaks per reception schedule are added after the appointments, each
                // only when both its ends are set; each becomes a "FORA DO EXPEDIENTE" entry
                // unless an appointment overlaps it.
                var intervalo = ObterIntervaloAgenda(recepcao.EmpresaVendedor, recepcao.RevendaVendedor, recepcao.HorarioRecepcao);
                if (intervalo.Intervalo1Ini != null && intervalo.Intervalo1Fim != null)
                {
                    CriaAgendaIntervalo(request.DataAgenda, intervalo.Intervalo1Ini.Value, intervalo.Intervalo1Fim.Value, recepcao.Agendamentos, listaIni, listaFim, listaHorarios);
                }

                if (intervalo.Intervalo2Ini != null && intervalo.Intervalo2Fim != null)
                {
                    CriaAgendaIntervalo(request.DataAgenda, intervalo.Intervalo2Ini.Value, intervalo.Intervalo2Fim.Value, recepcao.Agendamentos, listaIni, listaFim, listaHorarios);
                }

                if (intervalo.Intervalo3Ini != null && intervalo.Intervalo3Fim != null)
                {
                    CriaAgendaIntervalo(request.DataAgenda, intervalo.Intervalo3Ini.Value, intervalo.Intervalo3Fim.Value, recepcao.Agendamentos, listaIni, listaFim, listaHorarios);
                }
                #endregion
            }

            

            // For MB and RENNOTIA dealers of type "C" the delivery legend reads "Previsão Entrega"
            // and a "VEICULO ENTREGUE" entry is added.
            var isAgendaEntrega = (marca == "MB" || marca == "RENNOTIA") && tpMarca == "C";

            response.ParametrosAgenda.Marca = marca;
            response.ParametrosAgenda.TipoMarca = tpMarca;

            // The legend lists statuses the board can show whether or not any appointment uses
            // them; EM CONFLITO depends only on the online-scheduling setting and TipoMarca "A",
            // not on the brand list behind isLANRERIA.
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("AGENDADO"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("BLOQUEADO"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("CONFIRMADO"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("ENTREGA VEICULO", isAgendaEntrega));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("FORA DO EXPEDIENTE"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("NAO COMPARECEU"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("O.S. ABERTA"));
            response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("RECEBIDO"));

            if (isAgendaEntrega)
            {
                response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("VEICULO ENTREGUE"));
            }

            if (request.Bandeira == "DRARORO" || request.Bandeira == "SZK" || request.Bandeira == "MIT")
            {
                response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("CHECKOUT GERADO"));
            }

            if (new LanreriaParametroModulo().UtilizaAgendamentoOnlineLanreria(request.Empresa, request.Revenda) && revendaModulo.TipoMarca == "A")
            {
                response.ParametrosAgenda.StatusAgenda.Add(ObterStatusAgenda("EM CONFLITO"));
            }

            // Ten icons make up the legend; icons 58, 59, 60 and 62 can appear on appointments but
            // are not listed here.
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(0));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(15));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(63));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(32));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(36));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(37));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(40));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(13));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(55));
            response.ParametrosAgenda.IconesAgenda.Add(ObterIconesAgenda(14));

            if (revendaModulo.Marca == "VW")
            {
                // Codes 1 to 12 are looked up one by one, and each call reloads the full color
                // list.
                for (int codigo = 1; codigo < 13; codigo++)
                {
                    response.ParametrosAgenda.StatusIdVwbCorServico.Add(ObterStatusIdVwbCorServicoModel(codigo));
                }
            }


            return response;
        }

        /// <summary>
        /// Changes the three lists of the given agenda in place and returns the same object; each
        /// list must be non-null, since foreach over null throws.
        /// </summary>
        public AgendasModel RetiraCarecteresEspeciais(AgendasModel agenda)
        {
            foreach (var solicitacao in agenda.Solicitacoes)
            {
                solicitacao.DescricaoSolicitacaoDetalhada = AcertaCampo(solicitacao.DescricaoSolicitacaoDetalhada);
                solicitacao.DescricaoSolicitacao = AcertaCampo(solicitacao.DescricaoSolicitacao);
            }
            foreach (var peca in agenda.Pecas)
            {
                peca.DescricaoItem = AcertaCampo(peca.DescricaoItem);
                peca.KitDescricao = AcertaCampo(peca.KitDescricao);
            }
            foreach (var servico in agenda.Servicos)
            {
                servico.DescricaoMaoDeObra = AcertaCampo(servico.DescricaoMaoDeObra);
                servico.DescricaoMaoDeObraResumida = AcertaCampo(servico.DescricaoMaoDeObraResumida);
                servico.KitDescricao = AcertaCampo(servico.KitDescricao);
                servico.TipoKitDescricao = AcertaCampo(servico.TipoKitDescricao);
            }
            return agenda;
        }

        /// <summary>
        /// Null and empty values are returned as they are, so RemoverCarateresEspeciais is only
        /// called with text.
        /// </summary>
        public string AcertaCampo(string campo)
        {
            if (!string.IsNullOrEmpty(campo))
            {
                return CNPUtils.RemoverCarateresEspeciais(campo);
            }
            return campo;
        }

        /// <summary>
        /// Builds a hint with " | " after every part. For RENNOTIA type "C", it starts with the
        /// customer, order and model from the first row, and numbers each request.
        /// </summary>
        public string HintAgenda(AgendasRecepcaoModel agendamentoConsultor, AgendasModel agenda, GerRevendaModulo gerRevendaModulo)
        {
            // For RENNOTIA of type "C" a hint might read "Cliente: NAME | OS: 4521 | Modelo: MODEL
            // | 1.Troca de óleo | 2.Freios | "; for other dealers the same requests give "Troca de
            // óleo | Freios | ".
            var textoHint = "";
            bool isRENNOTIA = gerRevendaModulo.TipoMarca == "C" && gerRevendaModulo.Marca == "RENNOTIA";
            var separador = "";
            if (isRENNOTIA)
            {
                // Only the first row of this query is used, for the customer, order and model
                // heading.
                var consulta = new OfiAtendimentoModulo().ObterListaSolicitacoesRennotiaHintAgenda(agendamentoConsultor.EmpresaVendedor, agendamentoConsultor.RevendaVendedor, Convert.ToInt64(agenda.CodigoAgenda));

                if (consulta.Count > 0)
                {
                    textoHint += "Cliente: " + consulta[0].Nome + " | ";
                    // The order part is skipped when NroOs is null, so the heading then goes
                    // straight from customer to model.
                    if (consulta[0].NroOs != null)
                    {
                        textoHint += $"OS: {consulta[0].NroOs} | ";
                    }
                    textoHint += "Modelo: " + consulta[0].DesModelo + " | ";
                }
            }
            // list de solicitações
            foreach (ObterListaSolicitacoesHintAgendaModel solicitacao in new OfiAtendimentoModulo().ObterListaSolicitacoesHintAgenda(agendamentoConsultor.EmpresaVendedor, agendamentoConsultor.RevendaVendedor, Convert.ToInt64(agenda.CodigoAgenda)))
            {
                // The numbering prefix uses each request's own NroSolicitacao, so gaps in the
                // request numbers show in the hint.
                if (isRENNOTIA)
                {
                    separador = $"{solicitacao.NroSolicitacao}.";
                }
                else
                {
                    separador = "";
                }
                textoHint += separador + solicitacao.DesSolicitacao + " | ";
            }
            return textoHint;
        }

        public int BuscaPoliticaPreco(int parPoliticaPreco)
        {
            // 0 or any negative value maps to policy 1; 3 stays 3.
            return parPoliticaPreco > 0 ? parPoliticaPreco : 1;
        }

        public static string Coalesce(string nome1, string nome2)
        {
            // Only null and "" fall through to nome2; a whitespace-only nome1 is returned as is.
            return (string.IsNullOrEmpty(nome1)) ? nome2 : nome1;
        }

        public CarregarAgendasIntervaloModel ObterIntervaloAgenda(int empresa, int revenda, int horarioRecepcao)
        {
            // Reads the three break pairs of one reception schedule; the caller uses a pair only
            // when both its start and end are set.
            var sql = $@"
                          SELECT OHR.INTERVALO1_INI as Intervalo1Ini, OHR.INTERVALO1_FIM as Intervalo1Fim, 
                                 OHR.INTERVALO2_INI as Intervalo2Ini, OHR.INTERVALO2_FIM as Intervalo2Fim, 
                                 OHR.INTERVALO3_INI as Intervalo3Ini, OHR.INTERVALO3_FIM as Intervalo3Fim 
                            FROM OFI_HORARIO_RECEPCAO OHR
                           WHERE OHR.EMPRESA = {empresa}
                             AND OHR.REVENDA = {revenda}
                             AND OHR.HORARIO_RECEPCAO = {horarioRecepcao}
                            ";

            return Conexao.GetInstance().Obter<CarregarAgendasIntervaloModel>(sql);
        }

        public ParametrosAgendaModel ObterParametrosAgenda(int empresa, int revenda, DateTime dataAgenda)
        {
            // Saturday joins consultants on their Saturday schedule column; every other day,
            // Sunday included, uses the regular column. The fragment also closes the join's
            // parenthesis.
            var predDias = " and x1.horario_recepcao_sabado = x0.horario_recepcao) ";
            if (dataAgenda.DayOfWeek != DayOfWeek.Saturday)
            {
                predDias = " and x1.horario_recepcao = x0.horario_recepcao) ";
            }

            // Aggregates over all active consultants in departments identified 'O': one at
            // 08:00–17:00 with 30 minutes and another at 07:30–18:00 with 20 minutes give 07:30,
            // 18:00 and an interval of 30.
            string sql = $@"
            select max(x0.tempo_atendimento) as IntervaloDB,
                    min(x0.hora_inicio) as HoraInicioDB,
                    max(x0.hora_fim) as HoraFimDB
                from ofi_horario_recepcao x0 
                join fat_vendedor x1 on (x1.empresa = x0.empresa 
                and x1.revenda = x0.revenda 
                {predDias}
                join ger_departamento x2 on (x2.empresa = x1.empresa and x2.revenda = x1.revenda and x2.departamento = x1.departamento)
            where x0.empresa = {empresa}
                and x0.revenda = {revenda}
                and (x1.ativo is null or x1.ativo = 'S')
                and x2.identificacao = 'O'
            ";


            return Conexao.GetInstance().Obter<ParametrosAgendaModel>(sql);
        }

        public String sqlSelRegistroConsultor(SelRegistroConsultorModel pFiltro, Boolean consultaPaginada = false)
        {
            // Same schedule-column choice as ObterParametrosAgenda: only Saturday switches to
            // HORARIO_RECEPCAO_SABADO.
            var predDias = " and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO ";

            if (pFiltro.DataAgenda.DayOfWeek == DayOfWeek.Saturday)
            {
                predDias = " and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO_SABADO ";
            }

            // DISTINCT keeps one row per consultant code and name. The ORDER BY is left out for
            // paginated use, where SelRegistroConsultorPaginada passes VEN.NOME to the paginator
            // instead.
            return $@"SELECT DISTINCT VEN.VENDEDOR AS CODIGO,
                                        VEN.NOME AS NOME
                                   FROM FAT_VENDEDOR         VEN,
                                        OFI_HORARIO_RECEPCAO HOR,
                                        GER_DEPARTAMENTO     DEP,
                                        GER_REVENDA          GR 
                                  WHERE DEP.EMPRESA = VEN.EMPRESA
                                    AND DEP.REVENDA = VEN.REVENDA
                                    AND DEP.DEPARTAMENTO = VEN.DEPARTAMENTO
                                    AND DEP.IDENTIFICACAO = 'O'
                                    AND HOR.EMPRESA = VEN.EMPRESA
                                    AND HOR.REVENDA = VEN.REVENDA
                                    AND GR.EMPRESA = VEN.EMPRESA
                                    AND GR.REVENDA = VEN.REVENDA
                                    AND (VEN.ATIVO = 'S' OR VEN.ATIVO IS NULL)
                                    {predDias}
                                    AND VEN.EMPRESA = {pFiltro.Empresa}
                                    AND VEN.REVENDA = {pFiltro.Revenda}
                                    {(!consultaPaginada ? " ORDER BY VEN.NOME " : "")}";
        }

        public SelRegistro SelRegistroConsultor(SelRegistroConsultorModel pFiltro)
        {
            // Builds the non-paginated query, which keeps its ORDER BY VEN.NOME.
            string sql = sqlSelRegistroConsultor(pFiltro, false);

            SelRegistro _selRegistro = new SelRegistro();

            _selRegistro.fSeparadorCampo = ".";
            _selRegistro.fSeparadorRegistro = ",";
            _selRegistro.fChaveTipoString = false;
            _selRegistro.fCampoChave = "Codigo";
            // fCampoChave and Colunas name the CODIGO and NOME aliases of the query, so renaming
            // an alias in sqlSelRegistroConsultor means changing these too.
            _selRegistro.Colunas = new string[] { "Codigo", "Nome" };
            _selRegistro.fCommandText = sql;
            _selRegistro.fIndice = 0;
            _selRegistro.fMultiplaEscolha = true;
            // Multiple choice is on, and the codes already selected come from the filter.
            _selRegistro.fSelecionados = pFiltro.Selecionados;

            _selRegistro.execute();

            return _selRegistro;
        }

        public SQLPaginacaoResultado<SqlRegistroVendedorModel> SelRegistroConsultorPaginada(SQLPaginacaoRequest<SelRegistroConsultorFiltroModel, SelRegistroConsultorModel> pFiltro)
        {
            // Builds the query without ORDER BY and hands " VEN.NOME " to SQLPaginationExecute as
            // its ordering.
            string sql = sqlSelRegistroConsultor(pFiltro.DadosAdicionais, true);

            SQLPaginacao sqlPaginacao = new SQLPaginacao();

            return sqlPaginacao.SQLPaginationExecute<SelRegistroConsultorFiltroModel, SelRegistroConsultorModel, SqlRegistroVendedorModel>(pFiltro, sql, true, " VEN.NOME ");
        }
        public List<AgendasRecepcaoModel> ObterAgendasRecepcao(int empresa, int revenda, DateTime dataAgenda, int? vendedor = null, string empresaRevendaSelecionadas = null, string departamentoSelecionadas = null)
        {
            // Saturday picks both the schedule column returned as HorarioRecepcao and the one
            // joined against; that HorarioRecepcao later feeds the break and end-time lookups on
            // OFI_HORARIO_RECEPCAO.
            var ordemHorario = "";
            var predDia = "";
            var filtroVendedor = "";

            if (dataAgenda.DayOfWeek == DayOfWeek.Saturday)
            {
                ordemHorario = " VEN.HORARIO_RECEPCAO_SABADO as HorarioRecepcao, ";
                predDia = " and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO_SABADO ";
            }
            else
            {
                ordemHorario = " VEN.HORARIO_RECEPCAO as HorarioRecepcao, ";
                predDia = " and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO ";
            }

            // The vendedor filter uses the :vendedor placeholder, so its value must travel in the
            // parameter object built below.
            if (vendedor != null)
            {
                filtroVendedor = "and VEN.VENDEDOR = :vendedor ";
            }

            var sql = $@"
              Select VEN.VENDEDOR as CodigoConsultor,
              {ordemHorario}
                     VEN.NOME as NomeConsultor,
                     'S' ATIVO,
                     1 StatusConsultor,
                     VEN.USUARIO CodigoUsuario,
                     VEN.EMPRESA EmpresaVendedor,
                     VEN.REVENDA RevendaVendedor,
                     VEN.FOTO_VENDEDOR as Foto
                from FAT_VENDEDOR         VEN,
                     OFI_HORARIO_RECEPCAO HOR,
                     GER_DEPARTAMENTO     DEP,
                     GER_REVENDA          GR 
               where DEP.EMPRESA = VEN.EMPRESA
                 and DEP.REVENDA = VEN.REVENDA
                 and DEP.DEPARTAMENTO = VEN.DEPARTAMENTO
                 and DEP.IDENTIFICACAO = 'O'
                 and HOR.EMPRESA = VEN.EMPRESA
                 and HOR.REVENDA = VEN.REVENDA
              {predDia}
                 and GR.EMPRESA = VEN.EMPRESA
                 and GR.REVENDA = VEN.REVENDA
                 and (VEN.ATIVO = 'S' or VEN.ATIVO is NULL) ";

            // Every :name placeholder here (:empresa, :revenda, :vendedor,
            // :departamentoSelecionadas) is bound through empresaRevendaSql.Parameter, so the
            // anonymous object passed in must carry them; departamentoSelecionadas is split on
            // commas, "3,7" giving two values.
            var empresaRevendaSql = CNPUtils.GetSqlInClauseEmpresaRevenda(empresaRevendaSelecionadas, "VEN.EMPRESA", "VEN.REVENDA", new { empresa, revenda, vendedor, departamentoSelecionadas = departamentoSelecionadas?.Split(",") });

            // Command is used only when dealer pairs were selected; otherwise the request's single
            // company and dealer apply.
            if (!string.IsNullOrEmpty(empresaRevendaSelecionadas))
            {
                sql += $" and {empresaRevendaSql.Command} "; // exige que tenha sido montado o comando sql no parâmetro
            }
            else
            {
                sql += $@" 
                 and VEN.EMPRESA = :empresa
                 and VEN.REVENDA = :revenda  ";
            }

            if (!string.IsNullOrEmpty(departamentoSelecionadas))
            {
                sql += $" and VEN.DEPARTAMENTO IN :departamentoSelecionadas ";
            }

            // The vendedor filter, empty when none was given, and the ordering by name close the
            // query.
            sql += $@" 
                 {filtroVendedor}
               order by VEN.NOME";

            return this.DbContext.ObterLista<AgendasRecepcaoModel>(sql, empresaRevendaSql.Parameter);
        }

        public List<AgendasModel> ObterDatasAgendadas(int empresa, int revenda, DateTime dataAgenda, string codigoConsultor)
        {
            // Returns only the start and end times of one consultant's appointments for the day,
            // with the same status and date filters as the default branch of ObterAgendas.
            var banco = Conexao.BancoDados();

            // Keeps rows whose SITUACAO_AGENDAMENTO is NULL or "C" and whose SITUACAO differs from
            // 8, or equals 8 with "C"; a NULL SITUACAO matches neither test. Dates must fall
            // inside the day window, both ends or the start alone when there is no end, and
            // BETWEEN includes both bounds.
            var sql = $@"select OAT.DTA_AGENDAMENTO as DataAgendamentoDB,
                                   OAT.DTA_TERMINO as DataTerminoDB    
                              from OFI_ATENDIMENTO OAT                       
                             where OAT.VENDEDOR_AGENDADO = {codigoConsultor.ToLong()}
                               and OAT.EMPRESA = {empresa}
                               and OAT.REVENDA = {revenda}
                               and (OAT.SITUACAO_AGENDAMENTO is null or OAT.SITUACAO_AGENDAMENTO = 'C')
                               and ((OAT.SITUACAO <> 8) or ((OAT.SITUACAO = 8) and (OAT.SITUACAO_AGENDAMENTO = 'C')))
                               and ((OAT.DTA_AGENDAMENTO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)}
                               and OAT.DTA_TERMINO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)} )
                               or (OAT.DTA_AGENDAMENTO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)}
                               and OAT.DTA_TERMINO is null ))
                               and OAT.ORIGEM = 'O' 
                               order by OAT.DTA_AGENDAMENTO";

            return Conexao.GetInstance().ObterLista<AgendasModel>(sql);
        }

        public List<ServicosAgendasModel> ObterServicosAgenda(int empresa, int revenda, string contato, int politicaPreco)
        {
            // One row per requested service of the contact; the left joins keep the row when
            // service, schedule, kit or price data are missing, leaving those columns NULL.
            var sql = $@"SELECT OSS.SERVICO             Servico,
                                        OS.MODELO_SERVICO       ModeloServico,       
                                        OS.UNIDADE_TEMPO        TempoServico,
                                        OS.VAL_SERVICO_UNITARIO ValorServico,       
                                        OS.MAODEOBRA            MaoDeObra,
                                        OFM.DES_MAODEOBRA       DescricaoMaoDeObra,
                                        OFM.DES_RESUMIDA        DescricaoMaoDeObraResumida,
                                        OSS.NRO_SOLICITACAO     NroSolicitacao,
                                        OSS.NRO_LANCAMENTO      NroLancamento,
                                        OSS.KIT                 KitCodigo,  
                                        PK.DES_KIT              KitDescricao,       
                                        PK.TIPO                 TipoKit,
                                        CASE 
                                        WHEN PK.TIPO = 'A' THEN 'Acessórios'
                                        WHEN PK.TIPO = 'C' THEN 'Conjunto'
                                        WHEN PK.TIPO = 'K' THEN 'Kit / Kit Fechado'
                                        WHEN PK.TIPO = 'R' THEN 'Revisão'
                                        WHEN PK.TIPO = 'O' THEN 'Outros / Diversos'
                                        WHEN PK.TIPO = 'M' THEN 'Manutenção'
                                        ELSE '' 
                                        END AS                  TipoKitDescricao,
                                        PK.CALCULA_PRECO        CalculaPrecoKit,
                                        PKS.UNIDADE_TEMPO       KitTempo,
                                        PKS.VAL_UNITARIO        KitValorUnitario,
                                        PKS.PER_DESCONTO        KitPercentualDesconto,  
                                        
                                        OSL.TIPO_SERVICO        TipoServico,
                                        OTS.DES_TIPO_SERVICO    TipoServicoDescricao,
                                        OPO.SITUACAO            Situacao,
                                        CASE 
                                        WHEN OPO.SITUACAO = 'A' THEN 'Agendado'
                                        WHEN OPO.SITUACAO = 'E' THEN 'Encerrado'
                                        WHEN OPO.SITUACAO = 'P' THEN 'Parado'
                                        WHEN OPO.SITUACAO = 'X' THEN 'Executando'
                                        WHEN OPO.SITUACAO = 'B' THEN 'Bloqueado'
                                        ELSE '' 
                                        END                   AS DescricaoSituacao,
                                        OPO.AGENDAMENTO_DIVIDIDO AgendamentoDividido,
                                        OPO.REVISAO_EXPRESSA     RevisaoExpressa,
                                        OPO.TEMPO                TempoServicoProgramado,
                                        OPP.POLITICA_PRECO       PoliticaPreco,
                                        OPP.DES_POLITICA         DescricaoPoliticaPreco,
                                        OPP.PRC_PUBLICO          PrecoPubPoliticaPreco,
                                        
                                        CASE 
                                        WHEN ((PK.CALCULA_PRECO = 'S' OR PK.CALCULA_PRECO = 'A') AND PKS.VAL_UNITARIO > 0) THEN (PKS.UNIDADE_TEMPO * PKS.VAL_UNITARIO)
                                        WHEN ( PK.CALCULA_PRECO = 'N' AND PKS.UNIDADE_TEMPO > 0) THEN (PKS.UNIDADE_TEMPO * OPP.PRC_PUBLICO)
                                        ELSE (OS.UNIDADE_TEMPO * OS.VAL_SERVICO_UNITARIO) 
                                        END                      AS ValorTotal

                                        FROM OFI_SERVICO_SOLICITADO OSS  
                                        LEFT JOIN OFI_PROGRAMACAO_OFICINA OPO ON
                                        (   OPO.EMPRESA         = OSS.EMPRESA
                                        AND OPO.REVENDA         = OSS.REVENDA  
                                        AND OPO.CONTATO         = OSS.CONTATO
                                        AND OPO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                                        AND OPO.NRO_LANCAMENTO  = OSS.NRO_LANCAMENTO 
                                        AND (OPO.AGENDAMENTO_DIVIDIDO <> 'S' OR OPO.AGENDAMENTO_DIVIDIDO IS NULL ) )
                                        LEFT JOIN OFI_SOLICITACAO OSL ON
                                        (   OSL.EMPRESA         = OSS.EMPRESA 
                                        AND OSL.REVENDA         = OSS.REVENDA
                                        AND OSL.CONTATO         = OSS.CONTATO
                                        AND OSL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO )
                                        
                                        LEFT JOIN OFI_SERVICO OS ON
                                        (   OSS.EMPRESA = OS.EMPRESA
                                        AND OSS.SERVICO = OS.SERVICO )
                                        LEFT JOIN OFI_MAODEOBRA OFM ON
                                        (   OS.EMPRESA   = OFM.EMPRESA 
                                        AND OS.MAODEOBRA = OFM.MAODEOBRA )

                                        LEFT JOIN OFI_TIPO_SERVICO OTS ON
                                        (   OTS.EMPRESA      = OSL.EMPRESA 
                                        AND OTS.REVENDA      = OSL.REVENDA 
                                        AND OTS.TIPO_SERVICO = OSL.TIPO_SERVICO )

                                        LEFT JOIN OFI_POLITICA_PRECO OPP ON
                                        (   OPP.EMPRESA        = OPO.EMPRESA
                                        AND OPP.REVENDA        = OPO.REVENDA 
                                        AND OPP.POLITICA_PRECO = {politicaPreco} )

                                        LEFT JOIN PEC_KIT_SERVICO PKS ON
                                        (   PKS.EMPRESA = OSS.EMPRESA 
                                        AND PKS.SERVICO = OSS.SERVICO 
                                        AND PKS.KIT     = OSS.KIT )

                                        LEFT JOIN PEC_KIT PK ON 
                                        (PK.EMPRESA = OSS.EMPRESA
                                        AND PK.KIT = OSS.KIT  )

                                        WHERE OSS.EMPRESA = {empresa}
                                          AND OSS.REVENDA = {revenda}
                                          AND OSS.CONTATO = {contato.ToLong()} ";

            // ValorTotal takes the first matching CASE branch: a kit priced 'S' or 'A' with unit
            // value 100 and time 1.5 gives 150; a kit priced 'N' with time 1.5 uses the policy's
            // public price; otherwise service time × service unit value. The price policy joins
            // through the schedule row, so without one PRC_PUBLICO is NULL and the 'N' branch
            // yields NULL.
            return Conexao.GetInstance().ObterLista<ServicosAgendasModel>(sql);
        }

        public List<PecasAgendasModel> ObterPecasAgenda(int empresa, int revenda, string contato)
        {

            // Parts requested by the contact; the inner join drops requested parts with no
            // PEC_ITEM_ESTOQUE row. ValorTotal is unit × quantity − discount, so 25 × 4 − 10 = 90,
            // and a NULL discount makes it NULL.
            var sql = $@"SELECT PIE.ITEM_ESTOQUE        ItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB    ItemEstoquePub, 
                                        PIE.DES_ITEM_ESTOQUE    DescricaoItem,
                                        OPS.NRO_SOLICITACAO     NroSolicitacao, 
                                        OPS.NRO_LANCAMENTO      NroLancamento,
                                        OPS.SITUACAO            Situacao,       
                                        CASE 
                                        WHEN OPS.SITUACAO = 1 THEN 'Item solicitado'
                                        WHEN OPS.SITUACAO = 2 THEN 'Item com saldo'
                                        WHEN OPS.SITUACAO = 3 THEN 'Item sem saldo/qtd insuficiente (não comprar)'
                                        WHEN OPS.SITUACAO = 4 THEN 'Item sem saldo/qtd insuficiente (comprar)'
                                        WHEN OPS.SITUACAO = 5 THEN 'Item enviado para terceiros'
                                        WHEN OPS.SITUACAO = 9 THEN 'Item alocado na OS'
                                        ELSE '' 
                                        END AS DescricaoSituacao,
                                        
                                        OPS.KIT                 KitCodigo,
                                        PK.DES_KIT              KitDescricao,
                                        PK.TIPO                 TipoKit,
                                        CASE 
                                        WHEN PK.TIPO = 'A' THEN 'Acessórios'
                                        WHEN PK.TIPO = 'C' THEN 'Conjunto'
                                        WHEN PK.TIPO = 'K' THEN 'Kit / Kit Fechado'
                                        WHEN PK.TIPO = 'R' THEN 'Revisão'
                                        WHEN PK.TIPO = 'O' THEN 'Outros /  Diversos'
                                        WHEN PK.TIPO = 'M' THEN 'Manutenção'
                                        ELSE '' 
                                        END AS                  TipoKitDescricao,
                                        PK.CALCULA_PRECO        CalculaPrecoKit,
                                        PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                        PIE.UNIDADE_MEDIDA      UnidadeMedida,
                                        OPS.QUANTIDADE          Quantidade,
                                        OPS.VAL_UNITARIO        ValorUnitario,
                                        OPS.VAL_DESCONTO        ValorDesconto,
                                        ((OPS.Val_Unitario * OPS.Quantidade) - OPS.val_desconto) ValorTotal

                                        FROM OFI_PECA_SOLICITADA OPS 
                                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON
                                        (PIE.EMPRESA = OPS.EMPRESA
                                        AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                        LEFT JOIN PEC_KIT PK ON 
                                        (PK.EMPRESA = OPS.EMPRESA
                                        AND PK.KIT = OPS.KIT)

                                        WHERE OPS.EMPRESA = {empresa}
                                        AND OPS.REVENDA   = {revenda}
                                        AND OPS.CONTATO   = {contato.ToLong()} ";

            return Conexao.GetInstance().ObterLista<PecasAgendasModel>(sql);
        }

        public List<SolicitacoesAgendasModel> ObterSolicitacoesAgenda(int empresa, int revenda, string contato)
        {
            // Requests of one contact with their situation text; the CASE maps codes 0, 1, 5, 6,
            // 7, 8 and 9, and any other code gives an empty description.
            var sql = $@"SELECT OS.NRO_SOLICITACAO           NroSolicitacao,
                                        OS.DES_SOLICITACAO           DescricaoSolicitacao,
                                        OS.DES_SOLICITACAO_DETALHADA DescricaoSolicitacaoDetalhada,
                                        OS.NRO_ORCAMENTO             NroOrcamento,
                                        OS.TIPO_SERVICO              TipoServico  ,
                                        OS.QUANDO_OCORREM            QuandoOcorrem,
                                        OS.ONDE_OCORREM              OndeOcorrem,
                                        OS.FREQ_OCORREM              FrequenciaOcorrencia,
                                        OS.HIST_VEICULO              HistoricoVeiculo, 	
                                        OS.TIPO_PISO                 TipoPiso,
                                        OS.TIPO_BARULHO              TipoBarulho,
                                        OS.REVISAO_EXPRESSA          RevisaoExpressa,
                                        OS.SITUACAO                  Situacao,
                                        CASE 
                                          WHEN OS.SITUACAO = 0 THEN 'Atualizar'
                                          WHEN OS.SITUACAO = 1 THEN 'Aberto'
                                          WHEN OS.SITUACAO = 5 THEN 'Comprometido'
                                          WHEN OS.SITUACAO = 6 THEN 'Andamento'
                                          WHEN OS.SITUACAO = 7 THEN 'Parado'
                                          WHEN OS.SITUACAO = 8 THEN 'Cancelado'
                                          WHEN OS.SITUACAO = 9 THEN 'Encerrado'
                                        ELSE '' 
                                        END AS DescricaoSituacao,
                                        OS.TIPO_SOLICITACAO_MONTADORA TipoSolicitacaoMontadora,
                                        OS.POLITICA_PRECO_PECA    PoliticaPrecoPeca,
                                        OS.POLITICA_PRECO_SERVICO PoliticaPrecoServico,
                                        OS.BRIRAZO_PECA           BrirazoPeca,
                                        OS.PROXIMO_SERVICO        ProximoServico
                                        FROM OFI_SOLICITACAO OS 
                                        WHERE OS.EMPRESA = {empresa}
                                        AND OS.REVENDA   = {revenda}
                                        AND OS.CONTATO   = {contato.ToLong()} ";

            return Conexao.GetInstance().ObterLista<SolicitacoesAgendasModel>(sql);
        }

        public List<AgendasModel> ObterAgendas(int empresa, int revenda, DateTime dataAgenda, string codigoConsultor, string naoUtilizarDataTermino = "N", string empresaRevendaSelecionadas = null)
        {
            // banco selects the padding syntax of the composite key below and the date literal
            // form produced by DataPSql.
            var banco = Conexao.BancoDados();
            // Built without a parameter object, so the Parameter passed at the end carries only
            // what GetSqlInClauseEmpresaRevenda itself adds; the other filter values are written
            // into the SQL text.
            var empresaRevendaSql = CNPUtils.GetSqlInClauseEmpresaRevenda(empresaRevendaSelecionadas, "OAT.EMPRESA", "OAT.REVENDA");

            // EMPREVVEN pads company to 2, dealer to 2 and consultant to 7 digits: company 1,
            // dealer 3 and consultant 42 give "01030000042". NroOs and SITUACAO_OS are the highest
            // values over the contact's orders, 0 when there is none, and OrcamentoComprometido is
            // 'S' when a budget with SITUACAO 1 exists.
            var sql = $@"
                   select OAT.EMPRESA,
                          OAT.REVENDA,
                          OAT.CONTATO as CodigoAgenda,
                          OAT.ID_AGENDAMENTO_SB as IdAgendamentoSb,
                          {(banco == "ORACLE"
                        ? " lpad(OAT.EMPRESA,2,'0') || lpad(OAT.REVENDA,2,'0') || lpad(OAT.VENDEDOR_AGENDADO,7,'0') EMPREVVEN, "
                        : @" right('00' + cast(OAT.EMPRESA as varchar(2)),2) 
                                                + right('00' + cast(OAT.REVENDA as varchar(2)),2) 
                                                + right('0000000' + cast(OAT.VENDEDOR_AGENDADO as varchar(7)),7) EMPREVVEN, ")}
                           OAT.DTA_AGENDAMENTO as DataAgendamentoDB, 
                           OAT.CONTATO_ANTERIOR as ContatoAnterior,
                           OAT.DTA_TERMINO as DataTerminoDB, 
                           OAT.PLACA as PlacaVeiculo, 
                           OAT.CHASSI as ChassiVeiculo, 
                           OAT.STATUS as Status, 
                           (select MOD.DES_MODELO 
                              from VEI_MODELO MOD 
                            where MOD.EMPRESA = OAT.EMPRESA 
                              and MOD.MODELO = OAT.MODELO) Veiculo, 
                           OAT.ANO_FABRICACAO as AnoFabricacao, 
                           OAT.ANO_MODELO as AnoModelo, 
                           COALESCE(OAT.AGENDAMENTO_ENTREGA, 'N') as AgendamentoEntrega, 
                           OAT.MODELO as CodigoModeloVeiculo, 
                           OAT.VENDEDOR_AGENDADO, 
                           OAT.DTA_ENTRADA_VEICULO, 
                           OAT.USU_ENTRADA_VEICULO as UsuEntradaVeiculo, 
                           OAT.LOCALIZACAO_VEICULO, 
                           CHK.NRO_CHECKIN as CodigoCheckin, 
                           CHK.IMPORTADO ImportadoDB, 
                           FT.NOME NOME_VENDEDOR, 
                           OAT.DTA_CONFIRMACAO_AGENDAMENTO as DataConfirmacaoAgendamento, 
                           0 ATENDIMENTO_TIPO, 
                           2 OPCAO, 
                           2 STATE, 
                           coalesce((select max(OS.NRO_OS) from OFI_ORDEM_SERVICO OS 
                                      where OS.EMPRESA = OAT.EMPRESA 
                                        and OS.REVENDA = OAT.REVENDA 
                                        and OS.CONTATO = OAT.CONTATO),0) NroOs, 
                           coalesce((select max(OS.SITUACAO_OS) from OFI_ORDEM_SERVICO OS 
                                      where OS.EMPRESA = OAT.EMPRESA 
                                        and OS.REVENDA = OAT.REVENDA 
                                        and OS.CONTATO = OAT.CONTATO),0) SITUACAO_OS, 
                           OAT.SITUACAO_AGENDAMENTO as SituacaoAgendamento, 
                           OAT.MOTIVO_CANCELAMENTO_AGENDA as MotivoCancelamentoAgenda, 
                           (select CLI.NOME from FAT_CLIENTE CLI 
                             where CLI.CLIENTE = CC.CLIENTE) NomeCliente, 
                           (case when 
                         (select count(ORC.NRO_ORCAMENTO) 
                            from OFI_ORCAMENTO ORC 
                           where ORC.EMPRESA = OAT.EMPRESA 
                             and ORC.REVENDA = OAT.REVENDA 
                             and ORC.CONTATO = OAT.CONTATO 
                             and SITUACAO = 1) > 0 then 'S'
                               else 'N' end) OrcamentoComprometido,
                               (Select count(OPO.DTA_AGENDAMENTO) 
                                from OFI_PROGRAMACAO_OFICINA OPO
                               where OPO.EMPRESA = OAT.EMPRESA
                                 and OPO.REVENDA = OAT.REVENDA
                                 and OPO.CONTATO = OAT.CONTATO) MecanicoProgramado,
                                (Select count(OSS.SERVICO)
                        from OFI_SERVICO_SOLICITADO OSS
                       where OSS.EMPRESA = OAT.EMPRESA
                         and OSS.REVENDA = OAT.REVENDA
                         and OSS.CONTATO = OAT.CONTATO) NroServicos,
                           MOT.DES_MOTIVO DesMotivo, 
                           OAT.DES_MOTIVO_BLOQUEIO DesMotivoBloqueio,
                           CC.CLIENTE as CodigoCliente, 
                           CC.SITUACAO as Situacao,
                           CHK.GEROU_CHECKOUT as GerouCheckout, 
                           coalesce(OAT.CLIENTE_AGUARDA, 'N') as ClienteAguarda, 
                           OAT.DTA_PREVISTA as DataPrevistaDB,
                           OFS.RALRETOR_PROFESSIONAL as RalretorProfessionalDB,
                           OAT.PRECISA_TESTE_RODAGEM as TesteRodagemBD,
                           OAT.ORIGEM_DIGITAL_LORNEREN as OrigemDigitalLorneren,
                           OAT.AGENDAMENTO_FLYCHAT as AgendamentoFlychat,
                           OAT.PARCEIRO_FLYCHAT as ParceiroFlychat,
                           OAT.SITUACAO_XENTRY as SituacaoXentry,
                           OAT.CONTATO_ORIGEM as ContatoOrigem,
                           OAT.ENTREGA_REAGENDADA as EntregaReagendada
                      from CAC_CONTATO CC, FAT_VENDEDOR FT, OFI_ATENDIMENTO OAT 
                      left join GER_MOTIVO MOT 
                       on (OAT.EMPRESA = MOT.EMPRESA 
                       and OAT.REVENDA = MOT.REVENDA 
                       and OAT.MOTIVO_CANCELAMENTO_AGENDA = MOT.MOTIVO)
                      left join MOB_CHECKIN CHK 
                       on (OAT.EMPRESA = CHK.EMPRESA 
                       and OAT.REVENDA = CHK.REVENDA 
                       and OAT.CONTATO = CHK.CONTATO) 
                      left join OFI_FICHA_SEGUIMENTO OFS
                       on (OAT.CHASSI = OFS.CHASSI)
                     where OAT.EMPRESA = CC.EMPRESA 
                       and OAT.REVENDA = CC.REVENDA 
                       and OAT.CONTATO = CC.CONTATO 
                       and OAT.EMPRESA = FT.EMPRESA 
                       and OAT.REVENDA = FT.REVENDA 
                       and OAT.VENDEDOR_AGENDADO = FT.VENDEDOR 
                       and FT.VENDEDOR = {codigoConsultor.ToLong()}
                       and coalesce(CC.OS_CONTINUACAO,'N') = 'N' 
                       {(!string.IsNullOrEmpty(empresaRevendaSelecionadas)

                            ? $@" and {empresaRevendaSql.Command} " // exige que tenha sido montado o comando sql no parâmetro
                            :
                        $@"  and OAT.EMPRESA = {empresa}
                                    and OAT.REVENDA = {revenda}  "
                      )}
                       and (OAT.SITUACAO_AGENDAMENTO is null or OAT.SITUACAO_AGENDAMENTO = 'C')
                       and ((OAT.SITUACAO <> 8) or ((OAT.SITUACAO = 8) and (OAT.SITUACAO_AGENDAMENTO = 'C'))) ";

            // The check is case-insensitive, so "s" also switches to start-date-only filtering;
            // any other value requires the end inside the window or absent. ToUpper throws on
            // null, so callers must pass a value.
            if (!naoUtilizarDataTermino.ToUpper().Equals("S"))
            {
                sql += $@" and ((OAT.DTA_AGENDAMENTO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)}
                            and   OAT.DTA_TERMINO     between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)} )
                            or   (OAT.DTA_AGENDAMENTO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)}
                            and   OAT.DTA_TERMINO is null ))";
            }
            else {
                // With the end ignored, a block that starts on this day is listed even when it
                // ends days later.
                sql += $@" and (OAT.DTA_AGENDAMENTO between {dataAgenda.DataPSql(banco)} and {dataAgenda.AddDays(1).DataPSql(banco)} ) ";
            }

            // Only origin 'O' rows are listed, in start order, which the slot search in
            // CarregarAgendasApollo walks through.
            sql += $@" and OAT.ORIGEM = 'O' 
                       order by OAT.DTA_AGENDAMENTO";

            // Runs through DbContext with the dealer-pair parameters, unlike the detail queries in
            // this class.
            return this.DbContext.ObterLista<AgendasModel>(sql, empresaRevendaSql.Parameter);
        }


        private IconesAgendaModel ObterIconesAgenda(int id)
        {
            // Maps an icon id to its text; ids without a case keep an empty Descricao and Hint but
            // still carry their Id.
            var descricao = "";

            switch (id)
            {
                case 0:
                    descricao = "Cliente Passante";
                    break;
                case 15:
                    descricao = "Reagendamento";
                    break;
                case 63:
                    descricao = "Atend. Iniciado";
                    break;
                case 32:
                    descricao = "Orç. Comprometido";
                    break;
                case 36:
                    descricao = "Mec. Agendado";
                    break;
                case 37:
                    descricao = "Agendamento Parcial";
                    break;
                case 40:
                    descricao = "Cliente Aguarda";
                    break;
                case 13:
                    descricao = "Cliente Atrasado";
                    break;
                case 55:
                    descricao = "Agendamento Online";
                    break;
                case 14:
                    descricao = "Entrega Reagendada";
                    break;
            }

            // The hint repeats the description.
            return new IconesAgendaModel()
            {
                Id = id,
                Descricao = descricao,
                Hint = descricao
            };
        }

        private StatusAgendaModel ObterStatusAgenda(string status, bool rennotia = false)
        {
            // Status names match case-insensitively. An unknown name gives an empty description,
            // an empty border value and the default "#FFFFFF".
            var borda = "";
            var descricao = "";
            var cor = "#FFFFFF";

            switch (status.ToUpper())
            {
                case "AGENDADO":
                    descricao = "Agendado";
                    borda = "#FFFF00";
                    cor = "#000000";
                    break;
                case "CONFIRMADO":
                    descricao = "Confirmado";
                    borda = "#1E4600";
                    break;
                case "NAO COMPARECEU":
                    descricao = "Não Compareceu";
                    borda = "#FF0000";
                    break;
                case "O.S. ABERTA":
                    descricao = "O.S. Aberta";
                    borda = "#0000CD";
                    break;
                case "RECEBIDO":
                    descricao = "Recebido";
                    borda = "#49A400";
                    break;
                case "BLOQUEADO":
                    descricao = "Bloqueado";
                    borda = "#FFA500";
                    break;
                case "FORA DO EXPEDIENTE":
                    descricao = "Fora do Expediente";
                    borda = "#808080";
                    break;
                case "ENTREGA VEICULO":
                    // Only this status reads the rennotia flag, which switches its text to
                    // "Previsão Entrega".
                    descricao = rennotia ? "Previsão Entrega" : "Entrega Veículo";
                    borda = "#633DBC";
                    break;
                case "CHECKOUT GERADO":
                    descricao = "Checkout Gerado";
                    borda = "#9BCDFF";
                    break;
                case "VEICULO ENTREGUE":
                    descricao = "Veículo Entregue";
                    borda = "#00FF00";
                    break;
                case "EM CONFLITO":
                    descricao = "Em Conflito";
                    borda = "#008080";
                    break;
            }

            // Id is the upper-cased input even when no case matched.
            return new StatusAgendaModel()
            {
                Id = status.ToUpper(),
                Descricao = descricao,
                Cor = borda,
                Borda = cor
            };
        }

        public StatusIdVwbCorServicoModel ObterStatusIdVwbCorServicoModel(int id)
        {
            // Loads the full color list on every call and picks the entry with the same Id; with
            // no match, description and color are empty, otherwise the color reads like "rgb(255,
            // 0, 0)".
            VwbCoresServicoModel cor = new VwbCoresServicoModulo().RetornaListaCoresVw().Find(item => (item.Id == id));
            return new StatusIdVwbCorServicoModel()
            {
                Id = id,
                Descricao = cor?.Descricao ?? "",
                Cor = cor != null ? $"rgb({cor.Red}, {cor.Green}, {cor.Blue})" : ""
            };
        }
        public int AdicionaIntervalo(int horaIni, int intervalo)
        {
            // Adds minutes to an HHmm integer and wraps past midnight. Whole hours go first: 2350
            // plus 90 becomes 2450, wrapped to 50, with 30 minutes left; then 50 + 30 = 80 carries
            // one hour, giving 150 with 20 minutes, so the result is 120, that is 01:20.
            while (intervalo > 59)
            {
                horaIni += 100;
                if (horaIni > 2359)
                {
                    horaIni -= 2400;
                }

                intervalo -= 60;
            }

            // Zero or negative remainders leave the value as it is; only a positive remainder is
            // added to the minute part.
            if (intervalo > 0)
            {
                int minutos = horaIni % 100;
                minutos += intervalo;

                if (minutos > 59)
                {
                    horaIni += 100;

                    if (horaIni > 2359)
                    {
                        horaIni -= 2400;
                    }

                    minutos -= 60;
                }

                // Rebuilds the value from its hour part and the new minutes: 845 plus 30 gives 75
                // minutes, carries to 945, and 900 + 15 = 915.
                horaIni = ((horaIni / 100) * 100) + minutos;
            }

            return horaIni;
        }

        private RetornaDadosEspecificos ValidaDatasPrevistas(int empresa, int revenda, string codigoAgenda)
        {
            // Wraps the attendance lookup so that an empty code or a missing result gives null
            // DtaEntrega and DtaPrevista.
            RetornaDadosEspecificos resultado = new RetornaDadosEspecificos();
            if (!string.IsNullOrEmpty(codigoAgenda))
            {
                var results = new OfiAtendimentoModulo().RetornaDadosEspecificosOA(empresa, revenda, codigoAgenda.ToLong());

                if (results != null)
                {
                    resultado.DtaEntrega = results.DtaEntrega;
                    resultado.DtaPrevista = results.DtaPrevista;
                }
                else
                {
                    resultado.DtaEntrega = null;
                    resultado.DtaPrevista = null;
                }
            }
            else
            {
                resultado.DtaEntrega = null;
                resultado.DtaPrevista = null;
            }
            return resultado;
        }
        private void CriaAgendaIntervalo(DateTime dataAgenda, DateTime intervaloIni, DateTime intervaloFim, List<AgendamentosModel> agendamentos, List<string> listaIni, List<string> listaFim, List<string> listaHorarios)
        {
            // The entry's start time is the break start on the requested day, not the snapped slot
            // found below.
            dataAgenda = dataAgenda.Date + new TimeSpan(intervaloIni.Hour, intervaloIni.Minute, intervaloIni.Second);

            // horaIni ends as the break start when that matches a slot label, otherwise as the
            // last label before it; fim holds the break start for the comparison. With labels
            // every 30 minutes, a break at 12:15–13:15 gives 12:00, and a break at 12:00 keeps
            // 12:00. The scan stops at the first label past the break end.
            var horaIni = new TimeSpan(intervaloIni.Hour, intervaloIni.Minute, intervaloIni.Second);
            var fim = new TimeSpan(intervaloIni.Hour, intervaloIni.Minute, intervaloIni.Second);

            var fimTime = new TimeSpan(intervaloFim.Hour, intervaloFim.Minute, intervaloFim.Second);

            // Each label goes through TimeSpan.Parse, so FormataHrMn must produce text that it
            // accepts, such as "12:30".
            foreach (var horario in listaHorarios)
            {
                if (fim == TimeSpan.Parse(horario))
                {
                    break;
                }
                if (fim > TimeSpan.Parse(horario))
                {
                    horaIni = TimeSpan.Parse(horario);
                }
                if (TimeSpan.Parse(horario) > fimTime)
                {
                    break;
                }
            }

            // The break is skipped when its snapped start lies strictly inside an appointment:
            // 12:00 against 11:45–12:30 skips it, while an appointment of exactly 12:00–13:00 does
            // not, since both bounds are exclusive.
            for (int i = 0; i < listaIni.Count; i++)
            {
                if (horaIni > TimeSpan.Parse(listaIni[i]) && horaIni < TimeSpan.Parse(listaFim[i]))
                {
                    return;
                }
            }

            // The break entry uses code "0" and the break end as HoraFimAgenda, in the same
            // one-agenda-per-entry shape as appointments.
            var agendamento = new AgendamentosModel
            {
                Horario = dataAgenda.ToString("HH:mm"),
            };

            var agenda = new AgendasModel
            {
                CodigoAgenda = "0",
                DataAgendamentoDB = dataAgenda,
                HoraFimAgenda = intervaloFim.ToString("HH:mm")
            };

            var statusFE = ObterStatusAgenda("FORA DO EXPEDIENTE");
            agenda.CorStatus = statusFE.Cor;
            agenda.CorBordaStatus = statusFE.Borda;

            agendamento.Agendas.Add(agenda);
            agendamentos.Add(agendamento);
        }

        public ResultadoCarregaChekinModel CarregarCheckinApollo(ParametrosCarregarCheckinModel parametros)
        {
            // Loads one check-in for the app. When an attendance code is given, the check-in is
            // not imported and the attendance has SITUACAO 0, its requests and items are first
            // rebuilt from the attendance; then header, vehicle, requests with items, checklist
            // grouped by category and evidence are read by CodigoCheckin.
            var resultado = new ResultadoCarregaChekinModel();

            var sql = "";
            var isRalretor = false;
            var isHyundai = false;

            // Erro steps through 1, 4, 5, 6, 7, 8 and 9 as stages are reached and is set to 0 just
            // before the result is returned.
            resultado.Resposta.Erro = 1;

            sql = $@"
                        select MARCA
                            from GER_REVENDA
                          where EMPRESA = {parametros.Empresa}
                            and REVENDA = {parametros.Revenda}
                        ";

            var responseRevenda = Conexao.GetInstance().Obter<QMarca>(sql, false);

            // The first case group sets isRalretor and the second sets the other flag, which later
            // gates the JSON evidence read; any other brand leaves both false.
            switch (responseRevenda.Marca)
            {
                case "MITS":
                case "SUZU":
                    isRalretor = true;
                    break;
                case "HYD":
                case "HYU":
                case "HYUN":
                case "HMB":
                    isHyundai = true;
                    break;
            }

            // A CodigoAgenda of "0" or empty skips the rebuild entirely.
            if (!string.IsNullOrEmpty(parametros.CodigoAgenda) && parametros.CodigoAgenda != "0")
            {
                //Verifica se já existe a OS ou se ele foi Importado
                sql = $@"
                            select coalesce(IMPORTADO, 'N') IMPORTADO, 
                                   coalesce((select 'S' 
                                              from OFI_ATENDIMENTO 
                                             where EMPRESA = {parametros.Empresa}
                                               and REVENDA = {parametros.Revenda}
                                               and CONTATO = {parametros.CodigoAgenda.ToLong()}
                                               and SITUACAO = 0), 
                                            'N') ABERTO 
                              from MOB_CHECKIN 
                             where EMPRESA = {parametros.Empresa}
                               and REVENDA = {parametros.Revenda}
                               and NRO_CHECKIN = {parametros.CodigoCheckin}
                ";

                // The ABERTO subquery yields 'S' only when the attendance has SITUACAO 0; with no
                // check-in row there is no rebuild.
                var data = Conexao.GetInstance().GetData(sql);

                if (data.Tables[0].Rows.Count > 0 && data.Tables[0].Rows[0]["IMPORTADO"].ToString() == "N"
                                                  && data.Tables[0].Rows[0]["ABERTO"].ToString() == "S")
                {
                    //SE NÃO ENTRA PELO IF, O QUE ESTÁ NO CHECKIN NÃO MUDOU
                    sql = $@"
                                select SOL.NRO_SOLICITACAO NroSolicitacao,
                                       SOL.DES_SOLICITACAO DesSolicitacao,
                                       SOL.TIPO_SERVICO TipoServico,
                                       'PCA' Tipo,
                                       OPS.NRO_LANCAMENTO NroLancamento, 
                                       OPS.ITEM_ESTOQUE Codigo, 
                                       OPS.QUANTIDADE Quantidade, 
                                       OPS.VAL_UNITARIO ValUnitario
                                  from OFI_SOLICITACAO SOL 
                                  left join OFI_PECA_SOLICITADA OPS 
                                  on (OPS.EMPRESA = SOL.EMPRESA 
                                   and OPS.REVENDA = SOL.REVENDA 
                                   and OPS.CONTATO = SOL.CONTATO 
                                   and OPS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                                 where SOL.EMPRESA = {parametros.Empresa}
                                   and SOL.REVENDA = {parametros.Revenda}
                                   and SOL.CONTATO = {parametros.CodigoAgenda.ToLong()}
                                 union 
                                select SOL.NRO_SOLICITACAO NroSolicitacao, 
                                       SOL.DES_SOLICITACAO DesSolicitacao, 
                                       SOL.TIPO_SERVICO TipoServico, 
                                       'SRV' Tipo, 
                                       OSS.NRO_LANCAMENTO NroLancamento, 
                                       OSS.SERVICO Codigo, 
                                       OSS.QUANTIDADE Quantidade, 
                                       OSS.VAL_UNITARIO ValUnitario
                                  from OFI_SOLICITACAO SOL 
                                  left join OFI_SERVICO_SOLICITADO OSS 
                                  on (OSS.EMPRESA = SOL.EMPRESA 
                                   and OSS.REVENDA = SOL.REVENDA 
                                   and OSS.CONTATO = SOL.CONTATO 
                                   and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                                 where SOL.EMPRESA = {parametros.Empresa}
                                   and SOL.REVENDA = {parametros.Revenda}
                                   and SOL.CONTATO = {parametros.CodigoAgenda.ToLong()}
                                 order by NroSolicitacao ";

                    // One row per requested part ('PCA') or service ('SRV') of each attendance
                    // request, ordered by request number; UNION drops duplicate rows, and a
                    // request with no parts or services still yields a row through the left join.
                    var listaSolicitacoes = Conexao.GetInstance().ObterLista<QServicosModel>(sql);

                    if (listaSolicitacoes != null && listaSolicitacoes.Count > 0)
                    {
                        // The check-in's part, service and request rows are all deleted before the
                        // copy, so the rebuild replaces rather than merges.
                        ExcluiSolicitacao(parametros);

                        // NroSolicitacao tracks the previous row's source request and
                        // NroSolicitacaoInt the renumbered check-in request. Source rows 3, 3, 7
                        // create check-in requests 1 and 2, with 3 and 7 kept as
                        // NRO_SOLICITACAO_ORIGEM. Grouping relies on the ORDER BY, and a source
                        // request numbered 0 on the first row would not start a new request.
                        var NroSolicitacao = 0;
                        var NroSolicitacaoInt = 0;

                        foreach (var item in listaSolicitacoes)
                        {
                            if (NroSolicitacao != item.NroSolicitacao)
                            {
                                NroSolicitacaoInt++;
                                IncluiSolicitacao(parametros, NroSolicitacaoInt, item.DesSolicitacao, item.TipoServico, item.NroSolicitacao);
                            }

                            NroSolicitacao = item.NroSolicitacao;

                            // Rows with an empty NroLancamento add no item; the others go to the
                            // part or service table under the renumbered request.
                            if (item.NroLancamento != "")
                            {
                                if (item.Tipo == "PCA")
                                {
                                    IncluiPeca(parametros, item.Codigo, item.NroLancamento, NroSolicitacaoInt, item.Quantidade, item.ValUnitario);
                                }
                                else
                                {
                                    IncluiServico(parametros, item.Codigo, item.NroLancamento, NroSolicitacaoInt, item.Quantidade, item.ValUnitario);
                                }
                            }
                        }
                    }
                }
            }

            // The consultant is an inner join, so a check-in whose VENDEDOR has no FAT_VENDEDOR
            // row comes back without a header.
            sql = $@"
                        SELECT MC.NRO_CHECKIN AS CodigoCheckin,
                       MC.ID_TIPO_VEICULO AS CodigoTipoVeiculo,
                       MC.PLACA AS PlacaVeiculo,
                       MC.PROPRIETARIO AS Proprietario,
                       MC.VENDEDOR AS CodigoConsultor,
                       FV.NOME AS NomeConsultor,
                       MC.NIVEL_COMBUSTIVEL AS NivelCombustivel,
                       MC.DTA_CHECKIN AS DataHoraBanco,
                       MC.OBSERVACAO AS Observacao,
                       MC.KILOMETRAGEM AS Quilometragem, 
                       MC.COR_PRISMA AS CorPrisma, 
                       MC.NRO_PRISMA AS NumeroPrisma, 
                       MOD.DES_MODELO AS Veiculo, 
                      AT.ANO_FABRICACAO, 
                      AT.ANO_MODELO, 
                      MOD.ID_TIPO_VEICULO_DRARORO, 
                      AT.CHASSI
                  FROM MOB_CHECKIN MC
                  JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = MC.EMPRESA AND FV.REVENDA = MC.REVENDA AND FV.VENDEDOR = MC.VENDEDOR) 
                  left join OFI_ATENDIMENTO AT on (MC.EMPRESA = AT.EMPRESA 
                                               and MC.REVENDA = AT.REVENDA 
                                               and MC.CONTATO = AT.CONTATO) 
                   left join VEI_MODELO MOD on (MOD.EMPRESA = AT.EMPRESA 
                                            and MOD.MODELO = AT.MODELO) 
                  WHERE MC.EMPRESA = {parametros.Empresa}
                    AND MC.REVENDA = {parametros.Revenda}
                    AND MC.NRO_CHECKIN = {parametros.CodigoCheckin}
                        ";

            resultado.Checkin = Conexao.GetInstance().Obter<RetornoCheckinModel>(sql);

            if (resultado.Checkin != null)
            {
                // With a type code of 0 the model's type id is used instead; .Value throws when
                // that id is NULL as well.
                if (isRalretor && resultado.Checkin.CodigoTipoVeiculo == 0)
                {
                    resultado.Checkin.CodigoTipoVeiculo = resultado.Checkin.ID_TIPO_VEICULO_DRARORO.Value;
                }

                // The vehicle text is handled as on the board: null becomes "", it is cut to 12
                // characters, and " - " plus the years is appended when a fabrication year is
                // present.
                if (resultado.Checkin.veiculo == null)
                {
                    resultado.Checkin.veiculo = "";
                }

                if (resultado.Checkin.Proprietario == null)
                {
                    resultado.Checkin.Proprietario = "";
                }

                if (resultado.Checkin.veiculo.Length > 12)
                {
                    resultado.Checkin.veiculo = resultado.Checkin.veiculo.Substring(0, 12);
                }

                if (!string.IsNullOrWhiteSpace(resultado.Checkin.ANO_FABRICACAO))
                {
                    resultado.Checkin.veiculo = resultado.Checkin.veiculo + " - "
                                                + resultado.Checkin.ANO_FABRICACAO
                                                + "/" + resultado.Checkin.ANO_MODELO;
                }

                if (resultado.Checkin.PlacaVeiculo == null)
                {
                    resultado.Checkin.PlacaVeiculo = "";
                }

                // Vehicle details load only when the attendance has a chassis; the plate passed
                // may be "" after the step above.
                if (!string.IsNullOrWhiteSpace(resultado.Checkin.CHASSI))
                {
                    resultado.Checkin.VeiculoCliente = AlimentaVeiculo(parametros.Empresa, resultado.Checkin.CHASSI, resultado.Checkin.PlacaVeiculo);
                }

                //Checkin Solicitações
                sql = $@"
                            SELECT MS.NRO_SOLICITACAO AS CodigoSolicitacao, 
                                   MS.NRO_SOLICITACAO_ORIGEM, 
                                   MS.TIPO_SERVICO, 
                                   MS.DESCRICAO AS DescricaoSolicitacao, 
                                   (coalesce(SUM((SELECT SUM(VAL_UNITARIO * QUANTIDADE) 
                                          FROM MOB_CHECKIN_PECA_SOLICITADA 
                                         WHERE EMPRESA = MS.EMPRESA 
                                           AND REVENDA = MS.REVENDA 
                                           AND NRO_CHECKIN = MS.NRO_CHECKIN 
                                           AND NRO_SOLICITACAO = MS.NRO_SOLICITACAO)),0) + coalesce(SUM((SELECT SUM(VAL_UNITARIO * QUANTIDADE) 
                                          FROM MOB_CHECKIN_SERVICO_SOLICITADO 
                                         WHERE EMPRESA = MS.EMPRESA 
                                           AND REVENDA = MS.REVENDA 
                                           AND NRO_CHECKIN = MS.NRO_CHECKIN 
                                           AND NRO_SOLICITACAO = MS.NRO_SOLICITACAO)),0)) AS ValorTotal, 
                                   coalesce(MCK.IMPORTADO,'N') IMPORTADO 
                              FROM MOB_CHECKIN_SOLICITACAO MS, MOB_CHECKIN MCK 
                             WHERE MS.EMPRESA = MCK.EMPRESA 
                               AND MS.REVENDA = MCK.REVENDA 
                               and MS.NRO_CHECKIN = MCK.NRO_CHECKIN 
                               AND MS.EMPRESA = {parametros.Empresa}
                               AND MS.REVENDA = {parametros.Revenda}
                               AND MS.NRO_CHECKIN = {parametros.CodigoCheckin}
                             GROUP BY MS.NRO_SOLICITACAO, MS.NRO_SOLICITACAO_ORIGEM, MS.TIPO_SERVICO, MS.DESCRICAO, MCK.IMPORTADO 
                             ORDER BY CodigoSolicitacao
                            ";

                // ValorTotal per request adds its parts and its services: two parts at 50 and one
                // service at 80 give 180, and a request with neither gives 0.
                resultado.Checkin.Solicitacoes = Conexao.GetInstance().ObterLista<SolicitacoesModel>(sql);

                if (resultado.Checkin.Solicitacoes != null && resultado.Checkin.Solicitacoes.Count > 0)
                {
                    foreach (var itemSolicitacao in resultado.Checkin.Solicitacoes)
                    {
                        // Requests are editable only while the check-in is not imported.
                        if (itemSolicitacao.IMPORTADO != "S")
                        {
                            itemSolicitacao.Editavel = true;
                        }

                        // One query per request for its items; null package codes become "" for
                        // the client.
                        itemSolicitacao.Itens = ObterItensSolicitacoesApollo(parametros.Empresa, parametros.Revenda, parametros.CodigoCheckin, itemSolicitacao.CodigoSolicitacao);

                        itemSolicitacao.Itens.Where(i => i.CodigoPacote == null).ToList().ForEach(i => i.CodigoPacote = "");
                    }
                }
            }

            resultado.Resposta.Erro = 4;

            //Checkin Itens
            sql = $@"
                    SELECT MCI.ITEM_CHECKLIST CodigoItemChecklist,
                           MCI.ITEM_OK,
                           MIC.DESCRICAO DescricaoItem, 
                           MCI.REPARAR REPARARDB, 
                           MCI.OBSERVACAO Observacao,
                           COALESCE(MCC.CATEGORIA,0) CATEGORIA,
                           COALESCE(MCC.DESCRICAO, 'SEM CATEGORIA') DES_CATEGORIA,
                           MIC.TIPO Tipo
                     FROM MOB_CHECKIN_ITEM_CHECKLIST MCI, MOB_ITEM_CHECKLIST MIC 
                     LEFT JOIN MOB_CHECKLIST_CATEGORIA MCC 
                       ON MCC.EMPRESA = MIC.EMPRESA 
                      AND MCC.CATEGORIA = MIC.CATEGORIA 
                    WHERE MCI.EMPRESA = {parametros.Empresa}
                      AND MCI.REVENDA = {parametros.Revenda}
                      AND MCI.NRO_CHECKIN = {parametros.CodigoCheckin}
                      AND MIC.EMPRESA = MCI.EMPRESA 
                      AND MIC.ITEM_CHECKLIST = MCI.ITEM_CHECKLIST
                        ";

            // Checklist rows without a category fall into category 0, "SEM CATEGORIA".
            var listaCheckins = Conexao.GetInstance().ObterLista<ItensCodigosItemChecklistCategoriaModel>(sql);

            if (listaCheckins != null && listaCheckins.Count > 0)
            {
                resultado.Resposta.Erro = 5;
                // Groups keep the order in which each category first appears in the unordered
                // result, and each group's name comes from its first row.
                foreach (var Itens in listaCheckins.ToList().GroupBy(l => l.CATEGORIA).Select(grp => grp.ToList()).ToList())
                {
                    var categoria = new CodigosItemChecklistCategoriaModel();

                    categoria.Categoria = Itens.First().DES_CATEGORIA;
                    categoria.Itens.AddRange(Itens);

                    // Null observations become "" for the client.
                    categoria.Itens.Where(i => i.Observacao == null).ToList().ForEach(i => i.Observacao = "");

                    resultado.Checkin.CodigosItemChecklistCategoria.Add(categoria);
                }
            }

            resultado.Resposta.Erro = 6;

            //Checkin Evidencias
            sql = $@"
                       SELECT ME.NRO_EVIDENCIA AS SequenciaEvidencia,
                              ME.OBSERVACAO AS Observacao,
                              ME.ID_PARTE_VEICULO AS CodigoParteVeiculo,
	                          ME.ID_FOTO AS IdFoto, 
                              ME.ID_ITEMCHECK AS IdItemCheckin
                       FROM MOB_CHECKIN_EVIDENCIA ME
                       WHERE ME.EMPRESA = {parametros.Empresa}
                        AND ME.REVENDA = {parametros.Revenda}
                        AND ME.NRO_CHECKIN = {parametros.CodigoCheckin}
                        ORDER BY 1
                        ";

            // Evidence rows are ordered by their sequence number through ORDER BY 1.
            resultado.Checkin.Evidencias = Conexao.GetInstance().ObterLista<EvidenciasModel>(sql);

            if (resultado.Checkin.Evidencias != null && resultado.Checkin.Evidencias.Count > 0)
            {
                resultado.Resposta.Erro = 7;

                // Null item links become "" for the client.
                resultado.Checkin.Evidencias.Where(i => i.IdItemCheckin == null).ToList().ForEach(i => i.IdItemCheckin = "");
            }

            if (isHyundai)
            {
                resultado.Resposta.Erro = 8;

                // Only dealers in the second case group read the JSON evidence stored for vehicle
                // part id 186; a non-empty value in the first row is kept.
                sql = $@"
                        SELECT JSON_EVIDENCIA 
	                      FROM MOB_DADOS_EVIDENCIA 
	                     WHERE EMPRESA = {parametros.Empresa}
	                       AND REVENDA = {parametros.Revenda}
	                       AND NRO_CHECKIN = {parametros.CodigoCheckin}
	                       AND ID_PARTE_VEICULO = 186
                        ";

                var data = Conexao.GetInstance().GetData(sql);

                if (data.Tables[0].Rows.Count > 0 && !String.IsNullOrEmpty(data.Tables[0].Rows[0]["JSON_EVIDENCIA"].ToString()))
                {
                    resultado.Resposta.Erro = 9;
                    resultado.Checkin.JsonEvidencia = data.Tables[0].Rows[0]["JSON_EVIDENCIA"].ToString();
                }
            }

            resultado.Resposta.Erro = 0;

            return resultado;
        }

        public VeiculoClienteModel AlimentaVeiculo(int empresa, string chassi, string placa)
        {
            // Returns null when both keys are blank. Each key present becomes a filter, so a
            // chassis and plate that belong to different vehicles find nothing.
            if (string.IsNullOrWhiteSpace(chassi) && string.IsNullOrWhiteSpace(placa))
            {
                return null;
            }

            // Hyphens and spaces are removed from the plate, so "ABC-1234" becomes "ABC1234".
            if (!string.IsNullOrWhiteSpace(placa))
            {
                placa = placa.Replace("-", "").Replace(" ", "");
            }

            //1 Carrega do veiculo
            var sql = $@"
                          select A.CHASSI Chassi,
                                A.ANO_FABRICACAO AnoFabricacao,
                                A.ANO_MODELO AnoModelo,
                                coalesce(A.DTA_PRIMEIRA_VENDA, A.DTA_VENDA) DTA_VENDA,
                                A.TIPO_PERIODICO TIPO_PERIODICO,
                                A.MODELO CodigoModelo,
                                B.DES_MODELO DescricaoModelo,
                                A.KM_ATUAL Quilometragem,
                                A.PLACA Placa,
                                A.COR CorExterna,
                                A.COMBUSTIVEL TipoCombustivel,
                                (select min(D.CLIENTE) from OFI_FICHA_PROPRIETARIO D 
                                  where D.CHASSI = A.CHASSI and D.PROPRIETARIO_ATUAL = 'S') CodigoCliente 
                            from OFI_FICHA_SEGUIMENTO A, VEI_MODELO B 
                           where A.EMPRESA = B.EMPRESA 
                             and A.MODELO = B.MODELO 
                            ";

            if (!string.IsNullOrWhiteSpace(chassi))
            {
                sql += $@"   and A.CHASSI = :Chassi";
            }

            if (!string.IsNullOrWhiteSpace(placa))
            {
                sql += $@"   and A.PLACA = :Placa";
            }

            // Both values are always passed as parameters, even when only one placeholder was
            // added to the SQL.
            var resultado = DbContext.Obter<VeiculoClienteModel>(sql, new { Chassi = chassi, Placa = placa });

            if (resultado != null)
            {
                //2 Cor Disponível
                sql = $@"
                        select min(cor) CODIGO 
                           from VEI_COR 
                          where EMPRESA = :Empresa
                            and DES_COR like (select DES_COR 
                                                from VEI_COR 
                                               where COR = :CorExterna
                                               and EMPRESA = :Empresa)
                            and coalesce(OCULTAR_REGISTRO, 'N') = 'N'
                        ";

                // Finds the lowest visible color code whose description matches the vehicle's
                // color description; without wildcards in that description LIKE acts as an
                // equality test. With no match the original color code stays.
                var cor = DbContext.ObterScalar<string>(sql, new { Empresa = empresa, CorExterna = resultado.CorExterna });

                if (!String.IsNullOrWhiteSpace(cor))
                {
                    resultado.CorExterna = cor;
                }

                //3 Ultimo Serviço
                sql = $@"
                      select coalesce(A.DTA_REALIZACAO, A.DTA_PREVISTA) DataUltServico, 
                             B.DES_REVISAO_SERVICO DescricaoUltimoServico
                        from OFI_FICHA_PERIODICOS A, OFI_REVISAO_SERVICO B 
                       where A.TIPO_REVISAO = B.TIPO_REVISAO_SERVICO 
                         and A.CHASSI = :Chassi
                         and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)  
                                                 from OFI_FICHA_PERIODICOS C 
                                                where C.CHASSI = A.CHASSI 
                                                  and C.STATUS = 'R') 
                        ";

                // The last service is the revision at the highest kilometer among the chassis's
                // rows with STATUS 'R', dated by realization or else forecast; the date is
                // formatted as dd/MM/yyyy.
                var resultaUltServico = DbContext.Obter<UltimoServicoModel>(sql, new { Chassi = resultado.Chassi });

                if (resultaUltServico != null)
                {
                    resultado.DescricaoUltimoServico = resultaUltServico.DescricaoUltimoServico;
                    resultado.DataUltServico = resultaUltServico.DataUltServico?.ToString("dd/MM/yyyy");
                }

                //4 Nome do dono do veiculo
                resultado.NomeCliente = new FatClienteModulo().ObterClienteNome(resultado.CodigoCliente);

                //5 busca o codigo do tipo do veiculo para Lorneren
                resultado.CodigoTipoVeiculo = new VeiModeloModulo().ObterCodigoTipoVeiculoDRARORO(empresa, resultado.CodigoModelo);
            }

            return resultado;
        }

        /// <summary>
        /// Clears a check-in's part, service and request rows for the given company and dealer;
        /// item tables go first, so no item row is left referring to a removed request number.
        /// </summary>
        public void ExcluiSolicitacao(ParametrosCarregarCheckinModel parametros)
        {
            var sql = $@"
                            DELETE FROM MOB_CHECKIN_PECA_SOLICITADA 
                             WHERE NRO_CHECKIN = {parametros.CodigoCheckin}
                               AND EMPRESA = {parametros.Empresa}
                               AND REVENDA = {parametros.Revenda}
                            ";

            Conexao.GetInstance().ManipulasiData(sql);

            sql = $@"
                          DELETE FROM MOB_CHECKIN_SERVICO_SOLICITADO 
                           WHERE NRO_CHECKIN = {parametros.CodigoCheckin}
                             AND EMPRESA = {parametros.Empresa}
                             AND REVENDA = {parametros.Revenda}
                        ";

            Conexao.GetInstance().ManipulasiData(sql);

            sql = $@"
                          DELETE FROM MOB_CHECKIN_SOLICITACAO 
                           WHERE NRO_CHECKIN = {parametros.CodigoCheckin}
                             AND EMPRESA = {parametros.Empresa}
                             AND REVENDA = {parametros.Revenda}
                            ";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public void IncluiSolicitacao(ParametrosCarregarCheckinModel parametros, int nroSolicitacao, string descricao, string tipo, int nroSolicitacaoOrigem, bool isVW = false, string tipoClassificacao = null, string excluido = null, string idMotivoExclusao = null)
        {
            // Column list and value list must stay aligned: the three optional columns are
            // appended only when isVW, and the three matching values further down use the same
            // flag.
            var sql = @"
                            insert into MOB_CHECKIN_SOLICITACAO
                               (EMPRESA, REVENDA, NRO_CHECKIN, NRO_SOLICITACAO, DESCRICAO, TIPO_SERVICO, NRO_SOLICITACAO_ORIGEM 
                            ";

            if (isVW)
            {
                sql += ",ID_VWB_COR_SERVICO,EXCLUIDO,ID_MOTIVO_EXCLUSAO";
            }

            sql += ")";

            // Text values are escaped by doubling single quotes, so "D'Agua" is written as
            // 'D''Agua'; a null text interpolates as ''.
            sql += $@"
                        values( {parametros.Empresa},{parametros.Revenda},{parametros.CodigoCheckin},
                                        {nroSolicitacao}, '{EscapaTexto(descricao)}', '{EscapaTexto(tipo)}', {nroSolicitacaoOrigem}
                        ";

            // ID_VWB_COR_SERVICO takes tipoClassificacao or NULL, EXCLUIDO takes excluido or 'N',
            // and ID_MOTIVO_EXCLUSAO takes idMotivoExclusao or NULL.
            if (isVW)
            {
                sql += ", " + (string.IsNullOrEmpty(tipoClassificacao) ? "null" : "'" + EscapaTexto(tipoClassificacao) + "'")
                     + ", " + (string.IsNullOrEmpty(excluido) ? "'N'" : "'" + EscapaTexto(excluido) + "'")
                     + ", " + (string.IsNullOrEmpty(idMotivoExclusao) ? "null" : "'" + EscapaTexto(idMotivoExclusao) + "'");
            }

            sql += ")";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        private static string EscapaTexto(string texto)
        {
            // Doubles each single quote so the text stays inside its SQL string literal; null
            // stays null.
            return texto?.Replace("'", "''");
        }

        public void IncluiPeca(ParametrosCarregarCheckinModel parametros, int codigo, string nroLancamento, int nroSolicitacao, string quantidade, string valor)
        {
            // Quantity and value are written unquoted, so a comma decimal separator becomes a
            // point: "1,5" turns into "1.5". Both must be non-null numeric text, and so must
            // nroLancamento.
            quantidade = quantidade.Replace(",", ".");
            valor = valor.Replace(",", ".");

            var sql = $@"
                            insert into MOB_CHECKIN_PECA_SOLICITADA 
                               (EMPRESA, REVENDA, NRO_CHECKIN, NRO_SOLICITACAO, ITEM_ESTOQUE, NRO_LANCAMENTO, QUANTIDADE, VAL_UNITARIO) 
                                 values( {parametros.Empresa}, {parametros.Revenda}, {parametros.CodigoCheckin},
                                        {nroSolicitacao}, {codigo}, {nroLancamento}, {quantidade}, {valor})
                            ";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public void IncluiServico(ParametrosCarregarCheckinModel parametros, int codigo, string nroLancamento, int nroSolicitacao, string quantidade, string valor)
        {
            // Same conversion and unquoted values as IncluiPeca, written to the service table.
            quantidade = quantidade.Replace(",", ".");
            valor = valor.Replace(",", ".");

            var sql = $@"
                            insert into MOB_CHECKIN_SERVICO_SOLICITADO 
                               (EMPRESA, REVENDA, NRO_CHECKIN, NRO_SOLICITACAO, SERVICO, NRO_LANCAMENTO, QUANTIDADE, VAL_UNITARIO) 
                                 values( {parametros.Empresa}, {parametros.Revenda}, {parametros.CodigoCheckin},
                                        {nroSolicitacao}, {codigo}, {nroLancamento}, {quantidade}, {valor})
                            ";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public string ObterQueryItensSolicitacoes(int empresa, int revenda, long codigoCheckin, int codigoSolicitacao)
        {
            // Union of the check-in's parts and services for one request. Parts need a stock item
            // row and services need both a service and a labor row, so items without them are left
            // out; TotalItem is unit × quantity.
            return $@"
                    select MCPS.ITEM_ESTOQUE CodigoItem, 
                            PIE.DES_ITEM_ESTOQUE DescricaoItem, 
                            'PCA' TipoItem, 
                            MCPS.VAL_UNITARIO ValorUnitario, 
                            MCPS.QUANTIDADE QuantidadeItem, 
                            (MCPS.VAL_UNITARIO * MCPS.QUANTIDADE) TotalItem, 
                            MCPS.KIT CodigoPacote, 
                            MCPS.NRO_LANCAMENTO NroLancamento,
                            MCPS.EXCLUIDO ExcluidaBD, 
                            MCPS.ID_MOTIVO_EXCLUSAO CodigoExclusao
                        from MOB_CHECKIN_PECA_SOLICITADA MCPS, PEC_ITEM_ESTOQUE PIE 
                        where MCPS.EMPRESA = PIE.EMPRESA 
                        and MCPS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                        and MCPS.EMPRESA = {empresa}
                        and MCPS.REVENDA = {revenda}
                        and MCPS.NRO_CHECKIN = {codigoCheckin}
                        and MCPS.NRO_SOLICITACAO = {codigoSolicitacao}
                        union 
                    select MCSS.SERVICO CodigoItem, 
                            MAO.DES_RESUMIDA DescricaoItem, 
                            'SRV' TipoItem, 
                            MCSS.VAL_UNITARIO ValorUnitario, 
                            MCSS.QUANTIDADE QuantidadeItem, 
                            (MCSS.VAL_UNITARIO * MCSS.QUANTIDADE) TotalItem, 
                            MCSS.KIT CodigoPacote, 
                            MCSS.NRO_LANCAMENTO NroLancamento,
                            MCSS.EXCLUIDO ExcluidaBD, 
                            MCSS.ID_MOTIVO_EXCLUSAO CodigoExclusao
                        from MOB_CHECKIN_SERVICO_SOLICITADO MCSS, 
                            OFI_SERVICO                    SER, 
                            OFI_MAODEOBRA                  MAO 
                        where MCSS.EMPRESA = SER.EMPRESA 
                        and MCSS.SERVICO = SER.SERVICO 
                        and SER.EMPRESA = MAO.EMPRESA 
                        and SER.MAODEOBRA = MAO.MAODEOBRA 
                        and MCSS.EMPRESA = {empresa}
                        and MCSS.REVENDA = {revenda}
                        and MCSS.NRO_CHECKIN = {codigoCheckin}
                        and MCSS.NRO_SOLICITACAO = {codigoSolicitacao}
                    ";

        }

        public List<ItensSolicitacoesModel> ObterItensSolicitacoesApollo(int empresa, int revenda, long codigoCheckin, int codigoSolicitacao)
        {
            // Runs the shared item query and maps it to the app model.
            return Conexao.GetInstance().ObterLista<ItensSolicitacoesModel>(ObterQueryItensSolicitacoes(empresa, revenda, codigoCheckin,
                                    codigoSolicitacao));
        }

        public List<ItensSolicitacoesVWModel> ObterItensSolicitacoesVW(int empresa, int revenda, long codigoCheckin, int codigoSolicitacao)
        {
            // Runs the same query as ObterItensSolicitacoesApollo and maps it to
            // ItensSolicitacoesVWModel.
            return Conexao.GetInstance().ObterLista<ItensSolicitacoesVWModel>(ObterQueryItensSolicitacoes(empresa, revenda, codigoCheckin,
                                    codigoSolicitacao));
        }

        public ResultadoCarregarCheckinPassantesModel CarregarCheckinPassantesApollo(CarregarCheckinPassantesModel parametros)
        {
            // Lists active workshop consultants on their weekday schedule, then runs one query per
            // consultant for check-ins from DateTime.Now to one day later, as DataPSql renders
            // those bounds, ordered by check-in number.
            var resultado = new ResultadoCarregarCheckinPassantesModel();

            //Consultores
            var sql = $@"
             Select VEN.VENDEDOR CodigoConsultor, 
                    VEN.NOME NomeConsultor
               from FAT_VENDEDOR         VEN, 
                    OFI_HORARIO_RECEPCAO HOR, 
                    GER_DEPARTAMENTO     DEP, 
                    GER_REVENDA          GR 
              where DEP.EMPRESA = VEN.EMPRESA 
                and DEP.REVENDA = VEN.REVENDA 
                and DEP.DEPARTAMENTO = VEN.DEPARTAMENTO 
                and DEP.IDENTIFICACAO = 'O' 
                and HOR.EMPRESA = VEN.EMPRESA 
                and HOR.REVENDA = VEN.REVENDA 
                and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO 
                and GR.EMPRESA = VEN.EMPRESA 
                and GR.REVENDA = VEN.REVENDA 
                and (VEN.ATIVO = 'S' or VEN.ATIVO is NULL) 
                and VEN.EMPRESA = {parametros.Empresa}
                and VEN.REVENDA = {parametros.Revenda}
                            ";

            resultado.Consultores = Conexao.GetInstance().ObterLista<ConsultorCheckinPassantesModel>(sql);

            if (resultado.Consultores != null && resultado.Consultores.Count > 0)
            {
                foreach (var itemConsultor in resultado.Consultores)
                {
                    //Vistorias
                    sql = $@"
                                select NRO_CHECKIN CodigoCheckin,
                                       PLACA PlacaVeiculo,
                                       PROPRIETARIO NomeCliente,
                                       DTA_CHECKIN,
                                       coalesce(IMPORTADO,'N') IMPORTADO 
                                  from MOB_CHECKIN 
                                 where EMPRESA = {parametros.Empresa}
                                   and REVENDA = {parametros.Revenda}
                                   and DTA_CHECKIN >= {DateTime.Now.DataPSql(Conexao.BancoDados())}
                                   and DTA_CHECKIN < {DateTime.Now.AddDays(1).DataPSql(Conexao.BancoDados())}
                                   and VENDEDOR = {itemConsultor.CodigoConsultor}
                                 order by NRO_CHECKIN 
                                ";

                    itemConsultor.CheckinPassantes = Conexao.GetInstance().ObterLista<CheckinPassantesModel>(sql);
                }
            }

            return resultado;
        }

        public BuscarConsultoresResponseModel BuscarConsultoresCheckinApollo(BuscarConsultoresModel parametros)
        {
            // Same consultant filter as CarregarCheckinPassantesApollo, ordered by name and
            // without check-ins.
            var resultado = new BuscarConsultoresResponseModel();

            //Consultores
            var sql = $@"
                            Select VEN.VENDEDOR CodigoConsultorCheckin, 
                                   VEN.NOME NomeConsultorVenda
                              from FAT_VENDEDOR         VEN, 
                                   OFI_HORARIO_RECEPCAO HOR, 
                                   GER_DEPARTAMENTO     DEP, 
                                   GER_REVENDA          GR 
                             where DEP.EMPRESA = VEN.EMPRESA 
                               and DEP.REVENDA = VEN.REVENDA 
                               and DEP.DEPARTAMENTO = VEN.DEPARTAMENTO 
                               and DEP.IDENTIFICACAO = 'O' 
                               and HOR.EMPRESA = VEN.EMPRESA 
                               and HOR.REVENDA = VEN.REVENDA 
                               and HOR.HORARIO_RECEPCAO = VEN.HORARIO_RECEPCAO 
                               and GR.EMPRESA = VEN.EMPRESA 
                               and GR.REVENDA = VEN.REVENDA 
                               and (VEN.ATIVO = 'S' or VEN.ATIVO is NULL) 
                               and VEN.EMPRESA = {parametros.Empresa}
                               and VEN.REVENDA = {parametros.Revenda}
                             ORDER BY VEN.NOME
                            ";

            resultado.ConsultoresCheckin = Conexao.GetInstance().ObterLista<ConsultorCheckinModel>(sql);

            return resultado;
        }

        public BuscarClienteCheckinResponseModel BuscarClienteCheckin(BuscarClienteCheckinRequestModel parametros)
        {
            // Search order: a positive CodigoCliente wins; otherwise Tppessoa "F" searches
            // individuals and any other value legal entities, and an empty individual result falls
            // back to a legal-entity search.
            var clienteModulo = new FatClienteModulo();

            var resultado = new BuscarClienteCheckinResponseModel();

            // Removes "/", "-" and "." so "123.456.789-01" becomes "12345678901".
            if (!string.IsNullOrEmpty(parametros.Cgccpf))
            {
                parametros.Cgccpf = parametros.Cgccpf.Replace("/", "")
                                                                   .Replace("-", "")
                                                                   .Replace(".", "");
            }

            if (parametros.CodigoCliente > 0)
            {
                resultado.Cliente.Add(clienteModulo.GetCliente(parametros.CodigoCliente));
            }
            else if (parametros.Tppessoa == "F")
            {
                resultado.Cliente = clienteModulo.GetListaClientePessoaFisica(parametros.Cgccpf);
            }
            else
            {
                resultado.Cliente = clienteModulo.GetListaClientePessoaJuridica(parametros.Cgccpf);
            }

            if (resultado.Cliente.Count == 0 && parametros.Tppessoa == "F")
            {
                resultado.Cliente = clienteModulo.GetListaClientePessoaJuridica(parametros.Cgccpf);
            }

            return resultado;
        }

        public ListaCategoriaOSResponseModel ObterListaCategoriaOS(ListaCategoriaOSRequestModel parametros)
        {
            //Caso não passe todos os parametros , busca pelos parametros via chekin

            if (parametros.Contato == 0 && (parametros.NroCheckin ?? 0) == 0)
            {
                // Contact 0 together with a null or 0 check-in stops the request here.
                throw new BeltaroException($"Necessário enviar o número do contato ou o número do check-in.");
            }

            // Without a contact, it is read from the check-in; a result of 0 is treated as a
            // check-in that was not found.
            if (parametros.Contato == 0)
            {
                var sqlBuscaContato = $@" Select CONTATO 
                                 From MOB_CHECKIN 
                                 Where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and NRO_CHECKIN = :NroCheckin";

                // ObterScalar binds :Empresa, :Revenda and :NroCheckin from the request object's
                // properties.
                parametros.Contato = DbContext.ObterScalar<long>(sqlBuscaContato, parametros);
                if (parametros.Contato == 0)
                {
                    throw new BeltaroException($"[Erro 2919] Check-in [{parametros.NroCheckin.Value}] não cadastrado.");
                }
            }

            var resultado = new ListaCategoriaOSResponseModel();
            var paramsSql = new Dapper.DynamicParameters();

          

            var sqlComplCategPermit = String.Empty;
            // On SQL Server an empty string is not NULL, so blank permitted categories are
            // excluded explicitly; the other branch tests only for NULL.
            if (DbContext.IsSqlServer())
            {

                sqlComplCategPermit = $@"
                                   and OTS.CATEGORIA_OS_PERMITIDA is not null
                                   and OTS.CATEGORIA_OS_PERMITIDA <> '' 
                                    ";
            }
            else
            {

                sqlComplCategPermit = @"and OTS.CATEGORIA_OS_PERMITIDA is not null";
            }
            string sql;

            // With service types given, categories come from those types directly; otherwise from
            // the contact's requests whose SITUACAO is not 8, the code ObterSolicitacoesAgenda
            // labels "Cancelado".
            if (parametros.TipoServicos != null && parametros.TipoServicos.Count > 0)
            {
                string tipoServicosSql = string.Empty;

                // Each type gets its own numbered placeholder: ["A","B"] yields "OTS.TIPO_SERVICO
                // = :TipoServico1 or OTS.TIPO_SERVICO = :TipoServico2"; a null entry binds as "".
                for (int i = 0; i < parametros.TipoServicos.Count; i++)
                {
                    if (i > 0)
                    {
                        tipoServicosSql += " or ";
                    }

                    tipoServicosSql += $"OTS.TIPO_SERVICO = :TipoServico{i + 1}";
                    paramsSql.Add($"TipoServico{i + 1}", parametros.TipoServicos[i] ?? "");
                }

                sql = $@"
                            select OTS.TIPO_SERVICO, 
                                   OTS.TIPO_SERVICO_OS TipoServicoOs, 
                                   OTS.CATEGORIA_OS_PERMITIDA CategoriaOsPermitida
                             from OFI_TIPO_SERVICO OTS
                            where OTS.EMPRESA = :Empresa
                              and OTS.REVENDA = :Revenda
                              and ({tipoServicosSql})                            
                              {sqlComplCategPermit}
                            group by OTS.TIPO_SERVICO, OTS.TIPO_SERVICO_OS, OTS.CATEGORIA_OS_PERMITIDA";
            }
            else
            {
                sql = $@"
                            select OSO.TIPO_SERVICO, 
                                   OSO.TIPO_SERVICO_OS TipoServicoOs, 
                                   OTS.CATEGORIA_OS_PERMITIDA CategoriaOsPermitida
                             from OFI_SOLICITACAO OSO, OFI_TIPO_SERVICO OTS
                            where OSO.EMPRESA = :Empresa
                              and OSO.REVENDA = :Revenda
                              and OSO.CONTATO = :Contato
                              and OSO.SITUACAO <> 8
                              and OTS.EMPRESA = OSO.EMPRESA
                              and OTS.REVENDA = OSO.REVENDA
                              and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                              {sqlComplCategPermit}
                            group by OSO.TIPO_SERVICO, OSO.TIPO_SERVICO_OS, OTS.CATEGORIA_OS_PERMITIDA";
            }

            // AddParametroDynamic receives the request, the excluded TipoServicos name and
            // paramsSql; the resulting parameters must bind :Empresa, :Revenda, :Contato and every
            // :TipoServicoN used above.
            DynamicParameters parameters = new Dapper.DynamicParameters();
            DbContext.AddParametroDynamic(ref parameters, parametros, new string[] { nameof(ListaCategoriaOSRequestModel.TipoServicos) }, paramsSql);

            var servicos = DbContext.ObterLista<CategoriasOSPermitidaModel>(sql, parameters);

            string sCategoriasGarantia = string.Empty;
            string sCategoriasRevisao = string.Empty;
            string sCategoriasInternas = string.Empty;
            string sCategoriasExternas = string.Empty;
            string sCategoriasTodas = string.Empty;

            foreach (var servico in servicos)
            {
                switch (servico.TipoServicoOs)
                {
                    case "E":
                        if (sCategoriasExternas != string.Empty)
                        {
                            sCategoriasExternas += ",";
                        }

                        sCategoriasExternas += servico.CategoriaOsPermitida;
                        break;
                    case "G":
                        if (sCategoriasGarantia != string.Empty)
                        {
                            sCategoriasGarantia += ",";
                        }

                        sCategoriasGarantia += servico.CategoriaOsPermitida;
                        break;
                    case "R":
                        if (sCategoriasRevisao != string.Empty)
                        {
                            sCategoriasRevisao += ",";
                        }

                        sCategoriasRevisao += servico.CategoriaOsPermitida;
                        break;
                    case "I":
                        if (sCategoriasInternas != string.Empty)
                        {
                            sCategoriasInternas += ",";
                        }

                        sCategoriasInternas += servico.CategoriaOsPermitida;
                        break;
                    default:

                        break;
                }

                if (sCategoriasTodas != string.Empty)
                {
                    sCategoriasTodas += ",";
                }

                sCategoriasTodas += servico.CategoriaOsPermitida;
            }

            var categoriaModulo = new OfiCategoriaOSModulo();
            var solicitacaoModulo = new OfiSolicitacaoModulo();
            var paramOficinaModulo = new OfiParametroModulo();

            // The full list is always loaded; each typed list is loaded only under the condition
            // in front of it and otherwise stays as the response model initialized it.
            resultado.ListaCategoriasOS = categoriaModulo.GetRegistroOfiCategoriaOSUnica(parametros.Empresa, parametros.Revenda, sCategoriasTodas);

            // ExisteTipoServico runs for the contact even when explicit types were given, so a
            // contact request of type E loads the list in either path; with explicit types a
            // non-empty list is enough on its own.
            if (solicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato, "E")
                || (parametros.TipoServicos?.Count > 0 && !string.IsNullOrEmpty(sCategoriasExternas)))
            {
                resultado.ListaCategoriasOSExt = categoriaModulo.GetRegistroOfiCategoriaOSUnica(parametros.Empresa, parametros.Revenda, sCategoriasExternas);
            }

            if (solicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato, "G")
                || (parametros.TipoServicos?.Count > 0 && !string.IsNullOrEmpty(sCategoriasGarantia)))
            {
                resultado.ListaCategoriasOSGar = categoriaModulo.GetRegistroOfiCategoriaOSUnica(parametros.Empresa, parametros.Revenda, sCategoriasGarantia);
            }

            if (solicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato, "R")
                || (parametros.TipoServicos?.Count > 0 && !string.IsNullOrEmpty(sCategoriasRevisao)))
            {
                resultado.ListaCategoriasOSRev = categoriaModulo.GetRegistroOfiCategoriaOSUnica(parametros.Empresa, parametros.Revenda, sCategoriasRevisao);
            }

            if (solicitacaoModulo.ExisteTipoServico(parametros.Empresa, parametros.Revenda, parametros.Contato, "I")
                || (parametros.TipoServicos?.Count > 0 && !string.IsNullOrEmpty(sCategoriasInternas)))
            {
                resultado.ListaCategoriasOSInt = categoriaModulo.GetRegistroOfiCategoriaOSUnica(parametros.Empresa, parametros.Revenda, sCategoriasInternas);
            }

            // Default categories are copied only when the parameter lookup returns an object.
            var padroesCategorias = paramOficinaModulo.GetPadroesCategoria(parametros.Empresa, parametros.Revenda);

            if (padroesCategorias != null)
            {
                resultado.PadraoExt = padroesCategorias.PadraoExt;
                resultado.PadraoGar = padroesCategorias.PadraoGar;
                resultado.PadraoInt = padroesCategorias.PadraoInt;
                resultado.PadraoRev = padroesCategorias.PadraoRev;
            }

            return resultado;
        }

        public CarregarCamposCheckinVWResponse CarregarCamposCheckinVW(CarregarCamposCheckinModel parametros)
        {
            // Gathers the lookup lists the check-in screen needs; the checklist and the
            // predetermined requests take no company filter.
            CarregarCamposCheckinVWResponse response = new CarregarCamposCheckinVWResponse();
            response.ItensChecklistCategorias = ObterItensChecklistVW();
            response.SolicitacoesPreDeterminadas = ObterSolicitacoesPreDeterminadas();
            response.TiposServicos = new OfiTipoServicoModulo().GetOfiTipoServicoSimples(parametros.Empresa, parametros.Revenda);
            response.MotivosExclusaoSolicitacao = new GerMotivoModulo().ObterMotivosExclusaoVW(parametros.Empresa, parametros.Revenda);
            response.Cores = new CoresModulo().GetCorVeiculoSimples(parametros.Empresa);
            response.TiposCombustivel = new VeiCombustivelModulo().GetListaCombustivelSimples();
            response.TiposClassificacaoSolicitacao = new OfiEspecialidadeModulo().GetTiposClassificacaoSolicitacaoVW();
            response.TiposVia = new GerTipoviaModulo().ObterTiposViaSimples();

            return response;
        }

        private List<ItemChecklistCategoriaVWModel> ObterItensChecklistVW()
        {
            // Active categories and items, ordered by category description then item description;
            // grouping by category id keeps that order, and each group's description and image
            // come from its first row.
            var sql = @"
                            select A.ID CodigoCategoria,
                                   A.IMAGEM_CAT UrlImagem,
                                   A.DESCRICAO DescricaoCategoria,
                                   B.ID CodigoItemChecklist,
                                   B.DESCRICAO DescricaoItem 
                              from VWB_MOB_CATEGORIA A, VWB_MOB_ITEMCHECK B 
                             where A.ID = B.ID_CATEGORIA 
                               and A.ATIVO = 'S' 
                               and B.ATIVO = 'S' 
                             order by A.DESCRICAO, B.DESCRICAO 
                            ";

            var itens = Conexao.GetInstance().ObterLista<ItemChecklistVWModel>(sql, false);

            List<ItemChecklistCategoriaVWModel> itensChecklistCategorias = new List<ItemChecklistCategoriaVWModel>();

            foreach (var categoria in itens.GroupBy(g => g.CodigoCategoria).ToList())
            {
                ItemChecklistCategoriaVWModel itemChecklistCategoria = new ItemChecklistCategoriaVWModel
                {
                    CodigoCategoria = categoria.Key,
                    DescricaoCategoria = categoria.First().DescricaoCategoria,
                    UrlImagem = categoria.First().UrlImagem
                };
                itemChecklistCategoria.Itens.AddRange(categoria);
                itensChecklistCategorias.Add(itemChecklistCategoria);
            }

            return itensChecklistCategorias;
        }

        public List<SolicitacoesPreDeterminadasModel> ObterSolicitacoesPreDeterminadas()
        {
            // Rows are read in ID_PROCESSO order, and the text before the first "-" of ID_PROCESSO
            // groups them: the first row of each prefix becomes a top-level request and later rows
            // with the same prefix become its sub-requests. IDs "A-1", "A-2", "B-1" give A-1 with
            // child A-2, then B-1.
            var sql = @"
                            select * from GER_TABELAS 
                             where PROCESSO = 'VW-REVISOES'
                            order by ID_PROCESSO
                            ";

            var solicitacoes = Conexao.GetInstance().ObterLista<SolicitacoesPreDeterminadasDBModel>(sql, false);

            List<SolicitacoesPreDeterminadasModel> lstSolicitacoesPreDeterminadas = new List<SolicitacoesPreDeterminadasModel>();

            //Campos de controle
            string ID_CATEGORIA = "";
            string ID_ITEMCHECK = "";
            string TIPO_CLASSIFICACAO = "";

            foreach (var itemSolicitacao in solicitacoes)
            {

                ID_ITEMCHECK = itemSolicitacao.Id_Processo.Split("-")[0];
                // A description containing "OUTROS", matched case-sensitively, gets classification
                // "9"; any other gets "1".
                if (itemSolicitacao.Descricao.Contains("OUTROS"))
                {
                    TIPO_CLASSIFICACAO = "9";
                }
                else
                {
                    TIPO_CLASSIFICACAO = "1";
                }

                //A informação vem quebrada e agrupada por itemcheck (A, B, C, etc)
                //Caso seja a primeira solicitação do ItemCheck: Deve ser incluida como item. Caso charel categoria
                //Senão deve ser incluida como solicitacao do item anterior
                if (ID_ITEMCHECK != ID_CATEGORIA)
                {
                    var solicitacao = new SolicitacoesPreDeterminadasModel();
                    solicitacao.DescricaoSolicitacao = itemSolicitacao.Descricao;
                    solicitacao.TipoClassificacao = TIPO_CLASSIFICACAO;
                    solicitacao.CodigoTipoServico = itemSolicitacao.Campo_Op1 == null ? "" : itemSolicitacao.Campo_Op1;
                    lstSolicitacoesPreDeterminadas.Add(solicitacao);
                }
                else
                {
                    var solicitacao = new SolicitacoesPreDeterminadasItemModel();
                    solicitacao.DescricaoSolicitacao = itemSolicitacao.Descricao;
                    solicitacao.TipoClassificacao = TIPO_CLASSIFICACAO;
                    solicitacao.CodigoTipoServico = itemSolicitacao.Campo_Op1 == null ? "" : itemSolicitacao.Campo_Op1;
                    // Sub-requests attach to the last top-level entry, so rows of one prefix must
                    // be adjacent, which the ORDER BY provides when the IDs of a prefix sort
                    // together.
                    lstSolicitacoesPreDeterminadas[lstSolicitacoesPreDeterminadas.Count - 1].Solicitacoes.Add(solicitacao);
                }

                // ID_CATEGORIA remembers the previous row's prefix for the comparison above.
                ID_CATEGORIA = ID_ITEMCHECK;
            }

            return lstSolicitacoesPreDeterminadas;
        }
        public CarregarRegrasCheckinResponseModel CarregarRegrasItensCheckin(CarregarRegrasCheckinRequestModel parametros)
        {
            // Loads media, texts, videos, tips and rules for the bandeira plus the vehicle's sale
            // data, marks rules whose mileage condition matches the current km, and builds
            // categories, items and their associated requests.
            List<TipoGenericoModel> cdsmobMidiaImg = ObterMobMidiaImg(parametros.Bandeira);
            List<MidiaTextoDBModel> cdsMidiaTexto = ObterMidiaTexto(parametros.Bandeira);
            List<VideoMidiaModel> cdsVideosMidia = ObterVideosMidia(parametros.Bandeira);
            List<MobMidiaDBModel> cdsMobMidia = ObterMobMidia(parametros.Bandeira);
            List<SolicitacoesRegrasDBModel> cdsSolicitacoesRegras = ObterSolicitacoesRegras(parametros.Bandeira);
            // DtaVenda of this result is read for every rule outside VALVIVIA, so the vehicle
            // lookup must return an object there.
            KmDataVendaModel cdsFichaVeiculo = new OfiFichaSeguimentoModulo().ObterKmDataVenda(parametros.Bandeira, parametros.Chassi);

            // Tratamento KM, data e tipo: Tabela de OFI_REGRA_CHECKIN:
            // ReferenciaPor(OPERACAO 'A' ou 'B'), [Condição(KILOMETRAGEM OU DATA), [Valor(KILMETRAGEM OU DATA) - TOLERANCIA / + TOLERANCIA]

            //Se o KM ou Data da Ordenm estiver entre o A ou B, o item checklist ativo (S) receberá as solicitações vinculadas

            //Exemplo: KM = 1900
            //Primeiro: KM = 1000 ou TEMPO = 90 ou Nenhum, ativa o item dificuldade
            //Segundo:  KM = 2000 ou TEMPO = 180 ou Tudo, ativa item dificuldade e item não funciona
            //O segundo irá prevalecer e apenas 2000, -200, +300 e a solicitações vinculadas serão retornadas para o app

            var response = new CarregarRegrasCheckinResponseModel();

            if (cdsSolicitacoesRegras != null)
            {
                // VALVIVIA skips activation, so all its requests stay "N".
                if (parametros.Bandeira != "VALVIVIA")
                {
                    cdsSolicitacoesRegras.ForEach(s =>
                    {
                        // Only the mileage rule is checked, and only for rows whose mileage
                        // condition is positive. RegraAplica returns false for a condition of 0.
                        if (RegraAplica(s.CondicaoKm > 0, s.CondicaoKm, s.ToleranciaKm, parametros.KmAtual, cdsFichaVeiculo.DtaVenda, s.Operacao))
                        {
                            // Ativo starts as 'N' from the query, so only matching rules change.
                            s.Ativo = 'S';
                        }
                    });
                }

                // Categories follow the query order, one entry per distinct IdCategoria.
                foreach (var itens in cdsSolicitacoesRegras.GroupBy(s => s.IdCategoria).ToList())
                {
                    var categorias = new CategoriaRegraModel()
                    {
                        Categoria = itens.Key
                    };

                    response.ItensRegraCheckin.Add(categorias);
                }

                foreach (var cat in response.ItensRegraCheckin)
                {
                    // -1 means no item yet; because rows are ordered by item within each category,
                    // each distinct IdItemCheck is added once.
                    var varIteCheck = -1;

                    foreach (var itens in cdsSolicitacoesRegras.Where(s => s.IdCategoria == cat.Categoria).ToList())
                    {
                        if (varIteCheck != itens.IdItemCheck)
                        {
                            varIteCheck = itens.IdItemCheck;
                            var item = new ItemRegraModel()
                            {
                                CodigoItemChecklist = varIteCheck,
                            };
                            cat.Itens.Add(item);
                        }
                    }
                }

                foreach (var cat in response.ItensRegraCheckin)
                {
                    foreach (var itemRegra in cat.Itens)
                    {
                        //campo ativo desativa o item Dificuldade, incluindo todas as solicitações que não possuem regras

                        //Problema, o select principal busca items de varias categorias, gerando muitas solicitações à mais,
                        //Nesse caso é peciso fazer um filtro pela Categoria e pelo item checklist
                        var solicitacoesRegras = cdsSolicitacoesRegras.Where(s => s.IdCategoria == cat.Categoria
                                              && s.IdItemCheck == itemRegra.CodigoItemChecklist).ToList();
                        // itemDificuldade is overwritten by each request, so the last one decides:
                        // Ativo S, N, S gives true and S, S, N gives false.
                        var itemDificuldade = false;

                        foreach (var solicit in solicitacoesRegras)
                        {
                            var solicitacao = new SolicitacaoRegraModel();
                            solicitacao.CodigoProblema = solicit.IdOpcaoNok;
                            solicitacao.DescricaoProblema = solicit.DescricaoNok;
                            solicitacao.CodigoSolicitacaoAutomatica = solicit.IdSolicitacao;
                            solicitacao.DescricaoSolicitacaoAutomatica = solicit.DescricaoSolicitacao;
                            solicitacao.TipoClassificacao = solicit.TipoClassificacao;
                            itemDificuldade = solicit.Ativo == 'S' ? true : false;

                            // Package codes are split on commas, so "P1,P2" gives two entries.
                            if(!string.IsNullOrWhiteSpace(solicit.ListaCodigoPpso))
                            {
                                solicitacao.PacotesPpso = new List<string>(solicit.ListaCodigoPpso.Split(","));
                            }

                            //Preenche Package midias
                            if (!string.IsNullOrWhiteSpace(solicit.ListaMidiaDescricao))
                            {
                                // One media entry per id in ListaMidias, each with images matched
                                // by code, tip texts of type "D" from the media rows and titled
                                // texts of type "T"; an id with no match still adds an empty media
                                // entry.
                                var pacoteMidia = new PacoteMidiaModel();
                                pacoteMidia.TituloPacote = solicit.ListaMidiaDescricao;

                                var lstMidia = new List<string>(solicit.ListaMidias.Split(","));
                                foreach (var midiaStr in lstMidia)
                                {
                                    var midia = new MidiaModel();

                                    foreach (var imgs in cdsmobMidiaImg.Where(x => x.Codigo == midiaStr).ToList())
                                    {
                                        midia.Imagens.Add(imgs.Descricao);
                                    }

                                    foreach (var cds in cdsMobMidia.Where(x => x.Id == midiaStr && !string.IsNullOrWhiteSpace(x.TextoDica)).ToList())
                                    {
                                        var texto = new MidiaTextoModel()
                                        {
                                            Tipo = "D",
                                            Texto = cds.TextoDica
                                        };
                                        midia.Textos.Add(texto);
                                    }

                                    foreach (var cds in cdsMidiaTexto.Where(x => x.IdMidia == midiaStr).ToList())
                                    {
                                        var texto = new MidiaTextoModel()
                                        {
                                            Tipo = "T",
                                            Titulo = cds.Titulo,
                                            Texto = cds.Texto
                                        };
                                        midia.Textos.Add(texto);
                                    }

                                    pacoteMidia.Midias.Add(midia);
                                }

                                solicitacao.PacoteMidias = pacoteMidia;
                            }

                            //Preenche videos dentro da solicitacao
                            if (!string.IsNullOrWhiteSpace(solicit.ListaVideos))
                            {
                                // Contains here is a substring test on the raw list text: with
                                // "10,12", the ids "1", "10", "2" and "12" all match.
                                solicitacao.VideosMidia = cdsVideosMidia.Where(x => solicit.ListaVideos.Contains(x.Id)).ToList();
                            }

                            itemRegra.SolicitacoesAssociadas.Add(solicitacao);
                        }

                        // Set after the loop, so an item without requests keeps false.
                        itemRegra.ItemDesgaste = itemDificuldade;
                    }
                }
            }
            return response;
        }

        private List<TipoGenericoModel> ObterMobMidiaImg(string bandeira)
        {
            // Image rows of the bandeira; MontaCondicaoMarca supplies the whole WHERE condition.
            var sql = @"
                            select 
                                ID_MIDIA as Codigo,
                                IMAGEM as Descricao
                            from 
                                VWB_MOB_MIDIAIMG 
                            where " + FuncoesGeraisUtils.MontaCondicaoMarca(bandeira) + @"
                            ";

            return Conexao.GetInstance().ObterLista<TipoGenericoModel>(sql, false);
        }

        private List<MidiaTextoDBModel> ObterMidiaTexto(string bandeira)
        {
            // Texts are ordered by media and then id, so each media's texts keep their sequence
            // when matched later.
            var sql = @"
                            select 
                                ID Id,
                                ID_MIDIA IdMidia,
                                TITULO Titulo,
                                TEXTO Texto
                            from VWB_MOB_MIDIATXT
                            where " + FuncoesGeraisUtils.MontaCondicaoMarca(bandeira) + @"
                            order by IdMidia, Id
                            ";

            return Conexao.GetInstance().ObterLista<MidiaTextoDBModel>(sql, false);
        }

        private List<VideoMidiaModel> ObterVideosMidia(string bandeira)
        {
            // Video rows of the bandeira, matched later against each rule's ListaVideos text.
            var sql = @"
                            select 
                                ID Id, 
                                DESCRICAO TituloVideo, 
                                URL UrlVideo 
                            from VWB_MOB_VIDEOS 
                            where " + FuncoesGeraisUtils.MontaCondicaoMarca(bandeira) + @"
                            ";

            return Conexao.GetInstance().ObterLista<VideoMidiaModel>(sql, false);
        }

        private List<MobMidiaDBModel> ObterMobMidia(string bandeira)
        {
            // The tip text is the smallest active tip text with the same id and brand, NULL when
            // there is none; NULL or blank tips add no "D" text later.
            var sql = @"
                            select 
                                A.ID Id, 
                                A.DESCRICAO Descricao, 
                                A.ID_DICA IdDica, 
                                (select min(B.TEXTO) from VWB_MOB_MIDIADICA B where B.ATIVO = 'S' and B.ID = A.ID_DICA and B.MARCA = A.MARCA) TextoDica 
                            from VWB_MOB_MIDIA A 
                            where " + FuncoesGeraisUtils.MontaCondicaoMarca(bandeira, "A") + @"
                            order by A.ID 
                            ";

            return Conexao.GetInstance().ObterLista<MobMidiaDBModel>(sql, false);
        }

        private List<SolicitacoesRegrasDBModel> ObterSolicitacoesRegras(string bandeira)
        {
            // Every rule starts with Ativo 'N'; all three tables must be active and share MARCA,
            // and rows are ordered by category then item, which the grouping in
            // CarregarRegrasItensCheckin relies on.
            var sql = @"
                            select B.ID_CATEGORIA IdCategoria, 
                                   A.ID_ITEMCHECK IdItemCheck, 
                                   A.ID_OPCAONOK IdOpcaoNok, 
                                   C.DESCRICAO DescricaoNok, 
                                   A.ID IdSolicitacao, 
                                   A.DESCRICAO DescricaoSolicitacao, 
                                   A.LISTA_MIDIAS ListaMidias, 
                                   A.OPERACAO Operacao, 
                                   A.CONDICAO_KM CondicaoKm, 
                                   A.TOLERANCIA_KM ToleranciaKm, 
                                   A.CONDICAO_TEMPO CondicaoTempo, 
                                   A.TOLERANCIA_TEMPO ToleranciaTempo, 
                                   A.LISTA_MIDIA_DESCRICAO ListaMidiaDescricao, 
                                   A.LISTA_CODIGO_PPSO ListaCodigoPpso, 
                                   A.LISTA_VIDEOS ListaVideos, 
                                   A.TIPO_CLASSIFICACAO TipoClassificacao, 
                                   'N' Ativo 
                              from VWB_MOB_SOLICITACAO A,  
                                   VWB_MOB_ITEMCHECK B, 
                                   VWB_MOB_OPCAONOK C 
                             where A.ID_ITEMCHECK = B.ID 
                               and A.ID_OPCAONOK = C.ID  
                               and A.ATIVO = 'S' 
                               and B.ATIVO = 'S' 
                               and C.ATIVO = 'S' 
                               and A.MARCA = B.MARCA
                               and A.MARCA = C.MARCA
                               and " + FuncoesGeraisUtils.MontaCondicaoMarca(bandeira, "A") + @"
                             order by B.ID_CATEGORIA, 
                                      A.ID_ITEMCHECK 
                            ";

            return Conexao.GetInstance().ObterLista<SolicitacoesRegrasDBModel>(sql, false);
        }

        private bool RegraAplica(bool isCondicaoKm, int condicao, int tolerancia, int kmAtual, DateTime dataVenda, string Tipo)
        {
            // A condition of 0 or less never applies.
            if (condicao <= 0)
            {
                return false;
            }

            // The -1 bounds make the first window match no valid value until a positive multiple
            // exists.
            int limiteMenorF = -1;
            int limiteMaiorF = -1;
            int limiteMenor;
            int limiteMaior;
            int multiplo;

            if (isCondicaoKm)
            {
                if (Tipo == "A")
                {
                    // Type "A" checks the multiple at or below the km and the next one. Condition
                    // 10000, tolerance 500, km 19800: multiple 1 gives 9500–10500 and multiple 2
                    // gives 19500–20500, where 19800 falls. Km 12000 falls in neither; km 400 has
                    // multiple 0 and is tested only against 9500–10500.
                    multiplo = kmAtual / condicao;
                    if (multiplo > 0)
                    {
                        limiteMenorF = (multiplo * condicao) - tolerancia;
                        limiteMaiorF = (multiplo * condicao) + tolerancia;
                    }
                    multiplo++;
                    limiteMenor = (multiplo * condicao) - tolerancia;
                    limiteMaior = (multiplo * condicao) + tolerancia;
                    return ((kmAtual >= limiteMenorF) && (kmAtual <= limiteMaiorF)) ||
                           ((kmAtual >= limiteMenor) && (kmAtual <= limiteMaior));
                }
                else if (Tipo == "B")
                {
                    // Type "B" applies from condition minus tolerance onward: 10000 and 500 apply
                    // from 9500.
                    return kmAtual >= (condicao - tolerancia);
                }
            }
            else
            {
                // Whole calendar months since the sale plus the leftover days at 30 per month,
                // truncated toward zero. A sale on day 20 read on day 10 fourteen calendar months
                // later gives 14 months and about -10 days, so 14; a sale on day 1 read on day 31
                // adds 30 / 30 = 1.
                var mesesDesdeVenda = ((DateTime.Now.Year - dataVenda.Year) * 12) + DateTime.Now.Month - dataVenda.Month;
                var quantDia = (DateTime.Now - dataVenda.AddMonths(mesesDesdeVenda)).Days;
                var mesesDosDias = quantDia != 0 ? quantDia / 30 : 0;
                var periodoMeses = mesesDesdeVenda + mesesDosDias;
                if (Tipo == "A")
                {
                    // Here the multiple is not incremented, so both windows are the same one
                    // around the multiple at or below the period: condition 12, tolerance 1 and 25
                    // months give 23–25 and apply, 26 months do not. With multiple 0 the window
                    // runs from -tolerance to +tolerance.
                    multiplo = periodoMeses / (condicao);
                    if (multiplo > 0)
                    {
                        limiteMenorF = (multiplo * condicao) - tolerancia;
                        limiteMaiorF = (multiplo * condicao) + tolerancia;
                    }
                    limiteMenor = (multiplo * condicao) - tolerancia;
                    limiteMaior = (multiplo * condicao) + tolerancia;
                    return ((periodoMeses >= limiteMenorF) && (periodoMeses <= limiteMaiorF)) ||
                            ((periodoMeses >= limiteMenor) && (periodoMeses <= limiteMaior));
                }
                else if (Tipo == "B")
                {
                    // Same as the mileage type "B", counted in months.
                    return periodoMeses >= (condicao - tolerancia);
                }
            }

            // Any Tipo other than "A" or "B" never applies.
            return false;
        }

        public BuscarVeiculoResponseModel BuscarVeiculo(BuscarVeiculoRequestModel parametros)
        {
            // AlimentaVeiculo gives null when neither key is sent; otherwise the km and rollover
            // count of the last order replace the vehicle's own values when present.
            var response = new BuscarVeiculoResponseModel();

            response.Veiculo = AlimentaVeiculo(parametros.Empresa, parametros.Chassi, parametros.Placa);

            if (response.Veiculo != null)
            {
                var resultadoKM = new OfiFichaSeguimentoModulo().ObterKMUltimaOS(parametros.Empresa, response.Veiculo.Chassi);

                if (resultadoKM != null)
                {
                    if (resultadoKM.NroVirada.HasValue)
                    {
                        response.Veiculo.NroVirada = resultadoKM.NroVirada.Value;
                    }

                    if (resultadoKM.Km.HasValue)
                    {
                        response.Veiculo.Quilometragem = resultadoKM.Km.Value;
                    }
                }
            }

            return response;
        }

        public BuscarAgendasResponseAgrupado CarregarAgendasApolloAgrupado(BuscarAgendasRequestAgrupado request)
        {
            // Inclusive list of days; an end before the start gives no days.
            var agendaData = GetDateRange(request.DataAgenda, request.DataAgendaFim);

            var resultado = new BuscarAgendasResponseAgrupado();

            // The first load, on the start date, supplies ParametrosAgenda and Resposta; the
            // per-day loop below loads that date again.
            var retorno = CarregarAgendasApollo(request, true);

            resultado.ParametrosAgenda = retorno.ParametrosAgenda;
            resultado.Resposta = retorno.Resposta;

            var agendas = new List<BuscarAgendasResponseComData>();

            foreach (var data in agendaData)
            {
                // DataAgenda on the caller's request is changed here and ends as the last day of
                // the range.
                request.DataAgenda = data;

                agendas.Add(new BuscarAgendasResponseComData()
                {
                    AgendasResponse = CarregarAgendasApollo(request, true),
                    DataAgenda = data
                });
            }

            // Regroups all days by consultant, company and dealer: each consultant's details come
            // from the first matching row, with one AgendamentosPorData per day it appears on.
            // CodigoConsultor goes through int.Parse, which throws on non-numeric text.
            resultado.AgendamentosPorConsultor = agendas.SelectMany(a => a.AgendasResponse.AgendasRecepcao)
                                        .GroupBy(ar => new { ar.CodigoConsultor, ar.EmpresaVendedor, ar.RevendaVendedor })
                                        .Select(g => new AgendamentosPorConsultor
                                        {
                                            DadosConsultor = new DadosConsultor
                                            {
                                                CodigoConsultor = int.Parse(g.Key.CodigoConsultor),
                                                NomeConsultor = g.First().NomeConsultor,
                                                CodigoUsuario = Convert.ToInt32(g.First().CodigoUsuario),
                                                StatusConsultor = g.First().StatusConsultor.ToString(),
                                                Foto = g.First().Foto,
                                                EmpresaVendedor = g.Key.EmpresaVendedor,
                                                RevendaVendedor = g.Key.RevendaVendedor
                                            },
                                            AgendamentosPorData = agendas.Where(ag => ag.AgendasResponse.AgendasRecepcao.Any(ar =>
                                                                            ar.CodigoConsultor == g.Key.CodigoConsultor
                                                                            && ar.EmpresaVendedor == g.Key.EmpresaVendedor
                                                                            && ar.RevendaVendedor == g.Key.RevendaVendedor
                                                                        ))
                                                                          .Select(dateAgendas => new AgendamentosPorData
                                                                          {
                                                                              DataAgendamento = dateAgendas.DataAgenda,
                                                                              Agendamentos = dateAgendas.AgendasResponse.AgendasRecepcao
                                                                                                                        .Where(ar =>
                                                                                                                                ar.CodigoConsultor == g.Key.CodigoConsultor
                                                                                                                                && ar.EmpresaVendedor == g.Key.EmpresaVendedor
                                                                                                                                && ar.RevendaVendedor == g.Key.RevendaVendedor
                                                                                                                                )
                                                                                                                        .SelectMany(ar => ar.Agendamentos)
                                                                                                                        .ToList()
                                                                          }).ToList()
                                        }).ToList();

            return resultado;
        }

        public static List<DateTime> GetDateRange(DateTime startDate, DateTime endDate)
        {
            // Times are dropped, so a start at 15:00 and an end two days later at 08:00 give three
            // days.
            List<DateTime> days = new List<DateTime>();

            for (DateTime date = startDate.Date; date <= endDate.Date; date = date.AddDays(1))
            {
                days.Add(date);
            }

            return days;
        }
    }

}
