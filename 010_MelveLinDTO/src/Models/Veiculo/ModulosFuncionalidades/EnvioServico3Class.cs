/*
 * Request body with CNPJ and Segmento strings, the same shape as EnvioServico5Class.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class EnvioServico3Class
    {
        public string CNPJ { get; set; }
        public string Segmento { get; set; }
    }
}
