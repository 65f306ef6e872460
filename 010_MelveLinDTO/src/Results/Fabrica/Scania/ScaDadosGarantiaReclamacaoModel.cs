/*
 * Full warranty claim header extending the id-only base: campaign, maker code, Dealerfras text and
 * number, report and its description, warranty, nature and campaign-type ids, assembly serial and
 * field-test marker.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacaoModel : ScaDadosGarantiaReclamacaoBaseModel
    {
        public string Campanha { get; set; }
        public int CodFabricante { get; set; }
        public string Dealerfras { get; set; }
        public string DealerfrasNr { get; set; }
        public string DescricaoLaudo { get; set; }
        public int IdCgarantia { get; set; }
        public int IdGarantia { get; set; }
        public int IdNaturezaGarantia { get; set; }
        public int IdTipoCampanha { get; set; }
        public string Laudo { get; set; }
        public int NroSerieConjunto { get; set; }
        public string TesteCampo { get; set; }
    }
}
