using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Query for a customer's history. [Required] on value-type properties cannot detect an omitted
    /// field, since it binds to zero and still passes.
    /// </summary>
    public class HistoricoClienteConsulta
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_FICHA.EMPRESA</br>
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_FICHA.REVENDA</br>
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Código do Usuario
        /// <br>Campo CAC_FICHA.USUARIO</br>
        /// </summary>
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// Código do Contato
        /// </summary>
        [Required]
        public long Cliente { get; set; }

        /// <summary>
        /// Data do Processamento
        /// </summary>
        public DateTime? DataProcessamento { get; set; }

    }
}
