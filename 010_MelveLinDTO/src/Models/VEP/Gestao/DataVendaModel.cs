/*
 * Sale date range given by a start date and an end date.
 */
namespace MelveLin.DTO.Models.VEP.Gestao
{
    public class DataVendaModel
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
