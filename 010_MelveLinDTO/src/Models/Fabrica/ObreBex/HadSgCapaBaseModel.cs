/*
 * Holds the key fields Empresa, NroOs and Revenda, which HadSgCapaModel inherits.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgCapaBaseModel
    {
        public int Empresa { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
    }
}
