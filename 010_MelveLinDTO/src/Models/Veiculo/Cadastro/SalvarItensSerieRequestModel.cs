/*
 * Sends a VeiItensSerieModel together with a nullable origin key (Empresa, AnoModelo, Modelo,
 * Edicao) that mirrors VeiItensSerieBaseModel, where null means the value was not given.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class SalvarItensSerieRequestModel
    {
        public VeiItensSerieModel Registro { get; set; }
        public int? EmpresaOrigem { get; set; }
        public int? AnoModeloOrigem { get; set; }
        public string ModeloOrigem { get; set; }
        public char? EdicaoOrigem { get; set; }
    }
}
