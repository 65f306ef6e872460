/*
 * Carries seven nullable DateTime values, one per journal date. Their names match date properties
 * of FatNumeracaoLivrosModel apart from letter case, and any of them may be null.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class ConsultaDtaLivroDiario
{
    public DateTime? DtaLivroDiario { get; set; }

    public DateTime? DtadiarioContasReceber { get; set; }
    
    public DateTime? DtadiarioContasPagar { get; set; }

    public DateTime? DtadiarioChequePre { get; set; }

    public DateTime? DtaDiarioCartao { get; set; }

    public DateTime? DtadiarioAdiantamento { get; set; }

    public DateTime? DtaNotadespesa { get; set; }
}
