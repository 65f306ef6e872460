/*
 * Extends a cost-history line with the settings of one costing formula entry. These include
 * sequence, description, single-character flags for the totals it feeds, an optional fixed value,
 * an index and extra sale days.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoFormulaCusteioModel : VeiVeiculoCusteioHistoricoModel
    {
        /// <summary>
        /// Starts as 'N' unless set, including when incoming JSON omits this field.
        /// </summary>
        public char Alterar { get; set; } = 'N';
        public int Sequencia { get; set; }
        public string Descricao { get; set; }
        public char CustoTotal { get; set; }
        public char LucroBruto { get; set; }
        public char MargemContribuicao { get; set; }
        public char PrecoVista { get; set; }
        public decimal? ValorFixo { get; set; }
        public char Referencia { get; set; }
        public char? ConsiderarDeflacao { get; set; }
        public string Incidencia { get; set; }
        public char CustoContabil { get; set; }
        public char BaseFinanceira { get; set; }
        public char Comissao { get; set; }
        public int? Indice { get; set; }
        public char Status { get; set; }
        public char Tipo { get; set; }
        public int? DiasAdicionaisVenda { get; set; }
        public char? GerarTituloParaFi { get; set; }
        public char? TipoRetorno { get; set; }

        /// <summary>
        /// Starts as true and is excluded from Newtonsoft.Json in both directions, so incoming JSON
        /// cannot change it and serialized output never includes it.
        /// </summary>
        [JsonIgnore] public bool Exibir { get; set; } = true;
    }
}
