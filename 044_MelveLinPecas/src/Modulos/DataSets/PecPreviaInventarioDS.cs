using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecPreviaInventario report (RelatorioPecPreviaInventarioModulo): tables DadosGeral, Geral, Grupo, CT, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecPreviaInventarioDS : DataSet
    {
        public TabelaRelatorio<PecRelatorioPreviaInventarioDadosGeralModel> DadosGeral { get; }
        public TabelaRelatorio<PecPreviaInventarioGeralModel> Geral { get; }
        public TabelaRelatorio<PecPreviaInventarioGrupoModel> Grupo { get; }
        public TabelaRelatorio<PecPreviaInventarioCTModel> CT { get; }

        public PecPreviaInventarioDS()
        {
            DataSetName = "PecPreviaInventarioDS";
            DadosGeral = new TabelaRelatorio<PecRelatorioPreviaInventarioDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
            Geral = new TabelaRelatorio<PecPreviaInventarioGeralModel>("Geral");
            Tables.Add(Geral);
            Grupo = new TabelaRelatorio<PecPreviaInventarioGrupoModel>("Grupo");
            Tables.Add(Grupo);
            CT = new TabelaRelatorio<PecPreviaInventarioCTModel>("CT");
            Tables.Add(CT);
        }
    }
}
