/*
 * Holds tax, expense and margin percentages keyed by company, reseller, department, discount
 * group, ABC/XYZ class and state. It keys like PecPrecoMinimoModel plus Uf.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecPRCMinimoUfModel
{
    /// <summary>
    /// The seven [Key] properties together identify one row; the three decimals are its values.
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
    [Key]
    public string Uf { get; set; }

    public decimal PctImpostos { get; set; }

    public decimal PctDespesas { get; set; }

    public decimal MargemContrib { get; set; }

}
