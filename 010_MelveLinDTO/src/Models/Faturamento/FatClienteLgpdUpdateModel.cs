/*
 * Builds a consent row holding new values together with its previous keys, which are kept in the
 * Original properties for Empresa, Revenda and Cliente.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdUpdateModel : FatClienteLgpdModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalCliente { get; set; }

    /// <summary>
    /// Each key is read twice, the Original copy from registroOriginal and the plain one from
    /// registroBase; for example, Cliente moving from 10 to 12 gives OriginalCliente 10 and Cliente
    /// 12. A null for either argument throws a NullReferenceException.
    /// </summary>
    public FatClienteLgpdUpdateModel(FatClienteLgpdModel registroBase, FatClienteLgpdBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalCliente = registroOriginal.Cliente;
        Cliente = registroBase.Cliente;

        // Every non-key field, including DtaAlteracao, is copied only from registroBase.
        DireitoEsquecimento = registroBase.DireitoEsquecimento;
        Usuario = registroBase.Usuario;
        DtaAlteracao = registroBase.DtaAlteracao;
        LiberaAtendbalcao = registroBase.LiberaAtendbalcao;
        LiberaAtendoficina = registroBase.LiberaAtendoficina;
        LiberaAtendveiculos = registroBase.LiberaAtendveiculos;
        LiberaAdiantamento = registroBase.LiberaAdiantamento;
    }
}
