using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Model para inserir uma lista tipo de reserva para usuários
    /// </summary>
    public class VeiTipoReservaUsuarios
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int empresa { get; set; }

        /// <summary>
        /// Código do tipo de reserva
        /// </summary>
        [Required]
        [Range(1, 999)]
        public int tipoReserva { get; set; }

        /// <summary>
        /// Código do usuário que terá o acesso
        /// </summary>
        [Range(1, 99999)]
        public int usuario { get; set; }

        /// <summary>
        /// Login do uauario
        /// </summary>
        public string login { get; set; }
    }

    /// <summary>
    /// Model para inserir uma lista tipo de reserva para usuários
    /// </summary>
    public class VeiTipoReservaUsuario
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Key]
        public int empresa { get; set; }

        /// <summary>
        /// Código do tipo de reserva
        /// </summary>
        [Required]
        [Range(1, 999)]
        public int tipoReserva { get; set; }

        /// <summary>
        /// Códigos dos usuários que terão o acesso
        /// </summary>
        public int[] usuarios { get; set; }
    }

    /// <summary>
    /// Model para inserir uma lista tipo de reserva para usuários
    /// </summary>
    public class VeiTipoReservaSelecionados
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código do tipo de reserva
        /// </summary>
        public int TipoReserva { get; set; }

        /// <summary>
        /// Códigos dos usurios selecionados
        /// </summary>
        public string Selecionados { get; set; }
    }
}
