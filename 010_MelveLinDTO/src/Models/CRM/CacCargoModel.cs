/*
 * Adds the non-key fields of CacCargo to the key. Nivel is a string here, while CacCargoNivel
 * holds it as an int.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCargoModel : CacCargoBaseModel
    {
        public int CodigoH3s { get; set; }
        public int Revenda { get; set; }
        public string Nivel { get; set; }
        public int CargoSubstituto { get; set; }
        public string DesCargo { get; set; }
    }
}
