namespace MelveLin.Application.Fulfillment
{
    // PIS, COFINS and IPI of one invoice line as the fulfillment import reads them (from the
    // parsed det or from the raw XML): bases and values in decimal, rates in double, as the
    // invoice line models (FatMovimentoItemModel, FatMovimentoDescLivreModel) take them.

    public class Pis
    {
        public string CST { get; set; }
        public decimal vBC { get; set; }
        public double pPIS { get; set; }
        public decimal vPIS { get; set; }
    }

    public class Cofins
    {
        public string CST { get; set; }
        public decimal vBC { get; set; }
        public double pCOFINS { get; set; }
        public decimal vCOFINS { get; set; }
    }

    public class Ipi
    {
        public string CST { get; set; }

        /// <summary>
        /// vIPI of the line.
        /// </summary>
        public decimal Value { get; set; }
    }
}
