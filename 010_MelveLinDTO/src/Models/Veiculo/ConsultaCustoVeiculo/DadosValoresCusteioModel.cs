/*
 * Holds vehicle cost amounts, mostly as Presente and Historico pairs, together with five dates. It
 * has no logic, so the code that fills it must keep the amounts consistent with each other, such
 * as a margin against its cost.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo
{
    public class DadosValoresCusteioModel
    {

        public decimal ControleNovo { get; set; }

        public decimal ValorAVista { get; set; }
        public decimal LucroHistorico { get; set; }
        public decimal LucroPresente { get; set; }
        public decimal ValorPresente { get; set; }
        /// <summary>
        /// The Percentual fields are plain decimals with no scale fixed here, so whether 12.5 means
        /// 12.5 percent or 0.125 depends on the code that fills them.
        /// </summary>
        public decimal PercentualHistoricoPrecoAVista { get; set; }
        public decimal PercentualPresentePrecoAVista { get; set; }
        public decimal PercentualLucroBrutoPresente { get; set; }
        public decimal PercentualLucroBrutoHistorico { get; set; }
        public decimal PercentualMargemPresente { get; set; }
        public decimal PercentualMargemHistorico { get; set; }
        public decimal PercentualPresente { get; set; }
        public decimal PercentualHistorico { get; set; }
        public decimal CustoPresente { get; set; }
        public decimal CustoHistorico { get; set; }
        public decimal MargemPresente { get; set; }
        public decimal MargemHistorico { get; set; }
        public decimal LucroBrutoPresente { get; set; }
        public decimal LucroBrutoHistorico { get; set; }

        public DateTime DataVenda { get; set; }

        /// <summary>
        /// DataFim and DataRecompra are nullable, so an absent value is null. DataVenda, DataAux
        /// and DataProcessamento are not nullable and default to DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DataFim { get; set; }

        public DateTime DataAux { get; set; }

        public DateTime? DataRecompra { get; set; }

        public DateTime DataProcessamento { get; set; }
    }
}
