/*
 * Full warranty claim detail extending the id-only base: delivery inspection, invoice and previous
 * repair dates, company and ids, kilometre fields kept as text, line, brand, engine, two invoice
 * numbers, causing part and decimal weight. The three dates are not nullable, so unread ones hold
 * DateTime.MinValue.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2Model : ScaDadosGarantiaReclamacao2BaseModel
    {
        public string AutorizaGoodwill { get; set; }
        public DateTime DtaInspEntrega { get; set; }
        public DateTime DtaNf { get; set; }
        public DateTime DtaReparoAnt { get; set; }
        public int Empresa { get; set; }
        public string Exportacao { get; set; }
        public string ExtensaoGarantia { get; set; }
        public int IdFalha { get; set; }
        public int IdGarantia { get; set; }
        public int IdGrupoDefeito { get; set; }
        public string KmGuincho { get; set; }
        public string KmPickup { get; set; }
        public string KmReparoAnt { get; set; }
        public string Linha { get; set; }
        public string Marca { get; set; }
        public string Motor { get; set; }
        public string Nf1 { get; set; }
        public string Nf2 { get; set; }
        public string PecaCausadora { get; set; }
        public decimal PesoVeiculo { get; set; }
    }
}
