namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Request model para duplicação de política de preço de mão de obra
    /// </summary>
    public class DuplicarPoliticaPrecoMORequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Código do modelo selecionado
        /// </summary>
        public string ModeloSelecionado { get; set; }
    }
}
