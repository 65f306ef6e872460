using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecDivergenciasInventario report (RelatorioPecDivergenciasInventarioModulo): tables DadosGeral, DivergenciasInventario, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecDivergenciasInventarioDS : DataSet
    {
        public TabelaRelatorio<PecRelatorioDivergenciasInventarioModel> DadosGeral { get; }
        public TabelaRelatorio<PecDivergenciasInventarioModel> DivergenciasInventario { get; }

        public PecDivergenciasInventarioDS()
        {
            DataSetName = "PecDivergenciasInventarioDS";
            DadosGeral = new TabelaRelatorio<PecRelatorioDivergenciasInventarioModel>("DadosGeral");
            Tables.Add(DadosGeral);
            DivergenciasInventario = new TabelaRelatorio<PecDivergenciasInventarioModel>("DivergenciasInventario");
            Tables.Add(DivergenciasInventario);
        }
    }
}
