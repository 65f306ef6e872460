using System.Data;
using MelveLin.DTO.Results.Fabrica.DRARORO;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    /// <summary>
    /// Data set of the IVV registration report (RelatorioRegistroIVVModulo): table Dados with the columns of
    /// RelatorioRegistroIVVDadosModel.
    /// </summary>
    public class RegistroIVVDS : DataSet
    {
        public TabelaRelatorio<RelatorioRegistroIVVDadosModel> Dados { get; }

        public RegistroIVVDS()
        {
            DataSetName = "RegistroIVVDS";
            Dados = new TabelaRelatorio<RelatorioRegistroIVVDadosModel>("Dados");
            Tables.Add(Dados);
        }
    }
}
