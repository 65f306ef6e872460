using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Parameters for closing a contact. Situacao and Resultado are strings, so an empty or null
    /// value is passed through unchanged.
    /// </summary>
    public class ParametrosFechaContato
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_FICHA.EMPRESA</br>
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_FICHA.REVENDA</br>
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do Contato
        /// <br>Campo CAC_FICHA.CONTATO</br>
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Código da Situação do Contato
        /// <br>Campo CAC_FICHA.SITUACAO</br>
        /// </summary>
        public string Situacao { get; set; }
        /// <summary>
        /// Código do Resultado do Contato
        /// </summary>
        public string Resultado { get; set; }
        /// <summary>
        /// Non-nullable, so an omitted value binds to DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataFechamento { get; set; }

    }
}
