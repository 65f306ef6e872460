/*
 * Carries two string values, Status and NovoUsado, with no validation or mapping attributes.
 */
namespace MelveLin.DTO.Models.Fabrica.Chrysler
{
    public class VerificaNFChrVeiculosModel
    {
        public string Status { get; set; }
        public string NovoUsado { get; set; }
    }
}
