using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaPropostasFIModel
    {
        /// <summary>
        /// [Required] on a non-nullable int is always satisfied, because the default of 0 is
        /// present. It does not reject a missing value.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }

        public int UsuarioLogado { get; set; }

        public int? Proposta { get; set; }

        public int? Cliente { get; set; }

        public int? Departamento { get; set; }

        public int? Vendedor { get; set; }

        public string Placa { get; set; }

        public string Chassi { get; set; }

        /// <summary>
        /// The Escolha fields are string flags, one per proposal situation. Their accepted values
        /// are set by the consumer.
        /// </summary>
        public string EscolhaAberta { get; set; }
        public string EscolhaPendente { get; set; }
        public string EscolhaAprovadaGer { get; set; }
        public string EscolhaAprovadaFin { get; set; }
        public string EscolhaNFEmitida { get; set; }
        public string EscolhaCancelada { get; set; }
        public string EscolhaEncerrada { get; set; }

        public DateTime? DataEmissaoIni { get; set; }
        
        public DateTime? DataEmissaoFim { get; set; }
    }
}
