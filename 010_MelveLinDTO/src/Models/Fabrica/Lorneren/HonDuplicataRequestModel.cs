namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// Filter used to look up the installments of one invoice.
    /// </summary>
    public class HonDuplicataRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Pode estar vazio (Entrada e Saída no caso de Bonificação) ou com um dos seguintes valores: T - Todos / C - Contas a Receber / P - Contas a Pagar
        /// Default vazio
        /// </summary>
        public string TipoConsulta { get; set; }
    }
}
