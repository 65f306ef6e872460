/*
 * Carries one vehicle movement entry keyed by chassis, company and dealer, with invoice number,
 * series and OS number. No validation attributes apply, and NumeroNotaFiscal starts at 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaMovimentoModel
    {
        public string? Chassi { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; } = 0;
        public string? SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public string? TipoTransacao { get; set; }
        public int NroOs { get; set; }
        public string? Observacao { get; set; }
        public string? TipoNFOS { get; set; }
    }
}
