/*
 * Builds one checklist item row from an item request and its parent checklist request. The item
 * supplies its id, Ordem, Checklist, status and note, and the checklist supplies the header id,
 * Empresa, Revenda and ListaVerificacao.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaChecklistItemModel
    {
        public int IdCheckItem { get; set; }
        public int IdCheckBase { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public int ListaVerificacao { get; set; }
        public int Ordem { get; set; }
        public int Checklist { get; set; }

        public char Ok { get; set; }
        public char MeioTermo { get; set; }
        public char NaoOk { get; set; }
        public char NaoAplica { get; set; }

        public string? Observacao { get; set; }

        public ScaChecklistItemModel() { }

        public ScaChecklistItemModel(
            ScaChecklistItemSalvarRequest item,
            ScaChecklistSalvarRequest checklist
        ) {
            // A missing item id becomes 0, and so does a missing IdCheckBase on the checklist.
            IdCheckItem = item.IdCheckItem.HasValue ? item.IdCheckItem.Value : 0;
            IdCheckBase = checklist.IdCheckBase.HasValue ? checklist.IdCheckBase.Value : 0;
            Empresa = checklist.Empresa;
            Revenda = checklist.Revenda;
            ListaVerificacao = checklist.ListaVerificacao;
            Ordem = item.Ordem;
            Checklist = item.Checklist;
            // Situacao is upper-cased and compared with four names, which sets at most one flag to
            // 'S'. For "meio_termo" only MeioTermo is 'S', while unknown text such as "OK " leaves
            // all four flags 'N'. A null Situacao throws.
            Ok = "OK".Equals(item.Situacao.ToUpper()) ? 'S' : 'N';
            MeioTermo = "MEIO_TERMO".Equals(item.Situacao.ToUpper()) ? 'S' : 'N';
            NaoOk = "NAO_OK".Equals(item.Situacao.ToUpper()) ? 'S' : 'N';
            NaoAplica = "NAO_APLICA".Equals(item.Situacao.ToUpper()) ? 'S' : 'N';
            Observacao = item.Observacao;
        }

    }
}
