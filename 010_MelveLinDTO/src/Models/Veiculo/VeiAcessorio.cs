/*
 * Holds Acessorio and DesAcessorio as plain strings with no validation rules.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAcessorio
    {
        public string DesAcessorio { get; set; }
        public string Acessorio { get; set; }
    }
}
