using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Tordavo
{
    /// <summary>
    /// Classe para envio de requisição em endpoints de veículo
    /// </summary>
    public class FraVeiculoRequest
    {
        /// <summary>
        /// Empresa (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Campo para descrição da placa ou chassi
        /// </summary>
        [Required]
        public string Placa { get; set; }
    }
}
