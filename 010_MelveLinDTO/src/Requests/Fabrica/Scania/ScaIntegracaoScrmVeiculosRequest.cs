/*
 * Holds Empresa, Revenda and DtaUltimaAtualizacao, each tied by Column to a database column name;
 * as non-nullable value types they hold 0 or DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaIntegracaoScrmVeiculosRequest
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("DTA_ULTIMA_ATUALIZACAO")]
        public DateTime DtaUltimaAtualizacao { get; set; }
    }
}
