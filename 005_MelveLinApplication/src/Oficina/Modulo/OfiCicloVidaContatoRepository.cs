namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// The parameter object CicloVidaModulo passes to its OFI_CICLO_VIDA_CONTATO / CAC_CONTATO queries; those
    /// queries carry their values in the text, so it binds no parameter.
    /// </summary>
    public class OfiCicloVidaContatoRepository
    {
    }
}
