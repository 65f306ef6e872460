/*
 * Filters a fiscal note query by number, series, transaction type, client, date and department,
 * with two boolean switches.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaNfRequest
    {
        public bool NotaRefCupom { get; set; }
        public string Serie { get; set; }
        public bool FichaIndivVeiculo { get; set; }
        /// <summary>
        /// Each nullable filter is null when not set, which keeps an absent value apart from zero.
        /// </summary>
        public int? NumeroNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Cliente { get; set; }
        public DateTime? DataConsulta { get; set; }
        public int? Departamento { get; set; }
    }
}
