/*
 * Row shape returned when consulting defective parts, with a selection flag, part identity,
 * quantity and price, dates, status codes, taxation, fiscal position, weights and barcodes.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ResponseConsultaOfiPecaDefeituosaModel
    {
        /// <summary>
        /// Selecionado is a char, not a bool; a default row holds '\0'.
        /// </summary>
        public char Selecionado { get; set; }
        public int? NroOs { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public double PrcUnitario { get; set; }
        public DateTime? DtaVenda { get; set; }
        public string NroSg { get; set; }
        public DateTime? DtaCertificadoGarantia { get; set; }
        public char Situacao { get; set; }
        /// <summary>
        /// SituacaoEnvio is nullable while Situacao is not, so a row can have a status but no
        /// shipping status.
        /// </summary>
        public char? SituacaoEnvio { get; set; }
        public long Contato { get; set; }
        public int CodigoTributacaoS { get; set; }
        public long? PosicaoFiscal { get; set; }
        /// <summary>
        /// PesoItem is a decimal here, while PesoEmbalagem is a nullable double.
        /// </summary>
        public decimal PesoItem { get; set; }
        public double? PesoEmbalagem { get; set; }
        public string? CodEanGtin { get; set; }
        public string? CodEanTribGtin { get; set; }
    }
}
