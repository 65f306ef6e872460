namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Returns the computed TotalNota together with the retained PIS, COFINS, CSLL and IR values
    /// and their bases, the combined TotalPCC and ValBasePCC, and the two label strings
    /// LabelCofinsSt and LabpelviRexPisSt.
    /// </summary>
    public class ValorTotalSaidaVeiculosResult
    {
        public decimal TotalNota { get; set; }
        public decimal ValpisRetido { get; set; }
        public decimal ValCofinsRetido { get; set; }
        public string LabelCofinsSt { get; set; }
        public string LabpelviRexPisSt { get; set; }
        public decimal TotalPCC { get; set; }
        public decimal DescIr { get; set; }
        public decimal Csll { get; set; }
        public decimal BasepisRetido { get; set; }
        public decimal BaseCofinsRetido { get; set; }
        public decimal ValBasePCC { get; set; }
    }
}
