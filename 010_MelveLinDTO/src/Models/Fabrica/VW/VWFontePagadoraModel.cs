/*
 * Six settings: TipoServicoOS, SeguradoraCategoria and Frotista as strings, plus three int Fonte*
 * codes that nothing here defines.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class VWFontePagadoraModel
{
    public string TipoServicoOS { get; set; }
    public int FonteTipoServico { get; set; }
    public int FonteSeguradoraAtendimento { get; set; }
    public string SeguradoraCategoria { get; set; }
    public string Frotista { get; set; }
    public int FonteCategoria { get; set; }
}
