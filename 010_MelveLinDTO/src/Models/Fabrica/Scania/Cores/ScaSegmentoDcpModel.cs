/*
 * Parses one fixed-width DCP line into typed properties by slicing it at fixed offsets in the
 * constructor. DataAnnotations attributes bound each value and name its table column. Because the
 * only constructor takes the line, every mapped property is filled from it, while Empresa and
 * Revenda are left for the caller. A short line or a numeric slice that does not parse throws
 * during construction, so no partly filled object is returned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoDcpModel
{
    /// <summary>
    /// The "DCP" default is always replaced by the line's first three characters in the
    /// constructor, and nothing checks that they match.
    /// </summary>
    public string Fixo { get; set; } = "DCP";  
    [ Required]
    [MaxLength(10)]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }  
    [ Required]
    [Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    [Column("TIPO_MARGEM_CONTR")]
    public int TipoMargemContr { get; set; }  
    [ Required]
    [Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    [Column("COD_MARGEM_CONTR")]
    public int CodMargemContr { get; set; }  
    [ MaxLength(8)]
    [Column("DATA_INI_VALIDADE")]
    public string DataIniValidade { get; set; }  
    [ MaxLength(8)]
    [Column("DATA_FIM_VALIDADE")]
    public string DataFimValidade { get; set; }  
    [ MaxLength(5)]
    [Column("PERC_DESC_PRECO")]
    public string PercDescPreco { get; set; }  
    [ Range('0', '9', ErrorMessage="Campo pode ter no máximo de 1 digito")]
    [Column("IND_PRECO_CLIENTE")]
    public char? IndPrecoCliente { get; set; }  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    [Column("ALIQ_IPI")]
    public int? AliqIpi { get; set; }  
    [Column("PRECO_PUBLICO")]
    [ Range(0.00, 999999999999999.99, ErrorMessage="Campo pode ter no máximo de 15 digitos")]
    public long? PrecoPublico { get; set; }  
    [ MaxLength(10)]
    [Column("NBM_NCM")]
    public string NbmNcm { get; set; }  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    [Column("ALIQ_PIS")]
    public int? AliqPis { get; set; }  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    [Column("ALIQ_COFINS")]
    public int? AliqCofins { get; set; }  
    [ Range(0.00, 999999999999999.99, ErrorMessage="Campo pode ter no máximo de 15 digitos")]
    [Column("PRECO_BALCAO")]
    public long? PrecoBalcao { get; set; }  
    [ Range(0.00, 999999999999999.99, ErrorMessage="Campo pode ter no máximo de 15 digitos")]
    [Column("MARGEM_CONTR")]
    public long? MargemContr { get; set; }  
    [ MaxLength(30)]
    [Column("DES_MARGEM_CONTR")]
    public string DesMargemContr { get; set; }  
    [ Range('0', '9', ErrorMessage="Campo pode ter no máximo de 1 digito")]
    [Column("MONOFASICO")]
    public char? Monofasico { get; set; }  
    
    /// <summary>
    /// These are excluded from column mapping and never set by the constructor, so they stay 0
    /// until the caller assigns them.
    /// </summary>
    [NotMapped]
    public int Empresa { get; set; }
    [NotMapped]
    public int Revenda { get; set; }

    /// <summary>
    /// Reading up to offset 143 means the line must be at least 144 characters long, or Substring
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public ScaSegmentoDcpModel(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        ItemEstoquePub = linhaArq.Substring(03, 10);
        // int.Parse accepts surrounding spaces but throws FormatException on an all-blank or
        // non-digit slice, so even optional numeric columns need digits, such as zeros, in the
        // file.
        TipoMargemContr = int.Parse(linhaArq.Substring(13, 2));
        CodMargemContr = int.Parse(linhaArq.Substring(15, 2));
        PercDescPreco = linhaArq.Substring(17, 8);
        // Three two-character slices are joined with slashes, so six characters on the line become
        // eight, e.g. "AA", "BB", "CC" → "AA/BB/CC", which fits MaxLength(8).
        DataIniValidade = linhaArq.Substring(25, 2) + "/" + linhaArq.Substring(27, 2) + "/" + linhaArq.Substring(29, 2);
        DataFimValidade = linhaArq.Substring(31, 2) + "/" + linhaArq.Substring(33, 2) + "/" + linhaArq.Substring(35, 2);
        PercDescPreco = linhaArq.Substring(37, 5);
        IndPrecoCliente = char.Parse(linhaArq.Substring(42, 1));
        AliqIpi = int.Parse(linhaArq.Substring(43, 5));
        PrecoPublico = long.Parse(linhaArq.Substring(48, 15));
        NbmNcm = linhaArq.Substring(63, 10);
        AliqPis = int.Parse(linhaArq.Substring(73, 5));
        AliqCofins = int.Parse(linhaArq.Substring(78, 5));
        PrecoBalcao = long.Parse(linhaArq.Substring(83, 15));
        MargemContr = long.Parse(linhaArq.Substring(98, 15));
        DesMargemContr = linhaArq.Substring(113, 30);
        Monofasico = char.Parse(linhaArq.Substring(143, 1));
    }

}
