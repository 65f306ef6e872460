namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// Model que retorna as configurações e o status da integração. 
    /// </summary>
    public class RetornoIntegracaoMoldel
    {
        /// <summary>
        /// Stored as a string; the rest of the shown code does not parse it.
        /// </summary>
        public string Configuracao { get; set; }

        /// <summary>
        /// 'Sucesso' ou 'Erro'
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 'success' ou 'danger'
        /// </summary>
        public string Icon { get; set; }
    }
}
