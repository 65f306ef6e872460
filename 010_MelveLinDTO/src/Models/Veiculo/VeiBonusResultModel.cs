/*
 * Holds one Bonus with Modelo, AnoFabricacao, AnoModelo, Portas, GrupoBonus, ValBonus and
 * NroComunicado, plus start and end date pairs for Compra, Emplacado, Producao and Venda.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusResultModel
    {
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Bonus { get; set; }
        public DateTime DtaCadastro { get; set; }
        /// <summary>
        /// Each Inicio and Fim is a non-nullable DateTime, so an absent date shows up as
        /// DateTime.MinValue, and nothing here checks that Inicio comes before Fim.
        /// </summary>
        public DateTime DtaCompraFim { get; set; }
        public DateTime DtaCompraInicio { get; set; }
        public DateTime DtaEmplacadoFim { get; set; }
        public DateTime DtaEmplacadoInicio { get; set; }
        public DateTime DtaProducaoFim { get; set; }
        public DateTime DtaProducaoInicio { get; set; }
        public DateTime DtaVendaFim { get; set; }
        public DateTime DtaVendaInicio { get; set; }
        public int Empresa { get; set; }
        public string GrupoBonus { get; set; }
        public string Modelo { get; set; }
        public int NroComunicado { get; set; }
        public string Portas { get; set; }
        public decimal ValBonus { get; set; }
        public string ValidaTodOpc { get; set; }
    }
}
