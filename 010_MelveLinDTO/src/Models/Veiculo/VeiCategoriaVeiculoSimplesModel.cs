/*
 * Smaller category record with the Categoria, Descricao and Especificacao strings, without the
 * InativoConsultas of VeiCategoriaVeiculoModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCategoriaVeiculoSimplesModel
    {
        public string Categoria { get; set; }
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public string Especificacao { get; set; }
    }
}
