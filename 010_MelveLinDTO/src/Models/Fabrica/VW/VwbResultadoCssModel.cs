/*
 * Maps one row of a results table: four required keys (Empresa, Revenda, Ano, Mes), then eighteen
 * question columns in a _REV set and the same eighteen in a _REG set. Each key has a Range that
 * caps its digit count. Column ties each property to an upper-case column name for any mapper that
 * reads ColumnAttribute. Validation runs only when a validator such as Validator.TryValidateObject
 * or MVC model binding is invoked.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbResultadoCssModel
{
    /// <summary>
    /// Required never fails on a non-nullable int, because an unset value is 0. The Range check is
    /// what rejects bad values, for example 1000000 (seven digits) or -1.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("ANO")]
    public int Ano { get; set; }

    /// <summary>
    /// Like Revenda, Mes is bounded by digit count, so any value from 0 to 99 passes.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("MES")]
    public int Mes { get; set; }

    /// <summary>
    /// Each question column is double?, so a database NULL maps to null instead of failing or
    /// becoming 0. Property names drop the underscores of the column name, so QUESTAO_6A_0_REV
    /// becomes Questao6a0Rev.
    /// </summary>
    [Column("QUESTAO_1_REV")]
    public double? Questao1Rev { get; set; }

    [Column("QUESTAO_2_REV")]
    public double? Questao2Rev { get; set; }

    [Column("QUESTAO_3_REV")]
    public double? Questao3Rev { get; set; }

    [Column("QUESTAO_6A_0_REV")]
    public double? Questao6a0Rev { get; set; }

    [Column("QUESTAO_6A_4_REV")]
    public double? Questao6a4Rev { get; set; }

    [Column("QUESTAO_6A_6_REV")]
    public double? Questao6a6Rev { get; set; }

    [Column("QUESTAO_6A_8_REV")]
    public double? Questao6a8Rev { get; set; }

    [Column("QUESTAO_6A_50_REV")]
    public double? Questao6a50Rev { get; set; }

    [Column("QUESTAO_6A_51_REV")]
    public double? Questao6a51Rev { get; set; }

    [Column("QUESTAO_7A_REV")]
    public double? Questao7aRev { get; set; }

    [Column("QUESTAO_7B_REV")]
    public double? Questao7bRev { get; set; }

    [Column("QUESTAO_7D_0_REV")]
    public double? Questao7d0Rev { get; set; }

    [Column("QUESTAO_9A_0_REV")]
    public double? Questao9a0Rev { get; set; }

    [Column("QUESTAO_9A_1_REV")]
    public double? Questao9a1Rev { get; set; }

    [Column("QUESTAO_10B_0_REV")]
    public double? Questao10b0Rev { get; set; }

    [Column("QUESTAO_12C_REV")]
    public double? Questao12cRev { get; set; }

    [Column("QUESTAO_13A_REV")]
    public double? Questao13aRev { get; set; }

    [Column("QUESTAO_13B_REV")]
    public double? Questao13bRev { get; set; }

    /// <summary>
    /// The _REG block repeats the eighteen question codes of the _REV block in the same order.
    /// </summary>
    [Column("QUESTAO_1_REG")]
    public double? Questao1Reg { get; set; }

    [Column("QUESTAO_2_REG")]
    public double? Questao2Reg { get; set; }

    [Column("QUESTAO_3_REG")]
    public double? Questao3Reg { get; set; }

    [Column("QUESTAO_6A_0_REG")]
    public double? Questao6a0Reg { get; set; }

    [Column("QUESTAO_6A_4_REG")]
    public double? Questao6a4Reg { get; set; }

    [Column("QUESTAO_6A_6_REG")]
    public double? Questao6a6Reg { get; set; }

    [Column("QUESTAO_6A_8_REG")]
    public double? Questao6a8Reg { get; set; }

    [Column("QUESTAO_6A_50_REG")]
    public double? Questao6a50Reg { get; set; }

    [Column("QUESTAO_6A_51_REG")]
    public double? Questao6a51Reg { get; set; }

    [Column("QUESTAO_7A_REG")]
    public double? Questao7aReg { get; set; }

    [Column("QUESTAO_7B_REG")]
    public double? Questao7bReg { get; set; }

    [Column("QUESTAO_7D_0_REG")]
    public double? Questao7d0Reg { get; set; }

    [Column("QUESTAO_9A_0_REG")]
    public double? Questao9a0Reg { get; set; }

    [Column("QUESTAO_9A_1_REG")]
    public double? Questao9a1Reg { get; set; }

    [Column("QUESTAO_10B_0_REG")]
    public double? Questao10b0Reg { get; set; }

    [Column("QUESTAO_12C_REG")]
    public double? Questao12cReg { get; set; }

    [Column("QUESTAO_13A_REG")]
    public double? Questao13aReg { get; set; }

    [Column("QUESTAO_13B_REG")]
    public double? Questao13bReg { get; set; }
}
