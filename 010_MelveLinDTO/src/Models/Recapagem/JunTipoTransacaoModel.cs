namespace MelveLin.DTO.Models.Recapagem
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Objeto base para Json de Tipo de Transação no Alvodor
    /// </summary>
    public class JunTipoTransacaoBaseModel
    {
        /// <summary>
        /// CD_EMPRESA
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// CD_REVENDA
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// CD_TIPO_TRANSACAO
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; } = null!;
    }

    /// <summary>
    /// Objeto Json de Tipo de Transação no Alvodor
    /// </summary>
    public class JunTipoTransacaoModel : JunTipoTransacaoBaseModel
    {
        /// <summary>
        /// DE_TIPO_TRANSACAO
        /// </summary>
        [MaxLength(40)]
        public string? DesTipoTransacao { get; set; }
    }
}
