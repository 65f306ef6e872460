/*
 * Holds a summary row for one service order. Two raw columns are hidden from JSON and exposed only
 * through derived, read-only properties.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSimplesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public DateTime DataAbertura { get; set; }
        public DateTime? DataConclusao { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public DateTime? DataTermino { get; set; }

        [JsonIgnore]
        public int SITUACAO_OS { get; set; }

        /// <summary>
        /// Any status other than 9 counts as open. A status of 9 gives false, while 1 or the
        /// default 0 give true.
        /// </summary>
        public bool Aberta => SITUACAO_OS != 9;

        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }


        [JsonIgnore]
        public int? ANO_FABRICACAO { get; set; }

        [JsonIgnore]
        public int? ANO_MODELO { get; set; }

        /// <summary>
        /// Joins the two hidden years as manufacture/model, so 2019 and 2020 give "2019/2020".
        /// Returns null if either year is missing, so no partial string appears.
        /// </summary>
        public string AnoFabricacaoModelo
        {
            get
            {
                if (ANO_FABRICACAO == null || ANO_MODELO == null)
                    return null;

                return $"{ANO_FABRICACAO.Value}/{ANO_MODELO.Value}";
            }
        }

        public string Modelo { get; set; }
        public int Consultor { get; set; }
        public string NomeConsultor { get; set; }
        public int Kilometragem { get; set; }
        public double Total { get; set; }
        public string CorPrisma { get; set; }
    }
}
