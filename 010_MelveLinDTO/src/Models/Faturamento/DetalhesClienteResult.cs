namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Retorno dos detalhes do cliente pesquisados no menu de agendamento
    /// </summary>
    public class DetalhesClienteResult
    {
        /// <summary>
        /// Holds the full customer record, the legal-entity data and the individual data for the
        /// customer selected in the scheduling search.
        /// </summary>
        public FatClienteCompletoModel DadosCliente { get; set; }
        public FatPessoaJuridicaModel DadosPessoaJuridica { get; set; }
        public FatPessoaFisicaModel DadosPessoaFisica { get; set; }
    }
}
