/*
 * Holds the key of a vehicle category: company and category number.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class VeiCategoriaVeiculoBaseModel
    {
        public int Empresa { get; set; }
        public int CategoriaVeiculo { get; set; }
    }
}
