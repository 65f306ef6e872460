using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Retorna os tipos de reservas do Usuario
    /// </summary>
    public class TipoReservaUsuarioResult
    {
        /// <summary>
        /// Código interno do tipo de reserva
        /// </summary>
        public int TipoReserva { get; set; }

        /// <summary>
        /// Descrição do tipo de reserva
        /// </summary>
        public string DesTipoReserva { get; set; }

        /// <summary>
        /// Código usuário
        /// </summary>
        public int Usuario { get; set; }
    }
}
