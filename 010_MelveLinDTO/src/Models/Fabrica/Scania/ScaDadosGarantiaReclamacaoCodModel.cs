/*
 * Flat warranty claim record keyed by IdGarantia and IdGarantiaReclama, with nature, campaign-type
 * and serial codes, manufacturer and IdCgarantia, campaign, dealer and report fields.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacaoCodModel
    {
        public string CodNaturezaGarantia { get; set; }
        public int? CodFabricante { get; set; }
        public int? IdCgarantia { get; set; }
        public string CodTipoCampanha { get; set; }
        public long IdGarantia { get; set; }
        public long IdGarantiaReclama { get; set; }
        public string NroSerieConjunto { get; set; }
        public string Campanha { get; set; }
        /// <summary>
        /// Dealerfras and Laudo are non-nullable chars, so each reads '\0' when not set.
        /// </summary>
        public char Dealerfras { get; set; }
        public string DealerfrasNr { get; set; }
        public string DescricaoLaudo { get; set; }
        public char Laudo { get; set; }
        public string TesteCampo { get; set; }
    }
}
