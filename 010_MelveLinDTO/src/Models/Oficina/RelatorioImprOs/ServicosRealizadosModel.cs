/*
 * One row that joins an integer Sintoma code with its description, cause and solution texts.
 */
namespace MelveLin.DTO.Models.Oficina.RelatorioImprOs
{
    public class ServicosRealizadosModel
    {
        public int Sintoma { get; set; }
        public string DescSintoma { get; set; }
        public string DescCausa { get; set; }
        public string DescSolucao { get; set; }
    }
}
