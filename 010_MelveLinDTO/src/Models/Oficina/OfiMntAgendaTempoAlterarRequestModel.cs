/*
 * Moves a contact's agenda time to NovaData within a company and dealership.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMntAgendaTempoAlterarRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime NovaData { get; set; }
    }
}
