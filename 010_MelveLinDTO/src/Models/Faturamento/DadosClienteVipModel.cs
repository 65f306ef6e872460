/*
 * Carries a customer's VIP data: the customer code, a name of at most 70 characters, the VIP flag,
 * the UsuIndicouVip code, the customer type, and phone, cellphone and fax numbers, each split into
 * DDD and number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosClienteVipModel
    {
        [Required]
        public int Cliente { get; set; }
        [MaxLength(70)]
        public string Nome { get; set; }
        public char? ClienteVip { get; set; }
        public int? UsuIndicouVip { get; set; }
        public char Tipocli { get; set; }
        public long? Celular { get; set; }
        public int? DDDCelular { get; set; }
        public int? DDDTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? DDDFax { get; set; }
        public long? Fax { get; set; }
    }
}
