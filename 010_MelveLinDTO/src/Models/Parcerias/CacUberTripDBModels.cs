/*
 * Describes one trip record as stored in a table. CacUberTripModel adds the trip columns on top of
 * the key fields it inherits from CacUberTripBaseModel (Empresa, Revenda, Contato, Corrida).
 * CacUberTripEstruturaUpdateModel pairs new column values with a separate key object.
 * CacUberTripUpdateModel merges such a pair into one object: the old key goes into the Original*
 * properties, and the key and every other column come from the new data. Column attributes bind
 * each property to its column name, while Required and MaxLength drive data-annotation validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Parcerias
{
    public class CacUberTripModel : CacUberTripBaseModel
    {
        /// <summary>
        /// Required rejects a null or empty string and MaxLength rejects more than 40 characters;
        /// RunUuid carries the same pair of rules.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("EVENTO_UUID")]
        public string EventoUuid { get; set; }

        /// <summary>
        /// Because int can never be null, Required passes for any value here, including the default
        /// 0.
        /// </summary>
        [Required]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [MaxLength(80)]
        [Column("NOME")]
        public string Nome { get; set; }

        [MaxLength(80)]
        [Column("EMAIL")]
        public string Email { get; set; }

        [MaxLength(20)]
        [Column("CELULAR")]
        public string Celular { get; set; }

        /// <summary>
        /// Coordinates and values are nullable decimals, so an unknown origin, destination or value
        /// stays null instead of becoming 0.
        /// </summary>
        [Column("LATITUDE_ORIGEM")]
        public decimal? LatitudeOrigem { get; set; }

        [Column("LONGITUDE_ORIGEM")]
        public decimal? LongitudeOrigem { get; set; }

        [Column("LATITUDE_DESTINO_PREVISTO")]
        public decimal? LatitudeDestinoPrevisto { get; set; }

        [Column("LONGITUDE_DESTINO_PREVISTO")]
        public decimal? LongitudeDestinoPrevisto { get; set; }

        [Column("LATITUDE_DESTINO_REALIZADO")]
        public decimal? LatitudeDestinoRealizado { get; set; }

        [Column("LONGITUDE_DESTINO_REALIZADO")]
        public decimal? LongitudeDestinoRealizado { get; set; }

        /// <summary>
        /// Unlike the other dates, DtaSolicitacao is a non-nullable DateTime, so an object that
        /// never had it set holds DateTime.MinValue.
        /// </summary>
        [Required]
        [Column("DTA_SOLICITACAO")]
        public DateTime DtaSolicitacao { get; set; }

        [Column("DTA_INICIO_CORRIDA")]
        public DateTime? DtaInicioCorrida { get; set; }

        [Column("DTA_FIM_CORRIDA")]
        public DateTime? DtaFimCorrida { get; set; }

        [MaxLength(80)]
        [Column("MOTORISTA")]
        public string Motorista { get; set; }

        [MaxLength(50)]
        [Column("CARRO")]
        public string Carro { get; set; }

        [MaxLength(20)]
        [Column("COR")]
        public string Cor { get; set; }

        [MaxLength(10)]
        [Column("PLACA")]
        public string Placa { get; set; }

        [MaxLength(20)]
        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("VALOR_PREVISTO")]
        public decimal? ValorPrevisto { get; set; }

        [Column("VALOR_REALIZADO")]
        public decimal? ValorRealizado { get; set; }

        [MaxLength(20)]
        [Column("STATUS")]
        public string Status { get; set; }

        [Column("DETALHES")]
        public string Detalhes { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("RUN_UUID")]
        public string RunUuid { get; set; }

        [Column("DTA_CONFIRMA_SOLICITACAO")]
        public DateTime? DtaConfirmaSolicitacao { get; set; }
    }

    /// <summary>
    /// The Original* properties keep the key of registroOriginal beside the inherited key
    /// properties taken from registroBase, so the old and new key travel in one object.
    /// </summary>
    public class CacUberTripUpdateModel : CacUberTripModel
    {
        /// <summary>
        /// Unlike the inherited columns, the Original* properties carry no Column attribute.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public Int64 OriginalContato { get; set; }
        public int OriginalCorrida { get; set; }

        /// <summary>
        /// Copies field by field, so a column added to CacUberTripModel stays at its default here
        /// until a matching assignment is added. A null argument throws NullReferenceException on
        /// the first member access.
        /// </summary>
        public CacUberTripUpdateModel(CacUberTripModel registroBase, CacUberTripBaseModel registroOriginal)
        {
            // Each key field is set in two steps: the old value comes from registroOriginal and
            // the new one from registroBase.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            
            OriginalContato = registroOriginal.Contato;
            Contato = registroBase.Contato;
            
            OriginalCorrida = registroOriginal.Corrida;
            Corrida = registroBase.Corrida;
            
            EventoUuid = registroBase.EventoUuid;
            Cliente = registroBase.Cliente;
            Nome = registroBase.Nome;
            Email = registroBase.Email;
            Celular = registroBase.Celular;
            LatitudeOrigem = registroBase.LatitudeOrigem;
            LongitudeOrigem = registroBase.LongitudeOrigem;
            LatitudeDestinoPrevisto = registroBase.LatitudeDestinoPrevisto;
            LongitudeDestinoPrevisto = registroBase.LongitudeDestinoPrevisto;
            LatitudeDestinoRealizado = registroBase.LatitudeDestinoRealizado;
            LongitudeDestinoRealizado = registroBase.LongitudeDestinoRealizado;
            DtaSolicitacao = registroBase.DtaSolicitacao;
            DtaInicioCorrida = registroBase.DtaInicioCorrida;
            DtaFimCorrida = registroBase.DtaFimCorrida;
            Motorista = registroBase.Motorista;
            Carro = registroBase.Carro;
            Cor = registroBase.Cor;
            Placa = registroBase.Placa;
            Produto = registroBase.Produto;
            ValorPrevisto = registroBase.ValorPrevisto;
            ValorRealizado = registroBase.ValorRealizado;
            Status = registroBase.Status;
            Detalhes = registroBase.Detalhes;
            RunUuid = registroBase.RunUuid;
            DtaConfirmaSolicitacao = registroBase.DtaConfirmaSolicitacao;
        }
    }

    /// <summary>
    /// Its two properties match the CacUberTripUpdateModel constructor's parameters in type: a full
    /// CacUberTripModel and a CacUberTripBaseModel.
    /// </summary>
    public class CacUberTripEstruturaUpdateModel
    {
        public CacUberTripModel NovosDadosRegistro { get; set; }
        public CacUberTripBaseModel IdentificadorRegistro { get; set; }
    }
}
