/*
 * Ledger report grouping options with implicit values 0 to 2, and the caption for each held in its
 * Description.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelRazaoTitulosOpcaoQuebra
    {
        [Description("Departamento/Cliente")]   Emissao,
        [Description("Cliente")]                Contabil,
        [Description("Data Contábil")]          Cancelamento
    }
}
