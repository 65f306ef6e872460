/*
 * Holds one flag telling whether the test-control screen is visible.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ControleDeTesteInputs
    {
        public Boolean TelaControleTesteVisible { get; set; }
    }
}
