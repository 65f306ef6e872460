namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoPecaModel
    {
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal? ValDesconto { get; set; }
        public string Item { get; set; }
        public int CodPeca { get; set; }
        public string DesPeca { get; set; }
        public string UnidadeMedida { get; set; }
    }
}
