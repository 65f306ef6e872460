/*
 * Represents one service line: MaoDeObra, a description and a decimal quantity.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WServicosResult
    {
        public string MaoDeObra { get; set; }

        public string Descricao { get; set; }

        public decimal Quantidade { get; set; }
    }
}
