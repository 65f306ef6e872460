/*
 * Base type for the report's additional data, holding only the observation text.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WDadosAdicionaisResult
    {
        public string Observacao { get; set; }
    }
}
