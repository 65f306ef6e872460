/*
 * Carries one received vehicle: fabrication and model years, chassis, fuel, color code and
 * description, entry timestamp and model.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class WvVeiculoRecebimentoModel
    {
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Chassi { get; set; }
        public string Combustivel { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        /// <summary>
        /// DtaEntrada is not nullable, so an unset entry date reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DtaEntrada { get; set; }
        public string Modelo { get; set; }
    }
}
