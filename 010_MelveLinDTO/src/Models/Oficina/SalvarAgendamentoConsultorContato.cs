/*
 * Contact half of a consultant scheduling save, held by SalvarAgendamentoConsultorRequest as
 * DadosContato. It inherits the key and phone fields of AtualizarContatoSalvaOsModel. It adds
 * contact type, channel, traffic origin, users and scheduling hints.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class SalvarAgendamentoConsultorContato : AtualizarContatoSalvaOsModel
    {
        [Required(ErrorMessage = "Data do Contato não informada!")]
        public DateTime DataContato { get; set; }

        public string Situacao { get; set; }

        public string DescricaoContato { get; set; }

        public string AtivoPassivo { get; set; }

        public int? Departamento { get; set; }

        /// <summary>
        /// Required on these long and int codes only rejects null, so 0 still passes.
        /// </summary>
        [Required(ErrorMessage = "Código do Tipo de Contato não informado!")]
        public long TipoContato { get; set; }

        [Required(ErrorMessage = "Código do Sub Tipo de Contato não informado!")]
        public long SubTipoContato { get; set; }

        public int? UsuarioAbriu { get; set; }

        public int? UsuarioEncaminhadoOriginal { get; set; }

        public int? UsuarioEncaminhado { get; set; }

        public int? Cliente { get; set; }

        [Required(ErrorMessage = "Código da Forma de Contato não informado!")]
        public int FormaContato { get; set; }

        public string Origem { get; set; }

        [Required(ErrorMessage = "Origem do Tráfego não informado!")]
        public int OrigemTrafego { get; set; }

        public string Chassi { get; set; }

        /// <summary>
        /// Year and month are separate nullable ints with no range check, so a month of 13 passes
        /// validation.
        /// </summary>
        public int? AnoAgendamento { get; set; }

        public int? MesAgendamento { get; set; }

        public int? Lembrar { get; set; }

        public int? TipoRevisaoServico { get; set; }
    }
}
