/*
 * Groups the parameters for an advance operation as plain properties with no validation
 * attributes. Value-typed fields fall back to zero, false or DateTime.MinValue when a caller
 * leaves them unset. The group, transaction, payment condition and admin fee are nullable and can
 * stay empty.
 */
using MelveLin.Utils.Model;
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class AdiantamentoTefModel
    {
        public Int32 PEmpresa { get; set; }

        public Int32 PRevenda { get; set; }

        public Int32 POperacao { get; set; }

        public Int32 PCliente { get; set; }

        public Int32 PBanco { get; set; }

        public Int32 PUsuario { get; set; }

        public String PNroLote { get; set; }

        public Int32 PParcelas { get; set; }

        public Int32 POrigem { get; set; }

        public Int32 PDepartamento { get; set; }

        public Decimal PValor { get; set; }

        public string PHistorico { get; set; }

        public DateTime PDataOperacao { get; set; }


        public int POrigemCartao { get; set; }

        public bool PixStoneBanking { get; set; }

        public int? PGrupo { get; set; }

        public int? PTransacao { get; set; }

        public int? PCondPag { get; set; }

        public decimal? PTaxaAdmin { get; set; }
    }
}
