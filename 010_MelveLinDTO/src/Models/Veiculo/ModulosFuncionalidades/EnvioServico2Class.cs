/*
 * Request body carrying only a CNPJ string, with no format or length enforced.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class EnvioServico2Class
    {
        public string CNPJ { get; set; }
    }
}
