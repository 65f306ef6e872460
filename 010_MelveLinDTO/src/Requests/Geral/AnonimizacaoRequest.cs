/*
 * Pairs a client id with a list of entries, each holding a document, a bool and a reason.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Geral
{
    public class AnonimizacaoRequest
    {
        public AnonimizacaoRequest()
        {
            // Starts the list empty so callers can add entries without a null check.
            Documents = new List<DocumentsAnonymization>();
        }
        public string ClientId { get; set; }
        public List<DocumentsAnonymization> Documents { get; set; }
    }

    public class DocumentsAnonymization
    {
        public string Document { get; set; }
        public bool Anonymization { get; set; }
        public string Reason { get; set; }
    }
}
