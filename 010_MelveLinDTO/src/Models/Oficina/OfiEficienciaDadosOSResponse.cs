/*
 * Wraps efficiency report data and a message, with the rows grouped into twelve lists, one per
 * calendar month.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosOSResponse
    {
        /// <summary>
        /// Relatorios is created along with the response, so a new instance never has it null; only
        /// assigning null can clear it.
        /// </summary>
        public OfiEficienciaDadosOSResponseRelatorios Relatorios { get; set; } = new OfiEficienciaDadosOSResponseRelatorios();
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// The work orders of the query by month of issue.
    /// </summary>
    public class OfiEficienciaDadosOSResponseRelatorios
    {
        /// <summary>
        /// Each month list starts empty rather than null, so callers can add to it or iterate over
        /// it without null checks. Filling them means choosing the property that matches the month;
        /// for example, an order issued in March goes into Marco.
        /// </summary>
        public List<OfiEficienciaDadosOSResponseItem> Janeiro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Fevereiro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Marco { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Abril { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Maio { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Junho { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Julho { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Agosto { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Setembro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Outubro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Novembro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
        public List<OfiEficienciaDadosOSResponseItem> Dezembro { get; set; } = new List<OfiEficienciaDadosOSResponseItem>();
    }
}
