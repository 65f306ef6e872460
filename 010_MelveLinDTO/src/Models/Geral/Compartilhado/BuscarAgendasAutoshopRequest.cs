/*
 * Asks for the agendas of one Empresa/Revenda on one DataAgenda date.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class BuscarAgendasAutoshopRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataAgenda { get; set; }
    }
}
