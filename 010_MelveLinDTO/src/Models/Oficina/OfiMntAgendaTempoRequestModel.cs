/*
 * An agenda time request over a date range, with a time count, the seller as a string and the
 * acting user.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMntAgendaTempoRequestModel
    {
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int QtdTempos { get; set; }
        public string Vendedor { get; set; }
        public int Usuario { get; set; }
    }
}
