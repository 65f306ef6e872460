/*
 * Holds one visit-delivery send. It has client class counts, a contact date as text, contacted and
 * marketing totals and the dealers block. It also carries the local company, dealer, contact,
 * action, customer, the Rennotia identifier and a status.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class VisitasEntregaDadosRequest
    {
        public string Cr093ClasseClientes { get; set; }
        public int Cr093ClientesnaClasse { get; set; }
        /// <summary>
        /// Cr093DataContato is a string, while DtaProvidencia is a DateTime, so the two dates are
        /// handled differently.
        /// </summary>
        public string Cr093DataContato { get; set; }
        public int Cr093TotalContatados { get; set; }
        public Concessionarias Cr093Concessionarias { get; set; }
        public int Cr093TotalMkt { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Providencia { get; set; }
        public DateTime DtaProvidencia { get; set; }
        public int Cliente { get; set; }
        public string IdcRennotia { get; set; }
        public string Status { get; set; }
    }
}
