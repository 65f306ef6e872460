/*
 * Record of one expense posted against a vehicle: company, vehicle, document, expense code, date
 * and value, plus optional accounting and operation fields.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesaVeiculoModel
    {
        public int Empresa { get; set; }

        public string Veiculo { get; set; }

        public int Documento { get; set; }

        public int Despesa { get; set; }

        /// <summary>
        /// Indice, CompoeCustoContabil and Operacao are nullable, so absent values map to null
        /// instead of a default.
        /// </summary>
        public int? Indice { get; set; }

        public string Tipo { get; set; }

        public DateTime DtaDespesaVeiculo { get; set; }

        public decimal ValDespesaVeiculo { get; set; }

        public char? CompoeCustoContabil { get; set; }

        public int? Operacao { get; set; }

        public int Contador { get; set; }

        public string Observacao { get; set; }
    }
}
