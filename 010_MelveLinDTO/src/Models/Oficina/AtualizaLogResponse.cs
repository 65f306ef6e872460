/*
 * Pairs a nullable list of log entry records with two independent booleans that stay false unless
 * set.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaLogResponse
    {
        public List<GerLogLancamentoAux>? GerLogLancamento { get; set; }
        public bool TstLogTab { get; set; }
        public bool TstDetalhesTab { get; set; }
    }
}
