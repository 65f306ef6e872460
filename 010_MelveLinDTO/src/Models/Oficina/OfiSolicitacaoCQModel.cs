/*
 * One solicitation inside CarregarDadosOSCQModel, holding its part and service lines and its
 * checklist answer codes.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiSolicitacaoCQModel
    {
        /// <summary>
        /// JsonIgnore keeps Lavagem out of Newtonsoft serialization, so it is not sent to clients.
        /// </summary>
        [JsonIgnore]
        public char Lavagem { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        /// <summary>
        /// Both lists start empty, so a solicitation with no lines serializes as empty arrays.
        /// </summary>
        public List<OfiPecaOsCQModel> Pecas { get; set; } = new List<OfiPecaOsCQModel>();
        public List<OfiServicoOsCQModel> Servicos { get; set; } = new List<OfiServicoOsCQModel>();
        public char? Situacao { get; set; }
        public char? AjusteFeito { get; set; }
        public char ApresentaChecklistRevisao { get; set; }
    }
}
