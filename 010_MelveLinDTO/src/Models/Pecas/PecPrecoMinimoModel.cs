/*
 * Holds a cost type, tax, expense and margin percentages and two optional char flags. They are
 * keyed by company, reseller, department, discount group and ABC/XYZ class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecPrecoMinimoModel
{
    /// <summary>
    /// Six [Key] properties identify a row; PecPRCMinimoUfModel uses the same six plus Uf.
    /// </summary>
    [Key]
    public int Empresa { get; set; }

    [Key]
    public int Revenda { get; set; }

    [Key]
    public int Departamento { get; set; }
    [Key]
    public string GrupoDesconto { get; set; }

    [Key]
    public char ClassABC { get; set; }

    [Key]
    public char ClassXYZ { get; set; }

    public char TipoCusto { get; set; }

    public decimal PCTImpostos { get; set; }

    public decimal PCTDespesas { get; set; }

    public decimal MargemContrib { get; set; }

    public char? FormulaPadrao { get; set; }

    public char? ConsiReposQTDZero { get; set; }

}
