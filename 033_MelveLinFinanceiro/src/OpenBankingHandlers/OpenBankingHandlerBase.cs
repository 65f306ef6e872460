/*
 * Common base for Open Banking proxy event handlers. The constructor turns the event payload into
 * a typed model plus an account Guid, and each subclass does its work in Run. Both log helpers
 * write to SisLogSingleton under the OpenBanking process with Operacao 2.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.Financeiro.Responses;
using MelveLin.SisLog.Modulo;
using Newtonsoft.Json;
using System;
using MelveLin.DTO.Models.Financeiro.OpenBanking;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public abstract class OpenBankingHandlerBase<T> : IOpenBankingHandler where T : new()
    {
        protected readonly T model;
        protected readonly Guid _accountId;
        protected readonly string eventName;

        /// <summary>
        /// If accountId is not a valid Guid, or the payload cannot be converted, the error is
        /// logged and not rethrown. model then stays at its default value (null for a reference
        /// type), and Run meets that inside its own try block.
        /// </summary>
        protected OpenBankingHandlerBase(OpenBankingProxyPayloadResponse Payload)
        {
            eventName = Payload.eventType;
            try
            {
                _accountId = new Guid(Payload.accountId);
                // eventData is serialized back to JSON and then deserialized as T, which converts
                // whatever object shape arrived into the typed model.
                var jsonPayload = JsonConvert.SerializeObject(Payload.eventData);
                model = JsonConvert.DeserializeObject<T>(jsonPayload);
            }
            catch (Exception e)
            {
                GravaLogErro(e, "Erro criar handler do WebSocket.");
            }
        }

        public abstract void Run();

        protected void GravaLog(string Descricao, int? Empresa = null, int? Revenda = null, int? Usuario = null)
        {
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel { Processo = EnumListaProcessos.OpenBanking, Descricao = Descricao, Operacao = 2, Empresa = Empresa, Revenda = Revenda, Usuario = Usuario }, EnumListaSeveridades.Informacao);
        }

        protected void GravaLogErro(Exception E, string Descricao, int? Empresa = null, int? Revenda = null, int? Usuario = null)
        {
            SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel { Processo = EnumListaProcessos.OpenBanking, Descricao = Descricao, Operacao = 2, Empresa = Empresa, Revenda = Revenda, Usuario = Usuario }, E);
        }
    }
}
