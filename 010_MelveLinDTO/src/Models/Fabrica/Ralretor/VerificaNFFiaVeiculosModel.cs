/*
 * Same two string fields, Status and NovoUsado, as VerificaNFChrVeiculosModel.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class VerificaNFFiaVeiculosModel
    {
        public string Status { get; set; }
        public string NovoUsado { get; set; }
    }
}
