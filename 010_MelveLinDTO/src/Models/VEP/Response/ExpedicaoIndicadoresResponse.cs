/*
 * Expedition indicator payload: time rows per romaneio, and for each seller a total part quantity
 * split by date.
 */
namespace MelveLin.DTO.Models.VEP.Response
{
    public class ExpedicaoIndicadoresResponse
    {
        public List<IndicadoresAbaTempoResponse> ListaAbaTempos { get; set; }
        public List<GraficosIndicadorModel> ListaQuantidadePecasPorVendedor { get; set; }
    }

    public class GraficosIndicadorModel
    {
        public string NomeVendedor { get; set; }
        public int QuantidadeTotal { get; set; }
        public List<PecasDataModel> ListaPecasPorData { get; set; }
        public int IdVendedor { get; set; }
    }

    public class PecasDataModel
    {
        public int Quantidade { get; set; }
        public DateTime? Data { get; set; }
    }

    /// <summary>
    /// Counts parts under one reason, keyed by the Motivo code and its description.
    /// </summary>
    public class PecasMotivoModel
    {
        public int Quantidade { get; set; }
        public string DescricaoMotivo { get; set; }
        public int Motivo { get; set; }
    }
}
