using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.CheckinOficina;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// One photo or note attached to a check-in, optionally tied to a vehicle part or a checklist
    /// item.
    /// </summary>
    public class MobCheckinEvidenciaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroCheckin { get; set; }

        public int NroEvidencia { get; set; }

        public int? IdParteVeiculo { get; set; }

        public long? IdFoto { get; set; }

        public string Observacao { get; set; }

        public int? IdItemCheck { get; set; }

        public string Arquivo { get; set; }

        /// <summary>
        /// The inclusion date travels as a string, so its format is whatever the producer writes;
        /// it is not parsed here.
        /// </summary>
        public string DataInclusao { get; set; }
    }

    /// <summary>
    /// Modelo de dados da API ListaEvidencias
    /// </summary>
    public class ListaEvidenciasRequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999)]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required]
        [Range(0, 99)]
        public int Revenda { get; set; }

        /// <summary>
        /// Gui do fabricante da montadora do veículo
        /// </summary>
        [Required]
        [MaxLength(4)]
        public string Bandeira { get; set; }

        /// <summary>
        /// Número do Checkin
        /// </summary>
        [MaxLength(10)]
        public string NroCheckin { get; set; }

        /// <summary>
        /// Número do Nroos
        /// </summary>
        [MaxLength(7)]
        public string NroOs { get; set; }
    }

    /// <summary>
    /// Both members start out initialized, so a result with no evidence still serializes with a
    /// response and an empty list.
    /// </summary>
    public class ResultadoListaEvidenciasModel
    {
        public RespostaDelphiModel Resposta { get; set; } = new RespostaDelphiModel();

        public List<EvidenciasModel> Evidencias { get; set; } = new List<EvidenciasModel>();
    }
}
