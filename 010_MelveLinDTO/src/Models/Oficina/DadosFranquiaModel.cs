/*
 * Extends the required fields of OsFranquiaModel with the decimals ValFranquia, DescontoFranquia,
 * ValFranquiaPecas and ValFranquiaServicos, optional department codes, and closing user and dates.
 * Because the decimals are non-nullable, unset amounts read as 0.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosFranquiaModel: OsFranquiaModel
    {
        public decimal ValFranquia { get; set; }

        public int? Seguradora { get; set; }

        public int SituacaoFranquia { get; set; }

        public decimal DescontoFranquia { get; set; }

        public decimal ValFranquiaPecas { get; set; }

        public decimal ValFranquiaServicos { get; set; }

        public int? DepartamentoFranquiaPecas { get; set; }

        public int? DepartamentoFranquiaOficina { get; set; }

        public DateTime? DtaFimFranquia { get; set; }

        public int? UsuFechamentoFranquia { get; set; }

        public DateTime? DtaFechamentoFranquia { get; set; }

        public int ClienteEmissaoNf { get; set; }

        public string UtilizarValorFranquia { get; set; }
    }
}
