/*
 * Extends VeiCategoriaVeiculoBaseModel with CategoriaVeiculo, DesCategoriaVeiculo, Empresa,
 * Especificacao and InativoConsultas, all strings except the int Empresa.
 */
using MelveLin.DTO.Models.Fabrica.Renault;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCategoriaVeiculoModel : VeiCategoriaVeiculoBaseModel
    {
        public string CategoriaVeiculo { get; set; }
        public string DesCategoriaVeiculo { get; set; }
        public int Empresa { get; set; }
        public string Especificacao { get; set; }
        public string InativoConsultas { get; set; }
    }
}
