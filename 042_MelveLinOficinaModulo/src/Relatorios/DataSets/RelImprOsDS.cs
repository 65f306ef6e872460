/*
 * Builds the four tables of one report in the constructor and registers each in Tables. Each table
 * is exposed through a get-only property that holds the same instance and is assigned nowhere
 * else.
 */
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the RelImprOs report (RelatorioImprOsModulo): tables DadosCabecalho, ServicoRealizado, PecasAplicadas, PecasASolicitar, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelImprOsDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.DadosCabecalhoModel> DadosCabecalho { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.ServicosRealizadosModel> ServicoRealizado { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.PecasAplicadasModel> PecasAplicadas { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.PecasASolicitarModel> PecasASolicitar { get; }

        public RelImprOsDS()
        {
            DataSetName = "RelImprOsDS";
            DadosCabecalho = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.DadosCabecalhoModel>("DadosCabecalho");
            Tables.Add(DadosCabecalho);
            // The property and table name are ServicoRealizado, singular, while the model is
            // ServicosRealizadosModel. Tables["ServicoRealizado"] finds this table only by that
            // exact name.
            ServicoRealizado = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.ServicosRealizadosModel>("ServicoRealizado");
            Tables.Add(ServicoRealizado);
            PecasAplicadas = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.PecasAplicadasModel>("PecasAplicadas");
            Tables.Add(PecasAplicadas);
            PecasASolicitar = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioImprOs.PecasASolicitarModel>("PecasASolicitar");
            Tables.Add(PecasASolicitar);
        }
    }
}
