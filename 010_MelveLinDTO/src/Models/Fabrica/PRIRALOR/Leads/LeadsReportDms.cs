/*
 * Combines contact fields, a DtaProvidencia, the Priralor codes and the client's name, phones,
 * e-mails and delivery address into one flat lead row. Both dates are non-nullable, so an unset
 * one reads as DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class LeadsReportDms
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string? Situacao { get; set; }
        public string? Resultado { get; set; }
        public string? DesContato { get; set; }
        public DateTime DtaContato { get; set; }
        public DateTime DtaProvidencia { get; set; }
        public string? PriralorLeadCode { get; set; }
        public string? PriralorSeriesCode { get; set; }
        public string? PriralorModelCode { get; set; }
        public int PriralorFormaContato { get; set; }
        public int Cliente { get; set; }
        public string? Nome { get; set; }
        /// <summary>
        /// Each phone is held as two ints: DddCelular with Celular, and DddTelefone with Telefone.
        /// </summary>
        public int DddCelular { get; set; }
        public int Celular {  get; set; }
        public int DddTelefone { get; set; }
        public int Telefone { get; set; }
        public string? EMailCasa { get; set; }
        public string? EMailTrabalho { get; set; }
        public string? LogradouroEntrega { get; set; }
        /// <summary>
        /// An int here but a string in FatClienteDmsModel, so moving it between them needs a
        /// conversion.
        /// </summary>
        public int CepEntrega {  get; set; }
        public string? StateCode { get; set; }
        public string? CityCode { get; set; }
        public string? OrgCode { get; set; }
        /// <summary>
        /// An int, while LeadReportModel keeps LeadStatus as a string.
        /// </summary>
        public int Leadstatus { get; set; }
    }
}
