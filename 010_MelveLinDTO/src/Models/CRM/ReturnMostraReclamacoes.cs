using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One complaint of the customer's history: a providence marked as complaint ('S') or a contact
    /// whose type is a complaint ('X'); for a contact, DtaProvidencia holds the contact date.
    /// </summary>
    public class ReturnMostraReclamacoes
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime? DtaProvidencia { get; set; }
        public string DesProvidencia { get; set; }
        public string Reclamacao { get; set; }
    }
}
