namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The date is returned as text, so formatting is decided by whoever fills it.
    /// </summary>
    public class ObterAcompanhamentoModel
    {
        /// <summary>
        /// Data do plano de ação
        /// </summary>
        public string DtaAgendamento { get; set; }
        /// <summary>
        /// Observação do plano de ação
        /// </summary>
        public string Observacao { get; set; }
    }
}
