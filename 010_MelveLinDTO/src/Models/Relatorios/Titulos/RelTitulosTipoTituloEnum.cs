/*
 * Title types for the titles report, 0 to 6. APagar is 0 and AReceber is 1, the reverse of
 * RelRazaoTitulosTipoTitulo, so casting a value from one enum into the other swaps payable and
 * receivable.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosTipoTituloEnum
    {
        [Description("A Pagar")]                        APagar,                 //0
        [Description("A Receber")]                      AReceber,               //1
        [Description("Adiantamento a Pagar")]           AdiantamentoAPagar,     //2
        [Description("Adiantamento a Receber")]         AdiantamentoAReceber,   //3
        [Description("Cheques")]                        Cheques,                //4
        [Description("Cheques Devolvidos")]             ChequesDevolvidos,      //5
        [Description("Cartão")]                         Cartao,                 //6
    }
}
