/*
 * Holds a model code, its description and its brand as strings.
 */
namespace MelveLin.DTO.Results.Veiculo
{
    public class VeiModeloResult
    {
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Marca { get; set; }
    }
}
