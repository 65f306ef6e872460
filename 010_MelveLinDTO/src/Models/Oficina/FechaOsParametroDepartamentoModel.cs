/*
 * Carries a department's Empresa, Revenda, Contato and Departamento numbers with the nullable
 * NaoReterIssqn flag and the TipoTransacao string.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class FechaOsParametroDepartamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 Contato { get; set; }
        public int Departamento { get; set; }

        public char? NaoReterIssqn { get; set; }
        public string TipoTransacao { get; set; }
    }
}
