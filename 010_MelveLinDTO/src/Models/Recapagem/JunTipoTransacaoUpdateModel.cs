/*
 * Flattens a new-values record and an identifying record into one object that carries both the old
 * and the new key values.
 */
namespace MelveLin.DTO.Models.Recapagem;

public class JunTipoTransacaoUpdateModel : JunTipoTransacaoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public string OriginalTipoTransacao { get; set; }

    /// <summary>
    /// The Original* properties come from registroOriginal and the inherited fields from
    /// registroBase, so old and new keys travel together; a null argument throws
    /// NullReferenceException.
    /// </summary>
    public JunTipoTransacaoUpdateModel(JunTipoTransacaoModel registroBase, JunTipoTransacaoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalTipoTransacao = registroOriginal.TipoTransacao;
        TipoTransacao = registroBase.TipoTransacao;

        DesTipoTransacao = registroBase.DesTipoTransacao;
    }
}
