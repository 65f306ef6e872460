using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecAtendimentosAtendidos report (PecRelatorioAtendimentosAtendidosModulo): tables DadosGeral, Detalhes, ItensAtendimento, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecAtendimentosAtendidosDS : DataSet
    {
        public TabelaRelatorio<PecRelatorioAtendimentosAtendidosModel> DadosGeral { get; }
        public TabelaRelatorio<PecAtendimentosAtendidosDetalhesModel> Detalhes { get; }
        public TabelaRelatorio<PecAtendimentosAtendidosDetalhesItens> ItensAtendimento { get; }

        public PecAtendimentosAtendidosDS()
        {
            DataSetName = "PecAtendimentosAtendidosDS";
            DadosGeral = new TabelaRelatorio<PecRelatorioAtendimentosAtendidosModel>("DadosGeral");
            Tables.Add(DadosGeral);
            Detalhes = new TabelaRelatorio<PecAtendimentosAtendidosDetalhesModel>("Detalhes");
            Tables.Add(Detalhes);
            ItensAtendimento = new TabelaRelatorio<PecAtendimentosAtendidosDetalhesItens>("ItensAtendimento");
            Tables.Add(ItensAtendimento);
        }
    }
}
