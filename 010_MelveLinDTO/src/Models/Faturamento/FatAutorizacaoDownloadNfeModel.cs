namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Model da tabela de autorizados para download da symetia_nfe
    /// </summary>
    public class FatAutorizacaoDownloadNfeModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }


        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }


        /// <summary>
        /// Código do cliente
        /// </summary>
        [Required]
        public int Cliente { get; set; }
    }
}
