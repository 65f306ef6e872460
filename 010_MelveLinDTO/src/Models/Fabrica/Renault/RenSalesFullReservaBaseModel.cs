/*
 * Base reserva row with upper-case column names. NumeroDn must fall within 0–99999999 and
 * NumeroAtendimento within 18 characters. Required never fails on the int or the DateTime, since
 * value types cannot be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Renault;

public class RenSalesFullReservaBaseModel
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("NUMERO_DN")]
    public int NumeroDn { get; set; }

    [Required]
    [MaxLength(18)]
    [Column("NUMERO_ATENDIMENTO")]
    public string NumeroAtendimento { get; set; }

    [Required]
    [Column("DATA_INCLUSAO")]
    public DateTime DataInclusao { get; set; }
}
