using MelveLin.DTO.Models.SisLog;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Steps of the SFTP exchange logged by the Scania Cores file services, coded as the Scania
    /// Cores operations (EnumListaOperacoesScaniaCores) they are written under.
    /// </summary>
    public enum SislogSituacaoType : short
    {
        TentativaComunicacao = (short)EnumListaOperacoesScaniaCores.ConexaoSFTP,
        DownloadArquivo = (short)EnumListaOperacoesScaniaCores.RecepcaoArquivos
    }
}
