/*
 * Extends FluxoLojaModel with an Id and string totals, so every base counter and summary member
 * comes along with it.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class Fluxo: FluxoLojaModel
    {
        public int Id { get; set; }
        public string TotalProspeccao { get; set; }
        public string TotalComp { get; set; }
        public string CpOrigemTelTxt { get; set; }
        public string CpOrigemWebTxt { get; set; }
        public string TotalAtendimentos { get; set; }
    }
}
