/*
 * FiscalQtdNFEmitidasModel carries a list of rows and a separate list of ColunasMesAno strings.
 * Each row is itself a string-keyed dictionary of objects, and it also exposes Empresa and Revenda
 * as ordinary typed properties.
 */
using System.Collections.Generic;
namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class RetornoFiscalQtdNFEmitidasModel : Dictionary<string, object>
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Like the return row, this is a dictionary, but it adds Ano, Mes and Quantidade as typed
    /// properties.
    /// </summary>
    public class LinhaFiscalQtdNFEmitidasModel:Dictionary<string, object>
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public int Quantidade { get; set; }
    }
    public class FiscalQtdNFEmitidasModel
    {
        public List<RetornoFiscalQtdNFEmitidasModel> Linhas { get; set; }
        public List<string> ColunasMesAno { get; set; }
    }
}
