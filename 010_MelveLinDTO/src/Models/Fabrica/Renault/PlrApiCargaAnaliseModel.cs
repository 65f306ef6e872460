/*
 * Defines three plain data shapes for the analysis load. The first is a request that adds an
 * optional base date to the shared filter fields of PlrApiCargaRequestModel. The second is a
 * per-SKU stock and pricing row tied to a company (Empresa) and branch (Revenda). The third is an
 * outgoing record identified by Id, dealer, branch, year and month. None of them has behaviour;
 * the only serialization rules are the lowercase JSON keys on Ano and Mes.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Inherits every filter field of PlrApiCargaRequestModel; the added base date stays null when
    /// the caller gives none.
    /// </summary>
    public class PlrApiCargaAnaliseRequest : PlrApiCargaRequestModel
    {
        public Nullable<DateTime> DataBaseCalculoDemanda { get; set; }
    }

    /// <summary>
    /// Stock row for one SKU holding quantities, prices, average and replacement costs, and
    /// first-entry, last-purchase, exit and transfer dates; each nullable date can stay null when
    /// the source has no such event.
    /// </summary>
    public class PlrApiCargaAnaliseModel
    {
        public int QtdReserva { get; set; }
        public Nullable<DateTime> DataPrimeiraTransferencia { get; set; }
        public Nullable<DateTime> DataUltimaTransferencia { get; set; }
        public int IdConcessionaria { get; set; }
        public int IdFilial { get; set; }
        public int QtdConferencia { get; set; }
        public string Sku { get; set; }
        public int Disponivel { get; set; }
        public string GrupoDesconto { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal CustoMedio { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal CustoReposicao { get; set; }
        public Nullable<DateTime> DtaPrimEntrada { get; set; }
        public Nullable<DateTime> DtaUltCompra { get; set; }
        public Nullable<DateTime> DtaSaida { get; set; }
        public string Locacao { get; set; }
        public int Contabil { get; set; }
        public int QtdPedida { get; set; }
        public int QtdEmbalagem { get; set; }
        public int MesAnterior { get; set; }
        public int Quantidade { get; set; }
        public int DemandaMes { get; set; }
        public string ItemEstoquePub { get; set; }
        public int QtdBo { get; set; }
        public string UltFornec { get; set; }
        public int CodUltFornec { get; set; }
        public int CodFornec { get; set; }
        /// <summary>
        /// Kept as a string here, while the outgoing record has a bool Bloqueado and a count
        /// QtdeBloqueado instead.
        /// </summary>
        public string TipoBloqueio { get; set; }
    }

    /// <summary>
    /// Outgoing analysis record carrying values, dates and quantities per SKU, with a string Id and
    /// numeric dealer, branch and manufacturer ids.
    /// </summary>
    public class PlrApiCargaAnaliseEnvio
    {
        public string Id { get; set; }
        public int ConcessionariaId { get; set; }
        public int FilialId { get; set; }
        /// <summary>
        /// Written under the JSON key ano; an int is never null, so it is always written, 0
        /// included.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ano", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Ano { get; set; }
        /// <summary>
        /// Written under the key mes on the same terms as ano: a month left unset goes out as 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "mes", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Mes { get; set; }
        public int FabricanteId { get; set; }
        public string Sku { get; set; }
        public decimal ValorPrecoVenda { get; set; }
        public decimal ValorCustoMedio { get; set; }
        public decimal ValorGarantia { get; set; }
        public decimal ValorReposicao { get; set; }
        public Nullable<DateTime> DataPrimeiraCompra { get; set; }
        public Nullable<DateTime> DataUltimaCompra { get; set; }
        public Nullable<DateTime> DataUltimaVenda { get; set; }
        public string Localizacao { get; set; }
        public int QtdeDisponivel { get; set; }
        public int QtdeContabil { get; set; }
        public int QtdePendente { get; set; }
        public int QtdeEmbalagem { get; set; }
        public int QtdeVendaMesAtual { get; set; }
        public int QtdeVendaMesAnterior { get; set; }
        public bool Bloqueado { get; set; }
        public int FabricanteAnteriorId { get; set; }
        public string DescricaoFabricanteAnterior { get; set; }
        public int TipoEstoque { get; set; }
        public Nullable<DateTime> DataPrimeiraTransferencia { get; set; }
        public Nullable<DateTime> DataUltimaTransferencia { get; set; }
        public int QtdeReserva { get; set; }
        public int QtdeBloqueado { get; set; }
    }
}
