/*
 * Maps one content value of an optional, with Empresa, Modelo, Opcional and Conteudo as validated
 * columns and an unmapped description. It also defines a request carrying Empresa, Modelo,
 * Opcional and an optional ConteudoSelecionados string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalConteudoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// MaxLength(20) counts characters, so a 21-character model fails; a null model passes
        /// MaxLength and is caught by [Required].
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("CONTEUDO")]
        public int Conteudo { get; set; }

        /// <summary>
        /// DesConteudo has no Column attribute or validation.
        /// </summary>
        public string DesConteudo { get; set; }

    }

    public class AlteraConteudoOpcionalModeloRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public string Modelo { get; set; }
        [Required]
        public int Opcional { get; set; }
        public string ConteudoSelecionados { get; set; }
    }
}
