/*
 * Gathers the optional settings of an atendimento: single-character flags, department numbers, SG
 * and PDR codes, contact, mechanic, seller, schedule date and a service address. Every member
 * except Contato is a nullable type or a string, so absent values stay null, and Contato is the
 * only member marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAtendimentoAux
    {
        public int? PoliticaPreco { get; set; }
        /// <summary>
        /// Each char? flag is null when unset, and nothing here restricts which characters are
        /// accepted.
        /// </summary>
        public char? PrecisaTesteRodagem { get; set; }
        public char? LavarCarro { get; set; }
        public char? AgendamentoInspecao { get; set; }
        public char? OficDedicadaAtendCampo { get; set; }
        public char? VeiculoRebocado { get; set; }
        public char? TipoAtendimento { get; set; }
        public int? DepartamentoFranquiaOficina { get; set; }
        public int? DepartamentoFranquiaPecas { get; set; }
        public int? Departamento { get; set; }

        [MaxLength(10)]
        public string SgPadrao { get; set; }
        public int? Exemplo { get; set; }

        [MaxLength(20)]
        public string PdrCode { get; set; }

        [MaxLength(5)]
        public string Locale { get; set; }

        /// <summary>
        /// The bound exceeds int, so the double overload of Range applies: 9999999999 passes and
        /// 10000000000 fails. An omitted Contato arrives as 0 and passes.
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [MaxLength(40)]
        public string NomeContato { get; set; }
        public int? Mecanico { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public int? CodigoMunicipio { get; set; }

        [MaxLength(80)]
        public string Localizacao { get; set; }

        [MaxLength(2)]
        public string SiglaUF { get; set; }

        [MaxLength(60)]
        public string Municipio { get; set; }

        [MaxLength(60)]
        public string Bairro { get; set; }

        [MaxLength(60)]
        public string Logradouro { get; set; }

        [MaxLength(60)]
        public string Complemento { get; set; }
        /// <summary>
        /// Cep is an int, so a leading zero is lost: 01310100 is held as 1310100.
        /// </summary>
        public int? Cep { get; set; }
        public long? Numero { get; set; }

        [MaxLength(10)]
        public string TipoVia { get; set; }
        public int? Vendedor { get; set; }
        public long? NumEndLocPrest { get; set; }
        public char? LevaPecasSubst { get; set; }
    }
}
