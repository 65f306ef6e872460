/*
 * One line of a conference listing with an item code, a description, and money values and
 * percentages held as doubles. Nothing here derives VlrDesconto, VlrIpi or VlrTotalItem from the
 * other fields; the caller sets each one.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoConferenciaItensResult
	{
       public string? Item { get; set; }

       public string? DescItem { get; set; }
       public double VlrBaseUnitario { get; set; }
       public double Qtde { get; set; }
       public double VlrAprovadoUnitario { get; set; }
       public double PercDesconto { get; set; }
       public double VlrDesconto { get; set; }
       public double PercIpi { get; set; }
       public double VlrIpi { get; set; }
       public double VlrSubstituicao { get; set; }
       public double VlrTotalItem { get; set; }
    }
}
