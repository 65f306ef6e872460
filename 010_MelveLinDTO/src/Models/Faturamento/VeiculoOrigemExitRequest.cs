/*
 * Sends Empresa, Usuario and the VeiculoOrigemItem text to check on exit.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VeiculoOrigemExitRequest
    {
        public int Empresa { get; set; }
        public int Usuario { get; set; }
        public string VeiculoOrigemItem { get; set; }
    }
}
