/*
 * Carries a total count paired with a day number, both plain integers.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class BuscaContatos
    {
        public int QuantidadeTotal { get; set; }
        public int Dia { get; set; }
    }
}
