/*
 * Workshop schedule entry: a time amount with the date, client, contact, plate, phone split into
 * Ddd and number, and seller, for one company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class OfiMntAgendaTempoModel
    {
        public int Tempo { get; set; }
        public int Cliente { get; set; }
        public string Contato { get; set; }
        public DateTime Data { get; set; }
        public string Ddd { get; set; }
        public int Empresa { get; set; }
        public string Placa { get; set; }
        public int Revenda { get; set; }
        public string Telefone { get; set; }
        public string Vendedor { get; set; }
    }
}
