/*
 * Holds a client's name and optional phone and mobile numbers, each split into a nullable area
 * code and number, so either half can be absent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ClienteContatoModel
    {
        [Required]
        public long Cliente { get; set; }
        [Required]
        public string Nome { get; set; }
        public int? DDDTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? DDDCelular { get; set; }
        public long? Celular { get; set; }
    }
}
