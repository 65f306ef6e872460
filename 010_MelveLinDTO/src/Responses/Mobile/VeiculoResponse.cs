/*
 * A vehicle summary that mixes types: the years, client code and mileage are ints that default to
 * 0. The sale and last-service dates are strings, so nothing here parses or checks them.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class VeiculoResponse
    {
        public string Placa { get; set; }
        public string DataVenda { get; set; }
        public int AnoModelo { get; set; }
        public string DescricaoModelo { get; set; }
        public string Chassi { get; set; }
        public string CodigoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string NomeCliente { get; set; }
        public string DataUltServico { get; set; }
        public string TipoCombustivel { get; set; }
        public int CodigoCliente { get; set; }
        public string TipoRevisao { get; set; }
        public string CorExterna { get; set; }
        /// <summary>
        /// As an int, Quilometragem cannot tell a zero reading from one that was never set.
        /// </summary>
        public int Quilometragem { get; set; }
        public string DescricaoUltimoServico { get; set; }
    }

}
