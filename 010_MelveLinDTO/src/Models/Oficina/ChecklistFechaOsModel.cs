/*
 * Declares Newtonsoft.Json data contracts made of decimal amounts and rates, single-character
 * flags, tax codes, and one request/result pair for an ISS withholding calculation. Every property
 * has an explicit lowercase JsonProperty name, so the JSON key stays fixed even if the C# name
 * changes. The classes hold no logic except one constructor. CalculaIssRetidoResult inherits the
 * request and is built from one, so a serialized result carries the input fields and the computed
 * values in one flat object.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class FechaOsConsumidorFinalModel
    {
        [JsonProperty("chave")]
        public virtual long Chave { get; set; }
        [JsonProperty("consumidorfinal")]
        public virtual char? ConsumidorFinal { get; set; }
        [JsonProperty("ufentrega")]
        public virtual string UfEntrega { get; set; }
    }

    public class FechaOsDadosCodFiscalOperacaoModel
    {
        [JsonProperty("somaicmsretidonota")]
        public virtual char? SomaIcmsRetidoNota { get; set; }
        [JsonProperty("aliquotaicms")]
        public virtual decimal AliquotaIcms { get; set; }
        [JsonProperty("icmsretido")]
        public virtual decimal IcmsRetido { get; set; }
        [JsonProperty("calcicmsretidosemsomarnf")]
        public virtual char? CalcIcmsRetidoSemSomarNf { get; set; }
        [JsonProperty("somaicmsretidonotade")]
        public virtual char? SomaIcmsRetidoNotaDe { get; set; }
        [JsonProperty("somaicmsretidonotapf")]
        public virtual char? SomaIcmsRetidoNotaPf { get; set; }
        [JsonProperty("calcularicmsstbruto")]
        public virtual char? CalcularIcmsStBruto { get; set; }
        [JsonProperty("pctfecop")]
        public virtual decimal PctFecop { get; set; }
    }

    public class FechaOsTributacaoPeca
    {
        [JsonProperty("codigotributacaos")]
        public virtual int CodigoTributacaoS { get; set; }
        [JsonProperty("posicaofiscal")]
        public virtual long? PosicaoFiscal { get; set; }
    }

    public class FechaOsDadosPccCondPagtoModel
    {
        [JsonProperty("basepcc_csll")]
        public virtual decimal BasePccCsll { get; set; }
        [JsonProperty("valorpccos")]
        public virtual decimal ValorPccOs { get; set; }
        [JsonProperty("totalpiscofinsst")]
        public virtual decimal TotalPisCofinsSt { get; set; }
        [JsonProperty("totalcsll")]
        public virtual decimal TotalCsll { get; set; }
        [JsonProperty("valpisst")]
        public virtual decimal ValPisSt { get; set; }
        [JsonProperty("valcofinsst")]
        public virtual decimal ValCofinsSt { get; set; }
    }

    public class FechaOsDadosCalculoPccModel
    {
        [JsonProperty("totalservpiscofins")]
        public virtual decimal TotalServPisCofins { get; set; }
        /// <summary>
        /// The C# name TotMercPisCofins differs from the JSON key "totalmercpiscofins". Clients
        /// depend on the key, not on the property name.
        /// </summary>
        [JsonProperty("totalmercpiscofins")]
        public virtual decimal TotMercPisCofins { get; set; }
        [JsonProperty("valbasepcc")]
        public virtual decimal ValBasePcc { get; set; }
        [JsonProperty("totalservicos")]
        public virtual decimal TotalServicos { get; set; }
        [JsonProperty("totalmercadoria")]
        public virtual decimal TotalMercadoria { get; set; }
        [JsonProperty("basepiscofinsstpag")]
        public virtual decimal BasePisCofinsStPag { get; set; }
    }

    public class CalculaIssRetidoRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("clientenf")]
        public virtual int ClienteNf { get; set; }
        [JsonProperty("clientenfser")]
        public virtual int ClienteNfSer { get; set; }
        [JsonProperty("transacaonf")]
        public virtual string TransacaoNf { get; set; }
        [JsonProperty("indicadorpresenca")]
        public virtual int IndicadorPresenca { get; set; }
        [JsonProperty("vlrservico")]
        public virtual decimal VlrServico { get; set; }
        [JsonProperty("vlrdesconto")]
        public virtual decimal VlrDesconto { get; set; }
        [JsonProperty("codtributacao")]
        public virtual int CodTributacao { get; set; }
        [JsonProperty("aliqissqnretaux")]
        public virtual decimal AliqIssqnRetAux { get; set; }
        /// <summary>
        /// This is the only nullable amount in the request, so null here can mean "not sent", while
        /// AliqIssqnRetAux reads as 0 in that case.
        /// </summary>
        [JsonProperty("pctissqnfm")]
        public virtual decimal? PctIssqnfm { get; set; }
        [JsonProperty("ajustaissqnretaux")]
        public virtual bool AjustaIssqnRetAux { get; set; }
    }

    /// <summary>
    /// The result inherits every request property with the same JSON key. The result therefore
    /// repeats the input next to BaseIssRetido, PercBaseIss and Result.
    /// </summary>
    public class CalculaIssRetidoResult : CalculaIssRetidoRequest
    {
        [JsonProperty("baseissretido")]
        public virtual decimal BaseIssRetido { get; set; }
        [JsonProperty("perbaseiss")]
        public virtual decimal PercBaseIss { get; set; }
        [JsonProperty("result")]
        public virtual decimal Result { get; set; }

        /// <summary>
        /// Copies each of the twelve request properties one by one. BaseIssRetido, PercBaseIss and
        /// Result stay 0 until the caller sets them. A new request property needs its own line
        /// here, or it will be left at its default in every result. A null request throws
        /// NullReferenceException at the first assignment.
        /// </summary>
        public CalculaIssRetidoResult(CalculaIssRetidoRequest request)
        {
            this.Empresa = request.Empresa;
            this.Revenda = request.Revenda;
            this.ClienteNf = request.ClienteNf;
            this.ClienteNfSer = request.ClienteNfSer;
            this.TransacaoNf = request.TransacaoNf;
            this.IndicadorPresenca = request.IndicadorPresenca;
            this.VlrServico = request.VlrServico;
            this.VlrDesconto = request.VlrDesconto;
            this.CodTributacao = request.CodTributacao;
            this.AliqIssqnRetAux = request.AliqIssqnRetAux;
            this.PctIssqnfm = request.PctIssqnfm;
            this.AjustaIssqnRetAux = request.AjustaIssqnRetAux;
        }
    }
}
