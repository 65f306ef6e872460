namespace MelveLin.DTO.Requests.Mobile
{
    public class RemoverFormaPagamentoRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
        public string TipoServico { get; set; }
        public bool FranquiaChecked { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// The selected payment form to remove, as listed in FormasSelecionadas.
        /// </summary>
        public int Condicao { get; set; }
        public int NroDias { get; set; }
        public decimal Valor { get; set; }
    }
}
