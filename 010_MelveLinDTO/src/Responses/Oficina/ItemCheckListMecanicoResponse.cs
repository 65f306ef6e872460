/*
 * One checklist item with string fields for action, ok status, observation and value, plus a list
 * of evidence entries.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Oficina
{
    public class ItemCheckListMecanicoResponse
    {
        public int Item { get; set; }
        public string Descricao { get; set; }
        public string Acao { get; set; }
        /// <summary>
        /// Ok is a string, not a bool.
        /// </summary>
        public string Ok { get; set; }
        public string Observacao { get; set; }
        public string Valor { get; set; }
        public List<EvidenciaChecklistMecanicoResponse> Evidencias { get; set; }
    }
}
