/*
 * Adds PerDesconto and an update date to the four inherited key fields Empresa, Revenda,
 * TipoServico and CategoriaServico.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoServicoDescontoServModel : ScaTipoServicoDescontoServBaseModel
    {
        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [Column("PER_DESCONTO")]
        public double PerDesconto { get; set; }

        /// <summary>
        /// Nullable and not required, so a record may have no update date.
        /// </summary>
        [Column("DTA_ATUALIZACAO")]
        public DateTime? DtaAtualizacao { get; set; }
    }
}
