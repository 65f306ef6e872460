/*
 * Describes a service order sent to Simova for integration. Only SeqOs, periodo and the inherited
 * Filial/Local reach the JSON. The order number, raw flag, chassis and contact are marked
 * JsonIgnore and stay on the local side. The file also holds the date window and a parts-return
 * row.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class IntegraOrdemServicoSimovaModel : SincronizaSimovaModel
    {
        public string SeqOs { get; set; }
        [JsonIgnore]
        public int NroOrdemServico { get; set; }
        [JsonIgnore]
        public string INTEGROU_SIMOVA { get; set; }
        /// <summary>
        /// True for any non-null flag other than "N". For example, "S", "I" and even "" all count
        /// as integrated, while null or "N" do not.
        /// </summary>
        [JsonIgnore]
        public bool IntegrouSimova { get
            {
                return this.INTEGROU_SIMOVA != null && this.INTEGROU_SIMOVA != "N";
            }
        }
        [JsonIgnore]
        public string Chassi { get; set; }
        [JsonIgnore]
        public int Contato { get; set; }

        /// <summary>
        /// Lowercase name is serialized as is; begin and end are full DateTime values with no
        /// rounding to the day.
        /// </summary>
        public PeriodoFiltroSimovaModel periodo { get; set; }
    }

    public class PeriodoFiltroSimovaModel
    {
        public DateTime begin { get; set; }
        public DateTime end { get; set; }
    }

    public class PecasDevolucaoSimovaModel
    {
        public int ItemEstoque { get; set; }
        public decimal QuantidadeDevolvida { get; set; }
        public int Mecanico { get; set; }
    }

}
