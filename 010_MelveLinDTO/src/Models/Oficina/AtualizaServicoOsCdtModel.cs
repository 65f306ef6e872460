/*
 * Carries one work-order service entry's key with the mechanic, start time, status character and
 * optional quantity to update on it.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaServicoOsCdtModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Mecanico { get; set; }
        public DateTime DataInicioServico { get; set; }
        public char Situacao { get; set; }
        public decimal? Quantidade { get; set; }
    }
}
