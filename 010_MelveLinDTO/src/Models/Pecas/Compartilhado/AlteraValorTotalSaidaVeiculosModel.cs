namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Collects the inputs for a vehicle exit total. It holds the CodCliente and scope, decimal
    /// components such as ValorVeiculo, Opcionais, Frete, Seguro, Encargos, Ipi, Desconto and the
    /// tax amounts, and the bool switches SomaICMSRetidoNota, DescontarValorICMSDesoneradoNota and
    /// SomaPISCOFINS.
    /// </summary>
    public class AlteraValorTotalSaidaVeiculosModel
    {
        public int CodCliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal ValorICMSRetido { get; set; }
        public decimal ValorVeiculo { get; set; }
        public decimal Opcionais { get; set; }
        /// <summary>
        /// All three bool switches default to false, so a caller that omits one gets the false
        /// branch.
        /// </summary>
        public bool SomaICMSRetidoNota { get; set; }
        public decimal ValPisSt { get; set; }
        public decimal ValCofinsSt { get; set; }
        public decimal ValCsll { get; set; }
        public decimal ValIcmsDesonerado { get; set; }
        public decimal Frete { get; set; }
        public decimal Seguro { get; set; }
        public decimal Encargos { get; set; }
        public decimal Ipi { get; set; }
        public decimal Desconto { get; set; }
        public bool DescontarValorICMSDesoneradoNota { get; set; }
        public bool SomaPISCOFINS { get; set; }
        public decimal ValorFcpSt { get; set; }
        public decimal DescIR { get; set; }
    }
}
