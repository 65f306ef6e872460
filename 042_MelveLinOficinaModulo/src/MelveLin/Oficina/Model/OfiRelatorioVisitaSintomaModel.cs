using MelveLin.DTO.Filtros;

namespace MelveLin.Oficina.Model
{
    /// <summary>
    /// One symptom of a visit report (OFI_RELATORIO_VISITA_SINTOMA): its key plus the symptom,
    /// cause and solution texts.
    /// </summary>
    public class OfiRelatorioVisitaSintomaModel : OfiRelatorioVisitaSintomaBaseModel
    {
        public string DescSintoma { get; set; }
        public string DescCausa { get; set; }
        public string DescSolucao { get; set; }
    }
}
