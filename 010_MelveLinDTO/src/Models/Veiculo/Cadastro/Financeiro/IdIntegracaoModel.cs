namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// Model que retorna os identificadores de integração (Credere e - PropostaCredere)
    /// </summary>
    public class IdIntegracaoModel
    {
        /// <summary>
        /// Parâmetros de configuração do Credere.
        /// </summary>
        public string IdCredere { get; set; }

        /// <summary>
        /// Id da nova venda de veículo. 
        /// </summary>
        public int? IdPropostaCredere { get; set; }
    }
}
