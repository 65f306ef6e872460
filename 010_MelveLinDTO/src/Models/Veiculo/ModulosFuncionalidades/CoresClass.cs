/*
 * Id and nome pair, collected in the Cores list of RetornoServico2Class.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class CoresClass
    {
        public int id { get; set; }
        public string nome { get; set; }
    }
}
