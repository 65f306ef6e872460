namespace MelveLin.DTO.Requests.Mobile
{
    public class SelecionarFormaPagamentoRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
        public string TipoServico { get; set; }
        public bool FranquiaChecked { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Payment condition chosen among the available forms, with its amount and days.
        /// </summary>
        public int Condicao { get; set; }
        public int NroDias { get; set; }
        public decimal Valor { get; set; }
    }
}
