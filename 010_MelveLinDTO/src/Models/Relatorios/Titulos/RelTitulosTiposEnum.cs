/*
 * Title date kinds for the report: issue 0, accounting 1 and cancellation 2.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosTiposEnum
    {
        [Description("Emissão")]        Emissao,        //0
        [Description("Contábil")]       Contabil,       //1
        [Description("Cancelamento")]   Cancelamento    //2
    }
}
