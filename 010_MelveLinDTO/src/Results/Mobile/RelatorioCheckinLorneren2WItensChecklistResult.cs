/*
 * Represents one checklist line of the report: category id and names, one string for each of the
 * ok, attention and maintenance action columns, and a flag that hides the attention column.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WItensChecklistResult
    {
        public int Categoria { get; set; }

        public string DescricaoCategoria { get; set; }

        public string DescricaoItem { get; set; }

        public string AcaoItemOk { get; set; }

        public string AcaoItemAtencao { get; set; }

        public string AcaoItemManutencao { get; set; }

        public bool AcaoItemAtencaoInvisivel { get; set; }
    }
}
