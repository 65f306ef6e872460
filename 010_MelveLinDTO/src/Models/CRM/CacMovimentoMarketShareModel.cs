using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// This is the key of a movement row: company, dealer (Revenda) and entry number (Lancamento).
    /// Range bounds are inclusive, so 0 is accepted.
    /// </summary>
    public class CacMovimentoMarketShareBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código sequencial de lançamento do movimento
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }
    }

    /// <summary>
    /// A full movement row. Quantidade is a double, so a quantity can carry fractions.
    /// </summary>
    public class CacMovimentoMarketShareModel : CacMovimentoMarketShareBaseModel
    {
        /// <summary>
        /// Data de lançamento do movimento
        /// </summary>
        [Required]
        [Column("DTA_LANCAMENTO")]
        public DateTime DtaLancamento { get; set; }

        /// <summary>
        /// Código do cliente
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        /// <summary>
        /// Código do conconrrente
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CONCORRENTE")]
        public int Concorrente { get; set; }

        /// <summary>
        /// Quantidade de Veículos
        /// </summary>
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor movimento
        /// </summary>
        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// Cód motivo de perda do movimento
        /// </summary>
        [Column("MOTIVO")]
        public int? Motivo { get; set; }

        /// <summary>
        /// Código da região
        /// </summary>
        [Column("REGIAO")]
        public int? Regiao { get; set; }

        /// <summary>
        /// Código do vendedor
        /// </summary>
        [Column("VENDEDOR")]
        public int? Vendedor { get; set; }

        /// <summary>
        /// Modelo Veculo
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Carries both the new values and the key the row had before. The key fields can therefore
    /// change while the stored row is still located.
    /// </summary>
    public class CacMovimentoMarketShareUpdateModel : CacMovimentoMarketShareModel
    {
        /// <summary>
        /// Both arguments must be non-null, or the constructor throws. Only registroBase's key goes
        /// into Empresa/Revenda/Lancamento. registroOriginal supplies the Original* fields alone.
        /// </summary>
        public CacMovimentoMarketShareUpdateModel(CacMovimentoMarketShareModel registroBase, CacMovimentoMarketShareBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalLancamento = registroOriginal.Lancamento;
            Lancamento = registroBase.Lancamento;
            DtaLancamento = registroBase.DtaLancamento;
            Cliente = registroBase.Cliente;
            Concorrente = registroBase.Concorrente;
            Quantidade = registroBase.Quantidade;
            Valor = registroBase.Valor;
            Motivo = registroBase.Motivo;
            Regiao = registroBase.Regiao;
            Vendedor = registroBase.Vendedor;
            Modelo = registroBase.Modelo;
        }
        /// <summary>
        /// Código original da empresa
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Código original da revenda
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Código original sequencial de lançamento do movimento
        /// </summary>
        public int OriginalLancamento { get; set; }
    }

    /// <summary>
    /// Request shape for an update. IdentificadorRegistro finds the existing row and
    /// NovosDadosRegistro holds its replacement values, including a possibly new key.
    /// </summary>
    public class CacMovimentoMarketShareEstruturaUpdateModel
    {
        /// <summary>
        /// Novos Dados
        /// </summary>
        public CacMovimentoMarketShareModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Dados originais
        /// </summary>
        public CacMovimentoMarketShareBaseModel IdentificadorRegistro { get; set; }
    }
}
