/*
 * Handles the delivery and time-block side of the workshop agenda. It checks whether a schedule
 * may be copied, builds the schedule grid and forecast delivery time for a contact, and confirms
 * or deletes a delivery inside a database transaction whose steps vary with the dealer's brand and
 * brand type. It also blocks an advisor's time by creating a contact plus an attendance row marked
 * with a block reason, and deletes blocked time. HorarioValidoConsultor is the shared rule for
 * working days, working hours and breaks, and BloquearTempo calls it. The Scania helpers at the
 * end refuse changes to items whose request is no longer open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial.Dashboard;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Veiculo.Modulo;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral.Models;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.CRM.Modulos;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.VisualBasic;
using DateTimeExtensions = MelveLin.Utils.CNPComponentes.DateTimeExtensions;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region "MÉTODOS"
        #region "AGENDA"

        #region "COPIA AGENDAMENTO"
        /// <summary>
        /// Returns a fixed confirmation text when copying is allowed; every refusal is raised as a
        /// BeltaroException, so callers only need to catch.
        /// </summary>
        public string ValidaDadosCopiaAgendamentoConsultor(int empresa, int revenda, int contato)
        {
            // Auxiliary attendance data may be null for a contact without such a row; the block
            // check below tolerates that.
            var dadosOFAT = ofiAtendimentoModulo.ObtemDadosAuxiliaresOfiAtendimento(empresa, revenda, contato);
            
            // The OS situation is nullable; no OS means no closed-OS refusal.
            var osSituacao = ofiOrdemServicoModulo.RetornaSituacaoOs(empresa, revenda, contato);
            //Validações:
            if ((osSituacao.HasValue) && (osSituacao.Value == 9))
            {
                // This check runs first, so a contact with an OS in situation 9 that also carries
                // a block reason gets this message, not the block message.
                throw new BeltaroException("Não é possível copiar agendamento com O.S. encerrada.");
            }
            else if (dadosOFAT != null && dadosOFAT.MotivoCancelamentoAgenda != null && dadosOFAT.MotivoCancelamentoAgenda > 0)
            {
                // A positive MotivoCancelamentoAgenda is what BloquearTempo writes on block rows,
                // so time-block entries cannot be copied.
                throw new BeltaroException("Horário bloqueado não permite este tipo de registro.");
            }

            return "Permitido copiar agendamento.";
        }
        #endregion

        #region "INICIAR AGENDA ENTREGA"
        /// <summary>
        /// Fills the agenda grid for one contact and derives two labels: the last service closing
        /// time, and the delivery time, which is either the stored date or a forecast.
        /// </summary>
        public RetornaIniciarAgendaEntrega IniciarAgendaEntrega(int empresa, int revenda, long contato)
        {
            var retorno = new RetornaIniciarAgendaEntrega();
            // Labels start as empty strings because the forecast branch below tests
            // LabelHoraEntrega == "" to see whether a stored delivery date was found.
            retorno.LabelHoraEntrega = "";
            retorno.LabelEntregaTitulo = "";
            retorno.LabelTermino = "";

            // Each description column is a correlated subquery joined on EMPRESA/REVENDA plus its
            // own key, and it yields "code - description". The SQL concatenation syntax differs by
            // database, so the text is assembled in pieces.
            string sqlBuilder = @"SELECT OPO.EMPRESA Empresa,
                                OPO.REVENDA Revenda,
                                OPO.MECANICO Mecanico,
                                (select OFM.NOME
                                    from OFI_MECANICO OFM
                                    where OFM.EMPRESA = OPO.EMPRESA
                                    and OFM.REVENDA = OPO.REVENDA
                                    and OFM.MECANICO = OPO.MECANICO) as NomeMecanico,
                                OPO.DTA_AGENDAMENTO DtaAgendamento,
                                OPO.DTA_ENCERRAMENTO DtaEncerramento,
                                OPO.TEMPO Tempo, ";
            // Oracle joins text with || and converts numbers to text on its own. The other dialect
            // uses + and needs explicit CASTs, or it would try numeric addition.
            if (DbContext.IsOracle())
            {
                sqlBuilder += @" (select (SEO.SECAO_OFICINA || ' - ' || SEO.DES_SECAO) ";
            }
            else
            {
                sqlBuilder += @" (select (CAST(SEO.SECAO_OFICINA AS varchar(1000))+ ' - ' + CAST(SEO.DES_SECAO AS varchar(1000))) ";
            }
            // Situation letters F and N both map to 'Encerrado'. Any unmapped letter, or a row
            // with no OFI_SERVICO_OS match, gives NULL.
            sqlBuilder += @" from OFI_SECAO SEO
                      where SEO.EMPRESA = OPO.EMPRESA
                        and SEO.REVENDA = OPO.REVENDA
                        and SEO.SECAO_OFICINA = OPO.SECAO_OFICINA) as SecaoOficina,
                      (case OSO.SITUACAO
                       when 'A' then
                            'Agendado'
                       when 'F' then
                            'Encerrado'
                       when 'N' then
                            'Encerrado'
                       when 'P' then
                            'Parado'
                       when 'E' then
                            'Executando'
                       end) Situacao,
                      (case OPO.TIPO
                       when 'A' then
                            'Agendamento'
                       when 'I' then
                            'Improdutivo'
                       when 'O' then
                            'Ordem de Serviço'
                       end) Tipo, ";
            if (DbContext.IsOracle())
            {
                sqlBuilder += @" (select (OTS.TIPO_SERVICO || ' - ' || OTS.DES_TIPO_SERVICO) ";
            }
            else
            {
                sqlBuilder += @" (select (CAST(OTS.TIPO_SERVICO AS varchar(1000))+ ' - ' + CAST(OTS.DES_TIPO_SERVICO AS varchar(1000))) ";
            }
            sqlBuilder += @" from OFI_TIPO_SERVICO OTS
                      where OTS.EMPRESA = OPO.EMPRESA
                        and OTS.REVENDA = OPO.REVENDA
                        and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO) as TipoServico,
                            OPO.CONTATO Contato, ";
            if (DbContext.IsOracle())
            {
                sqlBuilder += @" (select (OSL.NRO_SOLICITACAO || ' - ' || OSL.DES_SOLICITACAO) ";
            }
            else
            {
                sqlBuilder += @" (select (CAST(OSL.NRO_SOLICITACAO AS varchar(1000))+ ' - ' + CAST(OSL.DES_SOLICITACAO AS varchar(1000))) ";
            }
            sqlBuilder += @" from OFI_SOLICITACAO OSL
                      where OSL.EMPRESA = OPO.EMPRESA
                        and OSL.REVENDA = OPO.REVENDA
                        and OSL.CONTATO = OPO.CONTATO
                        and OSL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO) as NroSolicitacao,
                            OPO.NRO_LANCAMENTO NroLancamento,
                            OPO.NRO_OS NroOs,
                            OPO.NRO_LANCAMENTO_OS NroLancamentoOs, ";
            if (DbContext.IsOracle())
            {
                sqlBuilder += @" (select (X.MAODEOBRA || ' - ' || X.DES_RESUMIDA) ";
            }
            else
            {
                sqlBuilder += @" (select (CAST(X.MAODEOBRA AS varchar(1000))+ ' - ' + CAST(X.DES_RESUMIDA AS varchar(1000))) ";
            }
            // The labour description follows solicited service to service to labour. The left
            // outer join below keeps schedule rows that have no OS service, and the comma join to
            // OFI_ATENDIMENTO drops rows whose contact has no attendance.
            sqlBuilder += @" from OFI_SERVICO Z, OFI_SERVICO_SOLICITADO Y, OFI_MAODEOBRA X
                      where Y.EMPRESA = OPO.EMPRESA
                        and Y.REVENDA = OPO.REVENDA 
                        and Y.CONTATO = OPO.CONTATO
                        and Y.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                        and Y.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO
                        and Y.EMPRESA = Z.EMPRESA
                        and Y.SERVICO = Z.SERVICO 
                        and Z.EMPRESA = X.EMPRESA 
                        and Z.MAODEOBRA = X.MAODEOBRA) as MaoDeObra,
                    (select CORES.DESCRICAO
                        from OFI_SOLICITACAO SOL, VWB_CORES_SERVICO CORES
                        where SOL.EMPRESA = OPO.EMPRESA
                        and SOL.REVENDA = OPO.REVENDA
                        and SOL.CONTATO = OPO.CONTATO
                        and SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                        and SOL.ID_VWB_COR_SERVICO = CORES.ID) as CorVW
                from OFI_PROGRAMACAO_OFICINA OPO
                left outer join OFI_SERVICO_OS OSO
                    on (OSO.EMPRESA = OPO.EMPRESA and OSO.REVENDA = OPO.REVENDA and
                        OSO.NRO_OS = OPO.NRO_OS and
                        OSO.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO_OS), OFI_ATENDIMENTO OAT
                where OPO.EMPRESA = :empresa
                and OPO.REVENDA = :revenda
                and OPO.CONTATO = :contato
                and OAT.EMPRESA = OPO.EMPRESA
                and OAT.REVENDA = OPO.REVENDA
                and OAT.CONTATO = OPO.CONTATO
                    order by OPO.DTA_AGENDAMENTO DESC";
            // Parameters bind by name from the anonymous object to :empresa, :revenda and
            // :contato. Rows come back newest schedule first.
            retorno.DadosGrid = DbContext.ObterLista<IniciarAgendaEntregaModel>(sqlBuilder, new { empresa, revenda, contato });
            DateTime? dtaEncerramentoUltimoServico = null;
            if (retorno.DadosGrid != null && retorno.DadosGrid.Count > 0)
            {
                // The first row seeds the running value, and RetornaDataUltimoServico then scans
                // every row for the latest closing.
                dtaEncerramentoUltimoServico = retorno.DadosGrid[0].DtaEncerramento;
                dtaEncerramentoUltimoServico = RetornaDataUltimoServico(retorno.DadosGrid, dtaEncerramentoUltimoServico);
                // ToString uses the current culture's date format, so the label's text depends on
                // the server locale.
                retorno.LabelTermino = dtaEncerramentoUltimoServico.ToString();
            }
            // The stored delivery date on the attendance takes priority over any forecast.
            var dtaEntrega = ofiAtendimentoModulo.RetornaDadosEspecificosOA(empresa, revenda, contato, null).DtaEntrega;

            if (dtaEntrega != null) //Prioriza DTA_ENTREGA da tabela OFI_ATENDIMENTO
            {
                retorno.LabelHoraEntrega = dtaEntrega.ToString();
            }

            // Example: last service closed 14:30 and a test/wash parameter of 45 minutes gives a
            // forecast of 15:15. The title label is set only here, so it stays empty when a stored
            // date was used.
            if (retorno.LabelHoraEntrega == "" && dtaEncerramentoUltimoServico != null) //Calcula com base no tempo de lavagem e teste
            {
                retorno.LabelEntregaTitulo = "Data/Hora Prevista Entrega";
                dtaEncerramentoUltimoServico = dtaEncerramentoUltimoServico.Value.AddMinutes(ofiParametroModulo.ObterTempoTesteLavagem(empresa, revenda));
                retorno.LabelHoraEntrega = dtaEncerramentoUltimoServico.ToString();
            }

            return retorno;
        }

        /// <summary>
        /// Walks all closing times and keeps the latest. A row replaces the running value whenever
        /// ComparaDatasDatime reports the running value as smaller. For rows closed at 10:00, 14:30
        /// and 11:15 with a 10:00 seed, the result is 14:30.
        /// </summary>
        private DateTime? RetornaDataUltimoServico(List<IniciarAgendaEntregaModel> dadosGrid, DateTime? dataHoraUltimoServico)
        {
            DateTime? retorno = dataHoraUltimoServico;
            foreach (var registro in dadosGrid.Select(x => x.DtaEncerramento))
            {
                if (DateTimeExtensions.ComparaDatasDatime(retorno.Value,
                        registro) < 0)
                {
                    retorno = registro;
                }
            }
            return retorno;
        }
        #endregion

        #region "MENU CONFIRMAR (F10)"
        /// <summary>
        /// Confirms a delivery inside one transaction. It either writes the confirmation, or asks
        /// the caller to open the vehicle delivery screen first when AbreTelaConfirmacaoVeiculo is
        /// not true.
        /// </summary>
        public RetornaMenuConfirmarEntregaClick MenuConfirmarEntregaClick(RetornaMenuConfirmarEntregaRequest request)
        {
            var retorno = new RetornaMenuConfirmarEntregaClick();

            // Brand and brand type of the dealer choose which updates run below.
            var modGerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);

            var marca = modGerRevenda.Marca;
            var tipoMarca = modGerRevenda.TipoMarca;

            //Inicia transação
            IDbTransaction transaction = DbContext.IniciaTransacao();
            // Every call inside receives the same transaction, so the reads and writes commit or
            // roll back together.
            try
            {
                //VALIDAÇÃO PARA UM AGENDAMENTO REAGENDADO:
                var retornaEntregaReagendada = ofiAtendimentoModulo.RetornaEntregaReagendada(request.Empresa, request.Revenda, request.Contato, transaction);

                // A rescheduled delivery ("S") is refused before anything is written.
                if (retornaEntregaReagendada == "S")
                {
                    throw new BeltaroException("Não é possível confirmar um agendamento reagendado!");
                }
                else if (request.AbreTelaConfirmacaoVeiculo == true)
                {
                    //OFI_ATENDIMENTO
                    ofiAtendimentoModulo.AtualizaRevistarEntregaN(request.Empresa, request.Revenda, request.Contato, transaction);

                    // For other brands, and for MB/RENNOTIA dealers whose type is not "C", the
                    // only step after clearing the revisit flag is closing the origin contact's
                    // situation.
                    if (marca == "MB" || marca == "RENNOTIA")
                    {
                        // For MB/RENNOTIA dealers of type "C", the delivery date and the CRM situation
                        // are written twice: once for this contact and once for its origin
                        // contact. The last argument tells the two calls apart. DtaPrevista is
                        // required here, since it is cast to DateTime.
                        if (tipoMarca == "C")
                        {
                            ofiAtendimentoModulo.AtualizaDtaEntrega(request.Empresa, request.Revenda, request.Contato, request.DtaPrevista, transaction);

                            cacContatoModulo.AtualizaSituacaoEAdicionais(request.Empresa, request.Revenda, request.Contato, (DateTime)request.DtaPrevista, request.TipoAtraso, false, transaction);

                            // The origin contact is read inside the transaction so that the second
                            // pair of writes targets the attendance the delivery came from.
                            var contatoOrigem = ofiAtendimentoModulo.RetornaContatoOrigem(request.Empresa, request.Revenda, request.Contato, transaction);

                            ofiAtendimentoModulo.AtualizaDtaEntregaComEntregaReagendada(request.Empresa, request.Revenda, contatoOrigem, request.DtaPrevista, transaction);

                            cacContatoModulo.AtualizaSituacaoEAdicionais(request.Empresa, request.Revenda, contatoOrigem, (DateTime)request.DtaPrevista, request.TipoAtraso, true, transaction);

                            // Only this branch sets a success message. The other confirmation
                            // branches return the result with its fields at their defaults.
                            retorno.AbriuModalEntregaVeiculo = false;
                            retorno.MensagemRetorno = "Operação Realizada com Sucesso.";
                        }
                        else
                        {
                            // "F" is written as the origin contact's situation.
                            cacContatoModulo.AtualizaSituacaoContatoOrigem(request.Empresa, request.Revenda, request.Contato, "F", transaction);
                        }
                    }
                    else
                    {
                        cacContatoModulo.AtualizaSituacaoContatoOrigem(request.Empresa, request.Revenda, request.Contato, "F", transaction);
                    }
                }
                else
                {
                    // Nothing is written on this path; the response tells the UI to show the
                    // delivery modal and call again with AbreTelaConfirmacaoVeiculo set.
                    retorno.AbriuModalEntregaVeiculo = true;
                    retorno.MensagemRetorno = "Abrir modal Entrega Veiculo";
                }

                // Commit runs on both paths, including the one that only returns the modal
                // request.
                DbContext.FazCommit(transaction);

                return retorno;
            }
            catch
            {
                // Any exception, including the rescheduled-delivery refusal, is rolled back and
                // replaced by this generic message, so callers never see the specific text.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao executar botão de confirmação.");
            }
        }
        #endregion

        #region "EXCLUIR ENTREGA (F5)"

        /// <summary>
        /// Deletes a delivery attendance in one transaction. The order is: RENNOTIA refusals,
        /// clearing the delivery date, VW notification, clearing the RENNOTIA rescheduled flag,
        /// then the delete itself.
        /// </summary>
        public string ExcluirEntregaClick(int empresa, int revenda, long contato, int usuarioLogado)
        {
            // Marca and TipoMarca decide the RENNOTIA checks and the VW notification below.
            var modGerRevenda = new GerRevendaModulo(empresa, revenda);

            var marca = modGerRevenda.Marca;
            var tipoMarca = modGerRevenda.TipoMarca;

            //Inicia transação
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // Only RENNOTIA refuses to delete a rescheduled delivery, or one whose origin contact
                // has a service order situation of 1.
                if (marca == "RENNOTIA")
                {
                    //VALIDAÇÃO PARA UM AGENDAMENTO REAGENDADO:
                    var retornaEntregaReagendada = ofiAtendimentoModulo.RetornaEntregaReagendada(empresa, revenda, contato, transaction);

                    if (retornaEntregaReagendada == "S")
                    {
                        throw new BeltaroException("Não é possível excluir uma entrega reagendada!");
                    }
                    else
                    {
                        var contatoOrigem = ofiAtendimentoModulo.RetornaContatoOrigem(empresa, revenda, contato, transaction);

                        var retornaSituacao = ofiAtendimentoModulo.RetornaSituacaoOs(empresa, revenda, contatoOrigem, transaction);

                        if (retornaSituacao == 1)
                        {
                            throw new BeltaroException("Não é possível excluir um agendamento com O.S. aberta!");
                        }
                    }
                }

                //OFI_ATENDIMENTO
                ofiAtendimentoModulo.AtualizaDataEntregaNullContatoOrigem(empresa, revenda, contato, transaction);

                // The VW notification runs before the attendance row is deleted, so ValidaVw can
                // still read its scheduled seller.
                if (marca == "VW" && tipoMarca == "A")
                {
                    ValidaVw(empresa, revenda, contato, usuarioLogado, transaction);
                }

                // The rescheduled flag is reset on the origin contact, so that delivery can be
                // confirmed or deleted again later.
                if (marca == "RENNOTIA")
                {
                    ofiAtendimentoModulo.AtualizaEntregaReagendadaNContatoOrigem(empresa, revenda, contato, transaction);
                }

                // The attendance row is removed last, after every step that reads it.
                ofiAtendimentoModulo.ExcluirAtendimento(empresa, revenda, contato, transaction);
                DbContext.FazCommit(transaction);

                return "Exclusão realizada com sucesso";
            }
            catch
            {
                // As in the confirmation, the specific refusal messages are swallowed and only
                // this text reaches the caller.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao realizar exclusão.");
            }
        }
        /// <summary>
        /// Notifies the VW SOB integration when it is enabled and the scheduled seller has a CPF.
        /// The flag update runs only when the send returns a non-empty string.
        /// </summary>
        private void ValidaVw(int empresa, int revenda, long contato, int usuarioLogado, IDbTransaction transaction = null)
        {
            // With SOB off for the dealer, nothing else here runs.
            if (vwbParametroModulo.UtilizaSob(empresa, revenda, transaction))
            {
                var vendedorAgenda = ofiAtendimentoModulo.RetornaVendedorAgendado(empresa, revenda, contato, transaction);
                // A contact with no scheduled seller is skipped without error.
                if (vendedorAgenda != null)
                {
                    // The seller lookup uses the scheduled seller id cast to int. Only its CPF is
                    // used, and a null CPF stops the notification.
                    var cpfVendedorAgenda = fatVendedorModulo.ObterNomeVendedorAtivo(empresa, revenda, (int)vendedorAgenda, transaction).Cpf;
                    if (cpfVendedorAgenda != null)
                    {
                        // EnviaAgendamentoSOB is called with the fixed arguments shown, and its
                        // non-empty return is treated as the signal to mark the agenda flags.
                        if (!string.IsNullOrEmpty(moduloFuncoesGeraisOficina.EnviaAgendamentoSOB(empresa, revenda, contato, usuarioLogado, 4, "A", transaction)))
                        {
                            ofiAtendimentoModulo.AtualizaAgendaFordEnviada(empresa, revenda, contato, 'N', 'O', true, transaction);
                        }
                    }
                }
            }
        }
        #endregion
        #region "BLOQUEAR TEMPO"
        /// <summary>
        /// Blocks an advisor's period. It validates in a fixed order, then creates a new contact
        /// and an attendance row in situation 9 that carries the block reason. It runs outside any
        /// transaction, and each module call stands alone.
        /// </summary>
        public BloquearTempoResult BloquearTempo(BloquearTempoRequest request)
        {
            var retorno = new BloquearTempoResult();

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

            // Brand data later decides the VW SOB refusal and the GM-only flag update.
            var dadosMarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);

            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();

            // The seller data supplies the department and the user recorded on the contact and the
            // attendance.
            var dadosMotivoBloqueio = fatVendedorModulo.RetornaDadosVendedorIniciarEntrega(request.Empresa, request.Revenda, request.Vendedor);

            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo();

            //Validação de permissão de acesso "Funcão: Agenda de Oficina (Tela Agenda)":
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 343))
            {
                // Function 343 must be granted before any other check runs.
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{343}].");
            }
            else if (CNPUtils.CompareDateTime(request.DataHoraInicio, DateTime.Now) < 0 &&
                     !funcoesGerais.PermissaoFuncao(request.Usuario, 253))
            {
                // A start earlier than the current time additionally requires function 253.
                throw new BeltaroException("Usuário não possui permissão para incluir agendamento com data inferior a data de processamento. (Função: 253)");
            }
            else if (HorarioValidoConsultor(request.DataHoraInicio, request.DataHoraFim, request.Empresa, request.Revenda, request.Vendedor) == false)
            {
                // HorarioValidoConsultor rejects non-working days, periods outside working hours,
                // and endpoints falling inside a break.
                throw new BeltaroException("Agendamento não pode começar ou terminar no período de intervalo! Operação não permitida.");
            }
            else if (new OfiParametroModulo().AgendamentoAutorizadoConsultor(request.Empresa, request.Revenda, request.Vendedor, 0, request.DataHoraInicio, request.DataHoraFim) == false)
            {
                // AgendamentoAutorizadoConsultor returning false means the period overlaps an
                // existing schedule for the seller.
                throw new BeltaroException("Já existe agendamento para o período informado. Operação não permitida.");
            }
            // The hour row is looked up for the start date. When none exists, the minimum duration
            // falls back to 0, so any length passes.
            var dadosOfFatVendedor = fatVendedorModulo.ObterHoraVendedor(request.Empresa, request.Revenda, request.Vendedor, request.DataHoraInicio);
            // The length of the block, in minutes from start to end, must not be shorter than the
            // minutes taken from the advisor's TempoAtendimento.
            if (DateTimeExtensions.MinutesBetween(request.DataHoraInicio, request.DataHoraFim) < (dadosOfFatVendedor?.TempoAtendimento.Minute ?? 0))
            {
                throw new BeltaroException("Duração do bloqueio menor que o tempo de atendimento.");
            }
            else if (dadosMarca.Marca == "VW" && dadosMarca.TipoMarca == "A")
            {
                // Only VW dealers of type "A" reach this check.
                VwbParametroModulo vwbParametroModulo = new VwbParametroModulo();

                bool vwbSobHabilitado = vwbParametroModulo.UtilizaSob(request.Empresa, request.Revenda);

                if (vwbSobHabilitado == true)
                {
                    var cpfVendedorValidacao = fatVendedorModulo.GetVendedorVwb(request.Empresa, request.Revenda, request.Vendedor);
                    if (!string.IsNullOrEmpty(cpfVendedorValidacao?.Cpf))
                    {
                        // With SOB enabled and a seller CPF present, blocking always fails here,
                        // so such sellers cannot have time blocked.
                        throw new BeltaroException("Registro não enviado para o SOB da VW! Não sera efetivado o bloqueio no DMS. \r\n Motivo: NAO DESENVOLVIDO");
                    }
                }
            }

            //BLOQUEIA TEMPO:

            bool possuiAgendamentoOnline = lanreriaParametroModulo.UtilizaAgendamentoOnlineLanreria(request.Empresa, request.Revenda);

            // Workshop parameters supply contact type, subtype, form of contact and traffic origin
            // for the new contact.
            OfiParametroCompletoModel ofiParametro = moduloOfiParametro.ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            // Every block gets a fresh contact, with the dealer's own client as customer (0 when
            // none) and the fixed literals shown. Its id keys the attendance row below.
            var contatoGerado = cacContatoModulo.NovoContato("F", "ATENDIMENTO NA OFICINA", "P", "O", dadosMotivoBloqueio.Departamento, ofiParametro.TipoContato, ofiParametro.SubTipoContato, request.Usuario, dadosMotivoBloqueio.Usuario, (int)gerRevendaModulo.ClienteRevenda(request.Empresa, request.Revenda).GetValueOrDefault(0), ofiParametro.FormaContato, ofiParametro.OrigemTrafego, request.Empresa, request.Revenda, 0, "0", "", "", 0, 0);

            // The attendance is read back by the new contact. It is inserted and logged only when
            // none exists yet.
            var atendimentoAgendado = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, contatoGerado);

            if (atendimentoAgendado == null)
            {
                // Contact and origin contact are the same id. Situation 9 and
                // MotivoCancelamentoAgenda are the markers ValidaDadosCopiaAgendamentoConsultor
                // refuses to copy. The requested range becomes the schedule period.
                atendimentoAgendado = new OfiAtendimento()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contatoGerado,
                    ContatoOrigem = contatoGerado,
                    Origem = 'O',
                    Situacao = 9,
                    Usuario = dadosMotivoBloqueio.Usuario,
                    BrirazoSolicitacao = 1,
                    DtaAgendamento = request.DataHoraInicio,
                    DtaTermino = request.DataHoraFim,
                    Vendedor = request.Vendedor,
                    VendedorAgendado = request.Vendedor,
                    MotivoCancelamentoAgenda = request.Motivo,
                };

                // With online scheduling on, the online id defaults to 0 when the request has
                // none, and the origin letter is fixed to 'D'.
                if (possuiAgendamentoOnline)
                {
                    atendimentoAgendado.IdAgendaOnlineLanreria = request.IdAgendamentoLanreria ?? 0;
                    atendimentoAgendado.OrigemAgendaOnlineLanreria = 'D';
                }

                // The block description is kept only when a reason was given.
                if (request.Motivo != null)
                {
                    //Preenche DES_MOTIVO_BLOQUEIO caso exista uma DESCRIÇÃO sobre o motivo:
                    atendimentoAgendado.DesMotivoBloqueio = request.DesMotivoBloqueio;
                }

                // Once the insert is done, the block is in place. The log entries below are extra
                // records of the inclusion.
                ofiAtendimentoModulo.InserirOfiAtendimento(atendimentoAgendado);

                //LOG:
                GerLogCadastrosModulo gerLogCadastrosModulo = new GerLogCadastrosModulo();
                // The log header records an inclusion ("I") on OFI_ATENDIMENTO, dated by the
                // database clock.
                var dadosLog = new GerLogCadastrosModel { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario, DtaAlteracao = funcoesGerais.DataHoraBD(), TipoAlteracao = "I", Tabela = "OFI_ATENDIMENTO" };
                // The returned id links the item row to this header.
                long idLog = gerLogCadastrosModulo.PostGerLogCadastros(dadosLog);

                //LOG ITENS:
                GerLogCadastrosItensModulo gerLogCadastrosItensModulo = new GerLogCadastrosItensModulo();
                // Convert.ToInt32 throws OverflowException if the log id exceeds int range. The
                // item stores the seller as the previous value, the reason as the current value,
                // and empresa-revenda-start as the key.
                var dadosLogItens = new GerLogCadastrosItensModel { LogCadastros = Convert.ToInt32(idLog), Campo = "VENDEDOR_AGENDADO", ValorAnterior = request.Vendedor.ToString(), ValorAtual = request.Motivo.ToString(), ConteudoChave = $"{request.Empresa}-{request.Revenda}-{request.DataHoraInicio}" };
                gerLogCadastrosItensModulo.PostGerLogCadastrosItens(dadosLogItens);
            }

            // The GM flag update runs for the generated contact whether or not the attendance was
            // inserted above.
            if (dadosMarca.Marca == "GM")
            {
                ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(request.Empresa, request.Revenda, contatoGerado, "I");
            }

            // Success is reported whenever no exception was raised.
            retorno.MensagemSucesso = "Tempo bloqueado com sucesso!";
            return retorno;
        }
        #endregion

        #region "EXCLUIR TEMPO BLOQUEADO"
        /// <summary>
        /// Deletes a blocked-time attendance after checking function 576. The row is removed by
        /// empresa, revenda and contact alone.
        /// </summary>
        public void ExcluirTempoBloqueado(ExcluirTempoBloqueadoRequest request)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            //Validação de permissão de acesso "Funcão: Agenda de Oficina (Tela Agenda)":
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 576))
            {
                // Permission is checked before anything is touched.
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{576}].");
            }
            else
            {
                //Exclui Registro do tempo bloqueado:
                OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();

                // A locally created module does the delete, not the class field of the same name.
                ofiAtendimentoModulo.ExcluiRegistroOfiAtendimento(request.Empresa, request.Revenda, request.Contato);
            }
        }
        #endregion
        #region "HORARIO PERMITIDO CONSULTOR"
        /// <summary>
        /// Returns whether inicio..fim is allowed for the seller. Only times of day are compared,
        /// so dates other than inicio's weekday and working-day status are ignored.
        /// </summary>
        public bool HorarioValidoConsultor(DateTime inicio, DateTime fim, int empresa, int revenda, int vendedor)
        {
            // Saturday is refused outright, before the calendar lookup.
            if (inicio.DayOfWeek == DayOfWeek.Saturday)
            {
                return false;
            }

            GerCalendario calendario = new GerCalendario();

            // A VerificaDiaUtil result of 0 means the start date is not a working day for the
            // dealer.
            if (calendario.VerificaDiaUtil(empresa, revenda, inicio) == 0)
            {
                return false;
            }

            var dadosOfFatVendedor = fatVendedorModulo.ObterHoraVendedor(empresa, revenda, vendedor, inicio);


            // Without an hour row for the seller on that date, every period is allowed.
            if (dadosOfFatVendedor == null)
            {
                return true;
            }
            else
            {
                // Each break is tested only when both its ends are set. The start may not lie in
                // [ini, fim), and the end may not lie in (ini, fim). With a 12:00–13:00 break, a
                // start of 12:00 fails, while a start of 13:00 or an end of 12:00 passes.
                if (dadosOfFatVendedor.Intervalo1Ini != null && dadosOfFatVendedor.Intervalo1Fim != null)
                {
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo1Ini.GetValueOrDefault().TimeOfDay) >= 0)
                    {
                        if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo1Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                    // The end check is open at both ends, so ending exactly when a break starts is
                    // allowed.
                    if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo1Ini.GetValueOrDefault().TimeOfDay) > 0)
                    {
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo1Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                }
                // Same start/end rule as the first break.
                if (dadosOfFatVendedor.Intervalo2Ini != null && dadosOfFatVendedor.Intervalo2Fim != null)
                {
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo2Ini.GetValueOrDefault().TimeOfDay) >= 0)
                    {
                        if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo2Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                    if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo2Ini.GetValueOrDefault().TimeOfDay) > 0)
                    {
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo2Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                }
                // Same start/end rule as the first two breaks.
                if (dadosOfFatVendedor.Intervalo3Ini != null && dadosOfFatVendedor.Intervalo3Fim != null)
                {
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo3Ini.GetValueOrDefault().TimeOfDay) >= 0)
                    {
                        if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.Intervalo3Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                    if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo3Ini.GetValueOrDefault().TimeOfDay) > 0)
                    {
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo3Fim.GetValueOrDefault().TimeOfDay) < 0)
                        {
                            return false;
                        }
                    }
                }
                // DateTime.FromOADate(0) (30 Dec 1899, midnight) marks working hours as unset. In
                // that case only the break checks above apply.
                if (dadosOfFatVendedor.HoraInicio != DateTime.FromOADate(0) &&
                    dadosOfFatVendedor.HoraFim != DateTime.FromOADate(0))
                {
                    // Both endpoints must lie within [HoraInicio, HoraFim], inclusive. With hours
                    // of 08:00–18:00, a 17:00–18:00 period passes this check.
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.HoraInicio.TimeOfDay) < 0 ||
                        DateTimeExtensions.CompareTime(inicio.TimeOfDay, dadosOfFatVendedor.HoraFim.TimeOfDay) > 0)
                    {
                        return false;
                    }
                    if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.HoraInicio.TimeOfDay) < 0 ||
                        DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.HoraFim.TimeOfDay) > 0)
                    {
                        return false;
                    }
                    // A zero-length period must start strictly before HoraFim, so 18:00–18:00
                    // fails against an 18:00 closing even though the inclusive checks above
                    // passed.
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, fim.TimeOfDay).Equals(0))
                    {
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.HoraInicio.TimeOfDay) < 0 ||
                            DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.HoraFim.TimeOfDay) >= 0)
                        {
                            return false;
                        }
                    }
                    // An end equal to any break's end is refused. An unset break end reads as
                    // DateTime.MinValue, whose time is 00:00, so a period ending at midnight is
                    // refused too.
                    if (DateTimeExtensions.CompareTime(inicio.TimeOfDay, fim.TimeOfDay) < 0)
                    {
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo1Fim.GetValueOrDefault().TimeOfDay).Equals(0))
                        {
                            return false;
                        }
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo2Fim.GetValueOrDefault().TimeOfDay).Equals(0))
                        {
                            return false;
                        }
                        if (DateTimeExtensions.CompareTime(fim.TimeOfDay, dadosOfFatVendedor.Intervalo3Fim.GetValueOrDefault().TimeOfDay).Equals(0))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string when the change is allowed, otherwise a refusal message. It
        /// applies only when the Scania per-request closing rule is on and a situation was
        /// supplied; a null situation is always allowed.
        /// </summary>
        public string PermiteAlterarSolSerPecScania(int empresa, int revenda, char? situacaoNf, string situacaoNfDesc, string complementoMsg)
        {
            if (funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda) && situacaoNf.HasValue)
            {
                // The char is compared by its code, and 65 is 'A', so every situation letter other
                // than 'A' is refused.
                if ((int?)situacaoNf is not 65)
                {
                    return complementoMsg + " não pode ser manipulada(o). Situação Solicitação: " + situacaoNfDesc;
                }
            }
            // An empty string, not null, is the "allowed" signal that
            // ValidaEncerrarOsPorSolicitacaoScania tests with IsNullOrEmpty.
            return "";
        }
        /// <summary>
        /// Refuses a change to an item of the order when the Scania per-request closing rule is on
        /// and the item's request is no longer open (SITUACAO_NF other than 'A'); complementoMsg
        /// names the item ("Peça", "Serviço") in the message of PermiteAlterarSolSerPecScania.
        /// </summary>
        private void ValidaEncerrarOsPorSolicitacaoScania(int empresa, int revenda, long? nroOs, long? nroSolicitacao, string complementoMsg)
        {
            // No lookup runs when the rule is off or when either number is missing, zero or
            // negative.
            if (!funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda) || nroOs.GetValueOrDefault() <= 0 || nroSolicitacao.GetValueOrDefault() <= 0)
            {
                return;
            }

            // COALESCE makes an unset SITUACAO_NF count as 'A', which is allowed. An unknown
            // letter is described as 'Aberto' but keeps its own letter in SituacaoNf, so it is
            // still refused.
            string sql = @"select COALESCE(OS.SITUACAO_NF, 'A') SituacaoNf,
                                  case when COALESCE(OS.SITUACAO_NF, 'A') = 'A' then 'Aberto'
                                       when OS.SITUACAO_NF = 'P' then 'Pend. Frente Caixa'
                                       when OS.SITUACAO_NF = 'F' then 'Frente Caixa'
                                       when OS.SITUACAO_NF = 'E' then 'Encerrada/Faturada'
                                       else 'Aberto' end SituacaoNfDesc
                             from OFI_SOLICITACAO OS
                             join OFI_ORDEM_SERVICO ORS on (ORS.EMPRESA = OS.EMPRESA
                                                        and ORS.REVENDA = OS.REVENDA
                                                        and ORS.CONTATO = OS.CONTATO)
                            where OS.EMPRESA = :Empresa
                              and OS.REVENDA = :Revenda
                              and ORS.NRO_OS = :NroOs
                              and OS.NRO_SOLICITACAO = :NroSolicitacao";

            // No matching request for that OS and request number lets the change through.
            var solicitacao = DbContext.Obter<DadosOfiSolicitacao>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs, NroSolicitacao = nroSolicitacao });
            if (solicitacao == null)
            {
                return;
            }

            // The rule flag is checked again inside PermiteAlterarSolSerPecScania, and it builds
            // the message from complementoMsg and the description.
            string mensagem = PermiteAlterarSolSerPecScania(empresa, revenda, solicitacao.SituacaoNf, solicitacao.SituacaoNfDesc, complementoMsg);
            if (!string.IsNullOrEmpty(mensagem))
            {
                // The refusal carries 412 as its second argument, alongside the message.
                throw new BeltaroException(mensagem, 412);
            }
        }
        #endregion
    }
}
#endregion
