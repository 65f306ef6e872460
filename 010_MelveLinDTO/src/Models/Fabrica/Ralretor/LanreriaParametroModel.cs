/*
 * Holds attempt limits and intervals for phone and email contact as four integers.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class LanreriaParametroModel
    {
        public int TentativasTelefone { get; set; }
        public int TentativasEmail { get; set; }
        public int IntervaloTelefone { get; set; }
        public int IntervaloEmail { get; set; }
    }
}
