/*
 * Builds a log row that carries both new and previous keys: the plain key properties hold the new
 * values, and the Original ones hold the keys the row had before.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdLogUpdateModel : FatClienteLgpdLogModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalCliente { get; set; }
    public int OriginalOcorrencia { get; set; }

    /// <summary>
    /// Each key is read twice, the Original copy from registroOriginal and the plain one from
    /// registroBase; for example, Ocorrencia moving from 3 to 4 gives OriginalOcorrencia 3 and
    /// Ocorrencia 4. A null for either argument throws a NullReferenceException.
    /// </summary>
    public FatClienteLgpdLogUpdateModel(FatClienteLgpdLogModel registroBase, FatClienteLgpdLogBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalCliente = registroOriginal.Cliente;
        Cliente = registroBase.Cliente;
        OriginalOcorrencia = registroOriginal.Ocorrencia;
        Ocorrencia = registroBase.Ocorrencia;

        // Every non-key field is copied only from registroBase.
        DireitoEsquecimento = registroBase.DireitoEsquecimento;
        Usuario = registroBase.Usuario;
        DtaOcorrencia = registroBase.DtaOcorrencia;
        DesOcorrencia = registroBase.DesOcorrencia;
        Documento = registroBase.Documento;
        LiberaAtendbalcao = registroBase.LiberaAtendbalcao;
        LiberaAtendoficina = registroBase.LiberaAtendoficina;
        LiberaAtendveiculos = registroBase.LiberaAtendveiculos;
        LiberaAdiantamento = registroBase.LiberaAdiantamento;
    }
}
