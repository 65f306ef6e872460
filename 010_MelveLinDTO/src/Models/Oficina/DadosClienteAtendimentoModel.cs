/*
 * Holds the customer, delivery address and vehicle data for an atendimento, with data-annotation
 * limits on text lengths and on the customer code.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Oficina
{
    public class DadosClienteAtendimentoModel
    {
        [MaxLength(40)]
        public string NomeUsu { get; set; }

        /// <summary>
        /// Range 0 to 99999999 admits at most eight digits.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [MaxLength(50)]
        public string BairroEntrega { get; set; }
        /// <summary>
        /// CepEntrega, Telefone, Celular and Cpf carry no length attribute, so any length passes
        /// validation.
        /// </summary>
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

        /// <summary>
        /// char is a value type, so Required always passes; an unset value is the character '\0'.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }
        /// <summary>
        /// Contato is a long here, unlike the int Contato in ImprimirPedidoEspecialRequest.
        /// </summary>
        public long Contato { get; set; }
        public string DesAnoModelo { get; set; }
        public string TipoOs { get; set; }
        public string DesCnpjCpf { get; set; }
        public string Cpf { get; set; }
    }
}
