/*
 * Creates or updates workshop check-ins and agendas, and lists the start and end times a
 * consultant can still be booked for. A save request is validated first. AutoShop requests then
 * update the agenda's solicitation, contact and service rows inside one database transaction, and
 * every other application is handed to the check-in component as it stands. Validation stores the
 * workshop's AutoShop defaults in the ofiParametros property, and the later updates read them, so
 * validation must run before any AutoShop update. Free slots are built from the consultant's
 * reception hours, existing agendas and up to three break intervals, with times compared as HHmm
 * integers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Entry module for check-in and agenda operations. It builds its helper modules itself and
    /// passes the base class's DbContext only to the solicitation and follow-up sheet modules.
    /// </summary>
    public class CheckinMelveLinModulo : BaseModulo
    {
        private readonly CheckinOficinaDLLModulo checkinOficinaDLLModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly OfiTipoServicoModulo ofiTipoServicoModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;
        private readonly ConsultaClientesModulo consultaClientesModulo;
        private readonly MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo checkinOficinaMetodosModulo;

        /// <summary>
        /// AutoShop contact defaults (contact form, traffic origin, contact type and subtype,
        /// AutoShop service type). ValidarManterCheckinMelveLin fills it only for AutoShop requests
        /// with positive Empresa and Revenda, and AtualizaAgendaAutoShop reads it without
        /// reloading.
        /// </summary>
        private ObterPadroesNovoContatoOficinaResult ofiParametros { get; set; }

        /// <summary>
        /// Chains to the main constructor with a null context, so what the helper modules receive
        /// as DbContext depends on how BaseModulo handles null.
        /// </summary>
        public CheckinMelveLinModulo() : this(null) { }
        public CheckinMelveLinModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            checkinOficinaDLLModulo = new CheckinOficinaDLLModulo();
            ofiParametroModulo = new OfiParametroModulo();
            ofiTipoServicoModulo = new OfiTipoServicoModulo();
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            consultaClientesModulo = new ConsultaClientesModulo();
            checkinOficinaMetodosModulo = new MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo();
        }

        /// <summary>
        /// Responsavel gerar CheckinVW e retornar a string do resultado
        /// </summary>
        /// <param name="request">Objeto contendo os dados da geração do checkin.</param>
        /// <returns>Retorna string do resultado da geração do CheckIn</returns>
        public string ManterCheckinMelveLin(ManterCheckinMelveLinRequest request)
        {
            // Validation runs before the branch. Besides checking the request, it loads
            // ofiParametros, which the AutoShop path needs later.
            ValidarManterCheckinMelveLin(request);
            // AutoShop requests never reach the generic path below: they get their own inclusion
            // and alteration handling plus the extra table updates.
            if (request.Aplicacao == BeltaroAppEnum.AutoShop)
            {
                return ManterCheckinAutoShop(request);
                
            }

            // Other applications save the check-in and agenda through the check-in component
            // alone, and the response is turned into a success message or an error list.
            var checkinVW = checkinOficinaDLLModulo.ManterCheckinVW(request.DadosCheckin);

            return PreparaRetornoGeracaoCheckin(checkinVW, request?.DadosCheckin?.Modo);
        }

        /// <summary>
        /// Picks how to get the agenda code for the AutoShop update. On inclusion the check-in
        /// component creates the agenda and returns its code. On alteration the component is not
        /// called at all, and the existing code is taken from the request. Only the local agenda
        /// rows are then rewritten.
        /// </summary>
        private string ManterCheckinAutoShop(ManterCheckinMelveLinRequest request)
        {
            // The mode strings are the same OfiCheckinBase constants the validation checks, so an
            // unknown mode already has a validation message before it gets here.
            switch (request?.DadosCheckin?.Modo)
            {
                case OfiCheckinBase.MODO_INCLUSAO:
                    var dadosAgenda = checkinOficinaDLLModulo.ManterCheckinVW(request.DadosCheckin);
                    return AtualizaAgendaAutoShop(request, dadosAgenda);
                // CodigoAgenda arrives as a string and is turned into a long. The response built
                // here has no Resposta, so AtualizaAgendaAutoShop treats it as error-free whenever
                // the code is positive.
                case OfiCheckinBase.MODO_ALTERACAO:
                    var dadosAgenda1 = new ManterCheckinVWResponse
                    {
                        CodigoAgenda = request.DadosCheckin.Checkin.CodigoAgenda.ToLong()
                    };
                    return AtualizaAgendaAutoShop(request, dadosAgenda1);

                // An unknown mode gives back a message string rather than raising an exception.
                default:
                    return "Modo [" + request?.DadosCheckin?.Modo + "] do checkin inválido";

            }
        }

        /// <summary>
        /// Turns a check-in component response into a success text or an error list. A response
        /// counts as a success when either the check-in or the agenda code is positive and there is
        /// no error number above zero.
        /// </summary>
        private string PreparaRetornoGeracaoCheckin(ManterCheckinVWResponse checkin, string modo)
        {
            // Example: CodigoCheckin 0, CodigoAgenda 55 and Resposta null is a success, giving
            // "Checkin: [0] Agenda: [55] gerada com sucesso!" in inclusion mode. Any other mode
            // says "atualizada".
            if ((checkin?.CodigoCheckin > 0 || checkin?.CodigoAgenda > 0) && (checkin?.Resposta == null || checkin?.Resposta?.Erro <= 0))
            {
                return $"Checkin: [{checkin?.CodigoCheckin}] Agenda: [{checkin?.CodigoAgenda}] {(modo == OfiCheckinBase.MODO_INCLUSAO ? "gerada" : "atualizada")} com sucesso!";
            }

            // Reached only when the success test failed. Each missing code and a positive error
            // number each add their own message, so one failed response can report up to three
            // problems.
            var excecoes = new ExceptionList();
            if (checkin == null || checkin?.CodigoCheckin <= 0)
            {
                excecoes.AddMessage($"Checkin não realizado.");
            }

            if (checkin == null || checkin?.CodigoAgenda <= 0)
            {
                excecoes.AddMessage($"Agenda não foi criada.");
            }

            if (checkin?.Resposta != null && checkin != null && checkin?.Resposta?.Erro > 0)
            {
                // Mensagens is joined with spaces into one bracketed text after the error number.
                excecoes.AddMessage($"Erro [{checkin?.Resposta?.Erro}] - [{string.Join(" ", checkin?.Resposta?.Mensagens)}].");
            }

            // The collected messages are passed on with HTTP 412 (Precondition Failed), the same
            // status the validation uses.
            excecoes.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            return "";
        }

        /// <summary>
        /// Collects every problem in the request into one list before raising, so the caller sees
        /// all missing or invalid fields at once. Checks on nested objects run only when their
        /// parent object is present.
        /// </summary>
        private void ValidarManterCheckinMelveLin(ManterCheckinMelveLinRequest request)
        {
            var excecoes = new ExceptionList();

            #region Valida parâmetros principais.

            if (request.Empresa <= 0)
                excecoes.AddMessage($"Empresa não informada.");

            if (request.Revenda <= 0)
                excecoes.AddMessage($"Revenda não informada.");

            if (request.Usuario < 0)
                excecoes.AddMessage($"Usuário não informado.");

            // Enum.IsDefined rejects numeric values cast into BeltaroAppEnum that have no named
            // member.
            if (!Enum.IsDefined(typeof(BeltaroAppEnum), request.Aplicacao))
                excecoes.AddMessage($"Aplicação inválida.");

            #endregion

            #region Valida objeto ManterCheckinMelveLinModel.

            if (request.DadosCheckin == null)
            {
                excecoes.AddMessage($"DadosCheckin não informado.");
            }
            else
            {
                if (string.IsNullOrEmpty(request.DadosCheckin.Modo))
                    excecoes.AddMessage($"DadosCheckin.Modo não informado.");

                if (string.IsNullOrEmpty(request.DadosCheckin.CodigoUsuario))
                    excecoes.AddMessage($"DadosCheckin.CodigoUsuario não informado.");

                if (request.DadosCheckin.Filial == null)
                {
                    excecoes.AddMessage($"DadosCheckin.Filial não informada.");
                }
                else
                {
                    if (string.IsNullOrEmpty(request.DadosCheckin.Filial.Bandeira))
                        excecoes.AddMessage($"DadosCheckin.Filial.Bandeira não informada.");

                    if (string.IsNullOrEmpty(request.DadosCheckin.Filial.CodigoFilial))
                        excecoes.AddMessage($"DadosCheckin.Filial.CodigoFilial não informada.");
                }

                if (request.DadosCheckin.Checkin == null)
                {
                    excecoes.AddMessage($"DadosCheckin.Checkin não informado.");
                }
                else
                {
                    if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.CodigoConsultor))
                        excecoes.AddMessage($"DadosCheckin.Checkin.CodigoConsultor não informado.");

                    if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.DtaInicio))
                        excecoes.AddMessage($"DadosCheckin.Checkin.DtaInicio não informada.");

                    if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.DtaTermino))
                        excecoes.AddMessage($"DadosCheckin.Checkin.DtaTermino não informado.");

                    if (request.DadosCheckin.Checkin.CodigoClienteManter <= 0)
                        excecoes.AddMessage($"DadosCheckin.Checkin.CodigoClienteManter não informado.");

                    // The dates are only parsed when both are given. Missing ones have already
                    // been reported above, so a missing date never also shows up as a format
                    // error.
                    if (!string.IsNullOrEmpty(request.DadosCheckin.Checkin.DtaInicio) && !string.IsNullOrEmpty(request.DadosCheckin.Checkin.DtaTermino))
                    {
                        var dtaValidaInicio = DateTime.TryParse(request.DadosCheckin.Checkin.DtaInicio, out DateTime dtaInicio);
                        var dtaValidaFim = DateTime.TryParse(request.DadosCheckin.Checkin.DtaTermino, out DateTime dtaFim);

                        if (!dtaValidaInicio)
                            excecoes.AddMessage($"DadosCheckin.Checkin.DtaInicio formato inválido.");

                        if (!dtaValidaFim)
                            excecoes.AddMessage($"DadosCheckin.Checkin.DtaTermino formato inválido.");

                        #region Valida data/hora inicial e final

                        // The range checks need both dates to be valid. An unparsable date
                        // produces only its format message.
                        if (dtaValidaInicio && dtaValidaFim)
                        {
                            // Only inclusions are checked against the current time here. AutoShop
                            // alterations get the same check in the AutoShop block below, with the
                            // date read through DateTimeBeltaro.
                            if (request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_INCLUSAO)
                            {
                                var paramPermitePreencherDataRetroativa = ofiParametroModulo.ObterParametrosConfiguracaoAutoshop(request.Empresa, request.Revenda, request.Usuario)?.PermiteDataRetroativaAgenda;
                                // PermiteDataRetroativaAgenda is kept as an int so it can be
                                // compared with the character code of 'S'. A null setting, or no
                                // configuration at all, leaves null, which is not 'S', so past
                                // start times are rejected.
                                int? permitePreencherDataRetroativa = paramPermitePreencherDataRetroativa != null ? (int)paramPermitePreencherDataRetroativa : null;

                                if (permitePreencherDataRetroativa != 'S' && dtaInicio < DateTime.Now)
                                {
                                    excecoes.AddMessage("Data/hora inicial não pode ser menor que a data/hora atual.");
                                }
                            }

                            // The start must be strictly earlier than the end. For example, 10:00
                            // to 10:00 is rejected, and so is 10:30 to 10:00.
                            if (dtaInicio >= dtaFim)
                            {
                                excecoes.AddMessage($"Data/hora inicial não pode ser maior ou igual a data/hora de término.");
                            }
                        }

                        #endregion
                    }

                    // An alteration must point to an existing check-in and agenda and carry the
                    // vehicle's chassis and model, because the update path rewrites those rows by
                    // these keys.
                    if (request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_ALTERACAO)
                    {
                        if (request.DadosCheckin.Checkin.CodigoCheckin <= 0)
                            excecoes.AddMessage($"DadosCheckin.Checkin.CodigoCheckin não informado.");

                        if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.CodigoAgenda))
                            excecoes.AddMessage($"DadosCheckin.Checkin.CodigoAgenda não informado.");

                        if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.VeiculoCliente.Chassi))
                            excecoes.AddMessage($"DadosCheckin.Checkin.VeiculoCliente.Chassi não informado.");

                        if (string.IsNullOrEmpty(request.DadosCheckin.Checkin.VeiculoCliente.CodigoModelo))
                            excecoes.AddMessage($"DadosCheckin.Checkin.VeiculoCliente.CodigoModelo não informado.");
                    }
                }
            }

            #endregion

            #region Regra Específica AutoShop.

            // AutoShop-only rules. They need valid company and dealer numbers, because they read
            // that pair's workshop parameters. The result is kept in ofiParametros for the update
            // step.
            if (request.Empresa > 0 && request.Revenda > 0 && request.Aplicacao == BeltaroAppEnum.AutoShop)
            {
                // This assignment happens even when later checks fail. A failed AutoShop request
                // still leaves ofiParametros set for this instance.
                ofiParametros = ofiParametroModulo.ObterPadroesNovoContatoOficina(request.Empresa, request.Revenda);
                if (ofiParametros == null || !ofiParametros.FormaContato.HasValue || !ofiParametros.TipoContato.HasValue ||
                    !ofiParametros.SubTipoContato.HasValue)
                    excecoes.AddMessage($"Preencha os campos (Forma de Contato, Origem de Trafego, Tipo de Trafego e Subtipo de Trafego) na manutenção de parâmetros de Oficina.");

                // TipoServicoAutoshop is checked separately because a new agenda uses it to look
                // up the service type for its first solicitation.
                if (ofiParametros != null && ofiParametros.TipoServicoAutoshop == null)
                    excecoes.AddMessage($"Preencha o campo (Tipo de Serviço Autoshop) na manutenção de parâmetros de Oficina.");

                // A chassis is optional, but when one is given it must already have a follow-up
                // sheet, since the update copies model and plate from that sheet.
                var chassi = request?.DadosCheckin?.Checkin?.VeiculoCliente?.Chassi;
                if (!string.IsNullOrEmpty(chassi))
                {
                    var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest()
                    {
                        Chassi = chassi
                    }, null, false);
                    if (fichaSeguimento == null)
                        excecoes.AddMessage($"Chassi {chassi} não cadastrado.");
                }

                // On alteration the consultant must be free at the new start time, not counting
                // the agenda being changed.
                if (request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_ALTERACAO)
                {
                    var dataInicio = new DateTimeBeltaro(request.DadosCheckin.Checkin.DtaInicio).ToDateTime();
                    // An agenda blocks the start when it began at or before the start and ends
                    // after it. Example: another agenda from 09:00 to 10:00 blocks a start at
                    // 09:30 but not one at 10:00. Only the first blocking agenda code is reported.
                    var agendaValidaOcupado = ObterAgendas(request.Empresa, request.Revenda, dataInicio, request.DadosCheckin.Checkin.CodigoConsultor).Where(x => x.DataAgendamentoDB <= dataInicio && x.DataTerminoDB > dataInicio && x.CodigoAgenda != request.DadosCheckin.Checkin.CodigoAgenda).Select(x => x.CodigoAgenda).FirstOrDefault();
                    if(!string.IsNullOrEmpty(agendaValidaOcupado))
                        excecoes.AddMessage($"O consultor possui a agenda [{agendaValidaOcupado}], dentro do período informado.");

                    // The same retroactive date rule as for inclusions, read again from the
                    // AutoShop configuration for this user.
                    var paramPermitePreencherDataRetroativa = ofiParametroModulo.ObterParametrosConfiguracaoAutoshop(request.Empresa, request.Revenda, request.Usuario)?.PermiteDataRetroativaAgenda;
                    int? permitePreencherDataRetroativa = paramPermitePreencherDataRetroativa != null ? (int)paramPermitePreencherDataRetroativa : null;

                    if (permitePreencherDataRetroativa != 'S' && dataInicio < DateTime.Now)
                    {
                        excecoes.AddMessage("Data/hora inicial não pode ser menor que a data/hora atual.");
                    }
                }
            }
            #endregion

            // Raises the collected messages with HTTP 412. The callers continue only after this
            // returns.
            excecoes.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Writes the AutoShop details for an agenda the check-in component created or that the
        /// request names. Everything runs in one transaction: the solicitation records, the
        /// contact-form updates and the OFI_ATENDIMENTO and CAC_CONTATO rows. Any failure rolls it
        /// all back.
        /// </summary>
        private string AtualizaAgendaAutoShop(ManterCheckinMelveLinRequest request, ManterCheckinVWResponse dadosAgenda = null)
        {
            #region Regra Específica AutoShop.

            // Same success test as PreparaRetornoGeracaoCheckin, but only the agenda code counts.
            // A response with only a check-in code falls through to the error reporting at the
            // end.
            if (dadosAgenda?.CodigoAgenda > 0 && (dadosAgenda?.Resposta == null || dadosAgenda?.Resposta?.Erro <= 0))
            {
                // The transaction is passed to every statement below. The commit at the end is the
                // only point where the changes become permanent.
                var transaction = DbContext.BeginTrasaction();
                try
                {
                    string query = "";
                    string queryVendedorInclusao = "";
                    string queryAlteracaoAtendimento = "";
                    // The dates were already validated, so these parses succeed. Their results
                    // fill the schedule columns written in alteration mode.
                    DateTime.TryParse(request.DadosCheckin.Checkin.DtaInicio, out DateTime dtaInicio);
                    DateTime.TryParse(request.DadosCheckin.Checkin.DtaTermino, out DateTime dtaFim);

                    // Stays at its default (zero user and department) on inclusion. The statements
                    // there do not contain the vendor placeholders, so those values are sent but
                    // not used.
                    DadosVendedor vendedor = new DadosVendedor();

                    // Inclusion: solicitation number 1 is created for the new agenda, then the
                    // life-cycle link and the first providence's contact form are updated. The
                    // free-text request is added when one is given.
                    if (request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_INCLUSAO)
                    {
                        // Uses the TipoServicoAutoshop checked during validation. The OS service
                        // type stored is the first element of TipoServicoOS.
                        var tipoServico = ofiTipoServicoModulo.GetOfiTipoServico(request.Empresa, request.Revenda, ofiParametros.TipoServicoAutoshop);
                        ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = dadosAgenda.CodigoAgenda,
                            NroSolicitacao = 1,
                            DesSolicitacao = $"AGENDAMENTO AUTOSHOP",
                            Situacao = 0,
                            BrirazoPeca = 1,
                            ProximoServico = 1,
                            TipoServico = tipoServico.TipoServico,
                            TipoServicoOs = tipoServico.TipoServicoOS[0],
                            DtaInclusao = DateTime.Now
                        }, transaction);

                        // Links the life-cycle record to the new agenda only when the request
                        // carries a positive id.
                        if (request.CicloVidaContatoId > 0)
                        {
                            query = @"UPDATE OFI_CICLO_VIDA_CONTATO 
                                        SET CONTATO = :contato
                                        WHERE  EMPRESA = :Empresa AND 
                                        REVENDA = :Revenda AND
                                        ID = :CicloVidaContatoId ";
                            DbContext.Execute(query, new { contato = dadosAgenda.CodigoAgenda, Empresa = request.Empresa, Revenda = request.Revenda, CicloVidaContatoId = request.CicloVidaContatoId }, transaction, true);
                        }

                        #region atualizar o campo providencia x contato forma de contato com o do parametro da oficina

                        // Providence number 1 of the new contact gets the contact form taken from
                        // the workshop parameters.
                        query = @"update CAC_PROVIDENCIA
                                   set FORMA_CONTATO = :FormaContato
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :contato
                                   and PROVIDENCIA = 1";

                        DbContext.Execute(query, new { Empresa = request.Empresa, Revenda = request.Revenda, contato = dadosAgenda.CodigoAgenda, FormaContato = ofiParametros.FormaContato }, transaction, true);

                        #endregion

                        if (!string.IsNullOrEmpty(request.Solicitacao))
                        {
                            ofiSolicitacaoModulo.AdicionarAtendimentoSolicitacaoAutoShop(new SolicitacaoAutoShopModel()
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = dadosAgenda.CodigoAgenda,
                                DesSolicitacao = request.Solicitacao,
                            }, transaction);
                        }
                    }
                    else
                    {
                        // Alteration: these extra SET clauses move the agenda to the new
                        // consultant and times, and take the department and user from the
                        // consultant's vendor record read next. They are appended to the
                        // OFI_ATENDIMENTO update below.
                        queryAlteracaoAtendimento = $" ,VENDEDOR = :vendedor ,VENDEDOR_AGENDADO = :vendedorAgendado , DTA_AGENDAMENTO = :dataInicio , DTA_TERMINO = :dataTermino , DEPARTAMENTO = :Departamento , USUARIO = :Usuario " +
                                        $" ";
                        // CodigoConsultor is a string and is converted to the vendor number. The
                        // vendor lookup is keyed by company only, not by dealer.
                        vendedor = DbContext.Obter<DadosVendedor>("select USUARIO, DEPARTAMENTO from FAT_VENDEDOR where EMPRESA = :Empresa and VENDEDOR = :vendedor ", new { Empresa = request.Empresa, vendedor = request.DadosCheckin.Checkin.CodigoConsultor.ToLong() }, transaction);
                        // Extra SET clauses for the CAC_CONTATO update in alteration mode:
                        // department, forwarded user and customer.
                        queryVendedorInclusao = $" , DEPARTAMENTO = :Departamento , USUARIO_ENCAMINHADO = :Usuario " +
                                      $" , CLIENTE = :cliente ";
                        // Reads solicitation number 2 (the default of ObterSolicitacaoAgenda),
                        // which holds the free-text request.
                        var solicitacao = ObterSolicitacaoAgenda(request.Empresa, request.Revenda, dadosAgenda.CodigoAgenda, transaction: transaction);


                        // Solicitations are touched only when the text changed. An existing
                        // number-2 record is rewritten, otherwise a non-empty text is added as a
                        // new one. Clearing the text with no existing record does nothing.
                        if (request.Solicitacao != solicitacao?.DesSolicitacao)
                        {
                            if (solicitacao?.NroSolicitacao == 2)
                            {
                                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacaoAutoShop(new SolicitacaoAutoShopModel()
                                {
                                    Empresa = solicitacao.Empresa,
                                    Revenda = solicitacao.Revenda,
                                    Contato = solicitacao.Contato,
                                    DesSolicitacao = request.Solicitacao,
                                    NroSolicitacao = solicitacao.NroSolicitacao
                                }, transaction);
                            }
                            else if (!string.IsNullOrEmpty(request.Solicitacao))
                            {
                                ofiSolicitacaoModulo.AdicionarAtendimentoSolicitacaoAutoShop(new SolicitacaoAutoShopModel()
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    Contato = dadosAgenda.CodigoAgenda,
                                    DesSolicitacao = request.Solicitacao,
                                }, transaction);
                            }
                        }

                        #region registrar providencia
                        // Records an alteration providence, with the workshop's contact form given
                        // as both form arguments and the consultant's user as the target.
                        new CacProvidenciaModulo().NovaProvidencia(request.Empresa, request.Revenda, dadosAgenda.CodigoAgenda, request.Usuario, vendedor.Usuario, ofiParametros.FormaContato.Value, ofiParametros.FormaContato.Value, "ALTERAÇÂO AGENDAMENTO AUTOSHOP");
                        #endregion
                    }

                    // Both billing-customer columns get the request's customer, and the service is
                    // marked external. In alteration mode the schedule and vendor clauses built
                    // above follow.
                    query = $@"UPDATE OFI_ATENDIMENTO SET 
                            CLIENTE_EMISSAO_NF_S = :cliente, 
                            CLIENTE_FATURAMENTO_S = :cliente,
                            SERVICO_EXTERNO = 'S' " + queryAlteracaoAtendimento;

                    #region Inclui chassi, modelo e placa
                    // Chassis, model and plate are set only when the chassis has a follow-up
                    // sheet. Otherwise the columns keep their values and the parameters stay
                    // unused.
                    var chassi = request?.DadosCheckin?.Checkin?.VeiculoCliente?.Chassi;
                    string modelo = null;
                    string placa = null;

                    if (!string.IsNullOrEmpty(chassi))
                    {
                        var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest()
                        {
                            Chassi = chassi
                        }, transaction);
                        if (fichaSeguimento != null)
                        {
                            modelo = fichaSeguimento.Modelo;
                            // The plate is stored in upper case, and a null plate stays null.
                            placa = fichaSeguimento.Placa?.ToUpper();

                            query += ", CHASSI = :chassi, MODELO = :modelo, PLACA = :placa";
                        }
                    }
                    #endregion

                    // The WHERE clause must be added last, after every optional SET clause has
                    // been appended.
                    query += $" WHERE EMPRESA = :Empresa" +
                             $" AND REVENDA = :Revenda" +
                             $" AND CONTATO = :contato ";
                    // A single parameter object serves both modes. Names missing from the final
                    // SQL text, such as vendor or dates on inclusion, are supplied but ignored.
                    DbContext.Execute(query
                        , new
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            contato = dadosAgenda.CodigoAgenda,
                            chassi = chassi,
                            modelo = modelo,
                            placa = placa,
                            cliente = request.DadosCheckin.Checkin.CodigoClienteManter,
                            vendedor = request.DadosCheckin.Checkin.CodigoConsultor.ToLong(),
                            vendedorAgendado = request.DadosCheckin.Checkin.CodigoConsultor.ToLong(),
                            dataInicio = dtaInicio,
                            dataTermino = dtaFim,
                            Departamento = vendedor.Departamento,
                            Usuario = vendedor.Usuario
                        }, transaction, true);

                    // The contact description is always set to the fixed AutoShop text, and the
                    // contact form and traffic origin come from the workshop parameters. The
                    // clauses added only for alterations follow.
                    query = @"update CAC_CONTATO
                           set DES_CONTATO = 'AGENDAMENTO AUTOSHOP',
                               FORMA_CONTATO = :FormaContato,
                               ORIGEM_TRAFEGO = :OrigemTrafego " +
                        queryVendedorInclusao +
                         @"
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and CONTATO = :contato ";

                    DbContext.Execute(query
                        , new
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            contato = dadosAgenda.CodigoAgenda,
                            FormaContato = ofiParametros.FormaContato,
                            OrigemTrafego = ofiParametros.OrigemTrafego,
                            Departamento = vendedor.Departamento,
                            Usuario = vendedor.Usuario,
                            cliente = request.DadosCheckin.Checkin.CodigoClienteManter
                        }, transaction, true);

                    // Commits only after every statement above has succeeded, so a partial update
                    // never remains.
                    DbContext.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Rolls back before logging and rethrowing. The log entry records the agenda
                    // code and whether it was an inclusion or an alteration.
                    DbContext.RollbackTransaction();
                    var logBaseModel = new SisLogBaseModel()
                    {
                        Processo = EnumListaProcessos.OFICINA,
                        Operacao = 1,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Descricao = $"AtualizaAgendaAutoShop - Agenda [{dadosAgenda.CodigoAgenda}] Modo [{(request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_INCLUSAO ? "Inclusão" : "Alteração")}]."
                    };
                    // The log call is not awaited, so the exception below is raised without
                    // waiting for the log write.
                    SisLogSingleton.GravarLogExcecaoAsync(logBaseModel, ex);
                    // The original exception is appended to the message text as a string, not
                    // passed as an inner exception.
                    throw new BeltaroException($"Erro ao atualizar agenda [{dadosAgenda.CodigoAgenda}] para atendimento no AutoShop." + ex);
                }
                return $"Agenda [{dadosAgenda.CodigoAgenda}] {(request?.DadosCheckin?.Modo == OfiCheckinBase.MODO_INCLUSAO ? "gerada" : "atualizada")} com sucesso!";
            }
            // No usable agenda code or an error response: PreparaRetornoGeracaoCheckin builds the
            // error list and raises it.
            return PreparaRetornoGeracaoCheckin(dadosAgenda, request?.DadosCheckin?.Modo);

            #endregion
        }

        /// <summary>
        /// Gathers what an agenda screen needs for one contact: the customer, the vehicle found
        /// through the attendance chassis, and the text of solicitation number 2 (null when there
        /// is none).
        /// </summary>
        public CarregarAtendimentoMelveLinResult CarregarDadosAtendimentoMelveLin(CarregarAtendimentoMelveLinRequest request)
        {
            CarregarAtendimentoMelveLinResult result = new CarregarAtendimentoMelveLinResult();

            result.DadosCliente = ObterDadosCliente(request);
            result.DadosVeiculo = ObterDadosVeiculo(request);
            result.Solicitacao = ObterSolicitacaoAgenda(request.Empresa, request.Revenda, request.Contato)?.DesSolicitacao;
            return result;
        }

        /// <summary>
        /// Returns both the start-time and end-time choices for one consultant. Null results become
        /// empty lists, so callers always get two lists.
        /// </summary>
        public ObterHorariosAgendaMelveLinResult ObterConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinBase request)
        {
            // The request is changed in place: its end becomes start plus Intervalo minutes. For
            // example, 08:00 with a 30-minute interval gives 08:30. The end-time search starts
            // from this value.
            request.DataAgendaFim = request.DataAgendaIni.AddMinutes(request.Intervalo);

            var result = new ObterHorariosAgendaMelveLinResult
            {
                HorariosIni = CarregarConsultorHorariosAgendaMelveLin(new ConsultorHorariosAgendaMelveLinRequest(request, (char)OfiIntervaloAgendaTipoEnum.Inicial))?.Horarios ?? new List<string>(),
                HorariosFim = CarregarConsultorHorariosAgendaMelveLin(new ConsultorHorariosAgendaMelveLinRequest(request, (char)OfiIntervaloAgendaTipoEnum.Final))?.Horarios ?? new List<string>(),
            };

            return result;
        }
        /// <summary>
        /// Only AutoShop has a slot calculation. Any other application gets an empty list rather
        /// than an error.
        /// </summary>
        public ConsultorHorariosAgendaMelveLinResult CarregarConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinRequest request)
        {
            var result = new ConsultorHorariosAgendaMelveLinResult()
            {
                Horarios = new List<string>()
            };

            if(request.Aplicacao == BeltaroAppEnum.AutoShop)
            {
                result.Horarios.AddRange(AutoShopCarregarConsultorHorariosAgendaMelveLin(request));
                return result;
            }
            return result;
        }

        /// <summary>
        /// Builds the list of "HH:mm" choices for one day and consultant. Start times step from
        /// HoraInicio to HoraFim, skipping booked and break times. End times step from the current
        /// end up to the next other booking, or to HoraFim. Intervalo must be positive for the
        /// loops to advance.
        /// </summary>
        private List<string> AutoShopCarregarConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinRequest request)
        {
            var result = new List<string>();

            // A new agenda's start is fixed by the caller, so the only choice offered is the
            // requested start itself.
            if (request.Modo == (char)OfiCheckinModoEnum.Inclusao && request.Tipo == (char)OfiIntervaloAgendaTipoEnum.Inicial)
            {
                result.Add(request.DataAgendaIni.ToString("HH:mm"));
                return result;
            }

            var agendasRecepcao = checkinOficinaMetodosModulo.ObterAgendasRecepcao(request.Empresa, request.Revenda, request.DataAgendaIni, request.CodigoConsultor);

            // A consultant without reception hours cannot be scheduled at all, so this is raised
            // with HTTP 412 instead of returning an empty list.
            if (agendasRecepcao == null || agendasRecepcao.Count <= 0)
            {
                throw new BeltaroException($"Consultor [{request.CodigoConsultor}] não tem horários de recepção parametrizados.", statusCode: (int)HttpStatusCode.PreconditionFailed);
            }

            // The break intervals come from the first reception schedule's HorarioRecepcao only.
            var intervaloModel = checkinOficinaMetodosModulo.ObterIntervaloAgenda(request.Empresa, request.Revenda, agendasRecepcao[0].HorarioRecepcao);
            // All of the consultant's agendas for the day. They are used to skip occupied times
            // and to cap the end-time list.
            var agendas = ObterAgendas(request.Empresa, request.Revenda, request.DataAgendaIni, request.CodigoConsultor.ToString());

            var parametroabilitadiretroacao = ofiParametroModulo.ObterParametrosConfiguracaoAutoshop(request.Empresa, request.Revenda, request.Usuario);

            if (request.Tipo == (char)OfiIntervaloAgendaTipoEnum.Inicial)
            {
                var horarioInicial = request.HoraInicio;
                var horarioFim = request.HoraFim;

                // When another contact's agenda starts exactly at HoraInicio, the first choice
                // moves to that agenda's end. The contact being edited is excluded, so its own
                // slot stays selectable.
                DateTime? brirazoAgenda = agendas.Where(x => x.DataAgendamentoDB == horarioInicial && x.CodigoAgenda != request.Contato.ToString()).Select(x => x.DataTerminoDB).FirstOrDefault();
                horarioInicial = brirazoAgenda ?? horarioInicial;

                // Without the retroactive setting 'S', only times not earlier than now are
                // offered. The first time is checked here, before the loop.
                int? permiteInicio = parametroabilitadiretroacao?.PermiteDataRetroativaAgenda;

                if (permiteInicio == 'S' || horarioInicial >= DateTime.Now)
                {
                    result.Add(horarioInicial.ToString("HH:mm"));
                }

                // Times are compared as HHmm integers, so 13:30 becomes 1330 and the date part is
                // ignored.
                while (horarioInicial.ToString("HHmm").ToInt() < horarioFim.ToString("HHmm").ToInt())
                {
                    horarioInicial = horarioInicial.AddMinutes(request.Intervalo);
                    brirazoAgenda = agendas.Where(x => x.DataAgendamentoDB == horarioInicial && x.CodigoAgenda != request.Contato.ToString()).Select(x => x.DataTerminoDB).FirstOrDefault();
                    horarioInicial = brirazoAgenda ?? horarioInicial;

                    // After each step, times inside a break are pushed forward. With a 12:00–13:00
                    // break and 30-minute steps, 12:30 becomes 13:00.
                    horarioInicial = CalculaProximoHorarioPelosIntervalos(intervaloModel, horarioInicial, request.Intervalo, request.Tipo);

                    // A time is offered when no agenda covers it. The agenda's own current start
                    // or end are still offered even when covered, so an edited agenda can keep its
                    // hours.
                    if (!agendas.Any(h => horarioInicial >= h.DataAgendamentoDB && horarioInicial < h.DataTerminoDB)
                        || horarioInicial.ToString("HHmm").ToInt() == request.DataAgendaIni.ToString("HHmm").ToInt()
                        || horarioInicial.ToString("HHmm").ToInt() == request.DataAgendaFim.ToString("HHmm").ToInt())
                    {
                        if (horarioInicial.ToString("HHmm").ToInt() < horarioFim.ToString("HHmm").ToInt())
                        {
                            // Times equal to a break start pass the break check (which excludes
                            // the boundaries) and are filtered out here, so 12:00 is never offered
                            // as a start before a 12:00 break.
                            if (horarioInicial.ToString("HHmm").ToInt() != intervaloModel.Intervalo1Ini?.ToString("HHmm").ToInt()
                                && horarioInicial.ToString("HHmm").ToInt() != intervaloModel.Intervalo2Ini?.ToString("HHmm").ToInt()
                                && horarioInicial.ToString("HHmm").ToInt() != intervaloModel.Intervalo3Ini?.ToString("HHmm").ToInt())
                            {
                                permiteInicio = parametroabilitadiretroacao?.PermiteDataRetroativaAgenda;
                                if (permiteInicio == 'S' || horarioInicial >= DateTime.Now)
                                {
                                    result.Add(horarioInicial.ToString("HH:mm"));
                                }
                            }
                        }
                    }
                }

            }
            else if (request.Tipo == (char)OfiIntervaloAgendaTipoEnum.Final)
            {
                // The first end choice is the end computed from start plus Intervalo, moved past
                // any break.
                var horarioFinal = CalculaProximoHorarioPelosIntervalos(intervaloModel, request.DataAgendaFim, request.Intervalo, request.Tipo);

                // The end limit is the start of the earliest other agenda beginning at or after
                // this agenda's start. When there is none, the limit is HoraFim.
                DateTime? brirazoAgenda = agendas.Where(x => x.DataAgendamentoDB >= request.DataAgendaIni && x.CodigoAgenda != request.Contato.ToString()).OrderBy(x => x.DataAgendamentoDB).Select(x => x.DataAgendamentoDB).FirstOrDefault();
                var horarioLimiteFinal = brirazoAgenda ?? request.HoraFim;

                // The limit is stepped backwards out of any break (operacao -1), so end choices
                // never run into a break.
                horarioLimiteFinal = CalculaProximoHorarioPelosIntervalos(intervaloModel, horarioLimiteFinal, request.Intervalo, request.Tipo, operacao: -1);

                // Example: end 09:00, 30-minute steps and another agenda at 10:00 give 09:00,
                // 09:30 and 10:00, because an end equal to the limit is allowed.
                if (horarioFinal.ToString("HHmm").ToInt() <= horarioLimiteFinal.ToString("HHmm").ToInt())
                    result.Add(horarioFinal.ToString("HH:mm"));

                while (horarioFinal.ToString("HHmm").ToInt() < horarioLimiteFinal.ToString("HHmm").ToInt())
                {
                    horarioFinal = horarioFinal.AddMinutes(request.Intervalo);

                    horarioFinal = CalculaProximoHorarioPelosIntervalos(intervaloModel, horarioFinal, request.Intervalo, request.Tipo);

                    if (horarioFinal.ToString("HHmm").ToInt() <= horarioLimiteFinal.ToString("HHmm").ToInt())
                        result.Add(horarioFinal.ToString("HH:mm"));
                }

            }

            return result;
        }

        /// <summary>
        /// Thin wrapper so the save validation and the slot search read agendas through one call.
        /// </summary>
        private List<AgendasModel> ObterAgendas(int empresa, int revenda, DateTime dataAgenda, string codigoConsultor)
        {
            return checkinOficinaMetodosModulo.ObterAgendas(empresa, revenda, dataAgenda, codigoConsultor);
        }
        /// <summary>
        /// Applies the three break intervals one after another. Each one can move the time further,
        /// and a break with a missing start or end is ignored.
        /// </summary>
        private DateTime CalculaProximoHorarioPelosIntervalos(CarregarAgendasIntervaloModel intervaloModel, DateTime horarioInicial, int intervaloEntreAtendimento, char tipo, int operacao = 1)
        {
            var newTime = horarioInicial;
            newTime = CalculaProximoHoraio(newTime, intervaloEntreAtendimento, intervaloModel.Intervalo1Ini, intervaloModel.Intervalo1Fim, tipo, operacao);
            newTime = CalculaProximoHoraio(newTime, intervaloEntreAtendimento, intervaloModel.Intervalo2Ini, intervaloModel.Intervalo2Fim, tipo, operacao);
            newTime = CalculaProximoHoraio(newTime, intervaloEntreAtendimento, intervaloModel.Intervalo3Ini, intervaloModel.Intervalo3Fim, tipo, operacao);

            return newTime;
        }

        /// <summary>
        /// Moves a time out of one break by repeated steps of the interval times operacao (+1
        /// forward, -1 backward) while its HHmm lies strictly between the break's start and end.
        /// </summary>
        private DateTime CalculaProximoHoraio(DateTime horarioInicial, int intervaloEntreAtendimento, DateTime? intervaloDescansoInicial, DateTime? intervaloDescansoFinal, char tipo, int operacao)
        {
            var newTime = horarioInicial;

            DateTime? horaInicio = intervaloDescansoInicial;
            DateTime? horaFim = intervaloDescansoFinal;

            // For forward end-time searches, the break is widened by one minute on each side, so
            // ends exactly at the break's start or end also move. Example: break 12:00–13:00,
            // 30-minute steps: an end at 12:00 goes through 12:30 and 13:00 to 13:30.
            if (tipo == (char)OfiIntervaloAgendaTipoEnum.Final && operacao == 1 && horaInicio.HasValue && horaFim.HasValue)
            {
                horaInicio = horaInicio.Value.AddMinutes(-1);
                horaFim = horaFim.Value.AddMinutes(1);
            }

            if (horaInicio.HasValue && horaFim.HasValue)
            {
                // The comparison is strict, so for start times 12:00 stays put (the caller filters
                // it) and 12:30 moves to 13:00.
                while (newTime.ToString("HHmm").ToInt() > horaInicio.Value.ToString("HHmm").ToInt() &&
                          newTime.ToString("HHmm").ToInt() < horaFim.Value.ToString("HHmm").ToInt())
                {
                    newTime = newTime.AddMinutes(intervaloEntreAtendimento * operacao);
                }
            }
            return newTime;
        }
        /// <summary>
        /// Takes the first customer the counter-service lookup returns for the contact, or null
        /// when none is found.
        /// </summary>
        private BuscaClienteAtendimentoBalcaoModel ObterDadosCliente(CarregarAtendimentoMelveLinRequest request)
        {
            return consultaClientesModulo.BuscaClienteAtendimentoBalcao(new DadosPesquisaClienteAtendimentoBalcaoModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato
            })?.FirstOrDefault();
        }

        /// <summary>
        /// Reads the chassis stored on the contact's attendance and returns its follow-up sheet.
        /// </summary>
        private OfiFichaSeguimento ObterDadosVeiculo(CarregarAtendimentoMelveLinRequest request)
        {
            var query = $@"SELECT OA.CHASSI Chassi
	                         FROM OFI_ATENDIMENTO OA
                            WHERE OA.EMPRESA = :Empresa 
                              AND OA.REVENDA = :Revenda 
                              AND OA.CONTATO = :Contato ";

            // The request object itself supplies the :Empresa, :Revenda and :Contato values.
            var chassi = DbContext.ExecuteScalar<string>(query, request);

            return ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest()
            {
                Chassi = chassi
            }, null, false);
        }

        /// <summary>
        /// Defaults to solicitation number 2, the record that holds the free-text request in the
        /// AutoShop flow. The optional transaction lets the update path read inside its own
        /// transaction.
        /// </summary>
        private OfiSolicitacaoModel ObterSolicitacaoAgenda(int empresa, int revenda, long contato, int nroSolicitacao = 2, IDbTransaction transaction = null)
        {
            return ofiSolicitacaoModulo.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao, transaction);
        }

        /// <summary>
        /// Receives the USUARIO and DEPARTAMENTO columns of the consultant's vendor row for the
        /// alteration updates.
        /// </summary>
        private class DadosVendedor
        {
            public int Usuario { get; set; }
            public int Departamento { get; set; }
        }
    }
}
