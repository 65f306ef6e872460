/*
 * Models one record in three layers: eight Required key properties, a subclass adding ItemEstoque
 * and optional reference fields, and an update class built from a pair of these. The Column
 * attributes name the database column each property maps to, for mappers that read
 * ColumnAttribute. The update constructor takes the Original* values from the identifying record,
 * so one object can carry both the old key and a changed key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatMovimentoItemDevolucaoBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    [Column("NUMERO_NOTA_FISCAL")]
    public long NumeroNotaFiscal { get; set; }

    [Required]
    [MaxLength(5)]
    [Column("SERIE_NOTA_FISCAL")]
    public string SerieNotaFiscal { get; set; }

    [Required]
    [MaxLength(3)]
    [Column("TIPO_TRANSACAO")]
    public string TipoTransacao { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("CONTADOR")]
    public int Contador { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("ORDEM")]
    public int Ordem { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("CONTA_NOTA_DEVOL")]
    public int ContaNotaDevol { get; set; }
}

public class FatMovimentoItemDevolucaoModel : FatMovimentoItemDevolucaoBaseModel
{
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    [Column("NF_REFERENCIAL_NOTA")]
    public long? NfReferencialNota { get; set; }

    [MaxLength(5)]
    [Column("NF_REFERENCIAL_SERIE")]
    public string NfReferencialSerie { get; set; }

    [MaxLength(3)]
    [Column("NF_REFERENCIAL_TRANSACAO")]
    public string NfReferencialTransacao { get; set; }

    [Column("NF_REFERENCIAL_CONTADOR")]
    public int? NfReferencialContador { get; set; }

    [MaxLength(50)]
    [Column("NFE_REFERENCIAL_CHAVE_ACESSO")]
    public string NfeReferencialChaveAcesso { get; set; }
}

public class FatMovimentoItemDevolucaoUpdateModel : FatMovimentoItemDevolucaoModel
{
    /// <summary>
    /// These properties have no validation attributes, so validating the update object checks only
    /// the inherited properties.
    /// </summary>
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public long OriginalNumeroNotaFiscal { get; set; }
    public string OriginalSerieNotaFiscal { get; set; }
    public string OriginalTipoTransacao { get; set; }
    public int OriginalContador { get; set; }
    public int OriginalOrdem { get; set; }
    public int OriginalContaNotaDevol { get; set; }

    /// <summary>
    /// registroOriginal supplies only the eight Original* values and registroBase supplies
    /// everything else. A null for either argument throws NullReferenceException at its first use.
    /// </summary>
    public FatMovimentoItemDevolucaoUpdateModel(FatMovimentoItemDevolucaoModel registroBase, FatMovimentoItemDevolucaoBaseModel registroOriginal)
    {
        // Chaves Originais
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
        NumeroNotaFiscal = registroBase.NumeroNotaFiscal;

        OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
        SerieNotaFiscal = registroBase.SerieNotaFiscal;

        OriginalTipoTransacao = registroOriginal.TipoTransacao;
        TipoTransacao = registroBase.TipoTransacao;

        OriginalContador = registroOriginal.Contador;
        Contador = registroBase.Contador;

        // For example, an original Ordem of 1 and a new Ordem of 2 give OriginalOrdem = 1 and
        // Ordem = 2; equal values mean the key is unchanged.
        OriginalOrdem = registroOriginal.Ordem;
        Ordem = registroBase.Ordem;

        OriginalContaNotaDevol = registroOriginal.ContaNotaDevol;
        ContaNotaDevol = registroBase.ContaNotaDevol;

        // Campos Alteraveis
        ItemEstoque = registroBase.ItemEstoque;
        // All six non-key fields come from registroBase, so a null reference field in the new data
        // becomes null in the update.
        NfReferencialNota = registroBase.NfReferencialNota;
        NfReferencialSerie = registroBase.NfReferencialSerie;
        NfReferencialTransacao = registroBase.NfReferencialTransacao;
        NfReferencialContador = registroBase.NfReferencialContador;
        NfeReferencialChaveAcesso = registroBase.NfeReferencialChaveAcesso;
    }
}

/// <summary>
/// Pairs the two constructor inputs: NovosDadosRegistro fits registroBase and IdentificadorRegistro
/// fits registroOriginal.
/// </summary>
public class FatMovimentoItemDevolucaoEstruturaUpdateModel
{
    public FatMovimentoItemDevolucaoModel NovosDadosRegistro { get; set; }
    public FatMovimentoItemDevolucaoBaseModel IdentificadorRegistro { get; set; }
}
