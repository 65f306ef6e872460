/*
 * Builds the reservation history record in layers. A base class holds only IdHistReserva, the full
 * history row extends it, and a third class adds NomeUsuario on top of the full row.
 * ConsultaLogReservaVeiculoModel stands apart and holds Empresa, Revenda, Veiculo and an optional
 * pair of dates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiHistoricoReservaBaseModel
    {
        /// <summary>
        /// The bound 999999999999 is a long literal, so the double Range overload applies; it
        /// admits the 12 digits the message names.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID_HIST_RESERVA")]
        public long IdHistReserva { get; set; }
    }

     public class VeiHistoricoReservaModel : VeiHistoricoReservaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [Required]
        [Column("DATA_ALTERACAO")]
        public DateTime DataAlteracao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }
        
        /// <summary>
        /// HorasAcresc has no range check, and null is allowed.
        /// </summary>
        [Column("HORAS_ACRESC")]
        public int? HorasAcresc { get; set; }

        [MaxLength(400)]
        [Column("ALTERACAO")]
        public string Alteracao { get; set; }
    }

    public class ConsultaLogReservaVeiculoModel 
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Revenda { get; set; }

        public string Veiculo { get; set; }

        /// <summary>
        /// Both dates are nullable, so either end of the period can be left unset.
        /// </summary>
        public DateTime? DtaInicio { get; set; }

        public DateTime? DtaFinal { get; set; }
    }

    public class RetornoConsultaLogReservaVeiculoModel : VeiHistoricoReservaModel
    {
        public string NomeUsuario { get; set; }
    }
}   
