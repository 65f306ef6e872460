/*
 * Interprets one-letter codes that decide whether an item accepts a surcharge, a discount or a
 * price change.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueAcrescimoDescontoModel
{
    public string AcrescimoDesconto { get; set; }

    public int Usuario { get; set; }

    public string Valorizacao { get; set; }

    /// <summary>
    /// "S" allows both, "A" allows only the surcharge and "D" only the discount. Null or lowercase
    /// codes allow neither.
    /// </summary>
    public bool AceitaAcrescimo => (this.AcrescimoDesconto == "S" || this.AcrescimoDesconto == "A") ? true : false;

    public bool AceitaDesconto => (this.AcrescimoDesconto == "S" || this.AcrescimoDesconto == "D") ? true : false;

    /// <summary>
    /// The price is editable unless Valorizacao is "M" or "R", and null counts as editable.
    /// </summary>
    public bool PermiteAlterarPreco() => (this.Valorizacao == "M" || this.Valorizacao == "R") ? false : true;
}
