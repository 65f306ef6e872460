/*
 * Shapes a trip for output using the same column names as CacUberTripModel: the key columns plus a
 * subset of the trip columns. There is no Required attribute, and there are no email, driver,
 * vehicle, product, detail or run fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Parcerias
{
    public class CacUberTripResponse
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato is non-nullable here, while CacUberTripRequest.Contato is Int64?.
        /// </summary>
        [Column("CONTATO")]
        public Int64 Contato { get; set; }

        [Column("CORRIDA")]
        public int Corrida { get; set; }

        [MaxLength(40)]
        [Column("EVENTO_UUID")]
        public string EventoUuid { get; set; }

        [Column("CLIENTE")]
        public int Cliente { get; set; }

        /// <summary>
        /// Maps the same NOME column as CacUberTripModel.Nome under a different property name,
        /// matching the request's NomePassageiro.
        /// </summary>
        [MaxLength(80)]
        [Column("NOME")]
        public string NomePassageiro { get; set; }

        [MaxLength(20)]
        [Column("CELULAR")]
        public string Celular { get; set; }

        [Column("LATITUDE_ORIGEM")]
        public decimal? LatitudeOrigem { get; set; }

        [Column("LONGITUDE_ORIGEM")]
        public decimal? LongitudeOrigem { get; set; }

        /// <summary>
        /// Only the predicted destination is exposed; the realized destination columns have no
        /// property here.
        /// </summary>
        [Column("LATITUDE_DESTINO_PREVISTO")]
        public decimal? LatitudeDestinoPrevisto { get; set; }

        [Column("LONGITUDE_DESTINO_PREVISTO")]
        public decimal? LongitudeDestinoPrevisto { get; set; }

        [Column("DTA_SOLICITACAO")]
        public DateTime DtaSolicitacao { get; set; }

        [Column("DTA_INICIO_CORRIDA")]
        public DateTime? DtaInicioCorrida { get; set; }

        [Column("DTA_FIM_CORRIDA")]
        public DateTime? DtaFimCorrida { get; set; }

        [Column("VALOR_PREVISTO")]
        public decimal? ValorPrevisto { get; set; }

        [Column("VALOR_REALIZADO")]
        public decimal? ValorRealizado { get; set; }

        [MaxLength(20)]
        [Column("STATUS")]
        public string Status { get; set; }
    }
}
