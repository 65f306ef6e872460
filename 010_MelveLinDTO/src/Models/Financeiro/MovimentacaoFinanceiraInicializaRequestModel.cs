/*
 * Holds a subset of the movement request filters plus the inherited Empresa and Revenda with their
 * Range limits; both dates can stay null.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraInicializaRequestModel : MovimentacaoFinanceiraBaseModel
    {
        public string Tipo { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public int Linha { get; set; }
        public bool RegimeCaixa { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFim { get; set; }
    }
}
