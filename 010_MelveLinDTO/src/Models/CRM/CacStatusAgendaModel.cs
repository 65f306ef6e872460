/*
 * Pairs an int Empresa with a StatusAgenda string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacStatusAgendaModel
    {
        public int Empresa { get; set; }
        public string StatusAgenda { get; set; }
    }
}
