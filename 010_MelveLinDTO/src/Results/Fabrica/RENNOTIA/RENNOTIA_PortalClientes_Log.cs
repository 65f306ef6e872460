/*
 * Describes log entries for a customer-portal integration, plus small code-and-description pairs
 * used alongside them. The log row stores each coded field next to its text description: Canonico,
 * MensagemDirecao, MensagemStatus and MensagemTipo. It also keeps exception details and the raw
 * request and response JSON as strings. The pair classes set both values in their constructor but
 * keep public setters, so either value can still be changed afterwards.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
    public class RennotiaPortalClientesLogResult
    {
        /// <summary>
        /// Sequence number of the entry; nothing here generates or checks it.
        /// </summary>
        public int SequenciaLog { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Stored as a string code; RennotiaPortalClientesLogSucesso pairs that code with its
        /// description.
        /// </summary>
        public string Sucesso { get; set; }
        public DateTime DtaLog { get; set; }
        public string LogDescricao { get; set; }
        /// <summary>
        /// Integer code whose text travels in CanonicoDescricao; RennotiaPortalClientesLogCanonico
        /// holds the same code-and-text pair on its own.
        /// </summary>
        public int Canonico { get; set; }
        public string CanonicoDescricao { get; set; }
        public int MensagemDirecao { get; set; }
        public string MensagemDirecaoDescricao { get; set; }
        public int MensagemStatus { get; set; }
        public string MensagemStatusDescricao { get; set; }
        public int MensagemTipo { get; set; }
        public string MensagemTipoDescricao { get; set; }
        public string Stacktrace { get; set; }
        public string InnerException { get; set; }
        public string MessageException { get; set; }
        public string JsonRequest { get; set; }
        public string JsonResponse { get; set; }
    }

    public class RennotiaPortalClientesLogSucesso
    {
        public RennotiaPortalClientesLogSucesso(string sucesso, string sucessoDescricao)
        {
            Sucesso = sucesso;
            SucessoDescricao = sucessoDescricao;
        }

        public string Sucesso { get; set; }
        public string SucessoDescricao { get; set; }
    }

    public class RennotiaPortalClientesLogCanonico
    {
        public RennotiaPortalClientesLogCanonico(int canonico, string canonicoDescricao)
        {
            Canonico = canonico;
            CanonicoDescricao = canonicoDescricao;
        }

        public int Canonico { get; set; }
        public string CanonicoDescricao { get; set; }
    }
}
