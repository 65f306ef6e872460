/*
 * Wraps one nullable decimal, ValOpcional, which stays null when no value is given.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FichaOpcionalAux
    {
        public decimal? ValOpcional { get; set; }
    }
}
