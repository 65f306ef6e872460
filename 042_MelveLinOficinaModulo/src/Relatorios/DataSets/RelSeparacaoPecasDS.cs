using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the RelSeparacaoPecas report (RelatorioSeparacaoPecasModulo): tables DadosIniciais, ConPecaOs, ConPecaCompra, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelSeparacaoPecasDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatorioSeparacaoPecasModel> DadosIniciais { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.ConPecasOsModel> ConPecaOs { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.ComPecasCompraModel> ConPecaCompra { get; }

        public RelSeparacaoPecasDS()
        {
            DataSetName = "RelSeparacaoPecasDS";
            DadosIniciais = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatorioSeparacaoPecasModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
            ConPecaOs = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.ConPecasOsModel>("ConPecaOs");
            Tables.Add(ConPecaOs);
            ConPecaCompra = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.ComPecasCompraModel>("ConPecaCompra");
            Tables.Add(ConPecaCompra);
        }
    }
}
