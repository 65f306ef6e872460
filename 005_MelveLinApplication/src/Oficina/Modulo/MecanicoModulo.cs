/*
 * Blocks a time window in a mechanic's schedule: it checks the request, then writes a contact, a
 * service record and a blocked schedule entry inside one database transaction. The checks run in
 * order: the window must not start or end in a break, a start before the local current time needs
 * a user permission, and the window must not overlap existing bookings. Lookups for the
 * department, the revenda's client and the contact parameters happen before the transaction opens.
 * The new contact id links the service record and the schedule entry. Any failure during the
 * writes rolls the transaction back and rethrows the error.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Data;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    public class MecanicoModulo : BaseModulo
    {
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;
        private readonly GerDepartamentoModulo gerDepartamentoModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo;
        private readonly GerRevendaModulo gerRevendaModulo;

        public MecanicoModulo() : this((IMelveLinDbContext)null) { }

        public MecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            cacContatoModulo = new CacContatoModulo(DbContext);
            ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            // Unlike the other collaborators, this one is built without the shared DbContext, so
            // its department lookup does not receive this context.
            gerDepartamentoModulo = new GerDepartamentoModulo();
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
        }

        /// <summary>
        /// Each check that fails throws BeltaroException with status 412 (Precondition Failed)
        /// before a transaction is opened, so nothing is written. On success the method returns a
        /// fixed confirmation string.
        /// </summary>
        public string BloquearTempo(BloquearTempoMecanicoRequest request)
        {
            IDbTransaction transaction = null;

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The current time, converted for the empresa and revenda, is the reference for
            // deciding whether the requested start is in the past.
            DateTime dhRevenda = funcoesGerais.DataHora(request.Empresa, request.Revenda, DateTime.Now);
            if (!ofiMecanicoModulo.HorarioValidoMecanico(request.Empresa, request.Revenda, request.Mecanico, request.DataAgendamento,
                request.DataEncerramento))
                throw new BeltaroException("Agendamento não pode começar ou terminar no período de intervalo", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            // The message text replaces 253 with 387, so the function number it shows matches
            // permission 387, which is the one checked here.
            if (request.DataAgendamento.CompareTo(dhRevenda) < 0 &&
                !funcoesGerais.PermissaoFuncao(request.Usuario, 387))
                throw new BeltaroException(
                    "Usuário não possui permissão para incluir agendamento com data inferior a data de processamento. (Função: 253)"
                        .Replace("253", "387"),
                    null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            //CONSISTE JÁ EXISTE AGENDA PARA O PERÍODO INFORMADO.
            if (!ofiMecanicoModulo.AgendamentoAutorizado(request.Empresa, request.Revenda, request.Mecanico, request.DataAgendamento, request.DataEncerramento))
                throw new BeltaroException("Já existe agendamento para o período informado", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            int depto = gerDepartamentoModulo.PrimeiroDeptoOficina(request.Empresa, request.Revenda);

            long? cliente = gerRevendaModulo.ClienteRevenda(request.Empresa, request.Revenda);

            // Empresa and Revenda are set on the parameter module before its TipoContato,
            // SubTipoContato and FormaContato properties are read below.
            ofiParametroModulo.Empresa = request.Empresa;
            ofiParametroModulo.Revenda = request.Revenda;

            // Each missing parameter becomes 0 instead of null.
            int tipoContato = ofiParametroModulo.TipoContato ?? 0;
            int subTipoContato = ofiParametroModulo.SubTipoContato ?? 0;
            int formaContato = ofiParametroModulo.FormaContato ?? 0;
            int origemTrafego = ofiParametroModulo.ObterOrigemTrafego(request.Empresa, request.Revenda) ?? 0;

            // The contact, service record and schedule inserts all take this transaction, so they
            // are committed or rolled back together.
            transaction = DbContext.BeginTrasaction();
            try
            {
                // If the revenda has no client, 0 is used. The long result is narrowed to int for
                // this call.
                long contato = cacContatoModulo.NovoContato("F", "ATENDIMENTO NA OFICINA", "P", "O", depto, tipoContato, subTipoContato, request.Usuario, request.Usuario, (int)(cliente ?? 0),
                    formaContato, origemTrafego, request.Empresa, request.Revenda, 0, "0", "", "", 0, 0, false, false, null, null, (DbTransaction)transaction);

                // The service record stores the contact id narrowed to int and keeps the request's
                // start, end and motive.
                OfiAtendimento atendimento = new OfiAtendimento
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = (int)contato,
                    Origem = 'O',
                    Situacao = 9,
                    Usuario = request.Usuario,
                    BrirazoSolicitacao = 1,
                    DtaAgendamento = request.DataAgendamento,
                    DtaTermino = request.DataEncerramento,
                    MotivoCancelamentoAgenda = request.Motivo
                };

                ofiAtendimentoModulo.InserirOfiAtendimento(atendimento, (DbTransaction)transaction);

                // Tempo is the window length in hours, for example 08:00 to 09:30 is 90 minutes /
                // 60 = 1.5.
                OfiProgramacaoOficinaModel programacaoOficinaModel = new OfiProgramacaoOficinaModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Mecanico = request.Mecanico,
                    DataAgendamento = request.DataAgendamento,
                    Tempo = (request.DataEncerramento - request.DataAgendamento).TotalMinutes / 60,
                    DataEncerramento = request.DataEncerramento,
                    Situacao = "B",
                    Tipo = "I",
                    Contato = contato,
                    MotivoCancelamentoAgenda = request.Motivo
                };

                // This insert takes the transaction as IDbTransaction, while the other two inserts
                // receive it cast to DbTransaction.
                ofiProgramacaoOficinaModulo.InserirOfiProgramacaoOficina(programacaoOficinaModel, transaction);
            }
            catch (Exception)
            {
                // The rollback undoes whatever inserts already ran, and the bare throw keeps the
                // original exception and stack trace.
                DbContext.RollbackTransaction();
                throw;
            }
            DbContext.CommitTransaction();

            return "Tempo bloqueado com sucesso";
        }
    }
}
