/*
 * Wraps FiltrosRelTitulosModel filters with Empresa, Revenda and Usuario as ints; Filtros is null
 * until assigned.
 */
using MelveLin.DTO.Requests.Financeiro.Titulo;

namespace MelveLin.DTO.Models.Financeiro.Titulo
{
    public class RelTitulosRequestModel
    {
        public FiltrosRelTitulosModel Filtros { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
