/*
 * Carry filter parameters for a quality-control search, and a sub-record with an id, a request
 * number and two single-character flags.
 */
namespace MelveLin.DTO.Models.Oficina;

using System.ComponentModel.DataAnnotations;

public class ParametrosControleQualidadeModel
{
    public string Nome { get; set; }

    [Range(0, 9999999)]
    public int? OS { get; set; }

    public string Placa { get; set; }

    public string Chassi { get; set; }

    /// <summary>
    /// The attribute requires the whole text to match, so only N or S passes. The default char
    /// fails; the same rule applies to OsRR.
    /// </summary>
    [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
    public char OsAtrasada { get; set; }

    [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
    public char OsRR { get; set; }
}

public class SubParametrosControleQualidadeModel
{
    public int Id { get; set; }
    public int Nro_Solicitacao { get; set; }
    public char Situacao { get; set; }
    public char Ajuste_Feito { get; set; }
}
