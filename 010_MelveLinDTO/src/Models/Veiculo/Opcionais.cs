/*
 * Wraps a single optional-item value.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class Opcionais
    {
        public decimal ValOpcional { get; set; }
    }
}
