/*
 * Holds an inserted record with its document, status and lifecycle dates, nesting an
 * AgreementModel. It has no JSON attributes, so keys bind through the serializer's own name
 * matching. Its DateTime fields are non-nullable and default to DateTime.MinValue when unset.
 */
using System;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class InsereSacadoEletronicoResponse
    {
        public string Id { get; set; }
        public string ParticipantControlNumber { get; set; }
        public string Document { get; set; }
        public string DocumentType { get; set; }
        public string Status { get; set; }
        public DateTime InsertedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public DateTime RegistrationRequestedAt { get; set; }
        public DateTime RegisteredAt { get; set; }
        public DateTime CancellationRequestedAt { get; set; }
        public DateTime CancelledAt { get; set; }
        public AgreementModel Agreement { get; set; }


    }
}
