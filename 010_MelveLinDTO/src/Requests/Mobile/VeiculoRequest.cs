/*
 * Vehicle data with its owner: chassis, plate, model, mileage, years, colour, fuel and last
 * service details, plus client code and name.
 */
using System;

namespace MelveLin.DTO.Requests.Mobile
{
    public class VeiculoRequest
    {
        public string Chassi { get; set; }
        public string CodigoModelo { get; set; }
        public string Placa { get; set; }
        public int Quilometragem { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        /// <summary>
        /// DataVenda is a non-nullable DateTime while DataUltServico is a string, so the two dates
        /// reach callers in different forms and an unset DataVenda reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataVenda { get; set; }
        public string DataUltServico { get; set; }
        public string TipoRevisao { get; set; }
        public string DescricaoUltimoServico { get; set; }
        public string DescricaoModelo { get; set; }
        public string CorExterna { get; set; }
        public string TipoCombustivel { get; set; }
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
    }
}
