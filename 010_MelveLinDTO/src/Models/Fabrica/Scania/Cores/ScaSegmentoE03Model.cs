/*
 * Turns one fixed-width E03 line into a record whose properties carry required, range and column
 * attributes for validation and table mapping. The constructor slices the line at fixed offsets,
 * needs at least 56 characters, and throws on any slice that does not parse. Empresa and Revenda
 * are not read from the line and stay 0 until the caller sets them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoE03Model
{
    public string Fixo { get; set; } = "E03";  
    [Range(0, 99999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    public int CodConc { get; set; }  
    [ Required(ErrorMessage="Empresa é obrigatória. ")]
    [ Range(0, 999999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }   
    [Required(ErrorMessage="Revenda é obrigatória. ")]
    [ Range(0, 99, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("REVENDA")]
    public int Revenda { get; set; }  
    [Required(ErrorMessage="Pedido é obrigatório. ")]
    [ Range(0, 999999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("PEDIDO")]
    public int Pedido { get; set; }  
    [Required(ErrorMessage="Item Estoque Pub é obrigatório. ")]
    [ Range(0, 9999999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("ITEM_ESTOQUE_PUB")]
    public int ItemEstoquePub { get; set; }  
    [Required(ErrorMessage="Data B.O. é obrigatória. ")]
    [Column("DATA_BO")]
    public DateTime DataBo { get; set; }  
    [Required(ErrorMessage="Quantidade do B.O. é obrigatória. ")]
    [ Range(0, 9999999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("QTD_BO")]
    public int QtdBo { get; set; }  
    [Required(ErrorMessage="Data do Cancelamento B.O. é obrigatória. ")]
    [Column("DTA_CANCEL_BO")]
    public DateTime DtaCancelBo { get; set; }  
    [Required(ErrorMessage="Ano Pedido é obrigatório. ")]
    [ Range(0, 9999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("ANO_PEDIDO")]
    public int AnoPedido { get; set; }  
    /// <summary>
    /// The pattern limits the value to M or A only when attribute validation runs; the constructor
    /// stores whatever character sits at offset 48.
    /// </summary>
    [Required(ErrorMessage="Tipo Cancelamento é obrigatória. ")]
    [ RegularExpression(@"[MA]", ErrorMessage="O campo {0} aceita: M -> Manual A -> Automático. ")]
    [Column("TIPO_CANCELAMENTO")]
    public char TipoCancelamento { get; set; }  
    [Required(ErrorMessage="Qtd Cancelamento é obrigatório. ")]
    [ Range(0, 9999999, ErrorMessage="O campo de {0} pode ter um valor entre {1} e {2}. ")]
    [Column("QTD_CANCELAMENTO")]
    public int QtdCancelamento { get; set; } 
    
    public ScaSegmentoE03Model(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        CodConc = int.Parse(linhaArq.Substring(03, 05));
        Pedido = int.Parse(linhaArq.Substring(08, 06));
        ItemEstoquePub = int.Parse(linhaArq.Substring(14, 07));
        // The date is built by appending the four-character year at offset 44 to the six
        // characters at offset 21. DateTime.Parse reads the result under the current culture and
        // throws FormatException if it is not a recognised date.
        DataBo = DateTime.Parse(linhaArq.Substring(21, 06) + linhaArq.Substring(44, 04));
        QtdBo = int.Parse(linhaArq.Substring(29, 07));
        // Built the same way as DataBo, from the six characters at offset 36 plus the same year.
        DtaCancelBo = DateTime.Parse(linhaArq.Substring(36, 06) + linhaArq.Substring(44, 04));
        // This one year slice feeds both dates and this field.
        AnoPedido = int.Parse(linhaArq.Substring(44,04));
        TipoCancelamento = char.Parse(linhaArq.Substring(48, 01));
        QtdCancelamento = int.Parse(linhaArq.Substring(49, 07));
    }

}
