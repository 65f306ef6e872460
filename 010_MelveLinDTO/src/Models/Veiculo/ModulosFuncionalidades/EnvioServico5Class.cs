/*
 * Same CNPJ and Segmento shape as EnvioServico3Class, but declared as its own type.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class EnvioServico5Class
    {
        public string CNPJ { get; set; }
        public string Segmento { get; set; }
    }
}
