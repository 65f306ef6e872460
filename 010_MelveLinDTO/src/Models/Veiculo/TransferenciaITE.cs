/*
 * Transfer to an ITE destination: chassi, destination cnpj, operator, origin stock id, product
 * value, the three invoice keys, odometer and transfer dates, authorization id, odometer reading
 * and leasing.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class TransferenciaITE
    {
        public string? Chassi { get; set; }
        public string? CnpjIteDestino { get; set; }
        public string? CpfOperador { get; set; }
        public Int32? IdEstoqueOrigem { get; set; }
        public Double? ValorProduto { get; set; }
        public string? ChaveNotaFiscalProduto { get; set; }
        public string? ChaveNotaFiscalRemessa { get; set; }
        public string? ChaveNotaFiscalServico { get; set; }
        public string? DataHoraMedicaoHodometro { get; set; }
        public string? DataTransferenciaEstoque { get; set; }
        public Int32? IdAutorizacao { get; set; }
        /// <summary>
        /// The odometer reading is a string here but a decimal? in InformacoesVeiculoZero.
        /// </summary>
        public string? QuilometragemHodometro { get; set; }
        public string? Leasing { get; set; }
    }
}
