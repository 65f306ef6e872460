/*
 * Groups one OfiFichaSeguimento with its related lists, Proprietarios through VWOrdemServicos,
 * into a single object; nothing is initialized, so any list left unassigned is null rather than
 * empty.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaSeguimentoCompleta
    {
        public OfiFichaSeguimento FichaSeguimento { get; set; }
        public List<OfiFichaProprietarioResult> Proprietarios { get; set; }
        public List<OfiFichaHistoricoSeguroModel> HistoricoSeguros { get; set; }
        public List<OfiFichaMultaModel> Multas { get; set; }
        public List<OfiFichaOpcional> Opcionais { get; set; }
        public List<OfiFichaObservacao> Observacoes { get; set; }
        public List<OfiFichaNecessidade> NecessidadesEspeciais { get; set; }
        public List<OfiVwOsBaseModel> VWOrdemServicos { get; set; }
    }
}
