/*
 * Pairs the brand, family and model codes with their description texts, with no logic or
 * validation.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class DadosModeloIniModel
    {
        public string Marca { get; set; }
        public string NomeMarca { get; set; }
        public int Familia { get; set; }
        public string DesFamilia { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
    }
}
