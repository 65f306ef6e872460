/*
 * A recall event for a contact's vehicle by chassis: stock item, double quantity and event
 * timestamp.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiControleRecallModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public int ItemEstoque { get; set; }
        public double Qtd { get; set; }
        public DateTime DtaHrEvento { get; set; }
    }
}
