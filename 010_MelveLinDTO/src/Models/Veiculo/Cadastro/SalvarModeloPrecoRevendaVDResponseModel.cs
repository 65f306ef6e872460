namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para resposta ao salvar preço de venda direta por revenda
    /// </summary>
    public class SalvarModeloPrecoRevendaVDResponseModel
    {
        /// <summary>
        /// Mensagem de retorno
        /// </summary>
        public string Mensagem { get; set; }
    }
}
