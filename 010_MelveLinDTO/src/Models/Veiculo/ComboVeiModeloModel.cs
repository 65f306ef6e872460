/*
 * Pairs a Modelo code with its DesModelo text as two strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ComboVeiModeloModel
    {
        public string Modelo { get; set; }

        public string DesModelo { get; set; }
    }
}
