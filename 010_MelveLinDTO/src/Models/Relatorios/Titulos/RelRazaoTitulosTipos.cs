using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    /// <summary>
    /// Date basis for the ledger report. The implicit values are DataContabil 0 and DataEmissao 1, the
    /// reverse of RelTitulosTiposEnum.
    /// </summary>
    public enum RelRazaoTitulosTipos
    {
        [Description("Data Contábil")]  DataContabil,
        [Description("Data Emissão")]   DataEmissao,
    }
}
