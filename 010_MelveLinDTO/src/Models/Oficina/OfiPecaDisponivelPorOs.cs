/*
 * A parts row tied to an OS, with each property mapped to a column through [Column] and checked by
 * DataAnnotations. Range bounds cap the numeric fields by digit count, MaxLength caps text, and
 * nullable properties mark values that may be absent. The AlocarDevolverPecasPorOs requests carry
 * this type as Peca or in the Pecas list.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiPecaDisponivelPorOs
{
    /// <summary>
    /// Range accepts ints from 0 to 999999, so negative values fail. [Required] on the int cannot
    /// reject an unset 0.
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
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NRO_LANCAMENTO")]
    public int NroLancamento { get; set; }

    [Column("NRO_LANCAMENTO_SOL")]
    public int? NroLancamentoSol { get; set; }

    [Column("TIPO_SERVICO_OS")]
    public char? TipoServicoOs { get; set; }

    /// <summary>
    /// 9999999999 does not fit in an int, so this attribute binds to Range's double overload, and
    /// the long value is compared as a double.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("CONTATO")]
    public long Contato { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NRO_SOLICITACAO")]
    public int NroSolicitacao { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    /// <summary>
    /// [Required] on a string rejects null, empty and, by default, whitespace-only text, and
    /// MaxLength(20) caps its length.
    /// </summary>
    [Required]
    [MaxLength(20)]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [Column("ITEM_RECON")]
    public char? ItemRecon { get; set; }

    [Required]
    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    /// <summary>
    /// Quantidade is double while ValUnitario is decimal, so any arithmetic between them needs an
    /// explicit conversion.
    /// </summary>
    [Required]
    [Column("QUANTIDADE")]
    public double Quantidade { get; set; }

    [Required]
    [Column("VAL_UNITARIO")]
    public decimal ValUnitario { get; set; }

    [Column("VAL_DESCONTO")]
    public double? ValDesconto { get; set; }

    [Column("PER_DESCONTO")]
    public double? PerDesconto { get; set; }

    [Required]
    [MaxLength(200)]
    [Column("LOCACAO_*")]
    public string Locacao { get; set; }

    [Required]
    [MaxLength(6)]
    [Column("TIPO_SERVICO")]
    public string TipoServico { get; set; }

    [Column("KIT")]
    public int? Kit { get; set; }

    [Column("SECAO_OFICINA")]
    public int? SecaoOficina { get; set; }

    [MaxLength(40)]
    [Column("DES_SECAO")]
    public string DesSecao { get; set; }

    [MaxLength(40)]
    [Column("NOME")]
    public string NomeMecanico { get; set; }

    [Column("CONTATO_NF_DEVOLUCAO_TERCEIRO")]
    public long? ContatoNfDevolucaoTerceiro { get; set; }
}
