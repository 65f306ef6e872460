/*
 * Filter for loading mechanic agendas on one DataAgenda, with selection strings for the
 * company/dealer pair and for specialties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CarregarAgendasApolloMecanicoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string SelRegistroEmpresaRevenda { get; set; }

        public DateTime DataAgenda { get; set; }

        public string SelRegistroEspecialidades { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace-only values, and MaxLength fails above 4
        /// characters.
        /// </summary>
        [Required, MaxLength(4)]
        public string Bandeira { get; set; }
    }
}
