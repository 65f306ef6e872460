/*
 * Extends PecReciboGestDescarteModel with descriptive values: the user, client and supplier names
 * mapped to the NOME_USUARIO, NOME_CLIENTE and NOME_FORNECEDOR columns, plus group, brand, item
 * description, quantity and unit. Every added value is Required, and MaxLength caps each string
 * for validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteCompletoModel : PecReciboGestDescarteModel
    {
        [Required]
        [MaxLength(40)]
        [Column("NOME_USUARIO")]
        public string UsuarioNome { get; set; }

        [Required]
        [MaxLength(70)]
        [Column("NOME_CLIENTE")]
        public string ClienteNome { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("NOME_FORNECEDOR")]
        public string FornecedorNome { get; set; }

        /// <summary>
        /// The 0–999 range matches the three-digit message, so 1000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Grupo { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesGrupo { get; set; }

        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// A double, so fractional quantities pass, and no Range limits it.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        [MaxLength(2)]
        public string UnidadeMedida { get; set; }
    }
}
