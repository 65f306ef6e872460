/*
 * Holds a credit reservation result: contact, budget number and value, and the released flag as
 * text.
 */
namespace MelveLin.Faturamento.Response
{
    public class ReservaCreditoResponse
    {
        public int Contato { get; set; }
        public int NroOrcamento { get; set; }
        public double ValorOrcamento { get; set; }
        public string Liberado { get; set; }
    }
}
