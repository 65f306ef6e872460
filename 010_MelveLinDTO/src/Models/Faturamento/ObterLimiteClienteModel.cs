namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Modelo para consultar dados de clientes de limite de credito
    /// </summary>
    public class ObterLimiteClienteModel
    {
        /// <summary>
        /// código do cliente
        /// </summary>
        public int Cliente { get; set; }
        /// <summary>
        /// F(Fisica) ou J(Juridica).
        /// </summary>
        public char Fisjur { get; set; }
        /// <summary>
        /// Situação de credito
        /// </summary>
        public char SituacaoCredito { get; set; }
        /// <summary>
        /// Bloqueio de credito
        /// </summary>
        public char BloqueioCredito { get; set; }
        /// <summary>
        /// Limite de credito
        /// </summary>
        public decimal? LimiteCredito { get; set; }
        /// <summary>
        /// CNPJ
        /// </summary>
        public string Cgc { get; set; }
        /// <summary>
        /// CPF
        /// </summary>
        public long Cpf { get; set; }
        /// <summary>
        /// Categoria do cliente
        /// </summary>
        public int? Categoria { get; set; }
        /// <summary>
        /// CLiente estrangeiro
        /// </summary>
        public char? ClienteEstrangeiro { get; set; }
        /// <summary>
        /// Limite de credito do grupo
        /// </summary>
        public decimal? LimiteGrupo { get; set; }
    }
}
