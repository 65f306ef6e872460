/*
 * Carries the parameters of an inventory print request for JSON through Newtonsoft.Json. The
 * top-level model identifies Empresa, Revenda and user, keeps its processing date as a DateTime
 * hidden from JSON, and sends it only as a date string. It nests one parameter object for items
 * and one for vehicles. The nested objects are plain property bags with no logic, so their values
 * go out exactly as set.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class ImprimirInventarioItensModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// JsonIgnore keeps the raw DateTime, with its time of day, out of the payload;
        /// DataProcessamento below is what gets sent in its place.
        /// </summary>
        [JsonIgnore]
        public DateTime DataProcessamentoDT { get; set; }
        /// <summary>
        /// Formatted with the current culture on every read, so the time part is dropped; an unset
        /// DateTime yields the DateTime.MinValue date rather than null or an empty string.
        /// </summary>
        public string DataProcessamento => DataProcessamentoDT.ToString("yyyy-MM-dd");
        public ImprimirRelatorioItens ParametroRelatorioItens { get; set; }
        public ImprimirRelatorioVeiculo ParametroRelatorioVeiculo { get; set; }
    }

    public class ImprimirRelatorioItens
    {
        /// <summary>
        /// Unlike the parent's date, this DateTime goes through Newtonsoft.Json's default date
        /// handling, time of day included.
        /// </summary>
        public DateTime DataInventario { get; set; }
        public bool InvDataPassada { get; set; }
        /// <summary>
        /// Nullable, so it is serialized as null when no initial balance date is given.
        /// </summary>
        public DateTime? DataSaldoInicial { get; set; }
        public string CodTributa { get; set; }
        public string ClassFiscaisPecas { get; set; }
        public string IntervaloPItem { get; set; }
        public string IntervaloUItem { get; set; }
        public int SomenteEmpresaLogado { get; set; }
        public string SelecionarGrupo { get; set; }
        public int CodigoTributacaoEs { get; set; }
        public bool SubtrairQtdeOrcada { get; set; }
        public bool ImprimeValAcumulados { get; set; }
        public string SelecionarRevenda { get; set; }
        public bool ModeloP7 { get; set; }
        public bool Modelo7 { get; set; }
        public bool ImpDefinitiva { get; set; }
        public bool ImprimeTerceiros { get; set; }
        public bool AcumulaPertenceTerceiros { get; set; }
        public bool ImprimeFulfillment { get; set; }
        public bool AcumulaFulfillment { get; set; }
        public bool ConsideraTransfTerceiros { get; set; }
        public bool QuebrarRevenda { get; set; }
        public bool UtilizaCustoReposicao { get; set; }
        public string NomeArquivoTexto { get; set; }
    }

    public class ImprimirRelatorioVeiculo
    {
        public bool ImprimirVeiculos { get; set; }
        public string SelecionaTipoTransacao { get; set; }
        public string TransacaoPoderTerceiros { get; set; }
        public string TransacaoTerceiros { get; set; }
        public string Situacoes { get; set; }
        public string CategoriaVeiculo { get; set; }
        public int TipoVeiculo { get; set; }
        public int SelecionarPor { get; set; }
        public bool ImprimirNotaEntrada { get; set; }
        public bool ImprimirDataEntrada { get; set; }
        public bool ImprimirSituacaoPagar { get; set; }
        public bool ImprimirIdentificacao { get; set; }
        public bool ImprimeTerceirosVeiculo { get; set; }
    }
}
