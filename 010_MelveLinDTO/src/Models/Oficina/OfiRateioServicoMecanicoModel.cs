/*
 * Full apportionment record that extends the Id key with company, Revenda, contact, request and
 * entry numbers, mechanic, user and percentage. Each property names its database column, and all
 * but the percentage carry a Range that caps the digit count; a value outside it fails validation
 * with the Portuguese message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRateioServicoMecanicoModel : OfiRateioServicoMecanicoBaseModel
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Example: Revenda 100 is above 99 and fails validation, while 0 through 99 pass.
    /// </summary>
    [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos"), Column("CONTATO")]
    public long Contato { get; set; }

    [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("NRO_SOLICITACAO")]
    public int NroSolicitacao { get; set; }

    [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("NRO_LANCAMENTO")]
    public int NroLancamento { get; set; }

    [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("MECANICO")]
    public int Mecanico { get; set; }

    [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("USUARIO")]
    public int Usuario { get; set; }

    /// <summary>
    /// Percentual has no Range, so any double value passes validation.
    /// </summary>
    [Required, Column("PERCENTUAL")]
    public double Percentual { get; set; }
}
