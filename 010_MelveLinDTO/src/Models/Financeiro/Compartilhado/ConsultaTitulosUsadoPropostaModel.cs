namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    #region <Inclusões>
    using System;
    using System.ComponentModel.DataAnnotations;
    #endregion    

    /// <summary>
    /// Modelo de consulta de títulos do usado da proposta
    /// </summary>
    public class ConsultaTitulosUsadoPropostaModel
    {
        /// <summary>
        /// Avaliação da proposta ou usado
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Avaliacao { get; set; }


        /// <summary>
        /// Usado Cp Nota
        /// </summary>
        public long? UsadoCpNota { get; set; }


        /// <summary>
        /// Usado Cp Titulo
        /// </summary>
        [Range(0d, 999999999999d, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long UsadoCpTitulo { get; set; }


        /// <summary>
        /// Usado Cp Duplicata
        /// </summary>
        [MaxLength(2)]
        public string UsadoCpDuplicata { get; set; }


        /// <summary>
        /// Usado Cp Cliente
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int UsadoCpCliente { get; set; }


        /// <summary>
        /// Usado Cp Tipo
        /// </summary>
        [MaxLength(2)]
        public string UsadoCpTipo { get; set; }


        /// <summary>
        /// Usado Cp Status
        /// </summary>
        [MaxLength(2)]
        public string UsadoCpStatus { get; set; }


        /// <summary>
        /// Usado Cp Veiculo
        /// </summary>
        [MaxLength(20)]
        public string UsadoCpVeiculo { get; set; }



        /// <summary>
        /// Empresa
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }


        /// <summary>
        /// Revenda
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

    }
}
