/*
 * Holds thirteen settable decimal totals in Remessa, Baixa, Maior and Menor groups, plus
 * TotalAdiantamento; no property computes another. For example, TotalValorRemessa is not derived
 * from TotalValorPecasRemessa plus TotalValorMobraRemessa unless the caller sets it that way, and
 * every total starts at 0m.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class MostraTotalizadoresRelatorioSolicitacaoGarantiaRENNOTIA
{
    public decimal TotalValorPecasRemessa { get; set; }
    public decimal TotalValorMobraRemessa { get; set; }
    public decimal TotalValorRemessa { get; set; }
    
    public decimal TotalValorPecasBaixa { get; set; }
    public decimal TotalValorMobraBaixa { get; set; }
    public decimal TotalValorBaixa { get; set; }
    
    public decimal TotalValorPecasMaior { get; set; }
    public decimal TotalValorMobraMaior { get; set; }
    public decimal TotalMaior { get; set; }
    
    /// <summary>
    /// The Menor group declares its overall total before its Pecas and Mobra parts, unlike the
    /// other groups, so pair these fields by name rather than by position.
    /// </summary>
    public decimal TotalMenor { get; set; }
    public decimal TotalValorPecasMenor { get; set; }
    public decimal TotalValorMobraMenor { get; set; }
    
    public decimal TotalAdiantamento { get;set; }
}
