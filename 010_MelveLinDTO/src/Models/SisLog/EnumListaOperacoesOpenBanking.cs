/*
 * Digital account log categories: receipt of WebSocket messages 1, processing of those messages 2
 * and API calls 3.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesOpenBanking
    {
        [Description("Recebimento de mensagens via WebSocket")]                 Hooks = 1,
        [Description("Processamento das mensagens recebidas via WebSocket")]    Handler = 2,
        [Description("APIs Conta Digital Integrada")]                           API = 3,
    }
}
