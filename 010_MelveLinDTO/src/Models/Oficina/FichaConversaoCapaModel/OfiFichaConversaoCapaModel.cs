/*
 * NroOs, DtaEntradaAberturaOs and Km are the only nullable value types, so only those three can be
 * absent. The other numbers and DtaEntradaEmissao default to 0 or DateTime.MinValue when unset.
 */
namespace MelveLin.DTO.Models.Oficina.FichaConversaoCapaModel;
public class OfiFichaConversaoCapaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public DateTime DtaEntradaEmissao { get; set; }
    public int? NroOs { get; set; }
    public DateTime? DtaEntradaAberturaOs { get; set; }
    public int? Km { get; set; }
}
