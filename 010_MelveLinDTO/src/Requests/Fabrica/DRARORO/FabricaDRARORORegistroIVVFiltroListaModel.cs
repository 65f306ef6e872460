/*
 * Filter for listing IVV records: Empresa and Revenda carry Required and Range checks, and every
 * other field is optional, limited only by a length or numeric range when DataAnnotations
 * validation runs on the object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    public class FabricaDRARORORegistroIVVFiltroListaModel
    {
        [Range(0, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        [Required]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        [Required]
        public int Revenda { get; set; }

        [MaxLength(3, ErrorMessage = "Número máximo de caracteres do tipo de transação deve ser de 3.")]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// The literal 9999999999 does not fit in an int, so Range uses its double overload; a
        /// Contato of 12345678901 fails with this message, while null passes because Range accepts
        /// null.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Número do contato pode ter um máximo de 10 digitos")]
        public long? Contato { get; set; }

        public DateTime? DataVenda { get; set; }

        [Range(0, 99999999, ErrorMessage = "Código do cliente pode ter um máximo de 8 digitos")]
        public int? Cliente { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a 7-character plate passes and an 8-character one fails;
        /// a null plate passes.
        /// </summary>
        [MaxLength(7, ErrorMessage = "Número máximo de caracteres da placa deve ser de 7.")]
        public string Placa { get; set; }

        [MaxLength(17, ErrorMessage = "Número máximo de caracteres do chassi deve ser de 17.")]
        public string Chassi { get; set; }

        [MaxLength(70, ErrorMessage = "Número máximo de caracteres do nome do cliente deve ser de 70.")]
        public string NomeCliente { get; set; }

        /// <summary>
        /// As with Contato, the bound exceeds int and is compared as a double, so 1000000000000
        /// fails.
        /// </summary>
        [Range(0, 999999999999, ErrorMessage = "Número da nota fiscal pode ter um máximo de 12 digitos")]
        public long? NumeroNotaFiscal { get; set; }
    }
}
