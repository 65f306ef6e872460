/*
 * Maps a mechanic team row to upper-case database columns through Column attributes, while the
 * properties keep lower-case names. Only empresa is marked Required, and as an int it meets that
 * with any value; the nullable members may come back null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEquipeMecanicoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Column("REVENDA")]
        public int revenda { get; set; }

        [Column("EQUIPE")]
        public int equipe { get; set; }

        [Column("NOME_EQUIPE")]
        public string? nomeEquipe { get; set; }

        [Column("RAMAL_EQUIPE")]
        public int? ramalEquipe { get; set; }

        [Column("COR_EQUIPE")]
        public string? corEquipe { get; set; }

        [Column("CODIGO_DCL")]
        public int? codigoDcl { get; set; }
    }
}
