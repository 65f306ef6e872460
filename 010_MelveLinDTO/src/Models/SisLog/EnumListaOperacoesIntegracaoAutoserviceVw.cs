/*
 * Log categories for the transmission integration: invoice mirrors are 1, the CK3 to CK7 files are
 * 2 to 6, and errors are 99.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesIntegracaoAutoserviceVw
    {
        [Description("NFe - Espelhos de Notas Fiscais")]                NFe = 1,
        /// <summary>
        /// The digit in each CK name is not its value: CK3 is 2 and CK7 is 6.
        /// </summary>
        [Description("CK3 - Notas fiscais de Peças no Balcão")]         CK3 = 2,
        [Description("CK4 - Cancelamento de Notas Fiscais")]            CK4 = 3,
        [Description("CK5 - Estrutura física do DN")]                   CK5 = 4,
        [Description("CK6 - Ordens de Serviço de peças e serviços na oficina")]     CK6 = 5,
        [Description("CK7 - Notas Fiscais de peças e serviços na oficina")]         CK7 = 6,
        [Description("Erros ocorridos durante as tentativas de transmissões")]      Erro = 99
    }
}
