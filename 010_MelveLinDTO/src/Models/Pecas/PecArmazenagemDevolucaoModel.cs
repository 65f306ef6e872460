/*
 * Models for return entries on an invoice line. A base class holds the key columns, and the full
 * model adds the return data. An update model holds both the original and the new key values. A
 * wrapper carries a full new record together with the key of the record it replaces.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Key of a return row: invoice number, series and transaction type, counter, order, item and
    /// return number. Each property maps to a column named by its Column attribute, and its Range
    /// or MaxLength limits the size of the value.
    /// </summary>
    public class PecArmazenagemDevolucaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")] public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")] public int Revenda { get; set; }
        /// <summary>
        /// The limit is above the int range, so the property is a long and the Range bounds are
        /// read as doubles. 999999999999 is the largest 12-digit value.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")] public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, and MaxLength(5)
        /// then caps the length, so a valid series has 1 to 5 characters.
        /// </summary>
        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")] public string SerieNotaFiscal { get; set; }
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")] public string TipoTransacao { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")] public int Contador { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")] public int Ordem { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")] public int ItemEstoque { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_DEVOLUCAO")] public int NroDevolucao { get; set; }
    }

    /// <summary>
    /// Full return row: the inherited key plus the return's own counter, quantity, date, value,
    /// return invoice number, series and transaction, user, published item code, and two optional
    /// columns.
    /// </summary>
    public class PecArmazenagemDevolucaoModel : PecArmazenagemDevolucaoBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR_DEVOLUCAO")] public int ContadorDevolucao { get; set; }
        /// <summary>
        /// Quantity and value are doubles with no Range, so negative or fractional amounts pass
        /// validation.
        /// </summary>
        [Required]
        [Column("QTDE_DEVOLUCAO")] public double QtdeDevolucao { get; set; }
        [Required]
        [Column("DTA_DEVOLUCAO")] public DateTime DtaDevolucao { get; set; }
        [Required]
        [Column("VALOR_DEVOLUCAO")] public double ValorDevolucao { get; set; }
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NF_DEVOLUCAO")] public long NfDevolucao { get; set; }
        [Required]
        [MaxLength(5)]
        [Column("SERIE_DEVOLUCAO")] public string SerieDevolucao { get; set; }
        [Required]
        [MaxLength(3)]
        [Column("TRANSACAO_DEVOLUCAO")] public string TransacaoDevolucao { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USU_DEVOLUCAO")] public int UsuDevolucao { get; set; }
        [Required]
        [MaxLength(22)]
        [Column("ITEM_ESTOQUE_PUB")] public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Nullable, so Required is not applied and a missing value stays null.
        /// </summary>
        [Column("DEVOLUCAO_VALOR")] public char? DevolucaoValor { get; set; }
        [Column("CONTATO_DEVOLUCAO")] public long? ContatoDevolucao { get; set; }
    }
    /// <summary>
    /// Carries the new row values plus an Original copy of each key column. This lets the old key
    /// and a changed key travel together.
    /// </summary>
    public class PecArmazenagemDevolucaoUpdateModel : PecArmazenagemDevolucaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }
        public int OriginalOrdem { get; set; }
        public int OriginalItemEstoque { get; set; }
        public int OriginalNroDevolucao { get; set; }
        /// <summary>
        /// Takes the nine key columns from registroOriginal into the Original properties. Every
        /// property is taken from registroBase, including the new key. Example: with Ordem 1 in
        /// registroOriginal and 2 in registroBase, OriginalOrdem is 1 and Ordem is 2. A null
        /// argument throws NullReferenceException on its first read.
        /// </summary>
        public PecArmazenagemDevolucaoUpdateModel(PecArmazenagemDevolucaoModel registroBase, PecArmazenagemDevolucaoBaseModel registroOriginal)
        {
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
            OriginalOrdem = registroOriginal.Ordem;
            Ordem = registroBase.Ordem;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;
            OriginalNroDevolucao = registroOriginal.NroDevolucao;
            NroDevolucao = registroBase.NroDevolucao;
            ContadorDevolucao = registroBase.ContadorDevolucao;
            QtdeDevolucao = registroBase.QtdeDevolucao;
            DtaDevolucao = registroBase.DtaDevolucao;
            ValorDevolucao = registroBase.ValorDevolucao;
            NfDevolucao = registroBase.NfDevolucao;
            SerieDevolucao = registroBase.SerieDevolucao;
            TransacaoDevolucao = registroBase.TransacaoDevolucao;
            UsuDevolucao = registroBase.UsuDevolucao;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            DevolucaoValor = registroBase.DevolucaoValor;
            ContatoDevolucao = registroBase.ContatoDevolucao;
        }
    }
    /// <summary>
    /// Pairs the new row data with the key that identifies the row being replaced. Its two parts
    /// match the two constructor arguments of PecArmazenagemDevolucaoUpdateModel.
    /// </summary>
    public class PecArmazenagemDevolucaoEstruturaUpdateModel
    {
        public PecArmazenagemDevolucaoModel NovosDadosRegistro { get; set; }
        public PecArmazenagemDevolucaoBaseModel IdentificadorRegistro { get; set; }
    }
}
