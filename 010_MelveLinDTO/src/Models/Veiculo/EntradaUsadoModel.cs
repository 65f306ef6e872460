/*
 * Flat input record for a vehicle stock entry that holds establishment, operator, vehicle,
 * document, odometer, invoice and price data in one object, with no nested types.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class EntradaUsadoModel
    {
        public string CnpjEstabelecimento { get; set; }
        public string CpfOperador { get; set; }
        public string Renavam { get; set; }
        public string Placa { get; set; }
        public string NumeroCrv { get; set; }
        public string TipoCrv { get; set; }
        public string CodSegCrv { get; set; }
        public string TipoDocumento { get; set; }
        public string Documento { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Both dates are kept as strings, so their format is set by whatever fills and reads them.
        /// The odometer and price are nullable decimals.
        /// </summary>
        public string DataEntradaSaida { get; set; }
        public string DataHoraMedicaoHodometro { get; set; }
        public decimal? QuilometragemHodometro { get; set; }
        public string ChaveNotaFiscal { get; set; }
        public decimal? Valor { get; set; }
        public string Modelo { get; set; }
        public string AnoFabricacao { get; set; }
        public string AnoModelo { get; set; }
    }
}
