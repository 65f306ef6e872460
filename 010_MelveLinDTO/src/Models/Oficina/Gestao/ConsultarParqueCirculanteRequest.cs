using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Filters for the vehicles in circulation, split by activity state and customer origin.
    /// </summary>
    public class ConsultarParqueCirculanteRequest
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "Empresa/Revenda não informados!")]
        public string EmpresaRevenda { get; set; }
        public DateTime? DataPrevistaInicial { get; set; }
        public DateTime? DataPrevistaFinal { get; set; }
        public EnumTipo? Tipo { get; set; }
        /// <summary>
        /// The enum values are fixed numbers; renumbering changes what stored or sent values mean.
        /// </summary>
        public enum EnumTipo
        {
            ParqueCirculante = 0,
            Inativos = 1,
            Ativos = 2,
            Resgatados = 3,
            // codes made out: no file shows them; set to the database's values
            ContatosGerados = 4,
            Atrasados = 5,
            EmDia = 6,
        }
        public EnumOrigemCliente? OrigemCliente { get; set; }
        /// <summary>
        /// Grupo is 0 and Mercado is 1; keep these values stable.
        /// </summary>
        public enum EnumOrigemCliente
        {
            Grupo = 0,
            Mercado = 1,
            /// <summary>
            /// The name GestaoDistribuicaoContatosModulo reads: clients of a dealership of the group (GER_REVENDA).
            /// </summary>
            Revenda = Grupo,
        }
    }
}
