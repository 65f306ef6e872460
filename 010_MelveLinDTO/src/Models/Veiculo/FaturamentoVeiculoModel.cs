using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model da tabela FAT_VEICULOS
    /// </summary>
    public class FaturamentoVeiculoModel
    {
        
        /// <summary>
        /// Dataset: Sistema
        /// DataType: Integer 11 
        /// Property Name: NOTAFISCAL
        /// </summary> 
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NotaFiscal { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: DateTime 8 
        /// Property Name: DTADOCUMENTO
        /// </summary> 
        [Required]
        public DateTime DtaDocumento { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 17 
        /// Property Name: CHASSI
        /// </summary> 
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 70 
        /// Property Name: NOME
        /// </summary> 
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: Integer 5 
        /// Property Name: DOCUMENTOCLIENTE
        /// </summary> 
        public long? DocumentoCliente { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 34 
        /// Property Name: TELEFONEPRINCIPAL
        /// </summary> 
        [MaxLength(30)]
        public string TelefonePrincipal { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 150 
        /// Property Name: EMAIL
        /// </summary> 
        [MaxLength(150)]
        public string Email { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: FLOAT 8 
        /// Property Name: VALORFATURAMENTO
        /// </summary> 
        public Decimal? ValorFaturamento { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 6 
        /// Property Name: DEALER
        /// </summary> 
        [MaxLength(6)]
        public string Dealer { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 70 
        /// Property Name: NOMEREVENDA
        /// </summary> 
        [Required]
        [MaxLength(70)]
        public string NomeRevenda { get; set; }

                
        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 2 
        /// Property Name: NOVOUSADO
        /// </summary> 
        [Required]
        public char NovoUsado { get; set; }

        
    }

    
}
