/*
 * Wraps the consultant list for Passantes check-ins; null until assigned.
 */
using MelveLin.DTO.Models.Peca;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoCarregarCheckinPassantesModel
    {
        public List<ConsultorCheckinPassantesModel> Consultores { get; set; }
    }
}
