/*
 * Request filter with one Empresa and an array of Condicoes; the array stays null unless set.
 */
namespace MelveLin.DTO.Requests.Faturamento
{
    public class BuscaPagamentoQRBeltaroRequest
    {
        public int Empresa { get; set; }
        public int[] Condicoes { get; set; }
    }
}
