/*
 * Holds the default settings for a new workshop contact. The contact classifications are nullable
 * ints. The service type, request text and transaction type each come as internal (Int) and
 * external (Ext) variants.
 */
namespace MelveLin.DTO.Results.Oficina;

public class ObterPadroesNovoContatoOficinaResult
{
    public int? FormaContato { get; set; }
    public int? TipoContato { get; set; }
    public int? SubTipoContato { get; set; }
    public int? OrigemTrafego { get; set; }
    public string TipoServicoAutoshop { get; set; }
    public string TipoServicoOsInterna { get; set; }
    public string TipoServicoOsExterna { get; set; }
    public string DesSolicitacaoOsInt { get; set; }
    public string DesSolicitacaoOsExt { get; set; }
    public string TipoTransacaoInt { get; set; }
    public string TipoTransacaoExt { get; set; }
}
