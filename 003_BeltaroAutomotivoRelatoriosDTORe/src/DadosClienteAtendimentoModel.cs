/*
 * Holds client and vehicle data for a service record, with DataAnnotations limits that take effect
 * only when a validator such as Validator.TryValidateObject or MVC model binding checks the
 * object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class DadosClienteAtendimentoModel
    {
        [MaxLength(40)]
        public string NomeUsu { get; set; }

        /// <summary>
        /// Range compares the int itself, so values from 0 to 99999999 pass and any negative number
        /// fails; an int holds the 8-digit maximum without overflow.
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        /// <summary>
        /// NomeCliente is the only required member, and a null, empty or whitespace-only string
        /// fails; every other field may stay null.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [MaxLength(50)]
        public string BairroEntrega { get; set; }

        public string CepEntrega { get; set; }

        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        [MaxLength(2)]
        public string UfEntrega { get; set; }

        [MaxLength(40)]
        public string ModeloSelrozo { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }
        public string Telefone { get; set; }

        public string Celular { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }
        public DateTime? DtaAgendamento { get; set; }

        public char? Fisjur { get; set; }
        public string TipoOs { get; set; }
        public string DesCnpjCpf { get; set; }

        public string Cpf { get; set; }
        public long? Contato { get; set; }
        public string DesAnoModelo { get; set; }
    }
}
