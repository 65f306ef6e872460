/*
 * Flat brand row: a 4-character code and a 40-character name, nullable codes for outside catalogs,
 * nullable one-character flags and a logo held as raw bytes.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class GetMarca
    {
        [MaxLength(4)]
        public string Marca { get; set; }
        [MaxLength(40)]
        public string NomeMarca { get; set; }
        public int? MarcaSiga { get; set; }
        public int? MarcaWebmotors { get; set; }
        public char? Sistematica { get; set; }
        public int? CodigoEstoqueveicMmc { get; set; }
        [MaxLength(30)]
        public string IdMarcaH3s { get; set; }
        /// <summary>
        /// A length of -1 is the MaxLengthAttribute value for no fixed limit, so the logo byte
        /// array is bounded only by the store behind it.
        /// </summary>
        [MaxLength(-1)]
        public byte[] LogoMarca { get; set; }
        public char? Inativa { get; set; }
        [MaxLength(50)]
        public string CodigoAbrac { get; set; }
        [MaxLength(4)]
        public string CodMarcaRalretor { get; set; }


    }
}
