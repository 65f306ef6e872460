/*
 * Maps a bank row by column name to a bank number, description and account digit count; only the
 * bank number is Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Configuracao.Cadastro
{
    public class ConfiguracaoCheques_CMC7Models
    {       
        [Required]
        [Column("NRO_BANCO")]
        public int Nro_Banco { get; set; }
        
        [Column("DES_BANCO")]
        public string? Des_Banco { get; set; }
        
        [Column("NRO_DIGITOS_CONTA")]
        public int? Nro_Digitos_Conta { get; set; }
    }
}
