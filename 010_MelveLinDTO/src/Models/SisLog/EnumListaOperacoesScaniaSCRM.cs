/*
 * Scania SCRM log operations, implicitly numbered 1 to 4: client inclusion, client update, file
 * generation and file sending.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesScaniaScrm
    {
        [Description("Inclusões de Novos Clientes")]
        InclusaoCliente = 1,

        [Description("Atualizações de Cadastros de Clientes")]
        AtualizacaoCliente,

        [Description("Geração de Arquivos")]
        GeracaoArquivo,

        [Description("Envio de Arquivos")]
        EnvioArquivo

    }
}
