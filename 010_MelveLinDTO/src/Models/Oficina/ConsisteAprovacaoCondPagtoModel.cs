namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Input for checking whether a payment condition needs approval.
    /// </summary>
    public class ConsisteAprovacaoCondPagtoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int Condicao { get; set; }

        public int NroDias { get; set; }

        /// <summary>
        /// Valor is an int here, while it is a decimal in OfiFormaPagamentoModel. Copying across
        /// truncates cents, for example 10.99 becomes 10.
        /// </summary>
        public int Valor { get; set; }

        public char? OrcamentoAprovado { get; set; }
    }
}
