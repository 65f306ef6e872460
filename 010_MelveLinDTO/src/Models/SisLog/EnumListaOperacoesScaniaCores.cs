/*
 * Scania Cores log operations from the SFTP connection through file processing, implicitly
 * numbered 1 to 5, each with a Description label.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesScaniaCores
    {
        [Description("Conexão SFTP")]
        ConexaoSFTP = 1,

        [Description("Envio de Arquivos")]
        EnvioArquivos,

        [Description("Recepção de Arquivos")]
        RecepcaoArquivos,

        [Description("Gerando Arquivo")]
        GerandoArquivo,

        [Description("Processando Arquivo")]
        ProcessandoArquivo
    }
}
