using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    /// <summary>
    /// Date basis for the ledger report. The implicit values are Contabil 0 and Emissao 1, the
    /// reverse of RelTitulosTiposEnum.
    /// </summary>
    public enum RelRazaoTitulosTipos
    {
        [Description("Data Contábil")]  Contabil,
        [Description("Data Emissão")]   Emissao,
    }
}
