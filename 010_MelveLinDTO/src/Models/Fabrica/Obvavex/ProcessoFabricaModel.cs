/*
 * Maps one integration process row, with each property tied to an upper-case column through
 * System.ComponentModel.DataAnnotations.Schema attributes for a mapper that honours them. It holds
 * the same Empresa, Revenda and Processo ints that appear on each ProcessosObvavexModel queue
 * entry.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ProcessoFabricaModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("PROCESSO")]
        public int Processo { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
        /// <summary>
        /// The hour is a nullable decimal, so a row without a value maps to null instead of 0.
        /// </summary>
        [Column("HORA")]
        public decimal? Hora { get; set; }
        [Column("ATIVO")]
        public char Ativo { get; set; }
        /// <summary>
        /// Both last-movement stamps are non-nullable, while the error, initial-load and
        /// integration-start dates below them are nullable.
        /// </summary>
        [Column("DTA_ULTIMO_MOVIMENTO")]
        public DateTime DtaUltimoMovimento { get; set; }
        [Column("DTA_HORA_ULTIMO_MOVIMENTO")]
        public DateTime DtaHoraUltimoMovimento { get; set; }
        [Column("DIR_ENTRADA")]
        public string DirEntrada { get; set; }
        [Column("DIR_SAIDA")]
        public string DirSaida { get; set; }
        [Column("DTA_ULTIMO_ERRO")]
        public DateTime? DtaUltimoErro { get; set; }
        /// <summary>
        /// This initial-load flag is a string here but a char (CargaInicial) on the queue entries.
        /// </summary>
        [Column("CARGA_INICIAL_ENVIADA")]
        public string CargaInicialEnviada { get; set; }
        [Column("DTA_CARGA_INICIAL")]
        public DateTime? DtaCargaInicial { get; set; }
        [Column("DTA_INICIO_INTEGRACAO")]
        public DateTime? DtaInicioIntegracao { get; set; }
    }
}
