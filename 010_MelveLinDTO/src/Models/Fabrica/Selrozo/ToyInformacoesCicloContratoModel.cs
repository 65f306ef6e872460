/*
 * Adds length and range limits for Dealer, Documento, NomeCliente, Placa and Modelo. The base type
 * declares only nested classes, so these five are this type's only properties.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyInformacoesCicloContratoModel : ToyCicloContratoModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Dealer { get; set; }

        [MaxLength(14)]
        public string Documento { get; set; }

        [MaxLength(70)]
        public string NomeCliente { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }
    }
}
