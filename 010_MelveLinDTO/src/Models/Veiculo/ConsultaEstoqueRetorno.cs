/*
 * Declares the shapes for stock records exchanged as JSON, with each property bound to a camelCase
 * key by Newtonsoft.Json's JsonProperty. ConsultaEstoqueRetorno and RetornoModel are root records
 * that nest CancelamentoEstoque, EntradaEstoque, SaidaEstoque, OrigemPorCancelamentoEstoque and a
 * list of RestricoesVeiculo. SaidaEstoque in turn nests CancelamentoSaidaEstoque and Comprador,
 * whose Endereco holds a Municipio. RetornoDadosTransferenciaModel and InformacoesUsuario stand
 * alone. Most value-type fields are nullable, so an absent or null key deserializes to null rather
 * than to a default; the non-nullable ones are noted where they occur.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Root record of a stock lookup; every nested object and the restriction list stay null when
    /// their key is absent, so callers must null-check before walking into EntradaEstoque,
    /// SaidaEstoque or CancelamentoEstoque.
    /// </summary>
    public class ConsultaEstoqueRetorno
    {
        [JsonProperty("cancelamentoEstoque")]
        public CancelamentoEstoque CancelamentoEstoque { get; set; }

        [JsonProperty("codigoSegurancaCrv")]
        public string CodigoSegurancaCrv { get; set; }

        /// <summary>
        /// Nullable, so a missing odometer reading stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("dataHoraMedicaoHodometro")]
        public DateTime? DataHoraMedicaoHodometro { get; set; }

        [JsonProperty("entradaEstoque")]
        public EntradaEstoque EntradaEstoque { get; set; }

        [JsonProperty("estado")]
        public string Estado { get; set; }

        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("numeroCrv")]
        public string NumeroCrv { get; set; }

        [JsonProperty("origemPorCancelamentoEstoque")]
        public OrigemPorCancelamentoEstoque OrigemPorCancelamentoEstoque { get; set; }

        [JsonProperty("placa")]
        public string Placa { get; set; }

        [JsonProperty("quilometragemHodometro")]
        public int? QuilometragemHodometro { get; set; }

        [JsonProperty("renavam")]
        public string Renavam { get; set; }

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        /// <summary>
        /// Null when the key is missing, while an empty JSON array gives an empty list, so the two
        /// cases can be told apart.
        /// </summary>
        [JsonProperty("restricoesVeiculo")]
        public List<RestricoesVeiculo> RestricoesVeiculo { get; set; }

        [JsonProperty("saidaEstoque")]
        public SaidaEstoque SaidaEstoque { get; set; }

        [JsonProperty("tipoCrv")]
        public string TipoCrv { get; set; }

        /// <summary>
        /// Has three states: true, false, or null when the key is absent. RetornoModel has no
        /// property for this key, so the value is dropped when the same JSON is read into that
        /// type.
        /// </summary>
        [JsonProperty("inacabadoNoPrimeiroEstoque")]
        public bool? InacabadoNoPrimeiroEstoque { get; set; }
    }

    /// <summary>
    /// Unlike the stock records, DataHoraAutorizacao, Id and IdEstoque are non-nullable. An absent
    /// key leaves DateTime.MinValue or 0, and an explicit JSON null makes Newtonsoft.Json throw
    /// while converting.
    /// </summary>
    public class RetornoDadosTransferenciaModel
    {

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [JsonProperty("cnpjEstabelecimentoAutorizador")]
        public string CnpjEstabelecimentoAutorizador { get; set; }

        [JsonProperty("cnpjEstabelecimentoDestino")]
        public string CnpjEstabelecimentoDestino { get; set; }

        [JsonProperty("cpfOperadorResponsavelAutorizacao")]
        public string CpfOperadorResponsavelAutorizacao { get; set; }

        [JsonProperty("dataHoraAutorizacao")]
        public DateTime DataHoraAutorizacao { get; set; }

        [JsonProperty("estadoAutorizacaoTransferencia")]
        public string EstadoAutorizacaoTransferencia { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("idEstoque")]
        public int IdEstoque { get; set; }

        [JsonProperty("placaVeiculo")]
        public string PlacaVeiculo { get; set; }

    }
    /// <summary>
    /// Both fields are nullable and may be present or absent independently of each other.
    /// </summary>
    public class CancelamentoEstoque
    {
        [JsonProperty("dataHoraCancelamentoEstoque")]
        public DateTime? DataHoraCancelamentoEstoque { get; set; }

        [JsonProperty("motivoCancelamentoEstoque")]
        public string MotivoCancelamentoEstoque { get; set; }
    }

    public class Vendedor
    {
        [JsonProperty("numeroDocumento")]
        public string NumeroDocumento { get; set; }

        [JsonProperty("tipoDocumento")]
        public string TipoDocumento { get; set; }
    }

    /// <summary>
    /// Entry event with the invoice key, operator, two timestamps and a term number, plus the
    /// seller nested one level down.
    /// </summary>
    public class EntradaEstoque
    {
        [JsonProperty("chaveNotaFiscalEntrada")]
        public string ChaveNotaFiscalEntrada { get; set; }

        [JsonProperty("cpfOperador")]
        public string CpfOperador { get; set; }

        [JsonProperty("dataHora")]
        public DateTime? DataHora { get; set; }

        [JsonProperty("dataHoraEnvioNotaFiscalEntrada")]
        public DateTime? DataHoraEnvioNotaFiscalEntrada { get; set; }

        [JsonProperty("numeroTermoEntradaEstoque")]
        public int? NumeroTermoEntradaEstoque { get; set; }

        /// <summary>
        /// Declared with a nullable reference annotation; it is null whenever the JSON omits the
        /// seller object or sets it to null.
        /// </summary>
        [JsonProperty("vendedor")]
        public Vendedor? Vendedor { get; set; }
    }

    /// <summary>
    /// Holds only the id of an origin stock record, which is null when the key is absent.
    /// </summary>
    public class OrigemPorCancelamentoEstoque
    {
        [JsonProperty("idEstoqueOrigem")]
        public int? IdEstoqueOrigem { get; set; }
    }

    /// <summary>
    /// One restriction entry, carrying both a code and a text form of the restriction type as
    /// strings.
    /// </summary>
    public class RestricoesVeiculo
    {
        [JsonProperty("codigoTipoRestricao")]
        public string CodigoTipoRestricao { get; set; }

        [JsonProperty("tipoRestricao")]
        public string TipoRestricao { get; set; }
    }

    /// <summary>
    /// Nested in SaidaEstoque; IdEstoqueGeradoNoCancelamentoSaida holds the id of a stock record
    /// and is null when none is given.
    /// </summary>
    public class CancelamentoSaidaEstoque
    {
        [JsonProperty("dataHoraCancelamentoSaidaEstoque")]
        public DateTime? DataHoraCancelamentoSaidaEstoque { get; set; }

        [JsonProperty("idEstoqueGeradoNoCancelamentoSaida")]
        public int? IdEstoqueGeradoNoCancelamentoSaida { get; set; }
    }

    /// <summary>
    /// Id is a string here, while SaidaUsadoModel holds CodigoMunicipioVenda as int?, so moving a
    /// value between the two needs a conversion.
    /// </summary>
    public class Municipio
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("uf")]
        public string Uf { get; set; }
    }

    /// <summary>
    /// Address nested inside Comprador. Numero and Cep are strings, so they keep any letters,
    /// dashes or leading zeros sent in the JSON.
    /// </summary>
    public class Endereco
    {
        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        [JsonProperty("cep")]
        public string Cep { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonProperty("logradouro")]
        public string Logradouro { get; set; }

        [JsonProperty("municipio")]
        public Municipio Municipio { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }
    }

    public class Comprador
    {
        [JsonProperty("endereco")]
        public Endereco Endereco { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("numeroDocumento")]
        public string NumeroDocumento { get; set; }

        [JsonProperty("tipoDocumento")]
        public string TipoDocumento { get; set; }
    }

    /// <summary>
    /// Exit event; CancelamentoSaidaEstoque and Comprador are null when the JSON carries no such
    /// data.
    /// </summary>
    public class SaidaEstoque
    {
        [JsonProperty("cancelamentoSaidaEstoque")]
        public CancelamentoSaidaEstoque CancelamentoSaidaEstoque { get; set; }

        [JsonProperty("chaveNotaFiscalSaida")]
        public string ChaveNotaFiscalSaida { get; set; }

        [JsonProperty("comprador")]
        public Comprador Comprador { get; set; }

        [JsonProperty("cpfOperador")]
        public string CpfOperador { get; set; }

        [JsonProperty("dataHora")]
        public DateTime? DataHora { get; set; }

        [JsonProperty("dataHoraEnvioNotaFiscalSaida")]
        public DateTime? DataHoraEnvioNotaFiscalSaida { get; set; }

        [JsonProperty("motivo")]
        public string Motivo { get; set; }

        [JsonProperty("numeroTermoSaidaEstoque")]
        public int? NumeroTermoSaidaEstoque { get; set; }
    }

    /// <summary>
    /// Has the same key set as ConsultaEstoqueRetorno, except that it lacks
    /// inacabadoNoPrimeiroEstoque and types Id as a non-nullable int.
    /// </summary>
    public class RetornoModel
    {
        [JsonProperty("cancelamentoEstoque")]
        public CancelamentoEstoque CancelamentoEstoque { get; set; }

        [JsonProperty("codigoSegurancaCrv")]
        public string CodigoSegurancaCrv { get; set; }

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [JsonProperty("dataHoraMedicaoHodometro")]
        public DateTime? DataHoraMedicaoHodometro { get; set; }

        [JsonProperty("entradaEstoque")]
        public EntradaEstoque EntradaEstoque { get; set; }

        [JsonProperty("estado")]
        public string Estado { get; set; }

        /// <summary>
        /// An absent id deserializes to 0 and a JSON null throws, unlike the int? Id of
        /// ConsultaEstoqueRetorno.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("numeroCrv")]
        public string NumeroCrv { get; set; }

        [JsonProperty("origemPorCancelamentoEstoque")]
        public OrigemPorCancelamentoEstoque OrigemPorCancelamentoEstoque { get; set; }

        [JsonProperty("placa")]
        public string Placa { get; set; }

        [JsonProperty("quilometragemHodometro")]
        public int? QuilometragemHodometro { get; set; }

        [JsonProperty("renavam")]
        public string Renavam { get; set; }

        [JsonProperty("restricoesVeiculo")]
        public List<RestricoesVeiculo> RestricoesVeiculo { get; set; }

        [JsonProperty("saidaEstoque")]
        public SaidaEstoque SaidaEstoque { get; set; }

        [JsonProperty("tipoCrv")]
        public string TipoCrv { get; set; }
    }

    /// <summary>
    /// Holds the operator CPF plus a flag; PermissaoAlterarCpf is a plain bool, so a missing key
    /// reads as false.
    /// </summary>
    public class InformacoesUsuario{
        [JsonProperty("cpfOperador")]
        public string CpfOperador { get; set; }

        [JsonProperty("permissaoAlterarCpf")]
        public bool PermissaoAlterarCpf { get; set; }
    }
}
