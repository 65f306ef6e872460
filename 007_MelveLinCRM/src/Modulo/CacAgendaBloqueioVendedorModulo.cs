/*
 * Detects, lists, justifies and releases overdue CRM activities that block a salesperson's agenda.
 * A shared pair of SQL fragments (FROM and WHERE) defines which pending activity counts as
 * blocking. The read methods, the justification step and the manager release all build their
 * queries from that pair, so a change there affects every caller. Blocking applies only when
 * BloqueioDaAgendaAtivo finds the revenda's parameter set to S with a start date, and the window
 * then runs from that date's first hour to the end of yesterday. The expected flow is: a common
 * user is found blocked, lists the unjustified days, sends a motive and justification per day, and
 * a non-common user later lists those justified activities and releases them per seller. A
 * separate path handles only pending delivery activities, which are extended by one day through
 * the ficha's blocking date.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.CRM;
using MelveLin.DTO.Results.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;


namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Each method builds its SQL as text and runs it through DbContext. The only state kept
    /// between calls is BancoDados, so a new instance per request is enough, and the methods create
    /// the other modules they need on the spot.
    /// </summary>
    public class CacAgendaBloqueioVendedorModulo : BaseModulo
    {
        /// <summary>
        /// Turns the activity code into a "code - description" label returned as Atividade, and
        /// codes outside the list come back unchanged. The fragment ends with a comma, so it must
        /// be followed by more select columns, as ObterListaAgendasBloqueadas does with its Data
        /// and Hora columns. The codes match the list accepted by AGENDAS_BLOQUEADAS_SQL_WHERE, so
        /// adding a blocking activity means changing both.
        /// </summary>
        public const string SQL_ATIVIDADES_BLOQUEADAS = @" CASE CA.COD_ATIVIDADE
                                                                WHEN 'QUA' THEN 'QUA - QUALIFICAÇÃO'
                                                                WHEN 'APR' THEN 'APR - APRESENTAÇÃO DO PRODUTO'
                                                                WHEN 'TDR' THEN 'TDR - TEST-DRIVE'
                                                                WHEN 'NEG' THEN 'NEG - NEGOCIAÇÃO'
                                                                WHEN 'LIB' THEN 'LIB - LIBERAÇÃO'
                                                                WHEN 'ENT' THEN 'ENT - ENTREGA'
                                                                WHEN 'ACO' THEN 'ACO - ACOMPANHAMENTO'
                                                                WHEN 'FWP' THEN 'FWP - FOLLOW UP'
                                                                WHEN 'CVP' THEN 'CVP - COLABORAÇÃO DE VENDAS E POS-VENDAS'
                                                                WHEN 'RBV' THEN 'RBV - RECEPÇÃO DE BOAS-VINDAS'
                                                                WHEN 'COE' THEN 'COE - CONFIRMAÇÃO DE ENTREGA'
                                                                ELSE CA.COD_ATIVIDADE
                                                            END Atividade, ";

        /// <summary>
        /// Joins each activity to its contact, client, ficha and the seller the contact is
        /// forwarded to. These are inner joins, so an activity missing any of them never blocks. GM
        /// supplies the description of the blocking motive and stays null while the activity has
        /// none. The MODELO subquery resolves the model of interest per ficha in this order: the
        /// proposal's vehicle, then the order's model, then the interest's model. Its description
        /// falls back to DES_FAMILIA through COALESCE. Because MODELO is a left join, a ficha
        /// without any interest still returns its activity, with a null DesModelo.
        /// </summary>
        public const string AGENDAS_BLOQUEADAS_SQL_FROM = @" from CAC_ATIVIDADE CA
                                                            inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and CC.REVENDA = CA.REVENDA and CC.CONTATO = CA.CONTATO)
                                                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                                                            inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.FICHA = CA.FICHA)
                                                            inner join FAT_VENDEDOR FV on(FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                                                             left join GER_MOTIVO GM on (GM.EMPRESA = CA.EMPRESA and GM.REVENDA = CA.REVENDA and GM.MOTIVO = CA.MOTIVO_BLOQUEIO)
                                                             left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) MODELO_INTERESSE,
                                                                            CF.EMPRESA,
                                                                            CF.REVENDA,
                                                                            CF.FICHA
                                                                        from CAC_FICHA CF
                                                                        inner join (select EMPRESA,
                                                                                            REVENDA,
                                                                                            CONTATO,
                                                                                            FAMILIA,
                                                                                            MODELO
                                                                                    from CAC_INTERESSE
                                                                                    ) CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                        left join (select EMPRESA,
                                                                                            REVENDA,
                                                                                            PROPOSTA,
                                                                                            CONTATO,
                                                                                            VEICULO,
                                                                                            PEDIDO
                                                                                    from VEI_PROPOSTA
                                                                                    ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                        left join (select EMPRESA,
                                                                                            VEICULO,
                                                                                            MODELO
                                                                                    from VEI_VEICULO
                                                                                    ) VV on (VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
                                                                        left join (select EMPRESA,
                                                                                            PEDIDO,
                                                                                            MODELO
                                                                                    from VEI_PEDIDO
                                                                                    ) VPE on (VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
                                                                        left join (select EMPRESA,
                                                                                            FAMILIA,
                                                                                            MODELO,
                                                                                            DES_MODELO
                                                                                    from VEI_MODELO
                                                                                    ) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
                                                                        inner join (select EMPRESA,
                                                                                            FAMILIA,
                                                                                            DES_FAMILIA
                                                                                    from VEI_FAMILIA
                                                                                    ) VF on (VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))
                                                                    ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA) ";

        /// <summary>
        /// This is a format template. {0} takes the scope filter, written as a bare condition with
        /// no leading "and". {1} and {2} take timestamps already formatted for the database, and
        /// BETWEEN includes both. An activity blocks only when all of these hold: it is in status
        /// P, its code is listed, its ficha's temperature is not I, K or X, it is the latest
        /// activity with that code on its ficha, and the ficha has no pending EBR or RVN activity.
        /// For example, with NEG ids 10 and 15 on one ficha, only 15 can block. Callers append
        /// further "and" conditions after this text.
        /// </summary>
        public const string AGENDAS_BLOQUEADAS_SQL_WHERE = @" where {0}
                                                                and CF.TEMPERATURA not in ('I', 'K', 'X')
                                                                and CA.COD_ATIVIDADE in ('QUA', 'APR', 'TDR', 'NEG', 'LIB', 'ENT', 'ACO', 'FWP', 'CVP', 'RBV', 'COE')
                                                                and CA.STATUS = 'P'
                                                                and CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                                                                from CAC_ATIVIDADE CA2
                                                                                                where CA2.EMPRESA = CA.EMPRESA 
                                                                                                and CA2.REVENDA = CA.REVENDA 
                                                                                                and CA2.FICHA = CA.FICHA 
                                                                                                and CA2.COD_ATIVIDADE = CA.COD_ATIVIDADE),
                                                                                            -1)
                                                                and not exists (select CA3.ID_ATIVIDADE
                                                                                from CAC_ATIVIDADE CA3
                                                                                where CA3.EMPRESA = CA.EMPRESA
                                                                                and CA3.REVENDA = CA.REVENDA
                                                                                and CA3.FICHA = CA.FICHA
                                                                                and CA3.COD_ATIVIDADE = CA.COD_ATIVIDADE
                                                                                and CA3.ID_ATIVIDADE > CA.ID_ATIVIDADE) 
                                                                and not exists (select ID_ATIVIDADE
                                                                                from CAC_ATIVIDADE CA
                                                                                where CA.EMPRESA = CF.EMPRESA
                                                                                and CA.REVENDA = CF.REVENDA
                                                                                and CA.FICHA = CF.FICHA
                                                                                and CA.STATUS = 'P'
                                                                                and CA.COD_ATIVIDADE in ('EBR', 'RVN'))
                                                                and CA.DTA_CONTATO_AGENDADO between {1} and {2}";

        /// <summary>
        /// Database kind, read from ConexaoDat once per instance. ObterListaAgendasBloqueadas
        /// compares it with "ORACLE" to choose the date formatting. Every CNPUtils.DataHoraPSql
        /// call receives it, so timestamp literals are written for that database.
        /// </summary>
        private string BancoDados { get; set; }

        public CacAgendaBloqueioVendedorModulo()
        {
            this.BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Returns true when the seller has at least one pending delivery (ENT) activity, the
        /// latest ENT of its ficha, whose effective date is already past. The effective date is the
        /// ficha's DTA_USUARIO_BLOQUEADO when set, otherwise the scheduled contact date. Example:
        /// an ENT scheduled two days ago with no ficha date resolves to two days ago, which is
        /// before CURRENT_TIMESTAMP, so it counts. Once DesbloquearAgendaVendedor writes tomorrow
        /// into the ficha, the same activity stops counting until that time passes. The contact
        /// joined here is the ficha's main contact, not the activity's contact as in
        /// AGENDAS_BLOQUEADAS_SQL_FROM.
        /// </summary>
        public bool VerificarAgendaBloqueioVendedor(VerificarAgendaBloqueoVendedorModelRQ request)
        {
            string sql = $@"select count(0) QtdRegistro
                              from CAC_ATIVIDADE CA
                             inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and
                                                         CF.REVENDA = CA.REVENDA and
                                                         CF.FICHA = CA.FICHA)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and
                                                           CC.REVENDA = CA.REVENDA and
                                                           CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and
                                                            FV.REVENDA = CC.REVENDA and
                                                            FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and 
                                                           VP.REVENDA = CF.REVENDA and 
                                                           VP.CONTATO = CF.CONTATO_PRINCIPAL)
                             left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and 
                                                          VV.VEICULO = VP.VEICULO)
                             left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA and 
                                                          VPE.PEDIDO = VP.PEDIDO)
                             inner join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and
                                                             CI.REVENDA = CC.REVENDA and
                                                             CI.CONTATO = CC.CONTATO)
                             inner join VEI_MODELO VM on (VM.EMPRESA = CI.EMPRESA and
                                                           VM.MODELO = coalesce(VV.MODELO, coalesce(VPE.MODELO,CI.MODELO)))
                         where CA.COD_ATIVIDADE = 'ENT'
                           and CA.STATUS = 'P'
                           and coalesce(CF.DTA_USUARIO_BLOQUEADO, CA.DTA_CONTATO_AGENDADO) < CURRENT_TIMESTAMP
                           and CA.EMPRESA = {request.Empresa}
                           and CA.REVENDA = {request.Revenda}
                           and CC.USUARIO_ENCAMINHADO = {request.Usuario}
                           and CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                             from CAC_ATIVIDADE CA2
                                                            where CA2.EMPRESA = CA.EMPRESA 
                                                              and CA2.REVENDA = CA.REVENDA 
                                                              and CA2.FICHA = CA.FICHA 
                                                              and CA2.COD_ATIVIDADE = CA.COD_ATIVIDADE),
                                                          -1)";

            // Only zero versus nonzero matters, so rows repeated by the proposal or interest joins
            // do not change the answer. Fichas without a matching CAC_INTERESSE and VEI_MODELO row
            // are not counted, because both are inner joins.
            return DbContext.ObterScalar<int>(sql) > 0;
        }

        /// <summary>
        /// Releases one ficha by moving its DTA_USUARIO_BLOQUEADO to now plus one day. That is the
        /// date VerificarAgendaBloqueioVendedor and ObterAgendasBloqueadasVendedor compare with the
        /// current time. The method then records a providência noting the release.
        /// </summary>
        public void DesbloquearAgendaVendedor(DesbloqueioAgendaVendedorModelRQ request)
        {
            // The new date comes from the application clock, while the reading queries compare
            // against the database's CURRENT_TIMESTAMP. DataHoraPSql receives BancoDados so the
            // literal matches the connected database.
            string sqlConcentrador = $@"update CAC_FICHA
                               set DTA_USUARIO_BLOQUEADO = {CNPUtils.DataHoraPSql(DateTime.Now.AddDays(1), BancoDados)}
                             where EMPRESA = {request.Empresa}
                               and REVENDA = {request.Revenda}
                               and FICHA = {request.Ficha} ";

            // The empty anonymous object passes no parameters, because every value is already
            // written into the SQL text.
            DbContext.Execute(sqlConcentrador, new { });

            int usuarioEncaminhado;
            int formaContato;

            // The forwarded user and the contact form are read from the contact through out
            // parameters. The providência is therefore filed under the contact's forwarded user,
            // not under whoever called this method.
            new CacContatoModulo().ObterUsuarioFormaContato(request.Empresa, request.Revenda, request.Contato, out usuarioEncaminhado, out formaContato);

            // The fixed text and the "BLQ" code identify this providência as an agenda release.
            // The form of contact is passed twice, and the remaining flags are passed as they
            // stand.
            new CacProvidenciaModulo().IncluirProvidencia(request.Empresa, request.Revenda, request.Contato, usuarioEncaminhado, -1, formaContato, formaContato, 
                "Desbloqueio da agenda realizado", null, -1, false, "BLQ", "S", "N", "M", null, null, null);
        }

        /// <summary>
        /// Lists every seller's pending delivery activity in the empresa and revenda that
        /// VerificarAgendaBloqueioVendedor would count. It uses the same joins and conditions,
        /// without the seller filter. DtaAgendamento returns the effective date, so a ficha
        /// released by DesbloquearAgendaVendedor shows its new date. Potencial turns the
        /// temperature letter into a label, and letters missing from the CASE come back null.
        /// Atividade is always ENTREGA, because only ENT rows pass the filter.
        /// </summary>
        public List<ObterAgendasBloqueadasVendedorModelRS> ObterAgendasBloqueadasVendedor(ObterAgendasBloqueadasVendedorModelRQ request)
        {
            string sql = $@"select FV.NOME NomeVendedor,
                                   CA.DTA_ATIVIDADE DtaAtividade,
                                   case CA.COD_ATIVIDADE
                                      when 'ENT' then 'ENTREGA'
                                   end Atividade,
                                   CA.OBSERVACAO ComentarioAgenda,
                                   CA.FICHA Ficha,
                                   CA.CONTATO Contato, 
                                   FC.NOME NomeCliente,
                                   VM.DES_MODELO DesModelo,
                                   case CF.TEMPERATURA
                                      when 'A' then 'HOT'
                                      when 'B' then 'PROSPECT'
                                      when 'S' then 'INICIADO ATENDIMENTO'
                                      when 'D' then 'BUSCA E RESGATE'
                                      when 'E' then 'ENTREGUE'
                                      when 'F' then 'FATURADO'
                                      when 'I' then 'INATIVA'
                                      when 'K' then 'DESISTÊNCIA'
                                      when 'P' then 'NEGÓCIO FECHADO'
                                      when 'U' then 'FIRM ORDER'
                                      when 'X' then 'VENDA PERDIDA'
                                   end Potencial,
                                   coalesce(CF.DTA_USUARIO_BLOQUEADO, CA.DTA_CONTATO_AGENDADO) DtaAgendamento
                              from CAC_ATIVIDADE CA
                             inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and
                                                         CF.REVENDA = CA.REVENDA and
                                                         CF.FICHA = CA.FICHA)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and
                                                           CC.REVENDA = CA.REVENDA and
                                                           CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and
                                                            FV.REVENDA = CC.REVENDA and
                                                            FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and 
                                                           VP.REVENDA = CF.REVENDA and 
                                                           VP.CONTATO = CF.CONTATO_PRINCIPAL)
                             left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and 
                                                          VV.VEICULO = VP.VEICULO)
                             left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA and 
                                                          VPE.PEDIDO = VP.PEDIDO)
                             inner join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and
                                                             CI.REVENDA = CC.REVENDA and
                                                             CI.CONTATO = CC.CONTATO)
                             inner join VEI_MODELO VM on (VM.EMPRESA = CI.EMPRESA and
                                                           VM.MODELO = coalesce(VV.MODELO, coalesce(VPE.MODELO,CI.MODELO)))
                             where CA.COD_ATIVIDADE = 'ENT'
                               and CA.STATUS = 'P'
                               and coalesce(CF.DTA_USUARIO_BLOQUEADO, CA.DTA_CONTATO_AGENDADO) < CURRENT_TIMESTAMP
                               and CA.EMPRESA = {request.Empresa}
                               and CA.REVENDA = {request.Revenda}
                               and CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                                 from CAC_ATIVIDADE CA2
                                                                where CA2.EMPRESA = CA.EMPRESA 
                                                                  and CA2.REVENDA = CA.REVENDA 
                                                                  and CA2.FICHA = CA.FICHA 
                                                                  and CA2.COD_ATIVIDADE = CA.COD_ATIVIDADE),
                                                                -1)";
            return DbContext.ObterLista<ObterAgendasBloqueadasVendedorModelRS>(sql);
        }

        /// <summary>
        /// Tells whether a common user is currently blocked. There must be an active parameter and
        /// at least one blocking activity, not yet released, between the first hour of the start
        /// date and the last hour of yesterday. Any of these returns false without querying
        /// activities: a user for whom UsuarioComum is false, no parameter row, BloqueiaAgenda
        /// other than "S", or no start date.
        /// </summary>
        public bool UsuarioComAgendaBloqueada(AgendasBloqueadasUsuarioRequest Request)
        {
            if (new UsuariosModulo().UsuarioComum(Request.Usuario))
            {
                ToyBloqueioAgendaModel model = BloqueioDaAgendaAtivo(Request.Empresa, Request.Revenda);

                if (model != null && !string.IsNullOrEmpty(model.BloqueiaAgenda))
                {
                    if (model.BloqueiaAgenda == "S")
                    {
                        if (model.DtaBloqueioAgenda.HasValue)
                        {
                            // Activities scheduled today fall outside the window, so a user is
                            // blocked only by days that are already over. Example: with the start
                            // date five days ago at 15:00, the range runs from that day's first
                            // hour to yesterday's last hour, covering five whole days. No
                            // MOTIVO_BLOQUEIO filter is applied, so a justified activity keeps
                            // blocking while AGENDA_DESBLOQUEADA is N or null.
                            string sql = $@"select count(0) 
                                   {AGENDAS_BLOQUEADAS_SQL_FROM}
                                   {string.Format(AGENDAS_BLOQUEADAS_SQL_WHERE, $" CA.EMPRESA = {Request.Empresa} and CA.REVENDA = {Request.Revenda} and CC.USUARIO_ENCAMINHADO = {Request.Usuario} ",
                                                                                  CNPUtils.DataHoraPSql(model.DtaBloqueioAgenda.GetValueOrDefault().PrimeiraHora(), BancoDados),
                                                                                  CNPUtils.DataHoraPSql(DateTime.Now.AddDays(-1).UltimaHora(), BancoDados))} 
                                   and coalesce(CA.AGENDA_DESBLOQUEADA,'N') = 'N' ";

                            return DbContext.ObterScalar<int>(sql) > 0;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the list of unjustified blocking activities that a common user must explain, one
        /// entry per day. It applies the same gate as UsuarioComAgendaBloqueada. When any step of
        /// the gate fails it returns an empty list, never null.
        /// </summary>
        public List<AgendasBloqueadasUsuarioResult> ObterAgendasBloqueadasUsuario(AgendasBloqueadasUsuarioRequest Request)
        {
            List<AgendasBloqueadasUsuarioResult> AgendasBloqueadasUsuario = new List<AgendasBloqueadasUsuarioResult>();

            if (new UsuariosModulo().UsuarioComum(Request.Usuario))
            {
                ToyBloqueioAgendaModel model = BloqueioDaAgendaAtivo(Request.Empresa, Request.Revenda);

                if (model != null && !string.IsNullOrEmpty(model.BloqueiaAgenda))
                {
                    if (model.BloqueiaAgenda == "S")
                    {
                        if (model.DtaBloqueioAgenda.HasValue)
                        {
                            // The extra filter keeps only activities with no motive yet. Days
                            // already justified therefore leave this list, even though they still
                            // block in UsuarioComAgendaBloqueada. Released rows are not excluded
                            // here, so only the motive decides. ObterListaAgendasBloqueadas widens
                            // both the block start date and yesterday to whole days.
                            List<ObterAgendasBloqueadasModel> listaAgendas = ObterListaAgendasBloqueadas(Request.Empresa,
                                                                                                         Request.Revenda,
                                                                                                         Request.Usuario,
                                                                                                         (DateTime)model.DtaBloqueioAgenda,
                                                                                                         DateTime.Now.AddDays(-1),
                                                                                                         " and CA.MOTIVO_BLOQUEIO is NULL ");

                            // Data is the dd/mm/yyyy text from the query. Distinct days are sorted
                            // by their ToDate value, because sorting the text puts "01/04" before
                            // "02/03" even though it is the later day.
                            foreach (string Data in listaAgendas.Select(x => x.Data).Distinct().OrderBy(x => x.ToDate()).ToList())
                            {
                                AgendasBloqueadasUsuarioResult ABU = new AgendasBloqueadasUsuarioResult();
                                // The entry is added before it is filled. It is the same object,
                                // so the assignments below still show in the returned list.
                                AgendasBloqueadasUsuario.Add(ABU);
                                
                                ABU.DataAgenda = Data.ToDate();
                                // Motive -1 and empty texts mark the day as not yet justified.
                                // JustificarAgendasBloqueadasUsuario treats a motive of zero or
                                // less as not chosen.
                                ABU.MotivoBloqueio = -1;
                                ABU.DescricaoMotivo = "";
                                ABU.Justificativa = "";
                                ABU.Agendas = new List<DadosAgendasBloqueadasUsuarioResult>();

                                // Both database branches produce Hora as zero-padded HH:MM text,
                                // so ordering the text gives time order within the day.
                                foreach (ObterAgendasBloqueadasModel ListaAgendaSemMotivo in listaAgendas.Where(x => x.Data == Data).OrderBy(x => x.Hora).ToList())
                                {
                                    ABU.Agendas.Add(new DadosAgendasBloqueadasUsuarioResult
                                    {
                                        Hora = ListaAgendaSemMotivo.Hora,
                                        Atividade = ListaAgendaSemMotivo.Atividade,
                                        Comentario = ListaAgendaSemMotivo.Comentario,
                                        Ficha = ListaAgendaSemMotivo.Ficha,
                                        NomeCliente = ListaAgendaSemMotivo.NomeCliente,
                                        DesModelo = ListaAgendaSemMotivo.DesModelo,
                                        DtaAgendamento = ListaAgendaSemMotivo.DtaAgendamento,
                                        Potencial = ListaAgendaSemMotivo.Potencial
                                    });
                                }
                            }
                        }
                    }
                }
            }

            return AgendasBloqueadasUsuario;
        }

        /// <summary>
        /// Collects every problem before raising, so the caller receives all messages in one
        /// PreconditionFailed (412) error. Only a negative Usuario is rejected, and zero passes.
        /// For each entry, a motive without text, or text without a motive, is an error. An entry
        /// with neither is allowed and is later skipped. At least one entry must have both, so an
        /// empty AgendasJustificadas list fails with the last message.
        /// </summary>
        private void ValidarJustificativas(JustificarAgendasBloqueadasUsuarioRequest Request)
        {
            ExceptionList lista = new ExceptionList();

            if (Request.Empresa <= 0)
            {
                lista.AddMessage("Empresa não informada.");
            }
            if (Request.Revenda <= 0)
            {
                lista.AddMessage("Revenda não informada.");
            }
            if (Request.Usuario < 0)
            {
                lista.AddMessage("Usuário não informado.");
            }

            bool Justificada = false;
            foreach (var justificativa in Request.AgendasJustificadas)
            {
                if (justificativa.MotivoBloqueio > 0 && string.IsNullOrEmpty(justificativa.Justificativa))
                {
                    lista.AddMessage("Justificativa não informada.");
                }
                if (justificativa.MotivoBloqueio <= 0 && !string.IsNullOrEmpty(justificativa.Justificativa))
                {
                    lista.AddMessage("Motivo não informado.");
                }
                if (justificativa.MotivoBloqueio > 0 && !string.IsNullOrEmpty(justificativa.Justificativa))
                {
                    Justificada = true;
                }
            }
            if (!Justificada)
            {
                lista.AddMessage("Nenhuma agenda justificativa.");
            }

            lista.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Records the motive and justification on every blocking activity of each fully filled
        /// day. Validation runs first and throws on any half-filled entry, so nothing is written
        /// when one day is inconsistent. Returns the success message when at least one activity was
        /// updated. Otherwise it returns an empty string, which happens when no blocking activity
        /// remains on the chosen days.
        /// </summary>
        public string JustificarAgendasBloqueadasUsuario(JustificarAgendasBloqueadasUsuarioRequest Request)
        {
            string retorno = "";

            ValidarJustificativas(Request);

            CacAtividadeModulo CAM = new CacAtividadeModulo();

            foreach (var justificativa in Request.AgendasJustificadas)
            {
                // Entries with neither motive nor text passed validation and are ignored here.
                if (justificativa.MotivoBloqueio > 0 && !string.IsNullOrEmpty(justificativa.Justificativa))
                {

                    // The window is the single day of DataAgenda, from its first hour to its last,
                    // scoped to the requesting user. No motive or release filter is added, so an
                    // activity already justified on that day is justified again with the new
                    // values.
                    string sqlJ = $@" select CA.ID_ATIVIDADE as IdAtividade,
                                        CA.EMPRESA,
                                        CA.REVENDA,
                                        CA.CONTATO,
                                        CA.FICHA
                                        {AGENDAS_BLOQUEADAS_SQL_FROM}
                                        {string.Format(AGENDAS_BLOQUEADAS_SQL_WHERE, $" CA.EMPRESA = {Request.Empresa} and CA.REVENDA = {Request.Revenda} and CC.USUARIO_ENCAMINHADO = {Request.Usuario} ",
                                                                                      CNPUtils.DataHoraPSql(justificativa.DataAgenda.PrimeiraHora(), BancoDados),
                                                                                      CNPUtils.DataHoraPSql(justificativa.DataAgenda.UltimaHora(), BancoDados))} ";

                    var retJ = DbContext.ObterLista<CacAtividadePkModel>(sqlJ);
                    foreach (CacAtividadePkModel registro in retJ)
                    {
                        // DataJustificativa is the application time, taken again for each
                        // activity. AgendaDesbloqueada "N" is the exact value
                        // ObterAgendasJustificadas and DesbloquearAgendasJustificadas require
                        // before they list or release an activity.
                        var item = new JustificarAtividadeModel()
                        {
                            IdAtividade = registro.IdAtividade,
                            Empresa = registro.Empresa,
                            Revenda = registro.Revenda,
                            Contato = registro.Contato,
                            Ficha = registro.Ficha,
                            DataJustificativa = DateTime.Now,
                            MotivoBloqueio = justificativa.MotivoBloqueio,
                            JustificativaBloqueio = justificativa.Justificativa,
                            AgendaDesbloqueada = "N"
                        };

                        CAM.UsuarioJustificativa(item);
                        // The message is set on the first updated activity, and later ones leave
                        // it unchanged.
                        if (string.IsNullOrEmpty(retorno))
                        {
                            retorno = "Agendas Justificadas com sucesso!";
                        }
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Lists justified but not yet released blocking activities for review, grouped by seller
        /// and then by day and justification. A positive UsuarioLogado that UsuarioComum reports as
        /// common is rejected. Zero or a negative value skips that check. A Request.Usuario of -1
        /// or lower lists every seller of the revenda, and any other value lists only that seller.
        /// </summary>
        public List<ObterAgendasJustificadasResult> ObterAgendasJustificadas(ObterAgendasJustificadasRequest Request)
        {
            List<ObterAgendasJustificadasResult> Retorno = new List<ObterAgendasJustificadasResult>();

            if (Request.UsuarioLogado > 0)
            {
                if (new UsuariosModulo().UsuarioComum(Request.UsuarioLogado))
                {
                    // GetHashCode on an enum value returns its underlying number, so the status
                    // code passed is 412.
                    throw new BeltaroException("Somente Gerentes/Admin podem desbloquear agendas justificadas.", null, HttpStatusCode.PreconditionFailed.GetHashCode());
                }
            }

            ToyBloqueioAgendaModel model = BloqueioDaAgendaAtivo(Request.Empresa, Request.Revenda);

            if (model != null && !string.IsNullOrEmpty(model.BloqueiaAgenda))
            {
                if (model.BloqueiaAgenda == "S")
                {
                    if (model.DtaBloqueioAgenda.HasValue)
                    {
                        // Coalescing to 'X' makes a null AGENDA_DESBLOQUEADA fail the test, so
                        // only activities explicitly marked N are listed. N is what
                        // JustificarAgendasBloqueadasUsuario sets, and activities marked S are
                        // excluded. No motive filter is added here, so only the N marker decides.
                        List<ObterAgendasBloqueadasModel> listaAgendas = ObterListaAgendasBloqueadas(Request.Empresa,
                                                                                                     Request.Revenda,
                                                                                                     Request.Usuario,
                                                                                                     (DateTime)model.DtaBloqueioAgenda,
                                                                                                     DateTime.Now.AddDays(-1),
                                                                                                     " and coalesce(CA.AGENDA_DESBLOQUEADA,'X') = 'N' ");

                        // Produces one entry per seller, keyed on user and name and ordered by
                        // name. Each group is reduced to its key, because the rows are filtered
                        // again per seller below.
                        foreach (var Vendedor in listaAgendas
                                                    .GroupBy(DadosItem => new
                                                    {
                                                        DadosItem.UsuarioVendedor,
                                                        DadosItem.NomeVendedor
                                                    })
                                                    .OrderBy(DadosItemGroup => DadosItemGroup.Key.NomeVendedor)
                                                    .Select(DadosItemGroup => new { DadosItemGroup.Key.UsuarioVendedor, DadosItemGroup.Key.NomeVendedor })
                                                    .ToList())
                        {
                            ObterAgendasJustificadasResult ORAJ = new ObterAgendasJustificadasResult();
                            Retorno.Add(ORAJ);

                            ORAJ.Empresa = Request.Empresa;
                            ORAJ.Revenda = Request.Revenda;
                            ORAJ.Usuario = Vendedor.UsuarioVendedor;
                            ORAJ.NomeUsuario = Vendedor.NomeVendedor;
                            ORAJ.Datas = new List<AgendasBloqueadasUsuarioResult>();

                            // Within a seller, rows are grouped on day, motive, description and
                            // justification together, so a day appears more than once when its
                            // activities carry different justifications. Example: two activities
                            // on the same day, one with motive 3 and one with motive 5, yield two
                            // day entries holding one activity each. Groups are ordered by the
                            // ToDate value of the dd/mm/yyyy text.
                            foreach (var Data in listaAgendas
                                                .Where(x => x.UsuarioVendedor == Vendedor.UsuarioVendedor)
                                                .ToList()
                                                .Where(x => x.UsuarioVendedor == Vendedor.UsuarioVendedor)
                                                .ToList()
                                                .GroupBy(DadosItem => new
                                                {
                                                    DadosItem.Data,
                                                    DadosItem.MotivoBloqueio,
                                                    DadosItem.DescricaoMotivo,
                                                    DadosItem.Justificativa
                                                })
                                                .OrderBy(DadosItemGroup => DadosItemGroup.Key.Data.ToDate())
                                                .Select(DadosItemGroup => new
                                                {
                                                    DadosItemGroup.Key.Data,
                                                    DadosItemGroup.Key.MotivoBloqueio,
                                                    DadosItemGroup.Key.DescricaoMotivo,
                                                    DadosItemGroup.Key.Justificativa
                                                })
                                                .ToList())
                            {
                                AgendasBloqueadasUsuarioResult ABU = new AgendasBloqueadasUsuarioResult();
                                ORAJ.Datas.Add(ABU);

                                ABU.DataAgenda = Data.Data.ToDate();
                                ABU.MotivoBloqueio = Data.MotivoBloqueio;
                                ABU.DescricaoMotivo = Data.DescricaoMotivo;
                                ABU.Justificativa = Data.Justificativa;
                                ABU.Agendas = new List<DadosAgendasBloqueadasUsuarioResult>();

                                // Rows are matched back to their group on the same four keys.
                                // String equality treats two null descriptions as equal, so
                                // activities whose motive has no GM row still land in their group.
                                foreach (ObterAgendasBloqueadasModel ListaAgendaSemMotivo in listaAgendas
                                                                                        .Where(x => x.UsuarioVendedor == Vendedor.UsuarioVendedor)
                                                                                        .ToList()
                                                                                        .Where(x => x.Data == Data.Data &&
                                                                                        x.MotivoBloqueio == Data.MotivoBloqueio &&
                                                                                        x.DescricaoMotivo == Data.DescricaoMotivo &&
                                                                                        x.Justificativa == Data.Justificativa)
                                                                                        .OrderBy(x => x.Hora).ToList())
                                {
                                    ABU.Agendas.Add(new DadosAgendasBloqueadasUsuarioResult
                                    {
                                        Hora = ListaAgendaSemMotivo.Hora,
                                        Atividade = ListaAgendaSemMotivo.Atividade,
                                        Comentario = ListaAgendaSemMotivo.Comentario,
                                        Ficha = ListaAgendaSemMotivo.Ficha,
                                        NomeCliente = ListaAgendaSemMotivo.NomeCliente,
                                        DesModelo = ListaAgendaSemMotivo.DesModelo,
                                        DtaAgendamento = ListaAgendaSemMotivo.DtaAgendamento,
                                        Potencial = ListaAgendaSemMotivo.Potencial
                                    });
                                }
                            }
                        }
                    }
                }
            }

            return Retorno;
        }

        /// <summary>
        /// Collects all request problems and raises them together as PreconditionFailed. A
        /// UsuarioLogado of zero passes without the role check, a negative value is rejected, and a
        /// positive one must not be a common user. At least one seller must be flagged
        /// DesbloquearAgenda. Each flagged seller needs a Usuario of zero or more, and unflagged
        /// sellers are not checked.
        /// </summary>
        private void ValidarDesbloquearAgendasJustificadas(DesbloquearAgendasJustificadasRequest Request)
        {
            ExceptionList lista = new ExceptionList();

            if (Request.Empresa <= 0)
            {
                lista.AddMessage("Empresa não informada.");
            }
            if (Request.Revenda <= 0)
            {
                lista.AddMessage("Revenda não informada.");
            }
            if (Request.UsuarioLogado < 0)
            {
                lista.AddMessage("Usuário não informado.");
            }
            else
            {
                if (Request.UsuarioLogado > 0)
                {
                    if (new UsuariosModulo().UsuarioComum(Request.UsuarioLogado))
                    {
                        lista.AddMessage("Somente Gerentes/Admin podem desbloquear agendas justificadas.");
                    }
                }
            }

            bool DesbloquarAlgumaAgenda = false;

            foreach (var Usuarios in Request.UsuariosVendedores)
            {
                if (Usuarios.DesbloquearAgenda)
                {
                    DesbloquarAlgumaAgenda = true;

                    if (Usuarios.Usuario < 0)
                    {
                        lista.AddMessage("Usuário da agenda não informado.");
                    }
                }
            }

            if (!DesbloquarAlgumaAgenda)
            {
                lista.AddMessage("Selecionar usuário(s) para desbloqueio de agenda(s).");
            }

            lista.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Releases the justified activities of each flagged seller within the active blocking
        /// window. If the parameter is off, missing or has no start date, nothing changes and an
        /// empty string is returned. The same happens when no activity matches.
        /// </summary>
        public string DesbloquearAgendasJustificadas(DesbloquearAgendasJustificadasRequest Request)
        {
            string Retorno = "";
            DateTime DataAgendasDesbloqueadas = DateTime.Now;

            ValidarDesbloquearAgendasJustificadas(Request);

            ToyBloqueioAgendaModel model = BloqueioDaAgendaAtivo(Request.Empresa, Request.Revenda);
            if (model != null)
            {
                if (!string.IsNullOrEmpty(model.BloqueiaAgenda))
                {
                    if (model.BloqueiaAgenda == "S")
                    {
                        if (model.DtaBloqueioAgenda.HasValue)
                        {
                            CacAtividadeModulo CAM = new CacAtividadeModulo();
                            
                            foreach (var Usuario in Request.UsuariosVendedores)
                            {
                                if (Usuario.DesbloquearAgenda)
                                {
                                    // Uses the same window as UsuarioComAgendaBloqueada, so
                                    // activities scheduled today are never released here. Only
                                    // rows explicitly marked N with a positive motive qualify. A
                                    // day must therefore be justified through
                                    // JustificarAgendasBloqueadasUsuario before it can be
                                    // released.
                                    string sqlJ = $@" select CA.ID_ATIVIDADE as IdAtividade,
                                        CA.EMPRESA,
                                        CA.REVENDA,
                                        CA.CONTATO,
                                        CA.FICHA
                                        {AGENDAS_BLOQUEADAS_SQL_FROM}
                                        {string.Format(AGENDAS_BLOQUEADAS_SQL_WHERE, $" CA.EMPRESA = {Request.Empresa} and CA.REVENDA = {Request.Revenda} and CC.USUARIO_ENCAMINHADO = {Usuario.Usuario} ",
                                                                                    CNPUtils.DataHoraPSql(model.DtaBloqueioAgenda.GetValueOrDefault().PrimeiraHora(), BancoDados),
                                                                                    CNPUtils.DataHoraPSql(DateTime.Now.AddDays(-1).UltimaHora(), BancoDados))} and coalesce(CA.AGENDA_DESBLOQUEADA,'X') = 'N' and CA.MOTIVO_BLOQUEIO > 0 ";

                                    var retJ = DbContext.ObterLista<CacAtividadePkModel>(sqlJ);
                                    foreach (CacAtividadePkModel registro in retJ)
                                    {
                                        // Only the key fields and AgendaDesbloqueada "S" are set.
                                        // Once S is stored, the activity no longer matches the N
                                        // tests in UsuarioComAgendaBloqueada and
                                        // ObterAgendasJustificadas, so it stops blocking and
                                        // leaves the review list.
                                        var item = new JustificarAtividadeModel()
                                        {
                                            IdAtividade = registro.IdAtividade,
                                            Empresa = registro.Empresa,
                                            Revenda = registro.Revenda,
                                            Contato = registro.Contato,
                                            Ficha = registro.Ficha,
                                            AgendaDesbloqueada = "S"
                                        };

                                        CAM.DesbloquearAgenda(item);
                                        if (string.IsNullOrEmpty(Retorno))
                                        {
                                            Retorno = "Agendas desbloqueadas com sucesso!";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Retorno;
        }

        /// <summary>
        /// Central query behind the per-day and per-seller lists. It returns every blocking
        /// activity of the revenda scheduled between the whole days of DataIni and DataFim, ordered
        /// by scheduled date. A Usuario of -1 or lower drops the seller filter. SqlFiltros is
        /// appended verbatim after the WHERE fragment, so it must start with "and". The empty
        /// default adds nothing.
        /// </summary>
        public List<ObterAgendasBloqueadasModel> ObterListaAgendasBloqueadas(int Empresa,
                                                                             int Revenda,
                                                                             int Usuario,
                                                                             DateTime DataIni,
                                                                             DateTime DataFim,
                                                                             string SqlFiltros = "")
        {
            string sqlhora;
            // Both branches must produce Data as dd/mm/yyyy and Hora as HH:MM text, because the
            // callers group on Data, convert it with ToDate and order by Hora. Any value other
            // than "ORACLE" takes the SQL Server branch.
            if (BancoDados == "ORACLE")
            {
                sqlhora = $@" To_Char(CA.DTA_CONTATO_AGENDADO, 'dd/mm/yyyy') as Data,
                                 To_Char(CA.DTA_CONTATO_AGENDADO, 'HH24:MI') as Hora, ";
            }
            else
            {
                // Style 103 gives dd/mm/yyyy, and style 108 gives hh:mi:ss cut to five characters
                // to drop the seconds. Each branch ends with a comma because OBSERVACAO follows in
                // the select.
                sqlhora = $@" convert(varchar, CA.DTA_CONTATO_AGENDADO,103) as Data,
                                 SUBSTRING(convert(varchar, CA.DTA_CONTATO_AGENDADO,108),1,5) as Hora,";
            }

            // Aliases such as UsuarioVendedor, MotivoBloqueio, Justificativa and Data match the
            // properties of ObterAgendasBloqueadasModel. DtaAgendamento here is the raw scheduled
            // date, not the effective date returned by ObterAgendasBloqueadasVendedor.
            // PrimeiraHora and UltimaHora widen DataIni and DataFim to whole days.
            string sql = $@" select CA.EMPRESA,
                                    CA.REVENDA,
                                    FV.USUARIO as UsuarioVendedor,
                                    FV.NOME as NomeVendedor,
                                    CA.MOTIVO_BLOQUEIO as MotivoBloqueio,
                                    GM.DES_MOTIVO as DescricaoMotivo,
                                    CA.JUSTIFICATIVA_BLOQUEIO as Justificativa,
                                    {SQL_ATIVIDADES_BLOQUEADAS}
                                    {sqlhora}
                                    CA.OBSERVACAO as Comentario,
                                    CA.FICHA,
                                    FC.NOME as NomeCliente,
                                    MODELO.MODELO_INTERESSE as DesModelo,
                                    case CF.TEMPERATURA
		                                when 'A' then 'HOT'
		                                when 'B' then 'PROSPECT'
		                                when 'S' then 'INICIADO ATENDIMENTO'
		                                when 'D' then 'BUSCA E RESGATE'
		                                when 'E' then 'ENTREGUE'
		                                when 'F' then 'FATURADO'
		                                when 'I' then 'INATIVA'
		                                when 'K' then 'VENDA PERDIDA'
		                                when 'P' then 'NEGÓCIO FECHADO'
		                                when 'U' then 'FIRM ORDER'
		                                when 'X' then 'VENDA PERDIDA'
		                            end Potencial,
                                    CA.DTA_CONTATO_AGENDADO as DtaAgendamento
                                {AGENDAS_BLOQUEADAS_SQL_FROM}
                                {string.Format(AGENDAS_BLOQUEADAS_SQL_WHERE, $" CA.EMPRESA = {Empresa} and CA.REVENDA = {Revenda} {(Usuario > -1 ? $" and CC.USUARIO_ENCAMINHADO = {Usuario} " : "")} ",
                                                                                CNPUtils.DataHoraPSql(DataIni.PrimeiraHora(), BancoDados),
                                                                                CNPUtils.DataHoraPSql(DataFim.UltimaHora(), BancoDados))}
                                {SqlFiltros}
                                order by CA.DTA_CONTATO_AGENDADO ";

            return DbContext.ObterLista<ObterAgendasBloqueadasModel>(sql);
        }

        /// <summary>
        /// Reads the agenda blocking parameter of one revenda from TOY_PARAMETRO. A null
        /// BLOQUEIA_AGENDA comes back as N, so callers proceed only for an explicit S. Every caller
        /// checks the returned model for null before reading it.
        /// </summary>
        public ToyBloqueioAgendaModel BloqueioDaAgendaAtivo(int Empresa, int Revenda)
        {
            string sql = $@"select EMPRESA,
                                   REVENDA,
                                   coalesce(BLOQUEIA_AGENDA, 'N') as BloqueiaAgenda,
                                   DTA_BLOQUEIO_AGENDA as DtaBloqueioAgenda,
                                   USUARIO_BLOQUEIO_AGENDA as UsuarioBloqueioAgenda
                              from TOY_PARAMETRO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda} ";

            return DbContext.Obter<ToyBloqueioAgendaModel>(sql);
        }

        /// <summary>
        /// Row type of ObterListaAgendasBloqueadas. The display fields come from
        /// DadosAgendasBloqueadasUsuarioResult, and these properties add the seller, motive and
        /// justification keys that callers group on.
        /// </summary>
        public class ObterAgendasBloqueadasModel : DadosAgendasBloqueadasUsuarioResult
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int UsuarioVendedor { get; set; }
            public string NomeVendedor { get; set; }
            public int MotivoBloqueio { get; set; }
            public string DescricaoMotivo { get; set; }
            public string Justificativa { get; set; }
            /// <summary>
            /// Data stays as the dd/mm/yyyy text produced by the query. Callers group and match on
            /// this string and convert it with ToDate only for ordering and output.
            /// </summary>
            public string Data { get; set; }
        }
    }
}
