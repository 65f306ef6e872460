/*
 * Holds one Providencia entry, linked to a contact by Empresa, Revenda and Contato, the same three
 * numbers CacContatoDmsModel carries. DtaProvidencia reads as DateTime.MinValue when unset.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class CacProvidenciaDmsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Providencia { get; set; }
        public int Usuario { get; set; }
        public int FormaContato { get; set; }
        public string? TipoProvidencia { get; set; }
        public string? SubTipoProvidencia { get; set; }
        public DateTime DtaProvidencia { get; set; }
        public string? DesProvidencia { get; set; }
    }
}
