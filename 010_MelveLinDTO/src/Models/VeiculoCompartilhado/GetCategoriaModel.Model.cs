/*
 * Describes a vehicle category of a company with its description and a nullable one-character
 * flag.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class GetCategoriaModel
    {
        public int Empresa { get; set; }
        public int CategoriaVeiculo { get; set; }
        public string DesCategoriaVeiculo { get; set; }
        public char? InativoConsultas { get; set; }
    }
}
