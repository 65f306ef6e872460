/*
 * Holds one row of a change log: sequence, contact, name, an optional change date and a short
 * description.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoLogAlteracoesModel
    {
        public int Sequencia { get; set; }
        public int Contato { get; set; }
        public string Nome { get; set; }
        public DateTime? DtaAlteracao { get; set; }
        public string DesResumida { get; set; }
    }
}
