/*
 * Pairs Empresa and Revenda codes with the company's RazaoSocial.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaEmpresasFiliaisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string RazaoSocial { get; set; }
    }
}
