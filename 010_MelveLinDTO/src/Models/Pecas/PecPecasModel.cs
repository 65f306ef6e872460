/*
 * Flat carriers for stock item data. PecBelrorixItemEstoqueModel holds company-level item facts
 * such as brand, group, codes, prices, IPI rate, tax codes and unit. PecBelrorixItemRevendaModel
 * adds Revenda and holds the per-dealership side: classes, location, entry and purchase history,
 * demand figures, quantities by state and stock values. Both carry Empresa and ItemEstoque.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecBelrorixItemEstoqueModel
    {
        public int Empresa { get; set; }

        public int ItemEstoque { get; set; }

        public string Marca { get; set; }

        public int Grupo { get; set; }

        public string GrupoDesconto { get; set; }

        public string ItemEstoquePub { get; set; }

        public string CodigoInvertido { get; set; }

        public string DesItemEstoque { get; set; }

        public decimal PrecoPublicoAtual { get; set; }

        public decimal PrecoGarantia { get; set; }

        public decimal AliquotaIpi { get; set; }

        public decimal QtdEmbalagem { get; set; }

        public decimal PesoItem { get; set; }

        public decimal PrecoCusto { get; set; }

        public int CodigoTributacaoE { get; set; }

        public int CodigoTributacaoS { get; set; }

        public string UnidadeMedida { get; set; }

        public int Categoria { get; set; }

        /// <summary>
        /// PosicaoFiscal is the only nullable value-type property here; every other number defaults
        /// to zero when unset.
        /// </summary>
        public long? PosicaoFiscal { get; set; }

    }

    public class PecBelrorixItemRevendaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public string ClassABC { get; set; }

        public string ClassXYZ { get; set; }

        /// <summary>
        /// Location is split into five properties: LocacaoZona and LocacaoPrateleira are strings,
        /// while LocacaoRua, LocacaoEstante and LocacaoNumero are ints.
        /// </summary>
        public string LocacaoZona { get; set; }

        public int LocacaoRua { get; set; }

        public int LocacaoEstante { get; set; }

        public string LocacaoPrateleira { get; set; }

        public int LocacaoNumero { get; set; }

        /// <summary>
        /// All dates in this model are non-nullable, so an unset date holds DateTime.MinValue, the
        /// default of DateTime.
        /// </summary>
        public DateTime DtaSaida { get; set; }

        public DateTime DtaUltEntrada { get; set; }

        public decimal QtdUltEntrada { get; set; }

        public decimal CusUltEntrada { get; set; }

        public DateTime DtaUltCompra { get; set; }

        public decimal QtdUltCompra { get; set; }

        public decimal CusUltCompra { get; set; }

        public decimal DemandaMes { get; set; }

        public decimal DemandaMedia { get; set; }

        public decimal DemandaAjustada { get; set; }

        public decimal DemandaBalcao { get; set; }

        public decimal DemandaOficina { get; set; }

        public decimal DemandaTelemark { get; set; }

        public int OcorrenciaVendas { get; set; }

        public decimal ValEstoque { get; set; }

        /// <summary>
        /// Each quantity bucket is stored on its own; nothing here derives a total or an available
        /// quantity from them.
        /// </summary>
        public decimal QtdContabil { get; set; }

        public decimal QtdPedida { get; set; }

        public decimal QtdResOficina { get; set; }

        public decimal QtdNegociacao { get; set; }

        public decimal QtdAlocada { get; set; }

        public decimal QtdOrcada { get; set; }

        public decimal QtdLitigio { get; set; }

        public decimal QtdTransito { get; set; }

        public decimal QtdTerceiros { get; set; }

        public decimal QtdConferencia { get; set; }

        public decimal QtdComprometida { get; set; }

        public decimal QtdFabricacao { get; set; }

        /// <summary>
        /// The three ValEstMoeda values are separate stored amounts with no conversion between
        /// them.
        /// </summary>
        public decimal ValEstMoeda1 { get; set; }

        public decimal ValEstMoeda2 { get; set; }

        public decimal ValEstMoeda3 { get; set; }

        /// <summary>
        /// Char flags default to '\0' when unset, so an absent code differs from any letter.
        /// </summary>
        public char SituacaoItem { get; set; }

        public DateTime DtaUltAlteracao { get; set; }

        public decimal BaseIcmsRetido { get; set; }

        public char TipoBloqueio { get; set; }

        public DateTime DtaPrimEntrada { get; set; }

        public char TipoPrimEntrada { get; set; }

        public char TipoFabricacao { get; set; }

        public int OrdemTransacao { get; set; }

        public decimal QtdBoutique { get; set; }

        public decimal QtdNegociacaoBoutique { get; set; }
    }
}
