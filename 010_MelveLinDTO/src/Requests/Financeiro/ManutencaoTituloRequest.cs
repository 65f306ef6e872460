/*
 * Holds the data for maintaining a title. Empresa and Revenda are range-checked; the charge, fee,
 * discount and installment fields are plain ints with no validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class ManutencaoTituloRequest
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// From here on, an absent value arrives as 0, so a missing field cannot be told apart from
        /// an explicit zero.
        /// </summary>
        public int CodCliente  { get; set; }
        
        public int Juros { get; set; }
        
        public int Multas { get; set; }
        
        public int Seguro { get; set; }
        
        public int TaxasCorreio { get; set; }
        
        public int SERASA { get; set; }
        
        public int SPC { get; set; }
        
        public int Descontos { get; set; }
        
        public int NotificacaoJudicial { get; set; }
        
        public int TaxasBanco { get; set; }
        
        public int Departamento { get; set; }
        
        public int OrigemPagamento { get; set; }
        
        /// <summary>
        /// These three installment fields are separate ints, and nothing here relates them to one
        /// another.
        /// </summary>
        public int NroParcelas { get; set; }
        
        public int QuantDiasParcelas { get; set; }
        
        public int Parcelas { get; set; }
        
        /// <summary>
        /// The only optional field in this request: it is null when the caller omits it, unlike the
        /// ints above.
        /// </summary>
        public int? PropostaAd { get; set; }
    }
}
