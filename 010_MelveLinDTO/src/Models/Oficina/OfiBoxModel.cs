/*
 * Holds a workshop box (company, Revenda, box number, description, one-character type, up to two
 * mechanics) and the board position derived from its type.
 * ConverterTipoDeBoxEmOrdemDeQuadroSelrozo fills OrdemQuadroSelrozo from TipoDeBox.
 * Mecanico1Valido and Mecanico2Valido check the mechanic fields, and the second one also changes
 * the object, so TipoDeBox must be set before either conversion or validation is called.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiBoxModel
    {
        [Required]public int Empresa { get; set; }
        [Required]public int Revenda { get; set; }
        [Required]public int Box { get; set; }
        [Required]
        [StringLength(500, ErrorMessage = "O campo permite no máximo 500 caracteres.")]
        public string Descricao { get; set; }
        
        /// <summary>
        /// Required rejects null and empty, and StringLength(1) rejects more than one character, so
        /// TipoDeBox must be exactly one character.
        /// </summary>
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas um caractere.")]
        public string TipoDeBox { get; set; }
        public int? Mecanico1 { get; set; }
        public int? Mecanico2 { get; set; }
        public int? OrdemQuadroSelrozo { get; set; }
        /// <summary>
        /// Maps the one-character bay type to its position on the Selrozo board; any other value
        /// leaves OrdemQuadroSelrozo unchanged, so it may remain null.
        /// </summary>
        public void ConverterTipoDeBoxEmOrdemDeQuadroSelrozo()
        {
            switch (this.TipoDeBox)
            {
                case "1": this.OrdemQuadroSelrozo = 3; break;
                case "2": this.OrdemQuadroSelrozo = 2; break;
                case "3": this.OrdemQuadroSelrozo = 7; break;
                case "4": this.OrdemQuadroSelrozo = 4; break;
                case "5": this.OrdemQuadroSelrozo = 1; break;
                case "6": this.OrdemQuadroSelrozo = 8; break;
                case "7": this.OrdemQuadroSelrozo = 6; break;
                case "8": this.OrdemQuadroSelrozo = 5; break;
            }
        }
        /// <summary>
        /// Only checks that a first mechanic is set, whatever the box type.
        /// </summary>
        public bool Mecanico1Valido()
        {
            if (!this.Mecanico1.HasValue)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only type "5" needs a second mechanic: for "5" it returns false when Mecanico2 is null.
        /// For any other type it sets Mecanico2 to null and returns true. For example, type "2"
        /// with Mecanico2 = 40 returns true and leaves Mecanico2 null, so call it only when that
        /// clearing is wanted.
        /// </summary>
        public bool Mecanico2Valido()
        {
            if (this.TipoDeBox == "5")
            {
                if (!this.Mecanico2.HasValue)
                {
                    return false;
                }
            }
            if (this.TipoDeBox != "5")
            {
                this.Mecanico2 = null;
            }
            return true;
        }
    }
}
