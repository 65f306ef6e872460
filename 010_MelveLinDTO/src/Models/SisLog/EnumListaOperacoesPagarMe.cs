/*
 * PagarMe log categories, numbered like EnumListaOperacoesOpenBanking: WebSocket receipt 1,
 * message processing 2 and API calls 3.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesPagarMe
    {
        [Description("Recebimento de mensagens via WebSocket PagarMe")]                 Hooks = 1,
        [Description("Processamento das mensagens recebidas via WebSocket PagarMe")]    Handler = 2,
        [Description("APIs PagarMe")]                                                   API = 3,
    }
}
