/*
 * Defines formula records, their key, a plain description pair, a selection request and a chain of
 * delete keys. VeiFormulaCusteioBaseModel holds the key, Empresa plus Formula, and
 * VeiFormulaCusteioModel adds DesFormula and InativoConsultas. RequestFormulaCusteio and
 * RetornoFormulaCusteio repeat those four fields as separate classes, and only the first has
 * column names. Each delete class adds one key field to its parent: Formula, then LinhaFormula,
 * then Contador.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFormulaCusteioBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]        
        public string Formula { get; set; }
    }
    
    public class VeiFormulaCusteioModel : VeiFormulaCusteioBaseModel
    {
        [Required]
        [MaxLength(40)]
        [Column("DES_FORMULA")]
        public string DesFormula { get; set; }

        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }
    }

    /// <summary>
    /// Has no attributes, so nothing limits Formula or DesFormula here.
    /// </summary>
    public class ComboFormulaCusteioModel
    {
        public string Formula { get; set; }
        public string DesFormula { get; set; }
    }

    /// <summary>
    /// Adds Empresa to whatever BuscaSelRegistro carries.
    /// </summary>
    public class SelRegistroFormulaCusteioRequest : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }

    public class RetornoFormulaCusteio
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesFormula { get; set; }

        public char? InativoConsultas { get; set; }
    }

    public class RequestFormulaCusteio
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_FORMULA")]
        public string DesFormula { get; set; }

        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }
    }

    public class ObjetoDeleteCusteio
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }
    }

    /// <summary>
    /// Adds LinhaFormula to Empresa and Formula, with the same 0..99999 range as
    /// RequestFormula.LinhaFormula.
    /// </summary>
    public class ObjetoDeleteLinha : ObjetoDeleteCusteio
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("LINHA_FORMULA")]
        public int LinhaFormula { get; set; }
    }

    /// <summary>
    /// Adds Contador (0..99), which completes the four-field key of a VeiFormulaLinhaPer row.
    /// </summary>
    public class ObjetoDeleteLinhaPer: ObjetoDeleteLinha
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }
    }
}
