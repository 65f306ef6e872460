/*
 * Warranty update record variant that carries the situation as a numeric id from 0 to 99.
 * ScaDadosGarantiaAtualizacaoUpdateModel builds on it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoIdModel : ScaDadosGarantiaAtualizacaoModel
    {
        /// <summary>
        /// An unset int is 0, which passes both checks. A value such as 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_SITUACAO_RR")]
        public int IdSituacaoRr { get; set; }

        public ScaDadosGarantiaAtualizacaoIdModel() { }
    }
}
