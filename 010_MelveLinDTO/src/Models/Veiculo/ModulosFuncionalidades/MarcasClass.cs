/*
 * Id and nome pair, collected in the Marcas list of RetornoServico5Class.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class MarcasClass
    {
        public int id { get; set; }
        public string nome { get; set; }
    }
}
