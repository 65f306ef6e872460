namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Request model para obtenção de lista de política de preço por revenda
    /// </summary>
    public class ObterListaPoliticaPrecoByRevendaRequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        public string Modelo { get; set; }
    }
}
