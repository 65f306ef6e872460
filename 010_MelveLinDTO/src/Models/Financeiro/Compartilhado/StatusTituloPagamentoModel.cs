namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    #region <Inclusões>
    using System;
    using System.ComponentModel.DataAnnotations;
    #endregion    

    /// <summary>
    /// Modelo de status Titulo pagamento
    /// </summary>
    public class StatusTituloPagamentoModel
    {
        /// <summary>
        /// Título do pagamento
        /// </summary>
        [Required]
        [Range(0d, 999999999999d, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [System.ComponentModel.DataAnnotations.Schema.Column("TITULO")]
        public long Titulo { get; set; }


        /// <summary>
        /// Status do pagamento
        /// </summary>
        [Required]
        [MaxLength(2)]
        [System.ComponentModel.DataAnnotations.Schema.Column("STATUS")]
        public string Status { get; set; }
    }
}
