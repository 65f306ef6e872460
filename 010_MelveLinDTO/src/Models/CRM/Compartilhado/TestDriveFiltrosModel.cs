/*
 * Filter for test drive lookups by Empresa, Revenda and Ficha.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class TestDriveFiltrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
    }
}
