/*
 * Identifies the Empresa/Revenda pair whose consultants are requested.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BuscarConsultoresModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
