/*
 * Pairs a DesMotivo string with a decimal Quantidade for one reason row.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class MotivoNaoVendaModel
    {
        public string DesMotivo { get; set; }
        public decimal Quantidade { get; set; }
    }
}
