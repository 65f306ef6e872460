/*
 * One solicitation inside a check-in, with its item list, service type, codes, description and
 * status, plus exclusion and prospecção fields.
 */
using MelveLin.DTO.Models.Fabrica.Lorneren;

namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterCheckinVWSolicitacaoRequest
    {
        public List<ManterCheckinVWItemRequest> Itens { get; set; }
        public int CodigoTipoServico { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public int CodigoSolicitacao { get; set; }
        public int CodigoSolicitacaoOrigem { get; set; }
        /// <summary>
        /// ValorTotal, DataExclusao and DiasProspeccao are strings, not numeric or date types, so
        /// parsing them is left to whoever reads them.
        /// </summary>
        public string ValorTotal { get; set; }
        public bool Editavel { get; set; }
        public int CodigoItemChecklist { get; set; }
        public bool Excluida { get; set; }
        /// <summary>
        /// TipoClassificacao and CodigoExclusao are plain ints and default to 0 when not sent.
        /// </summary>
        public int TipoClassificacao { get; set; }
        public int CodigoExclusao { get; set; }
        public string DescricaoExclusao { get; set; }
        public string DataExclusao { get; set; }
        public string Status { get; set; }
        public string ProspectNroCheckin { get; set; }
        public string TipoProspeccao { get; set; }
        public string DiasProspeccao { get; set; }
    }
}
