namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para resposta ao salvar preço de venda por revenda
    /// </summary>
    public class SalvarModeloPrecoRevendaResponseModel
    {
        /// <summary>
        /// Mensagem de retorno
        /// </summary>
        public string Mensagem { get; set; }
    }
}
