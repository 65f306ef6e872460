/*
 * Holds the filters of a financial movement query and inherits Empresa and Revenda with their
 * Range limits. EmpresasRevendas is free text, kept beside the TodasEmpresas flag.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraRequestModel : MovimentacaoFinanceiraBaseModel
    {
        public string Tipo { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public string EmpresasRevendas { get; set; }

        public bool TodasEmpresas { get; set; }

        public int Vencimentos { get; set; }

        public bool Emitidas { get; set; }

        public bool PagasTotal { get; set; }

        public bool PagasParcial { get; set; }

        /// <summary>
        /// The nullable dates allow either end of the range to be left open. Indice is nullable
        /// too, so a value of 0 stays distinct from no value given.
        /// </summary>
        public DateTime? DataInicial { get; set; }

        public DateTime? DataFim { get; set; }

        public bool RegimeCaixa { get; set; }

        public string Origem { get; set; }

        public int Linha { get; set; }

        public int? Indice { get; set; }
    }
}
