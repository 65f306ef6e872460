using MelveLin.DTO.Models.CRM;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    /// <summary>
    /// Distribution to a salesperson that also schedules a contact, so the contact classification
    /// fields are required.
    /// </summary>
    public class DistribuicaoParaAgendaModel : DistribuicaoParaVendedorModel
    {
        /// <summary>
        /// Primeiro contato
        /// </summary>
        public DateTime DataPrimeiroContato { get; set; }
        /// <summary>
        /// Forma de contato
        /// </summary>
        [Required]
        public int FormaContato { get; set; }
        /// <summary>
        /// Departamento
        /// </summary>
        [Required]
        public int Departamento { get; set; }
        /// <summary>
        /// Tipo do contato
        /// </summary>
        [Required]
        public int TipoContato { get; set; }
        /// <summary>
        /// Subtipo do contato
        /// </summary>
        [Required]
        public int SubTipoContato { get; set; }
        /// <summary>
        /// Origem de tráfego
        /// </summary>
        [Required]
        public int OrigemTrafego { get; set; }
        /// <summary>
        /// Descrição
        /// </summary>
        public string Descricao { get; set; }
        /// <summary>
        /// Campanha
        /// </summary>
        public int? Campanha { get; set; }
    }

    /// <summary>
    /// Defaults and option lists used to fill the scheduling dialog.
    /// </summary>
    public class DadosModalDistribuiParaAgendaModel
    {
        /// <summary>
        /// Departamento
        /// </summary>
        public int? Departamento { get; set; }
        /// <summary>
        /// Forma de contato
        /// </summary>
        public int FormaDeContato { get; set; }
        /// <summary>
        /// Origem de tráfego
        /// </summary>
        public int OrigemDeTrafego { get; set; }
        /// <summary>
        /// Tipo do contato
        /// </summary>
        public long TipoDeContato { get; set; }
        /// <summary>
        /// Lista de tipo do contato
        /// </summary>
        public List<CacTipoContatoBaseModel> ListaTipoDeContato { get; set; }
        /// <summary>
        /// Lista de subtipo do contato
        /// </summary>
        public List<CacSubTipoContatoBaseModel> ListaSubTipoDeContato { get; set; }
        /// <summary>
        /// Subtipo do contato
        /// </summary>
        public long SubTipoContato { get; set; }
        /// <summary>
        /// Primeiro contato
        /// </summary>
        public DateTime PrimeiroContato { get; set; }
    }
}
