/*
 * Which date the titles report prints: payment date 0 or operation date 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosOpcoesImprimirEnum
    {
        [Description("Data de Pagamento")]  DataPagamento,   //0
        [Description("Data de Operação")]   DataOperacao     //1
    }
}
