/*
 * One part line of the report with quantity, unit price, optional discount and total as doubles;
 * ValTotal is stored as given, not computed from the other fields here.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoPecaModel
    {
        public double Quantidade { get; set; }
        public double ValUnitario { get; set; }
        public double? ValDesconto { get; set; }
        public int Item { get; set; }
        public string CodPeca { get; set; }
        public string DesPeca { get; set; }
        public string UnidadeMedida { get; set; }
        public double ValTotal { get; set; }
    }
}
