/*
 * Flat claim record keyed by IdGarantia and IdGarantiaReclama2, holding fault and defect-group
 * codes, goodwill and extension text, inspection, invoice and prior-repair dates, mileages,
 * vehicle data and invoice numbers Nf1 and Nf2.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2CodModel
    {
        public string CodFalha { get; set; }
        public string CodGrupoDefeito { get; set; }
        public long IdGarantia { get; set; }
        public long IdGarantiaReclama2 { get; set; }
        public string AutorizaGoodwill { get; set; }
        /// <summary>
        /// Every date and number apart from the two ids is nullable, so an unset value arrives as
        /// null.
        /// </summary>
        public DateTime? DtaInspEntrega { get; set; }
        public DateTime? DtaNf { get; set; }
        public DateTime? DtaReparoAnt { get; set; }
        public int? KmReparoAnt { get; set; }
        public string Motor { get; set; }
        public long? Nf2 { get; set; }
        public int? Empresa { get; set; }
        public char? Exportacao { get; set; }
        public string ExtensaoGarantia { get; set; }
        public int? KmGuincho { get; set; }
        public int? KmPickup { get; set; }
        public int? Linha { get; set; }
        public string Marca { get; set; }
        public long? Nf1 { get; set; }
        public int? PecaCausadora { get; set; }
        public int? PesoVeiculo { get; set; }
    }
}
