namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Response model para obtenção de lista de política de preço por revenda
    /// </summary>
    public class ObterListaPoliticaPrecoByRevendaResponseModel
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
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Código da política de preço
        /// </summary>
        public int PoliticaPreco { get; set; }
    }
}
