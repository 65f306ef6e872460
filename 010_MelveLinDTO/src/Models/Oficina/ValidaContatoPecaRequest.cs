/*
 * Company and dealership with an optional parts contact, which is null when not given.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ValidaContatoPecaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? ContatoPeca { get; set; }
    }
}
