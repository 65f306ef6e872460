/*
 * Models for storage rows of items sold on an invoice, keyed by company, branch, invoice, series,
 * transaction, counter, order and item. The full model adds sale data and optional return and
 * notice dates. The update model copies the original key into Original properties next to the new
 * values. The wrapper pairs new data with the identifying key.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Eight key columns, each bounded by Range or MaxLength. Unlike the return key, it has no
    /// return number.
    /// </summary>
    public class PecArmazenagemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")] public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")] public int Revenda { get; set; }
        /// <summary>
        /// A long is needed because twelve digits exceed the int range.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")] public long NumeroNotaFiscal { get; set; }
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
    }

    /// <summary>
    /// Adds sale data to the key. Status, Origem and the three trailing dates and contact are
    /// optional; the rest carry Required.
    /// </summary>
    public class PecArmazenagemModel : PecArmazenagemBaseModel
    {
        /// <summary>
        /// A single character or null, with no Required or range check.
        /// </summary>
        [Column("STATUS")] public char? Status { get; set; }
        [MaxLength(15)]
        [Column("ORIGEM")] public string Origem { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("CLIENTE")] public int Cliente { get; set; }
        /// <summary>
        /// Quantity and value are doubles with no bounds, so any number passes validation.
        /// </summary>
        [Required]
        [Column("QTDE_VENDIDA")] public double QtdeVendida { get; set; }
        [Required]
        [Column("DTA_VENDA")] public DateTime DtaVenda { get; set; }
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("VENDEDOR")] public int Vendedor { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")] public int Usuario { get; set; }
        [Required]
        [Column("VALOR_VENDA")] public double ValorVenda { get; set; }
        [Required]
        [MaxLength(22)]
        [Column("ITEM_ESTOQUE_PUB")] public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Nullable dates stay null until they are set, so a row can exist without a return or
        /// notice date.
        /// </summary>
        [Column("DTA_DEVOLUCAO")] public DateTime? DtaDevolucao { get; set; }
        [Column("DTA_AVISO")] public DateTime? DtaAviso { get; set; }
        [Column("CONTATO_NF_VENDA")] public long? ContatoNfVenda { get; set; }
    }

    /// <summary>
    /// Holds each key column twice, once as the new value and once as Original. This keeps the
    /// record to change identifiable while the key itself is being changed.
    /// </summary>
    public class PecArmazenagemUpdateModel : PecArmazenagemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }
        public int OriginalOrdem { get; set; }
        public int OriginalItemEstoque { get; set; }
        /// <summary>
        /// Copies the eight key columns of registroOriginal into the Original properties. Every
        /// property is copied from registroBase. Example: with Contador 3 in registroOriginal and 4
        /// in registroBase, OriginalContador is 3 and Contador is 4. The other fields of
        /// registroOriginal are ignored.
        /// </summary>
        public PecArmazenagemUpdateModel(PecArmazenagemModel registroBase, PecArmazenagemBaseModel registroOriginal)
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
            Status = registroBase.Status;
            Origem = registroBase.Origem;
            Cliente = registroBase.Cliente;
            QtdeVendida = registroBase.QtdeVendida;
            DtaVenda = registroBase.DtaVenda;
            Vendedor = registroBase.Vendedor;
            Usuario = registroBase.Usuario;
            ValorVenda = registroBase.ValorVenda;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            DtaDevolucao = registroBase.DtaDevolucao;
            DtaAviso = registroBase.DtaAviso;
            ContatoNfVenda = registroBase.ContatoNfVenda;
        }
    }
    /// <summary>
    /// Request shape for an update: the new record plus the key of the existing one. Both are
    /// needed to build PecArmazenagemUpdateModel.
    /// </summary>
    public class PecArmazenagemEstruturaUpdateModel
    {
        public PecArmazenagemModel NovosDadosRegistro { get; set; }
        public PecArmazenagemBaseModel IdentificadorRegistro { get; set; }
    }
}
