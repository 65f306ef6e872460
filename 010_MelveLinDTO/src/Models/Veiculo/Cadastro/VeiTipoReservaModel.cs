using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Model para inserir/editar os Tipos de Reserva 
    /// </summary>
    public class VeiTipoReservaModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Key]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        /// <summary>
        /// Código método de reserva
        /// </summary>
        [Required]
        [Range(1, 999)]
        [Column("TIPO_RESERVA")]
        public int tipoReserva { get; set; }

        /// <summary>
        /// Descrição do tipo de reserva
        /// </summary>
        [Required]
        [StringLength(30, MinimumLength = 1)]
        [Column("DES_TIPO_RESERVA")]
        public string desTipoReserva { get; set; }

    }
}
