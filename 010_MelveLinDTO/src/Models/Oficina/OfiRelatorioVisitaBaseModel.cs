/*
 * Key of a visit report: company, Revenda and report number, limited by Range to six, two and nine
 * digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaBaseModel
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos"), Column("NRO_RELATORIO")]
    public int NroRelatorio { get; set; }

    /// <summary>
    /// MemberwiseClone makes a shallow copy of the runtime type, so a derived report model is
    /// cloned with all its fields; callers must cast the returned object.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
