/*
 * Filter set for a contact search on top of IdentificadorBaseAtendimentoModel. Apart from
 * LiberadoParaExpedicao and ExibirContatosFechados, every filter is nullable or a string, so an
 * unset filter stays null.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoEstoquistaContatosRequest : IdentificadorBaseAtendimentoModel
    {
        public long? CampoPesquisa { get; set; }
        /// <summary>
        /// The pattern must match the whole value, so lowercase letters fail, and an unset char is
        /// '\0', which also fails.
        /// </summary>
        [Required, RegularExpression("[SNT]", ErrorMessage = "Use: S -> Sim  N -> Não  T -> Todos")]
        public char LiberadoParaExpedicao { get; set; }
        public string Departamento { get; set; }
        public char? Expedicao { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// Each period bound is a separate nullable, so a start or end date can be given without
        /// the other.
        /// </summary>
        public DateTime? ContatoPeriodoInicio { get; set; }
        public DateTime? ContatoPeriodoFim { get; set; }
        public long? Romaneio { get; set; }
        public DateTime? RomaneioPeriodoInicio { get; set; }
        public DateTime? RomaneioPeriodoFim { get; set; }
        public string Transportadora { get; set; }
        public string TipoTransacao { get; set; }
        public bool ExibirContatosFechados { get; set; }
    }
}
