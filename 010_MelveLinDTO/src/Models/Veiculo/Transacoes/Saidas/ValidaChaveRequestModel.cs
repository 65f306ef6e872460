/*
 * Holds an optional NumeroNotaFiscal, an ImprimeNota flag and a MenuChamado code. Required on the
 * bool and the int cannot fail.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ValidaChaveRequestModel
    {

        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }
        [Required]
        public bool ImprimeNota { get; set; }
        [Required]
        [Column("MENUCHAMADO")]
        public int MenuChamado { get; set; }

    }
}
