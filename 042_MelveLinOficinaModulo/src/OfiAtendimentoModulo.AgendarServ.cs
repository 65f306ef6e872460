/*
 * Part of the workshop attendance class that drives the service-scheduling screen. Starting from
 * the grid row the user selected, CalculaStatusAgendamento finds the earliest open appointment,
 * today or later, for the vehicle, or for the client when no chassis is given, and reads that
 * contact's lembrar stage. AtualizaStatusAgendamento turns the stage into screen state: null means
 * nothing is scheduled (Incluir), 0 means Confirmar, 1 means Lembrar and 2 means Concluído. The
 * LembrarOpcao* methods record confirm and remind steps, and LembrarOpcaoConfirmar and
 * LembrarOpcaoLembrar move the stage to 1 and 2. TransferirContatoAgendaServ moves a contact to
 * another dealer after a confirmation round-trip, all inside one database transaction.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Records that the client was reminded of the appointment. It writes a follow-up note,
        /// closes the contact, sets its lembrar stage to 2 and confirms the appointment date. The
        /// keys used for every write come from CalculaStatusAgendamento, which means the earliest
        /// open appointment found for the chassis, not necessarily the contact of the selected row.
        /// </summary>
        private DadosPreviosAgenda LembrarOpcaoLembrar(RegistrarAgendarServ request, int usuario, int tipoAba, ICacContatoModulo cacContatoModulo = default, ICacProvidenciaModulo cacProvidenciaModulo = default)
        {
            var dadosPrevios = new DadosPreviosAgenda();
            dadosPrevios.DadosComplementares = new DadosComplementaresResponse();
            dadosPrevios.DadoGrid = null;
            DateTime? dtaAgenda = default;

            // Runs before the contact check, so the appointment lookup queries the database even
            // on the early returns below. When no open appointment exists, the key it yields is
            // 0/0/0.
            var statusAgendamento = this.CalculaStatusAgendamento(request.DadosRequest, usuario, tipoAba, cacContatoModulo: cacContatoModulo);

            // Only when a contact is selected is the appointment date read. Otherwise an empty
            // result is returned and nothing is written.
            if (request.DadosRequest.Contato.HasValue)
            {
                dadosPrevios.DadosComplementares.DataAgenda = request.DataAgenda;
                if (!request.DataAgenda.HasValue)
                {
                    dadosPrevios.DadosComplementares.DataAgenda = DateTime.Now; // Se por algum motivo a data vier null, força o atendente estar informando uma data
                }

                // The appointment date is read only to build the note text. It is concatenated in
                // the default DateTime format, and a null value adds nothing to the string.
                dtaAgenda = base.DbContext.ObterScalar<DateTime?>(@"SELECT DTA_AGENDAMENTO
                                                                      from OFI_ATENDIMENTO
                                                                     where EMPRESA = :empresa
                                                                       and REVENDA = :revenda
                                                                       and CONTATO = :contato", new
                {
                    empresa = statusAgendamento.EmpresaAgenda,
                    revenda = statusAgendamento.RevendaAgenda,
                    contato = statusAgendamento.ContatoAgenda
                });
            }

            // Same condition as the block above, repeated as a guard so that the writes below only
            // run for a selected contact.
            if (!request.DadosRequest.Contato.HasValue)
            {
                return dadosPrevios;
            }

            // Without a contact form the screen is asked to open the form picker before anything
            // is written.
            if (!request.FormaContato.HasValue)
            {
                dadosPrevios.AbreSelecaoFormaContato = true;
                return dadosPrevios;
            }

            // The contact form is passed twice, for the two form parameters. The "2" in this call
            // differs from the "1" used by LembrarOpcaoConfirmar, and the other literals match
            // that call.
            cacProvidenciaModulo.NovaProvidencia(
                statusAgendamento.EmpresaAgenda,
                statusAgendamento.RevendaAgenda,
                statusAgendamento.ContatoAgenda,
                usuario,
                -1,
                request.FormaContato.Value,
                request.FormaContato.Value,
                "Cliente foi lembrado referente o agendamento do dia " + dtaAgenda + ".",
                default,
                0,
                "S",
                "N",
                "2",
                "M",
                "N",
                "");

            // Closes the contact with situation "F" and then sets lembrar to 2.
            // AtualizaStatusAgendamento shows stage 2 as "Concluído" with the register button
            // disabled, so no further step is offered.
            cacContatoModulo.UpdateCacContatoSituacao(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, "F", DateTime.Now);
            cacContatoModulo.UpdateCacContatoLembrar(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, 2);
            ConfirmarDataAgendamento(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, usuario);

            dadosPrevios.MensagemAviso = "Registro realizado com sucesso!";

            return dadosPrevios;
        }
        /// <summary>
        /// Records that the client confirmed the appointment. Unlike LembrarOpcaoLembrar,
        /// everything here happens only when a contact is selected, and the status writes run in
        /// one transaction. The lembrar stage moves to 1, which the screen then titles "Lembrar".
        /// </summary>
        private DadosPreviosAgenda LembrarOpcaoConfirmar(RegistrarAgendarServ request, int usuario, int tipoAba, ICacContatoModulo cacContatoModulo = default, ICacProvidenciaModulo cacProvidenciaModulo = default)
        {
            var dadosPrevios = new DadosPreviosAgenda();
            dadosPrevios.DadosComplementares = new DadosComplementaresResponse();
            dadosPrevios.DadoGrid = null;
            DateTime? dtaAgenda = default;
            if (request.DadosRequest.Contato.HasValue)
            {
                dadosPrevios.DadosComplementares.DataAgenda = request.DataAgenda;
                if (!request.DataAgenda.HasValue)
                {
                    dadosPrevios.DadosComplementares.DataAgenda = DateTime.Now; // Se por algum motivo a data vier null, força o atendente estar informando uma data
                }

                // Unlike the reminder method, the appointment lookup runs only when a contact is
                // present. With no contact the method returns the empty result and performs no
                // database access.
                var statusAgendamento = this.CalculaStatusAgendamento(request.DadosRequest, usuario, tipoAba, cacContatoModulo: cacContatoModulo);

                dtaAgenda = base.DbContext.ObterScalar<DateTime?>(@"SELECT DTA_AGENDAMENTO
                                                                      from OFI_ATENDIMENTO
                                                                     where EMPRESA = :empresa
                                                                       and REVENDA = :revenda
                                                                       and CONTATO = :contato", new
                {
                    empresa = statusAgendamento.EmpresaAgenda,
                    revenda = statusAgendamento.RevendaAgenda,
                    contato = statusAgendamento.ContatoAgenda
                });

                // The lookups above have already run, but nothing has been written yet. The screen
                // opens the contact-form picker and the user repeats the action.
                if (!request.FormaContato.HasValue)
                {
                    dadosPrevios.AbreSelecaoFormaContato = true;
                    return dadosPrevios;
                }

                cacProvidenciaModulo.NovaProvidencia(
                    statusAgendamento.EmpresaAgenda,
                    statusAgendamento.RevendaAgenda,
                    statusAgendamento.ContatoAgenda,
                    usuario,
                    -1,
                    request.FormaContato.Value,
                    request.FormaContato.Value,
                    "Cliente confirmou o agendamento do dia " + dtaAgenda + ".",
                    default,
                    0,
                    "S",
                    "N",
                    "1",
                    "M",
                    "N",
                    "");

                // The situation update, stage update, date confirmation and after-sales record
                // share this transaction. Any exception from them rolls all of them back and is
                // rethrown to the caller, so the success message is never set on failure.
                var transaction = this.DbContext.IniciaTransacao();
                try
                {
                    cacContatoModulo.UpdateCacContatoSituacao(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, "F", DateTime.Now, transaction);
                    cacContatoModulo.UpdateCacContatoLembrar(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, 1, transaction);
                    ConfirmarDataAgendamento(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, statusAgendamento.ContatoAgenda, usuario, transaction);
                    // Stores an after-sales contact record with code "14" for the grid row's
                    // client and chassis, but under the appointment's dealer and contact keys.
                    new GravaContatoPosVenda(base.DbContext).GravaContatoPV(statusAgendamento.EmpresaAgenda, statusAgendamento.RevendaAgenda, request.DadosRequest.Cliente, statusAgendamento.ContatoAgenda, usuario, "14", transaction, chassi: request.DadosRequest.Chassi);

                    base.DbContext.FazCommit(transaction);
                }
                catch
                {
                    base.DbContext.FazRollback(transaction);
                    throw;
                }

                dadosPrevios.MensagemAviso = "Registro realizado com sucesso!";
            }

            return dadosPrevios;
        }
        /// <summary>
        /// Prepares the screen for a row with no lembrar stage chosen. It returns the row itself as
        /// DadoGrid, always asks for the scheduling screen to open, and marks a found open
        /// appointment through AtualizaLembrarAgendamento.
        /// </summary>
        private DadosPreviosAgenda LembrarOpcaoNulo(RegistrarAgendarServ request, int usuario, int tipoAba, ICacContatoModulo cacContatoModulo = default, IAtendimentoOficinaModulo atendimentoOficinaModulo = default)
        {
            var dadosPrevios = new DadosPreviosAgenda();
            dadosPrevios.DadosComplementares = new DadosComplementaresResponse();
            dadosPrevios.DadoGrid = request.DadosRequest;
            dadosPrevios.DadosComplementares.DataAgenda = request.DataAgenda;
            if (!request.DataAgenda.HasValue)
            {
                dadosPrevios.DadosComplementares.DataAgenda = DateTime.Now; // Se por algum motivo a data vier null, força o atendente estar informando uma data
            }


            // Only contacts of origin 'O' or 'R' are accepted as they are. Any other origin gets a
            // warning that scheduling will create a new contact, plus data to pre-fill the form.
            if (request.DadosRequest.Origem != 'O' && request.DadosRequest.Origem != 'R')
            {
                dadosPrevios.MensagemAviso = "O contato selecionado não é de origem Oficina/Revisão! \\nCaso seja incluído um novo agendamento, será gravado um novo contato.";
                if (request.DadosRequest.Contato.HasValue)
                {
                    // With a contact, the follow-up data comes from the contact record. Without
                    // one, only the plate is looked up, and only when a chassis is present. With
                    // neither, only the initiative below is filled.
                    dadosPrevios.DadosComplementares.DadosComplementares = cacContatoModulo.RetornaDadosContatoFichaSeguimento(request.DadosRequest.Empresa, request.DadosRequest.Revenda, request.DadosRequest.Contato.Value, request.DadosRequest.Chassi);
                }
                else if (!string.IsNullOrEmpty(request.DadosRequest.Chassi))
                {
                    dadosPrevios.DadosComplementares.Placa = this.ofiFichaSeguimentoModulo.AbreKMOficina(request.DadosRequest.Chassi).Placa;
                }
                // Reads the client's initiative with the "A" argument, the same call
                // ControleBotaoRegistrarHabilitado compares against "A".
                dadosPrevios.DadosComplementares.AtivoPassivo = cacContatoModulo.RetornaIniciativa(request.DadosRequest.Empresa, request.DadosRequest.Revenda, request.DadosRequest.Cliente, "A");
            }

            dadosPrevios.AbrirTelaAgendamento = true;
            // CamposTela carries the appointment keys and button state computed from the earliest
            // open appointment.
            dadosPrevios.CamposTela = CalculaStatusAgendamento(request.DadosRequest, usuario, tipoAba, cacContatoModulo: cacContatoModulo);

            // ContatoAgenda is 0 when no open appointment was found, so the update is skipped in
            // that case.
            if (dadosPrevios.CamposTela.ContatoAgenda > 0)
            {
                atendimentoOficinaModulo.AtualizaLembrarAgendamento(dadosPrevios.CamposTela.EmpresaAgenda, dadosPrevios.CamposTela.RevendaAgenda, dadosPrevios.CamposTela.ContatoAgenda);
            }

            return dadosPrevios;
        }
        /// <summary>
        /// Returns the dealer/branch/contact key of the appointment the screen works on, its
        /// lembrar stage and the button layout. With a chassis, the lookup is by chassis. With
        /// none, the key is 0/0/0, except for origin 'M', which retries the lookup by client.
        /// </summary>
        public CalculaStatusAgendamentoResponse CalculaStatusAgendamento(DadosAgendamentoServRequest request, int usuario, int tipoAba, int? lembrar = default, ICacContatoModulo cacContatoModulo = default)
        {
            var retorno = new CalculaStatusAgendamentoResponse();

            // Busca o contato mais antigo do chassi, caso seja uma atualização de contato
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // A chassis takes priority: RetornaDadosCentraisAgendamento filters by chassis and
                // ignores the client when one is given.
                var dadosCentrais = RetornaDadosCentraisAgendamento(request.Chassi, request.Cliente);
                if (dadosCentrais != null)
                {
                    retorno.EmpresaAgenda = dadosCentrais.Empresa;
                    retorno.RevendaAgenda = dadosCentrais.Revenda;
                    retorno.ContatoAgenda = dadosCentrais.Contato;
                    retorno.Lembrar = dadosCentrais.Lembrar;
                    retorno.CamposTela = AtualizaStatusAgendamento(request.Empresa, request.Revenda, request.Cliente, tipoAba, dadosCentrais.Lembrar, cacContatoModulo);
                }
                else
                {
                    // No open appointment today or later: the zero key makes callers skip the
                    // updates that need a contact, and a null stage gives the "Incluir" layout.
                    retorno.EmpresaAgenda = 0;
                    retorno.RevendaAgenda = 0;
                    retorno.ContatoAgenda = 0;
                    retorno.Lembrar = default;

                    retorno.CamposTela = AtualizaStatusAgendamento(request.Empresa, request.Revenda, request.Cliente, tipoAba, default, cacContatoModulo);
                }
            }
            else
            {
                retorno.EmpresaAgenda = 0;
                retorno.RevendaAgenda = 0;
                retorno.ContatoAgenda = 0;
                retorno.Lembrar = default;

                retorno.CamposTela = AtualizaStatusAgendamento(request.Empresa, request.Revenda, request.Cliente, tipoAba, default, cacContatoModulo);
            }

            // Only origin 'M' without a chassis gets a second chance.
            // RetornaDadosCentraisAgendamento then filters on CAC.CLIENTE, and a hit replaces the
            // zero key set above.
            if (request.Origem == 'M')
            {
                if (string.IsNullOrEmpty(request.Chassi))
                {
                    var dadosCentrais = RetornaDadosCentraisAgendamento(request.Chassi, request.Cliente);
                    if (dadosCentrais != null)
                    {
                        retorno.EmpresaAgenda = dadosCentrais.Empresa;
                        retorno.RevendaAgenda = dadosCentrais.Revenda;
                        retorno.ContatoAgenda = dadosCentrais.Contato;
                        retorno.Lembrar = dadosCentrais.Lembrar;
                        retorno.CamposTela = AtualizaStatusAgendamento(request.Empresa, request.Revenda, request.Cliente, tipoAba, dadosCentrais.Lembrar, cacContatoModulo);
                    }
                    else
                    {
                        retorno.EmpresaAgenda = 0;
                        retorno.RevendaAgenda = 0;
                        retorno.ContatoAgenda = 0;
                        retorno.Lembrar = default;

                        retorno.CamposTela = AtualizaStatusAgendamento(request.Empresa, request.Revenda, request.Cliente, tipoAba, default, cacContatoModulo);
                    }
                }
            }

            // Permission function 96 gates the lost-sale scheduling button.
            var permissaoRegistroVendaPerdida = new MelveLin.Geral.FuncoesGerais().PermissaoFuncao(usuario, 96);
            if (permissaoRegistroVendaPerdida)
            {
                // Uses the lembrar parameter, not the stage found above. When it is omitted it is
                // null, and null >= 0 is false in C#, so the button stays disabled. For example,
                // lembrar 0 gives true and -1 gives false.
                retorno.CamposTela.BotaoAgendaVendaPerdidaHabilitado = lembrar >= 0;
            }
            else
            {
                retorno.CamposTela.BotaoAgendaVendaPerdidaHabilitado = false;
            }

            return retorno;
        }
        /// <summary>
        /// Finds the earliest open appointment for a vehicle and joins it to its contact to read
        /// the lembrar stage. Open means SITUACAO_AGENDAMENTO is null, and the date must be today
        /// or later. The result is null when nothing matches, which the callers check.
        /// </summary>
        private DadosCentraisAgendamentos RetornaDadosCentraisAgendamento(string chassi, int cliente)
        {
            var sql = @"SELECT CAC.LEMBRAR Lembrar,
                                CAC.EMPRESA Empresa,
                                CAC.REVENDA Revenda,
                                CAC.CONTATO Contato
                            from OFI_ATENDIMENTO OFI, CAC_CONTATO CAC
                            where CAC.EMPRESA = OFI.EMPRESA
                            and CAC.REVENDA = OFI.REVENDA
                            and CAC.CONTATO = OFI.CONTATO ";

            // The outer filter is either the chassis or the client, never both. The subquery,
            // however, always compares dates within the same chassis as the outer row.
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and OFI.CHASSI = :chassi ";
            }
            else
            {
                sql += " and CAC.CLIENTE = :cliente ";
            }

            // The minimum date is taken per chassis among open appointments from today's midnight
            // on. For example, with open appointments yesterday, tomorrow and next week, only
            // tomorrow's row qualifies. Past-due appointments are never returned.
            sql += @" and OFI.SITUACAO_AGENDAMENTO is null
                      and OFI.DTA_AGENDAMENTO = (select min(T.DTA_AGENDAMENTO)
                                                   from OFI_ATENDIMENTO T  
                                                  where T.CHASSI = OFI.CHASSI
                                                    and T.DTA_AGENDAMENTO >= :dtaProcessamento
                                                    and T.SITUACAO_AGENDAMENTO is null)";

            // Both chassi and cliente are always bound, whichever one the SQL text uses.
            // DateTime.Now.Date drops the time, so appointments earlier today still count.
            var dadosCentrais = base.DbContext.Obter<DadosCentraisAgendamentos>(sql, new { chassi, cliente, dtaProcessamento = DateTime.Now.Date });

            return dadosCentrais;
        }
        /// <summary>
        /// Maps the lembrar stage to screen state: which step images are visible, the register
        /// button's title and whether it is enabled, and the appointment maintenance button. The
        /// dealer dropdown and date picker are editable only when no appointment exists.
        /// </summary>
        public static CamposTelaAgendaServ AtualizaStatusAgendamento(int empresa, int revenda, int cliente, int tipoAba, int? lembrar, ICacContatoModulo cacContatoModulo = default)
        {
            var retorno = new CamposTelaAgendaServ();
            retorno.DropDownRevendaHabilitado = false;
            retorno.DatePickerDataAgendaHabilitado = false;

            // Any value other than null, 0, 1 or 2 matches no case. Then only the two fields set
            // before the switch are assigned and the rest keep their defaults.
            switch (lembrar)
            {
                case null:
                    {
                        retorno.ImagemIncluirVisivel = false;
                        retorno.ImagemConfirmarVisivel = false;
                        retorno.ImagemLembrarVisivel = false;

                        retorno.BotaoRegistrarTitulo = "Incluir";
                        retorno.BotaoRegistrarHabilitado = true;
                        retorno.BotaoMntAgendaHabilitado = false;

                        retorno.DropDownRevendaHabilitado = true;
                        retorno.DatePickerDataAgendaHabilitado = true;
                        retorno.ImagemStatusLogoAgendarServOk = false;
                        break;
                    }
                // For stages 0 and 1 the register button depends on the client's initiative and
                // the current tab. At stage 2 it is always disabled, and with no appointment it is
                // always enabled.
                case 0:
                    {
                        retorno.ImagemIncluirVisivel = false;
                        retorno.ImagemConfirmarVisivel = true;
                        retorno.ImagemLembrarVisivel = false;

                        retorno.BotaoRegistrarTitulo = "Confirmar";
                        retorno.BotaoMntAgendaHabilitado = true;
                        retorno.ImagemStatusLogoAgendarServOk = true;

                        retorno.BotaoRegistrarHabilitado = ControleBotaoRegistrarHabilitado(empresa, revenda, cliente, tipoAba, cacContatoModulo);

                        break;
                    }
                case 1:
                    {
                        retorno.ImagemIncluirVisivel = true;
                        retorno.ImagemConfirmarVisivel = true;
                        retorno.ImagemLembrarVisivel = false;

                        retorno.BotaoRegistrarTitulo = "Lembrar";
                        retorno.BotaoMntAgendaHabilitado = true;
                        retorno.ImagemStatusLogoAgendarServOk = true;

                        retorno.BotaoRegistrarHabilitado = ControleBotaoRegistrarHabilitado(empresa, revenda, cliente, tipoAba, cacContatoModulo);

                        break;
                    }
                case 2:
                    {
                        retorno.ImagemIncluirVisivel = true;
                        retorno.ImagemConfirmarVisivel = true;
                        retorno.ImagemLembrarVisivel = true;

                        retorno.BotaoRegistrarTitulo = "Concluído";
                        retorno.BotaoRegistrarHabilitado = false;

                        retorno.BotaoMntAgendaHabilitado = true;
                        retorno.ImagemStatusLogoAgendarServOk = true;
                        break;
                    }
            }

            return retorno;
        }
        /// <summary>
        /// The register button is enabled only when both conditions hold: the client's initiative
        /// with the "A" argument returns "A", and the tab is 7 or 8. The tab check is reached only
        /// when the initiative test passes. For example, initiative "A" on tab 7 gives true, and
        /// initiative "A" on tab 3 gives false.
        /// </summary>
        private static bool ControleBotaoRegistrarHabilitado(int empresa, int revenda, int cliente, int tipoAba, ICacContatoModulo cacContatoModulo = default)
        {
            bool habilitaBotaoRegistrar = true;
            // Verifica se é ativo
            if (cacContatoModulo.RetornaIniciativa(empresa, revenda, cliente, "A") == "A")
            {
                habilitaBotaoRegistrar = true;
            }
            else
            {
                habilitaBotaoRegistrar = false;
            }

            // Verifica se está na aba Próximos Agendamentos ou Todos
            if (habilitaBotaoRegistrar)
            {
                if ((new int[] { 7, 8 }).Contains(tipoAba))
                {
                    habilitaBotaoRegistrar = true;
                }
                else
                {
                    habilitaBotaoRegistrar = false;
                }
            }

            return habilitaBotaoRegistrar;
        }
        /// <summary>
        /// Moves a scheduling contact to another dealer in two calls. The first call, with no
        /// answer, throws a question for the user. The second call, with any non-empty answer,
        /// closes the old contact, opens a new one at the destination and notifies the salesperson.
        /// It returns the success text, or rethrows after a rollback.
        /// </summary>
        public string TransferirContatoAgendaServ(TransferirContatoAgenda request, ICacContatoModulo cacContatoModulo = default, ICacProvidenciaModulo cacProvidenciaModulo = default, ICacParametroModulo cacParametroModulo = default)
        {
            var mdlFatVendedor = new FatVendedorModulo();

            // caso a revenda for alterada, questiona o usuario antes de fazer a alteracao
            if (string.IsNullOrEmpty(request.PerguntaTransferencia))
            {
                // The dialog is carried inside the exception, with code 208, so the client shows
                // the yes/no question and resubmits with PerguntaTransferencia filled in. Only
                // emptiness is tested, not the answer's value.
                var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        "Ao transferir este contato, ele será encerrado na revenda atual, \n" +
                        "e será criado um novo contato na revenda de destino. \n" +
                        "As próximas revisões deste veículo, serão geradas na revenda de destino do contato \n" +
                        "Deseja continuar? ",
                        default,
                        default,
                        default,
                        default);
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
            }

            // The department of the destination salesperson, together with the request's user, is
            // validated before the transaction starts, so a failed validation leaves nothing to
            // roll back.
            var departamento = mdlFatVendedor.ObterDepartamento(request.Empresa, request.Revenda, request.Vendedor);
            ValidacoesTransferirContatoAgendarServAux(request.Usuario, departamento);

            var transacao = base.DbContext.IniciaTransacao();

            try
            {
                //regrava os veiculos
                ofiFichaSeguimentoModulo.AlteraRevendaFichaSeguimento(request.Revenda, request.Chassi, transacao);

                // Sets the initiative from the two check boxes before it is passed as text to
                // NovoContato.
                request.AtivoPassivo = ValidaAtivoPassivoContatoAgendarServ(request.CheckVaiRetornar, request.CheckPediuLigar);

                // The note combines the reason description and the old contact number. The reason
                // code is passed as a separate argument, and the old contact is the one it is
                // attached to.
                cacProvidenciaModulo.NovaProvidencia(request.Empresa,
                                                     request.Revenda,
                                                     request.Contato,
                                                     request.Usuario.Value,
                                                     request.Usuario.Value,
                                                     request.FormaContato,
                                                     request.FormaContato,
                                                     $"Venda não concretizada. Motivo: {request.MotivoTransferenciaDesc}.{request.Contato}",
                                                     default,
                                                     request.MotivoTransferencia,
                                                     "S",
                                                     "S",
                                                     "T",
                                                     "M",
                                                     "N",
                                                     "",
                                                     default);

                // The old contact is closed with situation "F" before the new one is created.
                cacContatoModulo.UpdateCacContatoSituacao(request.Empresa, request.Revenda, request.Contato, "F", DateTime.Now, transacao);

                // Reads the destination dealer's agenda parameters. Missing type, subtype or
                // active-form values are passed to NovoContato as -1.
                var cacContatoParametros = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda, transacao);
                // Creates the new contact at the request's dealer for the salesperson and client.
                // The "O" argument matches the origin that LembrarOpcaoNulo accepts for workshop
                // contacts.
                var novoContato = cacContatoModulo.NovoContato("A",
                                                               "Atendimento Central de Agendamentos",
                                                               request.AtivoPassivo.ToString(),
                                                               "O",
                                                               departamento,
                                                               cacContatoParametros.AgendaTipoContato.GetValueOrDefault(-1),
                                                               cacContatoParametros.AgendaSubTipoContato.GetValueOrDefault(-1),
                                                               request.Vendedor,
                                                               request.Vendedor,
                                                               request.Cliente,
                                                               cacContatoParametros.AgendaFormaAtivo.GetValueOrDefault(-1),
                                                               cacContatoParametros.AgendaOriAtivo,
                                                               request.Empresa,
                                                               request.Revenda,
                                                               -1,
                                                               "0",
                                                               "",
                                                               "",
                                                               0,
                                                               0,
                                                               false,
                                                               false,
                                                               default,
                                                               default,
                                                               transacao);

                // atualiza o contato passando o chassi para o novo contato
                cacContatoModulo.AtualizaChassiContato(request.Empresa, request.Revenda, novoContato, request.Chassi, transacao);

                // The callback note, plate and name lookup, and message are written only when
                // NovoContato returned a positive number. The chassis update above runs either
                // way.
                if (novoContato > 0)
                {
                    string nomePlaca = "";
                    string nomeCliente = "";

                    // Can throw when a callback is requested without a valid future date. The
                    // catch below then rolls back the whole transfer, including the closed old
                    // contact and the new contact.
                    ValidaCheckLigarCheckPediuLigarAgendarServ(request, novoContato, cacProvidenciaModulo);
                    //Obtem placa e cliente
                    nomePlaca = this.ValidaPlacaAgendarServ(request.Chassi, transacao);
                    nomeCliente = this.ValidaNomeClienteAgendarServ(request.Cliente, transacao);

                    // The message module is built on the same transaction, so the notification to
                    // the salesperson commits or rolls back with the transfer.
                    var gerMensagemModulo = new GerMensagemModulo(base.DbContext, transacao);
                    var gbt = new GerMensagemModel
                    {
                        DtaMensagem = DateTime.Now,
                        UsuarioOrigem = request.Usuario.GetValueOrDefault(-1),
                        UsuarioDestino = request.Vendedor,
                        Assunto = "CONTATO ENCAMINHADO",
                        Mensagem = $"CONTATO {novoContato} FOI ENCAMINHADO DA EMPRESA/REVENDA {request.Empresa}.{request.Revenda}. \n" +
                                    $"CONTATO ENCAMINHADO PELO USUÁRIO {request.Usuario}. \n" +
                                    $"NOME DO CLIENTE: {nomeCliente}. \n" +
                                    $"PLACA: {nomePlaca}.",
                        Situacao = 'N',
                    };

                    // Status 'N' is stored with the message. The plate and client name may be
                    // empty when the chassis or client is missing.
                    gerMensagemModulo.PostGerMensagem(gbt);
                }

                // The commit happens only after every step above has succeeded. On any exception
                // the rollback runs and the original exception is rethrown unchanged.
                base.DbContext.FazCommit(transacao);

                return "Registro realizado com sucesso!";
            }
            catch
            {
                base.DbContext.FazRollback(transacao);
                throw;
            }
        }
        /// <summary>
        /// Returns an empty string for a client number of 0 or less, without any query. Otherwise
        /// it reads the name inside the given transaction.
        /// </summary>
        private string ValidaNomeClienteAgendarServ(int cliente, IDbTransaction transaction = default)
        {
            var nomeCliente = "";
            if (cliente > 0)
            {
                nomeCliente = new FatClienteModulo(base.DbContext).GetNomeCliente(cliente, transaction).Nome;
            }

            return nomeCliente;
        }
        /// <summary>
        /// An empty or null chassis yields an empty plate. Otherwise the plate comes from the
        /// vehicle's workshop record, read inside the given transaction.
        /// </summary>
        private string ValidaPlacaAgendarServ(string chassi, IDbTransaction transaction = default)
        {
            var placa = "";
            if (!string.IsNullOrEmpty(chassi))
            {
                placa = this.ofiFichaSeguimentoModulo.AbreKMOficina(chassi, transaction).Placa;
            }

            return placa;
        }
        /// <summary>
        /// Only when "pediu ligar" or "vai retornar" is checked, it writes a scheduled callback
        /// note on the new contact. The note is due at DataHoraLigar and references the old contact
        /// number.
        /// </summary>
        private static void ValidaCheckLigarCheckPediuLigarAgendarServ(TransferirContatoAgenda request, int novoContato, ICacProvidenciaModulo cacProvidenciaModulo = default)
        {
            if (request.CheckPediuLigar || request.CheckVaiRetornar)
            {
                var dtaHraLigar = request.DataHoraLigar;

                if (!dtaHraLigar.HasValue)
                {
                    throw new BeltaroException("Informe a Data e Hora do próximo contato para gravar a providência.");
                }

                // DateTime.Compare below 0 means the date lies before the current time. A date
                // equal to the current instant is accepted, and anything earlier is rejected.
                if (DateTime.Compare(dtaHraLigar.Value, DateTime.Now) < 0)
                {
                    throw new BeltaroException("Data informada para o próximo contato não é válida!");
                }

                // The request's user falls back to -1 if it is null. That is not reachable here,
                // because ValidacoesTransferirContatoAgendarServAux already rejects a null user
                // before this point.
                cacProvidenciaModulo.NovaProvidencia(request.Empresa, request.Revenda, novoContato, request.Usuario.GetValueOrDefault(-1), request.Usuario.GetValueOrDefault(-1), request.FormaContato, request.FormaContato, $"Alterada a Revenda do Agendamento {request.Contato}", request.DataHoraLigar, 0, "S", "S", "N", "M", "N", "");
            }
        }
        /// <summary>
        /// Returns 'S' when either box is checked and 'N' otherwise. For example, vaiRetornar false
        /// and pediuLigar true gives 'S'.
        /// </summary>
        private static char ValidaAtivoPassivoContatoAgendarServ(bool checkVaiRetornar, bool checkPediuLigar)
        {
            var iniciativa = 'N';
            if (checkVaiRetornar || checkPediuLigar)
            {
                iniciativa = 'S';
            }

            return iniciativa;
        }
        /// <summary>
        /// Both checks throw the same salesperson message: a request without a user, and a
        /// salesperson whose department lookup returned 0 or less.
        /// </summary>
        private static void ValidacoesTransferirContatoAgendarServAux(int? usuario, int departamento)
        {
            if (!usuario.HasValue)
            {
                throw new BeltaroException("Vendedor não associado ao usuário ativo na revenda selecionada! " +
                                $"\nPara incluir novos contatos, o usuário deve estar cadastrado como vendedor.");
            }

            if (departamento <= 0)
            {
                throw new BeltaroException("Vendedor não associado ao usuário ativo na revenda selecionada! " +
                                $"\nPara incluir novos contatos, o usuário deve estar cadastrado como vendedor.");
            }
        }
        /// <summary>
        /// Reads the SEGURADORA column of the attendance row identified by dealer, branch and
        /// contact, with no transaction involved.
        /// </summary>
        public int? RetornaSeguradora(int empresa, int revenda, long contato)
        {
            return base.DbContext.ObterScalar<int?>(@" select SEGURADORA from OFI_ATENDIMENTO
                      where EMPRESA =  :empresa
                      and   REVENDA =  :revenda
                      and   CONTATO =  :contato", new { empresa, revenda, contato });
        }
    }
}
