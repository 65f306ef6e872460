namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Response model para verificação de existência de política de preço
    /// </summary>
    public class ExistePoliticaPrecoResponseModel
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
